/*
 * Models one entry in the grid's quick-fix list and keeps it as XML. The entry type decides what
 * the user sees: None and Create entries show fixed captions, and only regular entries show their
 * stored description. The node-based SaveToXML writes the stored text as an attribute, and the
 * string SaveToXML wraps it in a new standalone document. LoadFromXML reads that attribute back.
 * CompareTo keeps the two special entries at the top of a sorted list.
 */
using OBBEBEX.Shared;
using OBBEBEX.Shared.EquipmentGrid;
using static OBBEBEX.Shared.GUI32;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace EquipmentGrid.Model
{
  public class QuickFix : TaggedObject, IComparable
  {
    public const string DESCDATA_QUICKFIXES = "QuickFixes";
    /// <summary>
    /// Used as the root element name by the parameterless SaveToXML.
    /// </summary>
    public const string DESCDATA_QUICKFIX = "QuickFix";
    /// <summary>
    /// Attribute name shared by LoadFromXML and SaveToXML, so renaming it breaks reading previously
    /// saved XML.
    /// </summary>
    public const string DESCDATA_QUICKFIX_DESCRIPTION = "Description";

    /// <summary>
    /// Defaults to eQuickFix, the enum member with value 0, so a new instance is a regular entry
    /// until told otherwise.
    /// </summary>
    protected QuickFix.EntryType m_entryType;
    public QuickFix.EntryType EntryTypeProp
    {
      get { return m_entryType; }
      set { m_entryType = value; }
    }

    /// <summary>
    /// Raw text that is persisted; GetDescription ignores it for None and Create entries.
    /// </summary>
    protected string m_strDescription = "";
    public string Description { get { return GetDescription(); } set { SetDescription(value); } }

    #region Construction and deconstruction
    /// <summary>
    /// Each instance gets a fresh GUID string, so copies made with this constructor never share
    /// m_strItemGuid.
    /// </summary>
    public QuickFix()
    {
      m_strDyncreate = "CTrailQuickFix";
      m_strItemGuid = System.Guid.NewGuid().ToString();
      m_strStockObject = "0";
    }

    public override string ToString()
    {
      return Description;
    }
    #endregion

    #region Property access
    /// <summary>
    /// For a None entry this returns "None" even after SetDescription, so sorting and lookups by
    /// description see the caption and not the stored text.
    /// </summary>
    public string GetDescription()
    {
      if (QuickFix.EntryType.eNoneEntry == m_entryType) {
        return "None";
      }
      if (QuickFix.EntryType.eCreateEntry == m_entryType) {
        return "Create...";
      }
      return m_strDescription;
    }
    public void SetDescription(string strDesc)
    {
      m_strDescription = strDesc;
    }
    #endregion

    #region Persistence
    /// <summary>
    /// The description is read from the Description attribute written by SaveToXML, or from the
    /// node's inner text if that attribute is absent. Load errors are traced and shown to the user,
    /// not rethrown.
    /// </summary>
    public override void LoadFromXML(XmlNode node)
    {
      try
      {
        base.LoadFromXML(node);
        XmlAttribute attrDesc = node.Attributes != null ? node.Attributes[DESCDATA_QUICKFIX_DESCRIPTION] : null;
        m_strDescription = attrDesc != null ? attrDesc.Value : node.InnerText;
      }
      catch (Exception exc)
      {
        Trace.WriteLine(exc.Message + exc.StackTrace);
        MessageBox.Show(exc.Message, EquipmentGridCtrl.ProductName);
      }
    }
    /// <summary>
    /// Writes the raw field rather than GetDescription, so a None entry saves its stored text and
    /// not the word "None".
    /// </summary>
    public override void SaveToXML(ref XmlNode node)
    {
      try
      {
        base.SaveToXML(ref node);
        XMLUtils.SetAttributeValue(node,
          DESCDATA_QUICKFIX_DESCRIPTION, m_strDescription);
      }
      catch (Exception exc)
      {
        Trace.WriteLine(exc.Message + exc.StackTrace);
        MessageBox.Show(exc.Message, EquipmentGridCtrl.ProductName);
      }
    }
    /// <summary>
    /// Returns "" if building or serializing fails, after the error has been traced and shown.
    /// </summary>
    public string SaveToXML()
    {
      string strXML = "";
      XmlNode nodeNew = null;
      try
      {
        XmlDocument doc = new XmlDocument();
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
        nodeNew = doc.CreateElement(DESCDATA_QUICKFIX);
        // The element is filled before it is appended as the document root.
        SaveToXML(ref nodeNew);
        doc.AppendChild(nodeNew);
        strXML = XMLUtils.GetXMLFromDocument(doc, false, false);
      }
      catch (Exception exc)
      {
        Trace.WriteLine(exc.Message + exc.StackTrace);
        MessageBox.Show(exc.Message, EquipmentGridCtrl.ProductName);
      }
      return strXML;
    }
    #endregion

    #region IComparable Members

    /// <summary>
    /// Sort order: None first, then Create, then the rest by description using the current culture.
    /// Two None entries, or two Create entries, compare equal. A non-QuickFix
    /// argument throws ArgumentException.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      QuickFix quickFix2 = obj as QuickFix;
      if (quickFix2 != null) {
        // Two regular entries fall through to the description comparison; two special entries of
        // the same kind are equal.
        if (this.EntryTypeProp == quickFix2.EntryTypeProp && this.EntryTypeProp != EntryType.eQuickFix) return 0;
        if (this.EntryTypeProp == EntryType.eNoneEntry) return -1;
        if (quickFix2.EntryTypeProp == EntryType.eNoneEntry) return 1;
        if (this.EntryTypeProp == EntryType.eCreateEntry) return -1;
        // Past this line both entries are regular, e.g. "Reset" against "Adjust" returns a
        // positive value and "Adjust" sorts first.
        if (quickFix2.EntryTypeProp == EntryType.eCreateEntry) return 1;
        else return this.Description.CompareTo(quickFix2.Description);
      }
      else
        throw new System.ArgumentException(
          "MaintenanceProfile.IComparable.CompareTo Object is not a MaintenanceProfile");
    }

    #endregion

    #region Enums
    /// <summary>
    /// The numeric order of these members is not used for sorting; CompareTo tests each type by
    /// name.
    /// </summary>
    public enum EntryType
    {
      eQuickFix, // Regular entry
      eNoneEntry, // This is above a divider line
      eCreateEntry, // This is above a divider line
    }
    #endregion
  }
}
