/*
 * Represents one failure mode code with its description, plus two placeholder entries labelled
 * "None" and "Create...". LoadFromXML takes the code from the node's inner text and the
 * description from its Desc attribute, reporting any error in a message box instead of throwing.
 * ToString returns the code, so list displays show the code or the placeholder label. CompareTo
 * orders None first, then Create..., then real codes by string comparison.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using OBBEBEX.Shared;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace EquipmentGrid.Model
{
    public class FailureModeCode : IComparable
    {
        public const string DESCDATA_FAILUREMODECODES = "FailureModeCodes";
        public const string DESCDATA_FAILUREMODECODE = "Code";
        public const string DESCDATA_FAILUREMODECODE_DESCRIPTION = "Desc";

        /// <summary>
        /// For eNoneEntry and eCreateEntry, GetCode returns a fixed label no matter what m_strCode
        /// holds.
        /// </summary>
        public enum EntryType
        {
            eFailureModeCode,
            eNoneEntry,
            eCreateEntry
        }
        protected EntryType m_entryType;
        public EntryType EntryTypeProp
        {
            get
            {
                return m_entryType;
            }
            set
            {
                m_entryType = value;
            }
        }

        public string Code
        {
            get
            {
                return GetCode();
            }
            set
            {
                SetCode(value);
            }
        }

        protected string m_strCode = "";

        public string Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                m_strDescription = value;
            }
        }
        protected string m_strDescription = "";

        public FailureModeCode()
        {
        }
        public override string ToString()
        {
            return Code;
        }
        /// <summary>
        /// For example, an entry of type eCreateEntry whose stored code is "F12" returns
        /// "Create...", and ToString shows the same text.
        /// </summary>
        public string GetCode()
        {
            if (EntryType.eNoneEntry == m_entryType)
            {
                return "None";
            }
            if (EntryType.eCreateEntry == m_entryType)
            {
                return "Create...";
            }
            return m_strCode;
        }
        /// <summary>
        /// Stores the raw code only; while the entry is None or Create, the stored value has no
        /// effect on the displayed code.
        /// </summary>
        public void SetCode(string strDesc)
        {
            m_strCode = strDesc;
        }
        /// <summary>
        /// A missing Desc attribute leaves the description as "", through the default value passed
        /// to GetAttributeValue.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            try
            {
                m_strCode = node.InnerText;
                XMLUtils.GetAttributeValue(node, DESCDATA_FAILUREMODECODE_DESCRIPTION, ref m_strDescription, "");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, EquipmentGridCtrl.ProductName);
            }
        }
        public void SaveToXML(ref XmlNode node)
        {
        }
        /// <summary>
        /// Returns the document text, or an empty string if any step throws.
        /// </summary>
        public string SaveToXML()
        {
            string strXML = "";

            XmlNode nodeCode = null;
            try
            {
                XmlDocument xdoc = new XmlDocument();
                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xdoc.NameTable);

                // Create Format Declaration
                xdoc.AppendChild(xdoc.CreateXmlDeclaration("1.0", null, null));

                SaveToXML(ref nodeCode);                
                xdoc.AppendChild(nodeCode);
                strXML = XMLUtils.GetXMLFromDocument(xdoc, false, false);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, EquipmentGridCtrl.ProductName);
            }

            return strXML;
        }
        #region IComparable Members

        /// <summary>
        /// None ranks below everything, so None against Create... gives -1. Create... ranks below
        /// every real code, so Create... against "A01" gives -1. Real codes use string CompareTo,
        /// so "B02" against "A01" is positive. Null or another type throws ArgumentException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            FailureModeCode compareObj = obj as FailureModeCode;
            if (compareObj != null)
            {
                if (this.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return compareObj.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
                }
                if (compareObj.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return 1;
                }
                if (this.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return compareObj.EntryTypeProp == EntryType.eCreateEntry ? 0 : -1;
                }
                if (compareObj.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return 1;
                }
                return this.Code.CompareTo(compareObj.Code);
            }
            else
            {
                throw new ArgumentException("FailureModeCode.IComparable.CompareTo Object is not a FailureModeCode");
            }
        }

        #endregion

    }
}
