/*
 * File helpers of the toolbox: the per-user data folder of the hosting application
 * (<local app data>/<company>/<storage folder>/, from ToolBox's siting), path and content
 * comparison, zipping files, temporary paths, and the zip of the scrapbook that a new catalogue
 * can be filled from (read back by ToolBox.ImportScrapbookXMLFilesFromZipFile).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ToolBoxCtrl
{
	public class FileUtils
	{
		/// <summary>
		/// Ends with a separator, so callers can append file names directly.
		/// </summary>
		public static string GetApplicationCurrentUserDataDir(bool bCreateFolder)
		{
			if (String.IsNullOrEmpty(ToolBox.UserStorageFolderForHostingApp))
				throw new Exception("Unknown hosting application - unable to determine where to locate data.");
			string strFolder = GetApplicationCurrentUserDataDirUsingCompanyName(ToolBox.RegistryCompanyName);
			if (bCreateFolder && !Directory.Exists(strFolder))
				Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		public static string GetApplicationCurrentUserDataDirUsingCompanyName(string strCompanyName)
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), strCompanyName),
				ToolBox.UserStorageFolderForHostingApp) + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Folder the hosting application keeps scrapbook XML files in, one subfolder per category.
		/// </summary>
		public static string GetScrapbookDataDirectory()
		{
			return GetApplicationCurrentUserDataDir(false) + "Scrapbook" + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Two empty paths are equal; otherwise both are made full and compared ignoring case.
		/// </summary>
		public static bool CompareFilePaths(string strPath1, string strPath2)
		{
			if (String.IsNullOrEmpty(strPath1) || String.IsNullOrEmpty(strPath2))
				return String.IsNullOrEmpty(strPath1) && String.IsNullOrEmpty(strPath2);
			return String.Compare(Path.GetFullPath(strPath1), Path.GetFullPath(strPath2), true) == 0;
		}

		public static bool CompareFilesByMD5(string strPath1, string strPath2)
		{
			if (!File.Exists(strPath1) || !File.Exists(strPath2))
				return false;
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(strPath1))) == BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(strPath2)));
			}
		}

		/// <summary>
		/// Each file is stored under its file name.
		/// </summary>
		public static void CreateZipFile(string strZipPath, List<string> listFiles)
		{
			ZipLib.ArchiveWriter writer = new ZipLib.ArchiveWriter();
			writer.Open(strZipPath, ZipLib.ArchiveWriter.clMaxCompression);
			try
			{
				foreach (string strFile in listFiles)
					writer.Add(strFile, Path.GetFileName(strFile));
			}
			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// A missing file is not an error.
		/// </summary>
		public static void DeleteFile(string strPath)
		{
			if (File.Exists(strPath))
				File.Delete(strPath);
		}

		public static IEnumerable<string> GetFilesRecursive(string strRoot, string strPattern)
		{
			return Directory.GetFiles(strRoot, strPattern, SearchOption.AllDirectories);
		}

		/// <summary>
		/// A path in the temp folder, with the extension, that no file has yet.
		/// </summary>
		public static string GetTempFilePathWithExtension(string strExtension)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + strExtension);
		}

		public static string MakeFileNameValid(string strName)
		{
			foreach (char ch in Path.GetInvalidFileNameChars())
				strName = strName.Replace(ch, '_');
			return strName;
		}

		/// <summary>
		/// Zips the scrapbook into a new temporary file, returned in strZipPath, in the naming the
		/// importer reads: each XML file as "category^file" holding its text in UTF-16, where the
		/// category is its folder's name ("" at the top), and an image file of the same base name
		/// beside it as "category^file^image". Returns false, writing nothing, when there are no
		/// scrapbook XML files.
		/// </summary>
		public static bool GenerateZipOfScrapbookFiles(ref string strZipPath)
		{
			string strRoot = GetScrapbookDataDirectory().TrimEnd(Path.DirectorySeparatorChar);
			if (!Directory.Exists(strRoot))
				return false;
			string[] astrXMLFiles = Directory.GetFiles(strRoot, "*.xml", SearchOption.AllDirectories);
			if (astrXMLFiles.Length == 0)
				return false;

			strZipPath = GetTempFilePathWithExtension(".zip");
			ZipLib.ArchiveWriter writer = new ZipLib.ArchiveWriter();
			writer.Open(strZipPath, ZipLib.ArchiveWriter.clMaxCompression);
			try
			{
				foreach (string strXMLFile in astrXMLFiles)
				{
					string strFolder = Path.GetDirectoryName(strXMLFile);
					string strCategory = CompareFilePaths(strFolder, strRoot) ? "" : Path.GetFileName(strFolder);
					string strItemEntry = strCategory + "^" + Path.GetFileName(strXMLFile);
					writer.Add(Encoding.Unicode.GetBytes(File.ReadAllText(strXMLFile)), strItemEntry);

					foreach (string strImage in Directory.GetFiles(strFolder, Path.GetFileNameWithoutExtension(strXMLFile) + ".*"))
					{
						if (String.Compare(Path.GetExtension(strImage), ".xml", true) != 0)
							writer.Add(strImage, strItemEntry + "^" + Path.GetFileName(strImage));
					}
				}
			}
			finally
			{
				writer.Close();
			}
			return true;
		}
	}
}
