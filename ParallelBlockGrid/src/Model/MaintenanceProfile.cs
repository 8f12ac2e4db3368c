namespace ParallelBlockGrid.Model
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Windows.Forms;
    using System.Diagnostics;

    /// <summary>
    /// This object represents a logical grouping and organization of process data.
    /// MaintenanceProfile lets users dictate a group of processes that should occur,
    /// and the user can create a permanent, named, storable configuration object.
    /// </summary>
    public class MaintenanceProfile : TaggedObject, IComparable
    {
        /// <summary>
        /// Element name for a list of profiles; only the single-profile name is used in this file.
        /// </summary>
        public const string DESCDATA_MAINTENANCEPROFILES = "Profiles";
        public const string DESCDATA_MAINTENANCEPROFILE = "Profile";
        public const string DESCDATA_MAINTENANCEPROFILE_DESCRIPTION = "Description";

        #region Properties

        /// <summary>
        /// Kind of list entry, so the two placeholder choices can be mixed with real profiles in
        /// one sorted list.
        /// </summary>
        public enum EntryType
        {
            eMaintenanceProfile = 0,
            eNoneEntry = 1,
            eCreateEntry = 2
        }

        /// <summary>
        /// NOT PERSISTED IN XML.
        /// This is a temp property
        /// to signify whether this MaintenanceProfile in the master list is a special profile,
        /// e.g. "None" or "Create/Edit..."
        /// </summary>
        protected EntryType m_entryType;
        /// <summary>
        /// Not serialized; a loaded profile keeps whatever value it had before LoadFromXML,
        /// eMaintenanceProfile for a new object.
        /// </summary>
        public EntryType EntryTypeProp
        {
            get
            {
                return this.m_entryType;
            }
            set
            {
                this.m_entryType = value;
            }
        }

        /// <summary>
        /// Description, question, or title for the maintenance profile.
        /// </summary>
        protected string m_strDescription = "";
        public string Description
        {
            get
            {
                return this.GetDescription();
            }
            set
            {
                this.SetDescription(value);
            }
        }

        #endregion

        #region Construction

        public MaintenanceProfile()
        {
            // Overwrites the base defaults, so a fresh profile saves with _DYNCREATE
            // "CMaintenanceProfile" and IsStockObject "0".
            this.m_strDyncreate = "CMaintenanceProfile";
            // The base constructor already assigned a GUID; this replaces it with another new one.
            this.m_strItemGuid = Guid.NewGuid().ToString();
            this.m_strStockObject = "0";
        }

        #endregion

        public override string ToString()
        {
            return this.Description;
        }

        // Accessor and Mutator

        /// <summary>
        /// Returns m_strDescription. Handles a special case for MaintenanceProfile
        /// based on EntryType.
        /// </summary>
        /// <returns>The MaintenanceProfile description or the text of the special entry.</returns>
        public string GetDescription()
        {
            string strDesc = "";

            // Placeholder entries show fixed text and ignore m_strDescription, so renaming them
            // has no visible effect.
            if (EntryType.eNoneEntry == this.m_entryType)
            {
                strDesc = "None";
            }
            else if (EntryType.eCreateEntry == this.m_entryType)
            {
                strDesc = "Create/Edit...";
            }
            else
            {
                strDesc = this.m_strDescription;
            }
            return strDesc;
        }

        /// <summary>
        /// Sets m_strDescription.
        /// </summary>
        /// <param name="strDesc">A new description for the maintenance profile.</param>
        public void SetDescription(string strDesc)
        {
            this.m_strDescription = strDesc;
        }

        // Serialization - see TaggedObject.cs as well

        /// <summary>
        /// Overriden so the description is read from the Description attribute
        /// of the MaintenanceProfile node.
        /// </summary>
        /// <param name="node"></param>
        public override void LoadFromXML(XmlNode node)
        {
            try
            {
                base.LoadFromXML(node);

                // Reads the description from the Description attribute written by SaveToXML,
                // falling back to the node's inner text when the attribute is absent.
                XmlAttribute attrDesc = node.Attributes[MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE_DESCRIPTION];
                this.m_strDescription = (null != attrDesc) ? attrDesc.Value : node.InnerText;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                // Errors are reported to the user and swallowed, so a failed load leaves the
                // object partly filled.
                MessageBox.Show(e.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Overriden so the description is stored as an attribute
        /// of the MaintenanceProfile node.
        /// </summary>
        /// <param name="node"></param>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                base.SaveToXML(ref node);

                // Runs after the base attributes so all five values are written as attributes of
                // the same node.
                XMLUtils.SetAttributeValue(node, MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE_DESCRIPTION, m_strDescription);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// <para>Convert this object to well-formatted XML for retrieval or storage.</para>
        /// </summary>
        /// <returns>Xml of the MaintenanceProfile</returns>
        public string SaveToXML()
        {
            string strResult = "";
            XmlNode thisNode = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNamespaceManager xmlNsMgr = new XmlNamespaceManager(doc.NameTable);
                // Declaration has no encoding or standalone value.
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));

                thisNode = doc.CreateElement(MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE);
                // Attributes are written before the node is appended, and the node becomes the
                // document root.
                this.SaveToXML(ref thisNode); // Attributes of MaintenanceProfile

                doc.AppendChild(thisNode);

                strResult = XMLUtils.GetXMLFromDocument(doc, false, false);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ParallelBlockGridCtrl.ProductName);
            }

            // Returns an empty string when serialization fails, after the error has been shown.
            return strResult;
        }

        /// <summary>
        /// Used to compare two MaintenanceProfile objects.
        /// </summary>
        /// <param name="obj">The other MaintenanceProfile object</param>
        /// <returns>-1 if less than the other, 0 if equal, +1 if greater than the other</returns>
        int IComparable.CompareTo(object obj)
        {
            MaintenanceProfile otherProfile = obj as MaintenanceProfile;

            if (null != otherProfile)
            {
                // Order is None first, then Create/Edit..., then real profiles by Description. Two
                // entries of the same placeholder kind compare equal.
                if (this.EntryTypeProp == otherProfile.EntryTypeProp && this.EntryTypeProp != EntryType.eMaintenanceProfile)
                {
                    return 0;
                }
                else if (this.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return -1;
                }
                else if (otherProfile.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return 1;
                }
                else if (this.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return -1;
                }
                else if (otherProfile.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return 1;
                }
                else
                {
                    // Uses culture-sensitive string comparison; a null Description on this side
                    // throws NullReferenceException.
                    return this.Description.CompareTo(otherProfile.Description);
                }
            }
            else
            {
                // Null is also rejected here, so sorting a list that holds null or non-profile
                // items throws.
                throw new ArgumentException("MaintenanceProfile.IComparable.CompareTo Object is not a MaintenanceProfile");
            }

        }
    }
}
