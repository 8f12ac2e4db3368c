/*
 * Holds a distribution table's description and kind on top of TaggedObject, and reads and writes
 * them as XML attributes. The constructor fills the inherited tag fields and assigns a new GUID.
 * LoadFromXML and SaveToXML call the base class first and then handle the Description and
 * DistributionKind attributes. The string overload of SaveToXML wraps the node version in a new
 * document. A "none" entry shows an empty description and sorts first.
 */
using OBBEBEX.Shared;
using System;
using System.Diagnostics;
using System.Xml;
using System.Windows;

namespace ScheduledGrid.Model
{
	public class DistributionTable : TaggedObject, System.IComparable
	{
		public const String DESCDATA_DISTRIBUTIONTABLES = "CDFTables";
		public const String DESCDATA_DISTRIBUTIONTABLE = "CDFTable";
        public const String DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION = "Description";
        public const String DESCDATA_DISTRIBUTIONTABLE_KIND = "DistributionKind";
		public enum EntryType
		{
			eDistributionTable,
			eNoneEntry,
		}
		protected EntryType m_entryType = EntryType.eDistributionTable;
		public EntryType EntryTypeProp
		{
			get { return m_entryType; }
			set { m_entryType = value; }
		}
		protected string m_strDescription = "";
		public string Description
		{
			get { return GetDescription(); }
			set { SetDescription(value); }
		}
        //===============================================================================
        public enum DistributionKindType
        {
            /// <summary>
            /// Because this member is -1, the remaining kinds are numbered 0, 1 and 2, so a stored
            /// "1" loads as eRepairDistribution.
            /// </summary>
            eUnknown = -1,              // Set this one to this value since its referenced in xml
            eFailureDistribution,
            eRepairDistribution,
            eOtherDistribution
        }
        /// <summary>
        /// Stays eUnknown unless it is set or loaded, and in that state SaveToXML writes no kind
        /// attribute.
        /// </summary>
        public DistributionKindType DistributionKind { get; set; } = DistributionKindType.eUnknown;
		//===============================================================================
		public DistributionTable()
		{
            m_strDyncreate  = "CDistributionTable"; // Needed for scheduled events
            // Each new table gets its own GUID string, so separately constructed tables have
            // distinct item ids.
            m_strItemGuid   = System.Guid.NewGuid().ToString();
            m_strStockObject = "0";    //Needed to allow copy to work
        }
		//===============================================================================
		public override string ToString()
		{
			return Description;
		}
		//=================================================================================================
		#region <!--  Properties  -->
		public string GetDescription()
		{
            // A "none" entry reads as an empty string, so both ToString and sorting see "".
            if (EntryType.eNoneEntry == m_entryType)
				return "";
			return m_strDescription;
		}
		public void SetDescription(string strDesc)
		{
			m_strDescription = strDesc;
		}
		#endregion
		//=================================================================================================
		#region <!--  io support  -->
		public override void LoadFromXML(XmlNode node)
		{
			try
			{
				base.LoadFromXML(node);
				// The description is read from the attribute that SaveToXML writes, falling back to
				// the inner text when the attribute is absent.
				XmlAttribute descAttr = node.Attributes?[DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION];
				m_strDescription	= descAttr != null ? descAttr.Value : node.InnerText;
                // The -1 default is also what the lookup falls back to when the attribute is
                // missing, and the cast turns it into eUnknown.
                int nKind = -1;
                XMLUtils.GetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, ref nKind, -1);
                DistributionKind = (DistributionKindType)nKind;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.Forms.MessageBox.Show(e.Message, ScheduledGridCtrl.ProductName);
			}
		}
		//-------------------------------------------------------
		public override void SaveToXML(ref XmlNode node)
		{
			try
			{
				base.SaveToXML(ref node);
				XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_DESCRIPTION, m_strDescription);
                // Leaving out eUnknown keeps the round trip intact: a reload finds no attribute
                // and falls back to -1, which is eUnknown again.
                if (DistributionKindType.eUnknown != DistributionKind)
                {
                    XMLUtils.SetAttributeValue(node, DESCDATA_DISTRIBUTIONTABLE_KIND, (int)DistributionKind);
                }
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.Forms.MessageBox.Show(e.Message, ScheduledGridCtrl.ProductName);
			}
		}
		//-------------------------------------------------------
		public string SaveToXML()
		{
			// If serialization throws, the error is shown and this empty string is returned.
			string strResult = "";
			XmlNode node = null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
				// The declaration is appended before the root element so that it comes first in
				// the output.
				xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
				node = xmlDoc.CreateElement(DESCDATA_DISTRIBUTIONTABLE);
				// The element is filled through the node overload before it is attached to the
				// document.
				SaveToXML(ref node);
				xmlDoc.AppendChild(node);
				strResult = XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.Forms.MessageBox.Show(e.Message, ScheduledGridCtrl.ProductName);
			}
			return strResult;
		}
		#endregion
		//=================================================================================================
		int IComparable.CompareTo(object obj)
		{
			var other = obj as DistributionTable;
			if (other != null)
			{
				// Plop them at the front
				if (EntryTypeProp == EntryType.eNoneEntry)
					return other.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
				// When only the other entry is "none", this one sorts after it. Two "none" entries
				// compare equal.
				if (other.EntryTypeProp == EntryType.eNoneEntry)
					return 1;

				// Real tables are ordered by culture-sensitive comparison of their descriptions.
				return Description.CompareTo(other.Description);
			}
			else
				throw new ArgumentException("DistributionTable.IComparable.CompareTo Object is not a DistributionTable");
	    }
	}
}
