/*
 * One class for the updater (009, GarbeBex.exe) and the installer it starts (006, FileExtractor.exe,
 * built with FILEEXTRACTOR). The installer half extracts an update package into the application
 * folder. The updater half reads the update manifest and holds the result of an update check.
 *
 * The manifest, as InterpretUpdateManifest reads it:
 *   <UpdateManifest PackageDate="2024-06-01" ZipName="Update.zip" RelNotesName="ReleaseNotes.html"
 *       DialogDisplayTitle="..." DialogDisplayText="..." CustomerPortalURL="..."
 *       DialogMaintenanceExpiredTitle="..." DialogMaintenanceExpiredText="...">
 *     <RootComponent Component="Syvenor.exe" Version="9.1.0.0" />             (optional)
 *     <UpdateEntry Component="..." Version="a.b.c.d" OldestUpgradeFromVersion="..."
 *         Description="..." AllowMajorUpdate="true" />                         (one per component)
 *   </UpdateManifest>
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using ZipLib;

#if FILEEXTRACTOR
namespace GarneZa
#else
namespace GarbeBex
#endif
{
    public class UpdateManager
    {
        protected string m_strZipPackagePath = "";
        protected string m_strDestDir = "";
        protected string m_strUpdateCheckAppPath = "";
        protected bool m_bDeletePackage = false;

        public string ZipPackagePath { get { return m_strZipPackagePath; } set { m_strZipPackagePath = value; } }
        public string DestDir { get { return m_strDestDir; } set { m_strDestDir = value; } }
        /// <summary>
        /// The updater that the installer restarts; its caller starts it once PerformUpdate returns.
        /// </summary>
        public string UpdateCheckAppPath { get { return m_strUpdateCheckAppPath; } set { m_strUpdateCheckAppPath = value; } }
        public bool DeletePackage { get { return m_bDeletePackage; } set { m_bDeletePackage = value; } }

        //-------------------------------------------------
        /// <summary>
        /// Extracts every entry of the package into DestDir, overwriting, and returns the number of
        /// files written. Entries that would land outside DestDir are skipped by the reader and are
        /// not counted; nothing is counted when the extraction fails.
        /// </summary>
        public int PerformUpdate()
        {
            int nNumFilesUpdated = 0;
            ArchiveReader reader = new ArchiveReader();

            try
            {
                reader.Open(m_strZipPackagePath);
                reader.OverwriteAll = true;

                ArrayList listOfFilenames = new ArrayList();
                if ((ArchiveReader.m_cnExtractSuccess == reader.GetFileList(listOfFilenames)) &&
                    (ArchiveReader.m_cnExtractSuccess == reader.Extract(m_strDestDir)))
                {
                    foreach (string strName in listOfFilenames)
                    {
                        string strPath = Path.Combine(m_strDestDir, strName);
                        if (ArchiveReader.IsInsideFolder(m_strDestDir, strPath) && (String.Empty != Path.GetFileName(strPath)))
                            nNumFilesUpdated++;
                    }
                }
            }
            finally
            {
                reader.Close();
            }

            if (m_bDeletePackage)
                UtilsFiles.DeleteFile(m_strZipPackagePath);

            return nNumFilesUpdated;
        }

#if !FILEEXTRACTOR
        public const string kstrManifestElement = "UpdateManifest";
        public const string kstrRootComponentElement = "RootComponent";
        public const string kstrUpdateEntryElement = "UpdateEntry";

        protected List<UpdateEntry> m_entries = new List<UpdateEntry>();
        protected UpdateEntry m_rootComponent = null;
        protected DateTime? m_dtPackageDate = null;
        protected bool m_bMajorUpdate = false;
        protected bool m_bMinorUpdate = false;
        protected bool m_bMaintenanceExpired = false;
        protected bool m_bUpdateCheckFailed = false;
        protected string m_strManifestZipName = "";
        protected string m_strManifestRelNotesName = "";
        protected string m_strReasonsForReleasePath = "";
        protected string m_strDialogDisplayTitle = "";
        protected string m_strDialogDisplayText = "";
        protected string m_strDialogMaintenanceExpiredTitle = "";
        protected string m_strDialogMaintenanceExpiredText = "";
        protected string m_strCustomerPortalURL = "";

        public List<UpdateEntry> Entries { get { return m_entries; } }
        /// <summary>
        /// Null when the manifest gives no date; the maintenance-expiry check then has nothing to compare.
        /// </summary>
        public DateTime? PackageDate { get { return m_dtPackageDate; } }
        public bool RootComponentSpecified { get { return (null != m_rootComponent); } }
        public bool MajorUpdate { get { return m_bMajorUpdate; } set { m_bMajorUpdate = value; } }
        public bool MinorUpdate { get { return m_bMinorUpdate; } set { m_bMinorUpdate = value; } }
        public bool MaintenanceExpired { get { return m_bMaintenanceExpired; } set { m_bMaintenanceExpired = value; } }
        public bool UpdateCheckFailed { get { return m_bUpdateCheckFailed; } set { m_bUpdateCheckFailed = value; } }
        public string ManifestZipName { get { return m_strManifestZipName; } }
        public string ManifestRelNotesName { get { return m_strManifestRelNotesName; } }
        /// <summary>
        /// The local copy of the release notes, set once they have been downloaded.
        /// </summary>
        public string ReasonsForReleasePath { get { return m_strReasonsForReleasePath; } set { m_strReasonsForReleasePath = value; } }
        public string DialogDisplayTitle { get { return m_strDialogDisplayTitle; } }
        public string DialogDisplayText { get { return m_strDialogDisplayText; } }
        public string DialogMaintenanceExpiredTitle { get { return m_strDialogMaintenanceExpiredTitle; } }
        public string DialogMaintenanceExpiredText { get { return m_strDialogMaintenanceExpiredText; } }
        public string CustomerPortalURL { get { return m_strCustomerPortalURL; } }

        //-------------------------------------------------
        /// <summary>
        /// Loads the manifest downloaded to strManifestPath. False when the file is not XML, its
        /// root is not an UpdateManifest, or its package date cannot be read.
        /// </summary>
        public bool InterpretUpdateManifest(string strManifestPath)
        {
            bool bResult = false;

            try
            {
                XElement manifest = XDocument.Load(strManifestPath).Root;
                if (kstrManifestElement == manifest.Name.LocalName)
                {
                    string strPackageDate = UtilsXML.GetAttributeValue(manifest, "PackageDate");
                    if (!String.IsNullOrWhiteSpace(strPackageDate))
                        m_dtPackageDate = DateTime.Parse(strPackageDate, CultureInfo.InvariantCulture);

                    m_strManifestZipName = UtilsXML.GetAttributeValue(manifest, "ZipName");
                    m_strManifestRelNotesName = UtilsXML.GetAttributeValue(manifest, "RelNotesName");
                    m_strDialogDisplayTitle = UtilsXML.GetAttributeValue(manifest, "DialogDisplayTitle");
                    m_strDialogDisplayText = UtilsXML.GetAttributeValue(manifest, "DialogDisplayText");
                    m_strDialogMaintenanceExpiredTitle = UtilsXML.GetAttributeValue(manifest, "DialogMaintenanceExpiredTitle");
                    m_strDialogMaintenanceExpiredText = UtilsXML.GetAttributeValue(manifest, "DialogMaintenanceExpiredText");
                    m_strCustomerPortalURL = UtilsXML.GetAttributeValue(manifest, "CustomerPortalURL");
                    Utils.CustomerPortalURL = m_strCustomerPortalURL;

                    XElement rootComponent = manifest.Element(kstrRootComponentElement);
                    m_rootComponent = (null != rootComponent) ? new UpdateEntry(rootComponent) : null;
                    m_entries = manifest.Elements(kstrUpdateEntryElement).Select(e => new UpdateEntry(e)).ToList();

                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }

            return bResult;
        }

        //-------------------------------------------------
        /// <summary>
        /// Compares the installed root component with the manifest's. A major update found here
        /// stops the check of the other entries.
        /// </summary>
        public void CheckRootComponentForUpdate()
        {
            m_rootComponent.CheckForUpdate();
            m_bMajorUpdate = m_rootComponent.MajorUpdate;
            m_bMinorUpdate = m_rootComponent.MinorUpdate;
        }
#endif
    }
}
