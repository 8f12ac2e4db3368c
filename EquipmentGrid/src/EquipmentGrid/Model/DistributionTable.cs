/*
 * Holds one distribution table entry, with a description and a distribution kind, on top of the
 * shared tagged-object base. LoadFromXML and SaveToXML call the base class first, then read or
 * write the Description and DistributionKind attributes on the same node. The parameterless
 * SaveToXML wraps that node as the root of a new document and returns it as text. Errors during
 * load or save are written to the trace and shown in a message box, never rethrown. CompareTo
 * sorts the placeholder entry ahead of all real tables and orders the rest by description.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using OBBEBEX.Shared;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace EquipmentGrid.Model
{
    public class DistributionTable : OBBEBEX.Shared.EquipmentGrid.TaggedObject, IComparable
    {
        public const string DESCDATA_DISTRIBUTIONTABLES = "CDFTables";
        public const string DESCDATA_DISTRIBUTIONTABLE = "CDFTable";
        public const string DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION = "Description";
        public const string DESCDATA_DISTRIBUTIONTABLE_KIND = "DistributionKind";

        /// <summary>
        /// eNoneEntry marks a placeholder item: GetDescription returns an empty string for it, and
        /// CompareTo sorts it before every real table.
        /// </summary>
        public enum EntryType
        {
            eDistributionTable,
            eNoneEntry,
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

        public string Description
        {
            get
            {
                return GetDescription();
            }
            set
            {
                SetDescription(value);
            }
        }
        protected string m_strDescription = "";

        //Kind of Distribution
        public enum DistributionKindType
        {
            eUnknown = -1,
            eFailureDistribution = 0,
            eRepairDistribution = 1,
            eOtherDistribution = 2
        }

        /// <summary>
        /// eUnknown (-1) is the default; SaveToXML leaves out the kind attribute for it, and
        /// LoadFromXML falls back to it when the attribute is missing.
        /// </summary>
        public DistributionKindType DistributionKind { get; set; } = DistributionKindType.eUnknown;

        public DistributionTable() : base()
        {
            // Fills the base-class fields: the dyncreate name, a new GUID string for each
            // instance, and a stock-object value of "0".
            m_strDyncreate = "CDistributionTable";
            m_strItemGuid = System.Guid.NewGuid().ToString();
            m_strStockObject = "0";
        }
        public override string ToString()
        {
            return Description;
        }
        public string GetDescription()
        {
            if (EntryType.eNoneEntry == m_entryType)
            {
                return "";
            }
            return m_strDescription;
        }
        public void SetDescription(string strDesc)
        {
            m_strDescription = strDesc;
        }
        /**
         * LoadFromXML - Read from XML
         */
        public override void LoadFromXML(XmlNode node)
        {
            try
            {
                base.LoadFromXML(node);

                // The description is read from the Description attribute that SaveToXML writes;
                // without that attribute, the node's inner text is used.
                XmlAttribute descAttr = node.Attributes?[DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION];
                m_strDescription = descAttr != null ? descAttr.Value : node.InnerText;
                int nKind = -1;
                // The local starts at -1 and the default passed is eUnknown, so a node without a
                // DistributionKind attribute loads as eUnknown.
                XMLUtils.GetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, ref nKind, (int)DistributionKindType.eUnknown);
                DistributionKind = (DistributionKindType)nKind;
            }
            catch (Exception e)
            {
                // On failure the object keeps whatever fields were set before the exception, and
                // the caller gets no error.
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, EquipmentGridCtrl.ProductName);
            }
        }
        /**
         * SaveToXML, Save to XML
         */
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                base.SaveToXML(ref node);

                XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION, m_strDescription);
                // Writing the kind only when it is known means a later load of this node yields
                // eUnknown again through the attribute default.
                if (DistributionKindType.eUnknown != DistributionKind)
                {
                    XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, (int)DistributionKind);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, EquipmentGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Returns the document text, or an empty string if any step throws.
        /// </summary>
        public string SaveToXML()
        {
            string strXML = "";

            XmlNode nodeTable = null;
            try
            {
                XmlDocument xdoc = new XmlDocument();
                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xdoc.NameTable);

                // Create Format Declaration
                xdoc.AppendChild(xdoc.CreateXmlDeclaration("1.0", null, null));
                nodeTable = xdoc.CreateElement(DESCDATA_DISTRIBUTIONTABLE);
                // nodeTable is passed by ref, so the node appended as the root is whatever the
                // overload leaves in the variable.
                SaveToXML(ref nodeTable);                
                xdoc.AppendChild(nodeTable);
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
        /// Two placeholder entries compare equal, and a placeholder is less than any real table.
        /// Other tables use string CompareTo on Description, so "Weibull" against "Exponential"
        /// gives a positive result. Null or any other type throws ArgumentException, because the
        /// as-cast yields null.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            DistributionTable compareObj = obj as DistributionTable;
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
                return this.Description.CompareTo(compareObj.Description);
            }
            else
            {
                throw new ArgumentException("DistributionTable.IComparable.CompareTo Object is not a DistributionTable");
            }
        }

        #endregion
    }
}
