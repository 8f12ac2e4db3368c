/*
 * Holds the text of a category entry, which may instead be a "None" or "Create..." placeholder.
 * Description reads through GetDescription, so a placeholder's fixed text takes the place of
 * whatever text is stored, and ToString shows the same text. LoadFromXML fills the stored text
 * from a node's inner text. CompareTo sorts placeholders ahead of real entries and orders real
 * entries by description.
 */
using System;
using OBBEBEX.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Diagnostics;

namespace ScheduledGrid.Model
{
	/// <summary>
	/// Structure used by Categories and Mission Phase
	/// </summary>
	public class Category : System.IComparable
	{
		public const String DESCDATA_CATEGORIES = "Categories";
		public const String DESCDATA_CATEGORY = "Category";
		public enum EntryType
		{
			eCategory,
			eNoneEntry,
			eCreateEntry
		}
		/// <summary>
		/// New instances count as real categories until EntryTypeProp is set to a placeholder kind.
		/// </summary>
		protected EntryType m_entryType = EntryType.eCategory;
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
		public Category()
		{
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
            // Entry type is checked before the stored text, so an eNoneEntry whose stored text is
            // "Foo" still reads "None".
            if (Category.EntryType.eNoneEntry == m_entryType)
				return "None";
            if (Category.EntryType.eCreateEntry == m_entryType)
                return "Create...";
			return m_strDescription;
		}
		public void SetDescription(string strDesc)
		{
			m_strDescription = strDesc;
		}
		#endregion
		//=================================================================================================
		#region <!--  io support  -->
		public void LoadFromXML(XmlNode node)
		{
			// A failure is traced and shown in a message box rather than rethrown, so the stored
			// text keeps its previous value.
			try
			{
				m_strDescription = node.InnerText;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.Forms.MessageBox.Show(e.Message, ScheduledGridCtrl.ProductName);
			}
		}
		#endregion
		//=================================================================================================
		int IComparable.CompareTo(object obj)
		{
			// A null argument or one of another type fails the cast and reaches the
			// ArgumentException below.
			var other = obj as Category;

			if (other != null)
			{
				// Plop them at the front
				if (EntryTypeProp == EntryType.eNoneEntry)
					return other.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
				// Placeholders sort ahead of real categories, "None" first, then "Create...". Two
				// placeholders of the same kind compare equal.
				if (other.EntryTypeProp == EntryType.eNoneEntry)
					return 1;
                if (EntryTypeProp == EntryType.eCreateEntry)
                    return other.EntryTypeProp == EntryType.eCreateEntry ? 0 : -1;
                if (other.EntryTypeProp == EntryType.eCreateEntry)
                    return 1;

				// Real entries use string.CompareTo, which is culture-sensitive, so "apple" sorts
				// before "Banana".
				return Description.CompareTo(other.Description);
			}
			else
				throw new ArgumentException("Category.IComparable.CompareTo Object is not a Category");
		}
	}
}
