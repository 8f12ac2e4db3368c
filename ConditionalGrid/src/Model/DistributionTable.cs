/*
 * Holds one distribution table entry with a description and a kind, reads and writes them as XML
 * attributes on top of the base tagged-object data, and orders entries for sorted display.
 * LoadFromXML and the ref overload of SaveToXML each call the base class first and then handle the
 * description and kind. The parameterless SaveToXML wraps the ref overload in a new document and
 * returns its text. A none entry reports an empty description and sorts ahead of every real table.
 * Errors during load or save are traced and shown in a message box rather than thrown to the
 * caller.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using OBBEBEX.Shared;

namespace ConditionalGrid.Model
{
    public class DistributionTable : TaggedObject, IComparable
    {
        /// <summary>
        /// The numeric values are what SaveToXML writes to the DistributionKind attribute and
        /// LoadFromXML casts back, so renumbering them changes the meaning of stored data; eUnknown
        /// is never written.
        /// </summary>
        public enum DistributionKindType
        {
            eUnknown = -1,
            eFailureDistribution = 0,
            eRepairDistribution = 1,
            eOtherDistribution = 2
        }
        /// <summary>
        /// eNoneEntry marks an entry whose description reads as empty and which CompareTo places
        /// first; m_entryType starts as eDistributionTable.
        /// </summary>
        public enum EntryType
        {
            eDistributionTable = 0, eNoneEntry = 1
        };
        /// <summary>
        /// XML element and attribute names; the parameterless SaveToXML names its root element with
        /// DESCDATA_DISTRIBUTIONTABLE.
        /// </summary>
        public const string DESCDATA_DISTRIBUTIONTABLES = "CDFTables";
        public const string DESCDATA_DISTRIBUTIONTABLE = "CDFTable";
        public const string DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION = "Description";
        public const string DESCDATA_DISTRIBUTIONTABLE_KIND = "DistributionKind";
        protected EntryType m_entryType = EntryType.eDistributionTable;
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
        /// <summary>
        /// Backing text for Description; it is saved and loaded as it stands even for a none entry,
        /// whose getter still returns an empty string.
        /// </summary>
        protected string m_strDescription = "";
        public DistributionKindType DistributionKind { get; set; } = DistributionKindType.eUnknown;
        /// <summary>
        /// Sets the inherited fields to fixed values, with a new GUID string for each instance, so
        /// two separately created tables never share one.
        /// </summary>
        public DistributionTable()
        {
            m_strDyncreate = "CDistributionTable";
            m_strItemGuid = System.Guid.NewGuid().ToString();
            m_strStockObject = "0";
        }
        /// <summary>
        /// Returns Description, so a none entry is displayed as an empty string wherever these
        /// objects are listed.
        /// </summary>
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
        public override void LoadFromXML(XmlNode node)
        {
            // Starts at -1, which is also the default given to GetAttributeValue, so a node
            // without a DistributionKind attribute ends as eUnknown.
            int kindInt = -1;
            try
            {
                base.LoadFromXML(node);
                // The description is read from the Description attribute that SaveToXML writes,
                // falling back to the element's inner text, which is how the host sends it.
                XmlAttribute descAttr = node.Attributes?[DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION];
                m_strDescription = descAttr != null ? descAttr.Value : node.InnerText;
                // Example: DistributionKind="1" gives kindInt 1 and eRepairDistribution; no
                // attribute leaves -1 and eUnknown. Any other integer is cast as it is.
                XMLUtils.GetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, ref kindInt, -1);
                DistributionKind = (DistributionKindType)kindInt;
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                base.SaveToXML(ref node);
                XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION, m_strDescription);
                // eUnknown is left out, so reloading a table saved with an unknown kind finds no
                // attribute, reads -1 again and keeps eUnknown.
                if (DistributionKindType.eUnknown != DistributionKind)
                {
                    XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, (int)DistributionKind);
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Returns the table as an XML string with a declaration and a CDFTable root element, or an
        /// empty string if any step fails.
        /// </summary>
        public string SaveToXML()
        {
            string strResult = "";
            XmlNode nodeRoot = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNamespaceManager nsmRequest = new XmlNamespaceManager(xmlDoc.NameTable);
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
                nodeRoot = xmlDoc.CreateElement(DESCDATA_DISTRIBUTIONTABLE);
                // The root is created by xmlDoc, so the ref overload can add attributes to it
                // before it is appended as the document element.
                SaveToXML(ref nodeRoot);
                xmlDoc.AppendChild(nodeRoot);
                strResult = XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
            return strResult;
        }
        // IComparable interface
        int IComparable.CompareTo(object obj)
        {
            // A null argument or one of another type falls through to the ArgumentException below.
            DistributionTable ltable = obj as DistributionTable;
            if (ltable != null)
            {
                // A none entry always sorts before real tables. Two none entries compare equal.
                if (EntryType.eNoneEntry == EntryTypeProp)
                {
                    return EntryType.eNoneEntry == ltable.EntryTypeProp ? 0 : -1;
                }
                if (EntryType.eNoneEntry == ltable.EntryTypeProp)
                {
                    return 1;
                }
                // Two real tables order by Description using the current culture's string
                // comparison; for example "alpha" sorts before "Beta".
                return Description.CompareTo(ltable.Description);
            }
            else
            {
                throw new ArgumentException("DistributionTable.IComparable.CompareTo Object is not a DistributionTable");
            }
        }
    }
}
