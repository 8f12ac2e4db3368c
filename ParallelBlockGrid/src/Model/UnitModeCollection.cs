namespace ParallelBlockGrid.Model
{
    using System.Collections.Generic;

    public class UnitModeCollection
    {
        public UnitModeCollection()
        {
            // Every construction rebuilds the shared static list and map; until one instance
            // exists the list is empty and every lookup returns Active.
            InitializeUnitModes();
        }

        #region Static methods

        /// <summary>
        /// Utility to bridge the local enum and the in-line text displayed in views/etc.
        /// </summary>
        /// <param name="modeType">The UnitModeType value to convert to text.</param>
        /// <returns>The text representation of the UnitModeType</returns>
        public static string GetUnitModeTypeText(ParallelUnit.UnitModeType modeType)
        {
            string strRetVal = "";

            switch (modeType)
            {
                case ParallelUnit.UnitModeType.eActive:
                    strRetVal = "Active";
                    break;

                case ParallelUnit.UnitModeType.ePassive:
                    strRetVal = "Passive";
                    break;

                case ParallelUnit.UnitModeType.ePassiveTimed:
                    strRetVal = "Passive Timed";
                    break;

                // Unknown modes, including any not listed above, give an empty string.
                default:
                    break;
            }

            return strRetVal;
        }

        //get mode type by string
        public static ParallelUnit.UnitModeType GetUnitModeByString(string strUnitMode)
        {
            // Unknown, empty or differently-cased text falls back to Active.
            ParallelUnit.UnitModeType unitMode = ParallelUnit.UnitModeType.eActive;

            if (s_dictunitMode.ContainsKey(strUnitMode))
            {
                unitMode = s_dictunitMode[strUnitMode];
            }

            return unitMode;
        }

        #endregion

        #region protected members

        /// <summary>
        /// Not very OO since we're just accessing public fields
        /// but for now this is a helper function to build up our list and our
        /// map.
        /// </summary>
        protected void InitializeUnitModes()
        {
            s_listUnitModes = new List<ParallelUnit.UnitModeType>();
            s_dictunitMode = new Dictionary<string, ParallelUnit.UnitModeType>();

            // list of Unit mode types
            s_listUnitModes.Add(ParallelUnit.UnitModeType.eActive);
            // ePassiveTimed is left out, so it is not offered in the grid and its text does not
            // map back.
            s_listUnitModes.Add(ParallelUnit.UnitModeType.ePassive);

            // mapping of string to Unit mode type
            foreach (ParallelUnit.UnitModeType mode in s_listUnitModes)
            {
                // Keys are the display texts, so two modes with the same text would throw here.
                s_dictunitMode.Add(UnitModeCollection.GetUnitModeTypeText(mode), mode);
            }
        }

        #endregion

        /// <summary>
        /// Static list of supported UnitModeTypes in the
        /// grid cell.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUnitModes()
        {
            List<string> result = new List<string>();
            foreach (ParallelUnit.UnitModeType mode in  s_listUnitModes )
            {
                result.Add(UnitModeCollection.GetUnitModeTypeText(mode));
            }

            return result;
        }

        // private storage
        protected static List<ParallelUnit.UnitModeType> s_listUnitModes = new List<ParallelUnit.UnitModeType>();
        protected static Dictionary<string, ParallelUnit.UnitModeType> s_dictunitMode = new Dictionary<string, ParallelUnit.UnitModeType>();

    }
}
