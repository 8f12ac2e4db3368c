using System;
using System.Linq;

using OBBEBEX.Shared;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace ScheduledGrid.Model
{
    /// <summary>
    /// Represents one instance of a scheduled train operator for the Train Operators listbox
    /// </summary>
    public class TrainOperator : TaggedObject, System.IComparable
    {
        #region XML Consts
        // expected layout of the xml description.  the root and main object level is the TaggedObject.
        public const string DESCDATA_TRAINOPERATORS = "TrainOperators";             // root nodes for activities
        public const string DESCDATA_TRAINOPERATOR = "Op";                          // root nodes for activities
        public const string DESCDATA_TRAINOPERATOR_DESCRIPTION = "Desc";            // root nodes for activities
        #endregion

        #region Exposed Properties
        public string Description
        {
            get { return GetDescription(); }
            set { SetDescription(value); }
        }
        #endregion
        #region Protected Properties
        protected string m_strDescription = "";
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public TrainOperator()
        {
            // These identify the object to the TaggedObject base. Each instance gets a new GUID.
            m_strDyncreate = "CTrainOperator";
            m_strItemGuid = Guid.NewGuid().ToString();
            m_strStockObject = "0";
        }

        /// <summary>
        /// Description String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// returns the description of the object
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            // Unlike the other pick-list types, this has no placeholder entries, so the
            // description is always the stored text.
            return m_strDescription;
        }

        /// <summary>
        /// set the description of the object
        /// </summary>
        /// <returns></returns>
        public void SetDescription(string strDesc)
        {
            m_strDescription = strDesc;
        }

        #region XML Load/Save functions

        /// <summary>
        /// extract attributes from Xml to set initial state of this object
        /// </summary>
        /// <param name="node"></param>
        public override void LoadFromXML(XmlNode node)
        {
            try
            {
                base.LoadFromXML(node);
                // A missing Desc attribute gives an empty description.
                XMLUtils.GetAttributeValue(node, DESCDATA_TRAINOPERATOR_DESCRIPTION, ref m_strDescription, "");
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// pass a comparison of the Description
        /// </summary>
        /// <param name="obj">TrainOperator</param>
        /// <returns></returns>
        int System.IComparable.CompareTo(object obj)
        {
            // Only other TrainOperator objects can be compared; anything else throws
            // ArgumentException.
            TrainOperator otherOperator = obj as TrainOperator;

            if (otherOperator != null)
            {
                // Operators sort purely by Description with culture-sensitive string order. A null
                // description on this side throws.
                return Description.CompareTo(otherOperator.Description);
            }
            else
            {
                throw new System.ArgumentException("TrainOperator.IComparable.CompareTo Object is not a TrainOperator");
            }
        }
        #endregion
    }
}
