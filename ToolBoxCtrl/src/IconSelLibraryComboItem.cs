/*
 * One entry of the icon selection control's library combo: where symbols come from (the
 * toolbox, the host's GUI model, a symbol library zip, a user folder) or an action (browse for a
 * folder or a file, clear the icon), with the path it needs.
 */
using System;
using System.IO;

namespace ToolBoxCtrl
{
	public class IconSelLibraryComboItem
	{
		public enum LibraryType
		{
			eToolBoxLocal,
			eGUIModel,
			eBrowseFolder,
			eBrowseFile,
			eClearIcon,
			eIconLibrary,
			eUserLibrary
		}

		protected LibraryType m_libType;
		protected string m_strLibPath = "";

		public LibraryType LibType
		{
			get { return m_libType; }
		}

		/// <summary>
		/// The zip of a symbol library, the folder of a user library or the GUI model's document.
		/// </summary>
		public string LibPath
		{
			get { return m_strLibPath; }
		}

		public IconSelLibraryComboItem(LibraryType libType, string strLibPath)
		{
			m_libType = libType;
			m_strLibPath = strLibPath;
		}

		public override string ToString()
		{
			switch (m_libType)
			{
				case LibraryType.eToolBoxLocal:
					return "Equipment Catalogue Symbols";
				case LibraryType.eGUIModel:
					return "Symbols in the Current Model";
				case LibraryType.eBrowseFolder:
					return "Browse for a Symbol Folder...";
				case LibraryType.eBrowseFile:
					return "Browse for a Symbol File...";
				case LibraryType.eClearIcon:
					return "Clear Symbol";
				case LibraryType.eIconLibrary:
					return Path.GetFileNameWithoutExtension(m_strLibPath) + " Symbol Library";
				default:
					return m_strLibPath;
			}
		}
	}
}
