/*
 * Represents one entry in a list of maintenance profiles: either a real profile or one of two
 * special rows, None and Create/Edit..., chosen by EntryTypeProp. The displayed description comes
 * from GetDescription, which substitutes fixed labels for the special rows. The stored text is
 * what gets saved to and loaded from the Description attribute, alongside the TaggedObject
 * attributes. The parameterless SaveToXML wraps one profile in its own XML document and returns it
 * as text, and CompareTo sorts the special rows ahead of the real ones.
 */
namespace ConditionalGrid.Model {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;
    using OBBEBEX.Shared;

    public class MaintenanceProfile : TaggedObject, IComparable {
        /// <summary>
        /// These are element names for a set of profiles and for a single profile; SaveToXML() uses
        /// the single-profile name for its root element.
        /// </summary>
        public const string DESCDATA_MAINTENANCEPROFILES = "Profiles";
        public const string DESCDATA_MAINTENANCEPROFILE = "Profile";
        public const string DESCDATA_MAINTENANCEPROFILE_DESCRIPTION = "Description";

        /// <summary>
        /// eMaintenanceProfile is the first member, so a new object counts as a real profile until
        /// EntryTypeProp is changed.
        /// </summary>
        public enum EntryType {
            eMaintenanceProfile,
            eNoneEntry,
            eCreateEntry
        }

        public string Description {
            get {
                return this.GetDescription();
            }
            set {
                this.SetDescription(value);
            }
        }

        /// <summary>
        /// Setting this raises no change notification, and the entry type is neither saved nor
        /// loaded, so it has to be set again after loading.
        /// </summary>
        public EntryType EntryTypeProp {
            get {
                return this.m_entryType;
            }
            set {
                this.m_entryType = value;
            }
        }

        protected EntryType m_entryType;
        protected string m_strDescription = "";

        //	 Constructor...
        public MaintenanceProfile() {
            // The base constructor has already run and set a GUID, which this line replaces with
            // another fresh one; the class name here is what gets written as _DYNCREATE.
            this.m_strDyncreate = "CMaintenanceProfile";
            this.m_strItemGuid = Guid.NewGuid().ToString();
            this.m_strStockObject = "0";
        }

        // To display the Class Info right in the tree
        public override string ToString() {
            return Description;
        }

        //-------------------------
        // GetDescription
        //-------------------------
        public string GetDescription() {
            // For the special rows the stored text is ignored: an eNoneEntry shows "None" even
            // after SetDescription, and switching back to eMaintenanceProfile shows the stored
            // text again.
            if (this.m_entryType == EntryType.eNoneEntry) {
                return "None";
            } else if (this.m_entryType == EntryType.eCreateEntry) {
                return "Create/Edit...";
            }
            return this.m_strDescription;
        }

        //-------------------------
        // SetDescription
        //-------------------------
        public void SetDescription(string strDesc) {
            // Stores the text for any entry type and raises no notification; only real profiles
            // display it, but SaveToXML writes it for every type.
            this.m_strDescription = strDesc;
        }

        //	 Load from XML stream...
        public override void LoadFromXML(XmlNode node) {
            try {
                base.LoadFromXML(node);    // load xml/attributes from base class
                // The description is read from the "Description" attribute written by SaveToXML,
                // falling back to the node's inner text when that attribute is absent.
                XmlAttribute attrDesc = (node.Attributes != null) ? node.Attributes[DESCDATA_MAINTENANCEPROFILE_DESCRIPTION] : null;
                this.m_strDescription = (attrDesc != null) ? attrDesc.Value : node.InnerText;
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }

        //	 Save this object to xml stream passed in
        //
        public override void SaveToXML(ref XmlNode node) {
            try {
                base.SaveToXML(ref node);    // save xml/attributes to base class
                XMLUtils.SetAttributeValue(node, DESCDATA_MAINTENANCEPROFILE_DESCRIPTION, this.m_strDescription);
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }

        // Save this object to xml stream passed in
        //
        public string SaveToXML() {
            // Stays empty, and is returned as such, if building or serialising the document fails.
            string strTemp = "";
            XmlNode node = null;
            try {
                // Create xml output
                XmlDocument xdoc = new XmlDocument();
                XmlNamespaceManager NsResolve = new XmlNamespaceManager(xdoc.NameTable);
                XmlDeclaration xmlDecl = 
                    xdoc.CreateXmlDeclaration("1.0", null, null);
                // The declaration is appended before the root so it comes first in the output, and
                // the root is appended only after SaveToXML(ref) has filled its attributes.
                xdoc.AppendChild(xmlDecl);
                node = xdoc.CreateElement(DESCDATA_MAINTENANCEPROFILE);
                this.SaveToXML(ref node);
                xdoc.AppendChild(node);
                strTemp = XMLUtils.GetXMLFromDocument(xdoc, false, false);
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }

            return strTemp;
        }

        // to implement IComparable
        int IComparable.CompareTo(object obj) {
            MaintenanceProfile profile = obj as MaintenanceProfile;
            if (profile != null) {
                // Sort order is the None row first, then the Create/Edit row, then real profiles
                // by description. When both entries are the same special type the result is 0.
                if (this.EntryTypeProp == EntryType.eNoneEntry) {
                    return (profile.EntryTypeProp == EntryType.eNoneEntry) ? 0 : -1;
                } else if (profile.EntryTypeProp == EntryType.eNoneEntry) {
                    return 1;
                } else if (this.EntryTypeProp == EntryType.eCreateEntry) {
                    return (profile.EntryTypeProp == EntryType.eCreateEntry) ? 0 : -1;
                } else if (profile.EntryTypeProp == EntryType.eCreateEntry) {
                    return 1;
                } else {
                    // Real profiles compare descriptions with string.CompareTo, which is
                    // culture-sensitive. For example, sorting [profile "B", Create/Edit, None,
                    // profile "A"] gives None, Create/Edit, A, B.
                    return this.Description.CompareTo(profile.Description);
                }
            } else {
                // A null argument also ends up here, because the as cast yields null.
                throw new ArgumentException("MaintenanceProfile.IComparable.CompareTo Object is not a MaintenanceProfile");
            }
        }
    }
}
