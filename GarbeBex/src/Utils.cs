using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GarbeBex
{
	public class Utils
		{
		/// <summary>
		/// The kinds of link that InitializeLinkLabel makes: a web address, or an e-mail address
		/// that the click handlers open with "mailto:".
		/// </summary>
		public enum LinkTypes
			{
			eURL,
			eMail
			}

		public const string kstrCustomerPortalName = "Customer Portal";
		private static readonly Regex s_regexEMail = new Regex(@"[\w.+-]+@[\w-]+(\.[\w-]+)+");

		/// <summary>
		/// The customer portal's address, as given by the last update manifest read; the
		/// customer portal token links to it.
		/// </summary>
		public static string CustomerPortalURL { get; set; } = "";

		/// <summary>
		/// A notify icon's text is limited to 63 characters; longer text is cut.
		/// </summary>
		public static void SetNotifyIconText(NotifyIcon notifyIcon, string strText)
			{
			notifyIcon.Text = (strText.Length > 63) ? strText.Substring(0, 63) : strText;
			}

		public static void InitializeLinkLabel(LinkLabel label)
			{
			InitializeLinkLabel(label, label.Text);
			}

		/// <summary>
		/// Shows strText in the label with the customer portal token replaced by a link to the portal,
		/// and each e-mail address made a link. Each link's Tag holds its LinkTypes and its LinkData the target.
		/// </summary>
		public static void InitializeLinkLabel(LinkLabel label, string strText)
			{
			string[] astrParts = (strText ?? "").Split(new string[] { MainForm.kstrMELVENIXCustomerPortalIdentifier }, StringSplitOptions.None);
			StringBuilder sbText = new StringBuilder(astrParts[0]);
			label.Links.Clear();
			for (int i = 1; i < astrParts.Length; i++)
				{
				LinkLabel.Link link = new LinkLabel.Link(sbText.Length, kstrCustomerPortalName.Length, CustomerPortalURL);
				link.Tag = LinkTypes.eURL;
				label.Links.Add(link);
				sbText.Append(kstrCustomerPortalName).Append(astrParts[i]);
				}

			label.Text = sbText.ToString();
			foreach (Match match in s_regexEMail.Matches(label.Text))
				{
				LinkLabel.Link link = new LinkLabel.Link(match.Index, match.Length, match.Value);
				link.Tag = LinkTypes.eMail;
				label.Links.Add(link);
				}
			}

		/// <summary>
		/// Lets the form repaint while this thread goes on working.
		/// </summary>
		public static void MessagePump()
			{
			Application.DoEvents();
			}
		}

	public class UtilsFiles
		{
		/// <summary>
		/// The per-user data folder of the product being updated, under its company; the result ends
		/// with a separator. bCreateFolder creates the folders that are missing.
		/// </summary>
		public static string GetApplicationCurrentUserDataDir(bool bCreateFolder)
			{
			string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				MainForm.RegistryCompanyName, MainForm.LocalStorageDirectoryName);
			if (bCreateFolder)
				Directory.CreateDirectory(strFolder);
			return strFolder + Path.DirectorySeparatorChar;
			}

		/// <summary>
		/// The file version of strPath; false (all parts 0) when it cannot be read.
		/// </summary>
		public static bool GetVersionNumberOfFile(string strPath, out int nMajor, out int nMinor, out int nBuild, out int nRevision)
			{
			nMajor = nMinor = nBuild = nRevision = 0;
			try
				{
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(strPath);
				nMajor = fvi.FileMajorPart;
				nMinor = fvi.FileMinorPart;
				nBuild = fvi.FileBuildPart;
				nRevision = fvi.FilePrivatePart;
				return true;
				}
			catch (Exception)
				{
				return false;
				}
			}

		/// <summary>
		/// Reads "a.b.c.d" into the four parts; a part that is missing or not a number is left as it was.
		/// </summary>
		public static void GetVersionNumber(string strVersion, ref int nMajor, ref int nMinor, ref int nBuild, ref int nRevision)
			{
			string[] astrParts = (strVersion ?? "").Split('.');
			int[] anParts = new int[] { nMajor, nMinor, nBuild, nRevision };
			for (int i = 0; i < anParts.Length && i < astrParts.Length; i++)
				int.TryParse(astrParts[i].Trim(), out anParts[i]);
			nMajor = anParts[0];
			nMinor = anParts[1];
			nBuild = anParts[2];
			nRevision = anParts[3];
			}

		/// <summary>
		/// Deletes the file if it is there; a missing file is not an error.
		/// </summary>
		public static void DeleteFile(string strPath)
			{
			if (File.Exists(strPath))
				File.Delete(strPath);
			}

		/// <summary>
		/// A path in the temporary folder, with the given extension, of a file that does not exist yet.
		/// </summary>
		public static string CreateTempFileWithExtension(string strExtension)
			{
			string strPath;
			do
				{
				strPath = Path.Combine(Path.GetTempPath(), "tmp" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + strExtension);
				}
			while (File.Exists(strPath));
			return strPath;
			}

		/// <summary>
		/// A new temporary file path; bCreateFile also creates the file, empty.
		/// </summary>
		public static string CreateTempFilePath(bool bCreateFile)
			{
			string strPath = CreateTempFileWithExtension(".tmp");
			if (bCreateFile)
				File.Create(strPath).Close();
			return strPath;
			}
		}
}
