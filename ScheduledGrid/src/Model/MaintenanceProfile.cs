using System;
using System.Linq;

using OBBEBEX.Shared;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

namespace ScheduledGrid.Model
{
    /// <summary>
    /// Represents one instance of a maintenance profile for the Maintenance Profile listbox
    /// </summary>
    public class MaintenanceProfile : TaggedObject, System.IComparable
    {
        #region XML Consts
        /// <summary>
        /// These are the element names used for profile lists; SaveToXML() names the root element
        /// with "Profile".
        /// </summary>
        public const string DESCDATA_MAINTENANCEPROFILES = "Profiles";          //database expected values
        public const string DESCDATA_MAINTENANCEPROFILE = "Profile";            //database expected values
        public const string DESCDATA_MAINTENANCEPROFILE_DESCRIPTION = "Description";          //database expected values
        #endregion

        /// <summary>
        /// allow this structure to have Dummy type objects added at End of collections for create and No entry purposes
        /// </summary>
        public enum EntryType
        {
            eMaintenanceProfile,
            eNoneEntry,
            eCreateEntry,
        }

        #region Protected Properties
        protected EntryType m_entryType = EntryType.eMaintenanceProfile;  // came from database or user entered during run.
        protected string m_strDescription = "";
        #endregion

        #region Exposed Properties
        public EntryType EntryTypeProp
        {
            get { return m_entryType; }
            set { m_entryType = value; }
        }
        public string Description
        {
            get { return GetDescription(); }
            set { SetDescription(value); }
        }
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public MaintenanceProfile()
        {
            // These identify the object to the TaggedObject base. A new GUID is made for every
            // instance, so two profiles never share an item GUID.
            m_strDyncreate = "CMaintenanceProfile";
            m_strItemGuid = Guid.NewGuid().ToString();
            m_strStockObject = "0";
        }

        /// <summary>
        /// returns the description of the object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Pick lists show ToString, so placeholders show their fixed captions.
            return Description;
        }

        /// <summary>
        /// returns the description of the object
        /// normally this is just the description, but when the object
        /// is no entry or create new the object is overridden to show
        /// alternate text
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            // While the entry is a placeholder, the stored m_strDescription is hidden but kept.
            if (EntryType.eNoneEntry == m_entryType)
            {
                return "None";
            }
            else if (EntryType.eCreateEntry == m_entryType)
            {
                return "Create/Edit...";
            }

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
                // The description is read from the attribute that SaveToXML writes, falling back to
                // the inner text when the attribute is absent.
                XmlAttribute descAttr = node.Attributes?[DESCDATA_MAINTENANCEPROFILE_DESCRIPTION];
                m_strDescription = descAttr != null ? descAttr.Value : node.InnerText;
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// set XML attributes from our local eqivilants
        /// </summary>
        /// <param name="node"></param>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                base.SaveToXML (ref node);
                // This writes the raw m_strDescription, not the placeholder caption, so a None or
                // Create entry saves its stored text.
                XMLUtils.SetAttributeValue(node, DESCDATA_MAINTENANCEPROFILE_DESCRIPTION, m_strDescription);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// create a XML string of this object
        /// </summary>
        /// <param name="node"></param>
        public string SaveToXML()
        {
            string strResult = "";
            XmlNode node = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));

                // The node must be created before the call, because the override writes attributes
                // into it.
                node = xmlDoc.CreateElement(DESCDATA_MAINTENANCEPROFILE);
                SaveToXML(ref node);
                xmlDoc.AppendChild(node);
                // On failure, an empty string is returned after the error is shown.
                strResult = XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return strResult;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// pass a comparison of the Description
        /// </summary>
        /// <param name="obj">MaintenanceProfile</param>
        /// <returns></returns>
        int System.IComparable.CompareTo(object obj)
        {
            // Non-profile arguments, including null, throw ArgumentException.
            MaintenanceProfile otherProfile = obj as MaintenanceProfile;

            if (otherProfile != null)
            {
                // None sorts before everything, then Create, then real profiles by Description.
                // For example, None, Create/Edit..., "Brakes" and "Wheels" sort in that order.
                if (EntryTypeProp == EntryType.eNoneEntry)
                {
                    return otherProfile.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
                }
                else if (otherProfile.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return 1;
                }
                else if (EntryTypeProp == EntryType.eCreateEntry)
                {
                    return otherProfile.EntryTypeProp == EntryType.eCreateEntry ? 0 : -1;
                }
                else if (otherProfile.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return 1;
                }
                else
                {
                    return Description.CompareTo(otherProfile.Description);
                }
            }
            else
            {
                throw new System.ArgumentException("MaintenanceProfile.IComparable.CompareTo Object is not a MaintenanceProfile");
            }
        }
        #endregion
    }
}
