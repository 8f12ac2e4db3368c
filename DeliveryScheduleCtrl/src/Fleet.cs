/*
 * Represents a fleet with the names of its loading docks and unloading docks. LoadFromXML reads
 * the fleet's description and tag, then the Description attribute of each child under the
 * LoadDocks and UnloadDocks elements, and sorts each list. The UG properties turn a list into a
 * ValueList for a grid on every read. SaveToXML writes nothing, and fleets compare by description.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using Infragistics.Win;

namespace DeliveryScheduleCtrl
{
    public class Fleet : HierObject, IComparable
    {
        #region Description Constants
        public const string DESCDATA_FLEET = "Fleet";
        public const string DESCDATA_LOADDOCKS = "LoadDocks";
        public const string DESCDATA_UNLOADDOCKS = "UnloadDocks";
        #endregion

        // Constructors

        public Fleet()
        {
        }

        // Properties
        public List<string> LoadDocks
        {
            get { return m_listLoadDocks; }
            set { m_listLoadDocks = value; }
        }
        public ValueList LoadDocksUG
        {
            // Converted on every get, so changes to the list show up the next time a grid reads
            // this property.
            get { return UtilsGrid.ConvertToValueList(m_listLoadDocks); }
        }
        public List<string> UnloadDocks
        {
            get { return m_listUnloadDocks; }
            set { m_listUnloadDocks = value; }
        }
        public ValueList UnloadDocksUG
        {
            get { return UtilsGrid.ConvertToValueList(m_listUnloadDocks); }
        }

        // Member variables
        protected List<string> m_listLoadDocks = new List<string>();
        protected List<string> m_listUnloadDocks = new List<string>();

        // Object Member Functions 

        public override void LoadFromXML(XmlNode node)
        {
            // One buffer serves every dock name; each string is added to the list right after it
            // is read.
            string strDescription = "";

            try
            {
                XMLUtils.GetAttributeValue(node, HierObject.DESCDATA_HIEROBJECT_DESCRIPTION, ref m_strDescription, "");
                XMLUtils.GetAttributeValue(node, HierObject.DESCDATA_TAGGEDOBJECT_DOCTAG, ref m_tag, 0);

                // Only the first LoadDocks element is used, and each of its child nodes
                // contributes one name; children with Description "B" and then "A" end up as ["A",
                // "B"] after the sort.
                foreach (XmlNode childnode in node.SelectSingleNode(DESCDATA_LOADDOCKS))
                {
                    XMLUtils.GetAttributeValue(childnode, DESCDATA_HIEROBJECT_DESCRIPTION, ref strDescription, "");
                    m_listLoadDocks.Add(strDescription);
                }
                // Sorts with the default string comparison for the current culture and keeps
                // duplicate names.
                m_listLoadDocks.Sort();

                foreach (XmlNode childnode in node.SelectSingleNode(DESCDATA_UNLOADDOCKS))
                {
                    XMLUtils.GetAttributeValue(childnode, DESCDATA_HIEROBJECT_DESCRIPTION, ref strDescription, "");
                    // Adds to any names already held, because the list is not cleared before
                    // loading.
                    m_listUnloadDocks.Add(strDescription);
                }
                m_listUnloadDocks.Sort();

            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        public override void SaveToXML(ref XmlNode node)
        {
        }
        // implements IComparable
        int IComparable.CompareTo(object obj)
        {
            Fleet objOther = obj as Fleet;
            if (objOther != null)
            {
                return (this.Description.CompareTo(objOther.Description));
            }
            else
            {
                throw new ArgumentException("Fleet.IComparable.CompareTo Object is not a Fleet");
            }
        }

    }
}
