using System;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using OBBEBEX.Shared;

namespace ToolBoxCtrl
{
  /// <summary>
  /// Class containing a subtype XML snippet
  /// </summary>
  public class AdditionalInfo
  {
    /// <summary>
    /// Element and attribute names the XML from GetDefaultXMLPackage must contain.
    /// </summary>
    public const string kstrElementAdditionalInfo = "AdditionalInfo";
    public const string kstrElementGeneral = "General";
    public const string kstrAttributeSubTypeID = "SubTypeID";

    /// <summary>The source xml information</summary>
    public string SourceXML { get { return m_strSourceXML; } }
    /// <summary>
    /// Never empty after construction; a null or empty argument falls back to the default package.
    /// </summary>
    protected string m_strSourceXML = "";

    /// <summary>One time type of file designation</summary>
		public int SubTypeID
		{
      get { return this.GetSubTypeID(); }
      set { this.SetSubTypeID(value); }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strXML">The additional information in XML format</param>
    public AdditionalInfo(string strXML)
		{
      m_strSourceXML = strXML;
      if(String.IsNullOrEmpty(m_strSourceXML))
        m_strSourceXML = GetDefaultXMLPackage();
		}

    /// <summary>
    /// Creates a default empty XML snippet for the additional package
    /// </summary>
    /// <returns>The string containing the additional package XML snippet</returns>
    public string GetDefaultXMLPackage()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(@"<?xml version=""1.0""?>");
      sb.Append(@"<AdditionalInfo>");
      // SubTypeID starts empty, so GetSubTypeID falls back to its default of 0 until a value is
      // set.
      sb.Append(@"    <General SubTypeID="""">");
      sb.Append(@"    </General>");
      sb.Append(@"</AdditionalInfo>");
      return sb.ToString();
    }

    /// <summary>
    /// Get the sub type ID stored in the general element.
    /// </summary>
    /// <returns>The sub type ID as an integer</returns>
		public int GetSubTypeID()
    {
      // Returned as 0 when the element is missing or parsing fails.
      int nSubTypeID = 0;
      XmlNode additionalInfoRoot = null;
      try
      {
        additionalInfoRoot = GetGeneralElementNode();
        if(additionalInfoRoot != null)
        {
          XMLUtils.GetAttributeValue(additionalInfoRoot, kstrAttributeSubTypeID, ref nSubTypeID, 0);
        }
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.Message, ToolBox.ProductName);
      }
      return nSubTypeID;
    }

    /// <summary>
    /// Sets the sub type of the resource.
    /// </summary>
    /// <param name="nSubTypeID">The ID, wich associates the resource with
    /// a given attribute.</param>
		public void SetSubTypeID( int nSubTypeID )
    {
      XmlNode additionalInfoRoot = null;
      try
      {
        additionalInfoRoot = GetGeneralElementNode();
        if(additionalInfoRoot != null)
        {
          XMLUtils.SetAttributeValue(additionalInfoRoot, kstrAttributeSubTypeID, nSubTypeID.ToString());
          // Each node comes from a document parsed fresh out of m_strSourceXML, so a change
          // persists only by writing the whole document back to the string.
          m_strSourceXML = XMLUtils.GetXMLFromDocument(additionalInfoRoot.OwnerDocument, false);
        }
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.Message, ToolBox.ProductName);
      }
    }

    /// <summary>
    /// Gets the XmlDocument constructed from the SourceXML string
    /// </summary>
    /// <returns>The XmlDocument created from the Xml data</returns>
    protected XmlDocument GetXmlDocument()
    {
      XmlDocument xDoc = new XmlDocument();
      try
      {
        // On invalid XML the message is shown and an empty document returned; DocumentElement is
        // then null and callers get null nodes.
        xDoc.LoadXml(m_strSourceXML);
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.Message, ToolBox.ProductName);
      }
      return xDoc;
    }

    /// <summary>
    /// Gets the XmlElement containing the Additional information
    /// </summary>
    /// <returns>The root XmlElement node or null if there is no document</returns>
    public XmlNode GetAdditionalInfoElementNode()
    {
      XmlDocument xDoc = null;
      XmlNode xmlNode = null;

      try
      {
        xDoc = GetXmlDocument();
        if(xDoc != null)
        {
          xmlNode = xDoc.DocumentElement;
        }
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.Message, ToolBox.ProductName);
      }
      return xmlNode;
    }

    /// <summary>
    /// Gets the general XmlElement containing the SubTypeID attribute
    /// </summary>
    /// <returns>The general XmlElement or null if there is no document</returns>
    public XmlNode GetGeneralElementNode()
    {
      XmlNode generalElement = null;
      XmlNode allInfo = null;

      try
      {
        allInfo = GetAdditionalInfoElementNode();
        // Find the general element if it exists
        if(allInfo != null)
        {
          generalElement = allInfo.SelectSingleNode(kstrElementGeneral);

          // Create the general element if it does not exist yet.
          if(generalElement == null)
          {
            // The created element is added only to a temporary document; it reaches SourceXML only
            // if SetSubTypeID later saves it.
            generalElement = allInfo.OwnerDocument.CreateElement(kstrElementGeneral);
            allInfo.AppendChild(generalElement);
          }
        }
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.Message, ToolBox.ProductName);
      }
      return generalElement;
    }
  }
}
