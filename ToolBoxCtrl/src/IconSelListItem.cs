/*
 * One symbol offered in the icon selection list: an image with its name, taken from a toolbox
 * item, a symbol library or file, or from the host's GUI model (whose symbol XML is kept and
 * handed back unchanged), or the "clear icon" choice.
 */
using System;
using System.Drawing;
using System.Xml;

namespace ToolBoxCtrl
{
	public class IconSelListItem
	{
		protected Image m_imgIcon = null;
		protected string m_strIconName = "";
		protected ToolBoxItem m_relatedToolBoxItem = null;
		protected string m_strGUIXML = "";
		protected bool m_bClearIconOption = false;

		public Image Icon
		{
			get { return m_imgIcon; }
		}

		public string IconName
		{
			get { return m_strIconName; }
		}

		public ToolBoxItem RelatedToolBoxItem
		{
			get { return m_relatedToolBoxItem; }
		}

		/// <summary>
		/// Empty unless the symbol came from the host's GUI model.
		/// </summary>
		public string GUIXML
		{
			get { return m_strGUIXML; }
		}

		public bool ClearIconOption
		{
			get { return m_bClearIconOption; }
		}

		public IconSelListItem(Image icon, string strIconName, ToolBoxItem relatedToolBoxItem)
		{
			m_imgIcon = icon;
			m_strIconName = strIconName;
			m_relatedToolBoxItem = relatedToolBoxItem;
		}

		public IconSelListItem(bool bClearIconOption)
		{
			m_bClearIconOption = bClearIconOption;
		}

		/// <summary>
		/// Takes one CPresentationIcon document from the GUI model; its image and name are read
		/// as an item payload's icon is.
		/// </summary>
		public IconSelListItem(string strGUIXML)
		{
			string strGuid = "";
			XmlDocument docXML = new XmlDocument();

			m_strGUIXML = strGUIXML;
			docXML.LoadXml(strGUIXML);
			XmlNode nodeIcon = docXML.SelectSingleNode("//CPresentationIcon");
			if (nodeIcon != null)
				ToolBoxItem.LoadIconFromNode(new XmlNamespaceManager(docXML.NameTable), nodeIcon, ref m_strIconName, ref strGuid, ref m_imgIcon);
		}
	}
}
