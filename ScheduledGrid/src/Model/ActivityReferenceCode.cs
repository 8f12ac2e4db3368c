using System;
using System.Linq;

using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using OBBEBEX.Shared;

namespace ScheduledGrid.Model
{
    /// <summary>
    /// Represents one instance of a manual one-line entry to the grid view
    /// </summary>
    public class ActivityReferenceCode : System.IComparable
    {
        #region XML Consts
        /// <summary>
        /// The code text is the node's inner text and the description is its Desc attribute, so
        /// LoadFromXML reads these names. Changing them breaks loading of stored codes.
        /// </summary>
        public const string DESCDATA_ACTIVITYREFERENCECODES = "ActivityRefCodes";       // root nodes for manual activities
        public const string DESCDATA_ACTIVITYREFERENCECODE = "Code";                    // root nodes for manual activities
        public const string DESCDATA_ACTIVITYREFERENCECODE_DESCRIPTION = "Desc";        // root nodes for manual activities
        #endregion

        /// <summary>
        /// allow this structure to have Dummy type objects added at End of collections for create and No entry purposes
        /// </summary>
        public enum EntryType
        {
            eScheduledActivityCode,
            eNoneEntry,
            eCreateEntry
        }

        #region Protected Properties
        /// <summary>
        /// The default is a real code. Placeholders must set EntryTypeProp explicitly after
        /// construction.
        /// </summary>
        protected EntryType m_entryType = EntryType.eScheduledActivityCode;  // came from database or user entered during run.
        protected string m_strCode = "";
        protected string m_strDescription = "";
        #endregion

        #region Exposed Properties
        public EntryType EntryTypeProp
        {
            get { return m_entryType; }
            set { m_entryType = value; }
        }
        public string Code
        {
            // This goes through GetCode, so placeholder entries show their fixed text instead of
            // m_strCode.
            get { return GetCode(); }
            set { SetCode(value); }
        }
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public ActivityReferenceCode()
        {
        }

        /// <summary>
        /// returns the code of the object
        /// normally this is just the code, but when the object
        /// is no entry or create new the object is overridden to show
        /// alternate text
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // List boxes display ToString, so a None entry shows as an empty item and a Create
            // entry shows as "Create...".
            return Code;
        }

        /// <summary>
        /// returns the code of the object
        /// normally this is just the code, but when the object
        /// is no entry or create new the object is overridden to show
        /// alternate text
        /// </summary>
        /// <returns></returns>
        public string GetCode()
        {
            // The stored m_strCode is ignored while the entry is a placeholder. It still comes
            // back once the entry type is set back to eScheduledActivityCode.
            if (EntryType.eNoneEntry == m_entryType)
            {
                return ""; // used by caller to set as blank;
            }
            else if (EntryType.eCreateEntry == m_entryType)
            {
                return "Create...";
            }

            return m_strCode;
        }

        /// <summary>
        /// set the code of the object
        /// </summary>
        /// <returns></returns>
        public void SetCode(string strDesc)
        {
            // The value is stored raw. It only appears through Code while the entry type is
            // eScheduledActivityCode.
            m_strCode = strDesc;
        }

        #region XML Load/Save functions

        /// <summary>
        /// extract attributes from Xml to set initial state of this object
        /// </summary>
        /// <param name="node"></param>
        public void LoadFromXML(XmlNode node)
        {
            try
            {
                // The whole inner text becomes the code, including any whitespace inside the
                // element.
                m_strCode = node.InnerText;
                // If the Desc attribute is absent, the description falls back to an empty string.
                XMLUtils.GetAttributeValue(node, DESCDATA_ACTIVITYREFERENCECODE_DESCRIPTION, ref m_strDescription, "");
            }
            catch (System.Exception ex)
            {
                // Load failures are reported to the user and traced, not rethrown, so the object
                // keeps whatever fields were set before the failure.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// set XML attributes from our local eqivilants
        /// </summary>
        /// <param name="node"></param>
        public void SaveToXML(ref XmlNode node)
        {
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

                SaveToXML(ref node);
                xmlDoc.AppendChild(node);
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
        /// pass a comparison of the Code
        /// </summary>
        /// <param name="obj">ActivityReferenceCode</param>
        /// <returns></returns>
        int System.IComparable.CompareTo(object obj)
        {
            // Only another ActivityReferenceCode can be compared; any other type or null throws
            // ArgumentException.
            ActivityReferenceCode code = obj as ActivityReferenceCode;

            if (code != null)
            {
                // The None entry sorts first, then Create, then real codes in ordinal-culture
                // string order of Code. For example, None, Create, "A12" and "B03" sort in that
                // order.
                if (EntryTypeProp == EntryType.eNoneEntry)
                {
                    return code.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
                }
                else if (code.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return 1;
                }
                else if (EntryTypeProp == EntryType.eCreateEntry)
                {
                    return code.EntryTypeProp == EntryType.eCreateEntry ? 0 : -1;
                }
                else if (code.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return 1;
                }
                else
                {
                    // Both sides are real codes here, so Code returns m_strCode. A null code from
                    // SetCode(null) would throw here.
                    return Code.CompareTo(code.Code);
                }
            }
            else
            {
                throw new System.ArgumentException("ScheduledActivityCode.IComparable.CompareTo Object is not a ScheduledActivityCode");
            }
        }
        #endregion
    }
}
