/*
 * Represents one component named by an XML element and decides whether the copy installed under
 * MainForm.AppDir should be replaced. The constructor reads the component file name, offered
 * version, oldest version it may upgrade from, description and the major-update permission from
 * the element's attributes. CheckForUpdate then compares the offered version with the installed
 * file's version. It sets MinorUpdate when the update may be applied, and MajorUpdate when the
 * update raises the major or minor number and that is not allowed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace GarbeBex
{
    /// <summary>
    /// Callers read the outcome through MinorUpdate and MajorUpdate after calling CheckForUpdate;
    /// both start false.
    /// </summary>
    public class UpdateEntry
    {
        // Info from XML
        protected bool m_bAllowMajorUpdate = false;

        public string Component { get { return m_strComponent; } set { m_strComponent = value; } }
        public bool MinorUpdate { get { return m_bMinorUpdate; } set { m_bMinorUpdate = value; } }
        public bool MajorUpdate { get { return m_bMajorUpdate; } set { m_bMajorUpdate = value; } }

        /// <summary>
        /// Version and OldestUpgradeFromVersion are kept as text and split into four parts by
        /// UtilsFiles.GetVersionNumber when checked.
        /// </summary>
        protected string m_strComponent = "";
        protected string m_strVersion = "";
        protected string m_strOldestUpgradeFromVersion = "";
        protected string m_strDescription = "";

        protected bool m_bMinorUpdate = false;
        protected bool m_bMajorUpdate = false;

        //-------------------------------------------------
        public UpdateEntry(XElement element)
        {
            InitializeFromXml(element);
        }
        //-------------------------------------------------
        protected void InitializeFromXml(XElement element)
        {
            try
            {
                // Errors while reading attributes are shown but not rethrown, so fields not yet
                // read keep their defaults.
                m_strComponent = UtilsXML.GetAttributeValue(element, "Component");
                m_strVersion = UtilsXML.GetAttributeValue(element, "Version");
                m_strOldestUpgradeFromVersion = UtilsXML.GetAttributeValue(element, "OldestUpgradeFromVersion");
                m_strDescription = UtilsXML.GetAttributeValue(element, "Description");

                // Only the exact lower-case text "true" allows a major update; "True" leaves it
                // off.
                m_bAllowMajorUpdate = (UtilsXML.GetAttributeValue(element, "AllowMajorUpdate") == "true");
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message, Application.ProductName);
            }
        }
        //-------------------------------------------------
        public void CheckForUpdate()
        {
            // The flags are only set to true here, apart from clearing MajorUpdate when
            // MinorUpdate wins, so a second call cannot clear an earlier result. An offered
            // version equal to or below the installed one sets neither flag.
            string strFullName = "";

            // Version details
            int nMajorVer = 0;
            int nMinorVer = 0;
            int nBuildNumber = 0;
            int nSuperNumber = 0;
            int nPatchMajorVer = 0;
            int nPatchMinorVer = 0;
            int nPatchBuildNumber = 0;
            int nPatchSuperNumber = 0;
            int nOldestMajorVer = 0;
            int nOldestMinorVer = 0;
            int nOldestBuildNumber = 0;
            int nOldestSuperNumber = 0;

            // .NET Version objects
            Version version = null;
            Version versionOldestUpgradeFrom = null;

            try
            {
                strFullName = Path.Combine(MainForm.AppDir, m_strComponent);

                // A component not yet present is offered as a minor update whatever the versions,
                // since there is nothing to upgrade from.
                if (!File.Exists(strFullName))
                {
                    m_bMinorUpdate = true;
                }
                else
                {
                    System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(strFullName);
                    if (null != fvi)
                    {
                        nMajorVer = fvi.FileMajorPart;
                        nMinorVer = fvi.FileMinorPart;
                        nBuildNumber = fvi.FileBuildPart;
                        nSuperNumber = fvi.FilePrivatePart;
                        version = new Version(nMajorVer, nMinorVer, nBuildNumber, nSuperNumber);

                        // The installed parts come from the file's file-version resource, not its
                        // product version.
                        UtilsFiles.GetVersionNumber(m_strVersion, ref nPatchMajorVer, ref nPatchMinorVer, ref nPatchBuildNumber, ref nPatchSuperNumber);

                        Version versionPatch = new Version(nPatchMajorVer, nPatchMinorVer, nPatchBuildNumber, nPatchSuperNumber);

                        // A higher major number, or the same major with a higher minor, is a major
                        // update. It turns into a minor update only when AllowMajorUpdate is set
                        // and either no oldest version is given or the installed version is at
                        // least that oldest one.
                        if (nPatchMajorVer > nMajorVer || 
                            ((nPatchMajorVer == nMajorVer) && (nPatchMinorVer > nMinorVer)))
                        {
                            // Behaviour that may be appropriate in future
                            m_bMajorUpdate = true;
                            if (m_bAllowMajorUpdate)
                            {
                                if (String.IsNullOrWhiteSpace(m_strOldestUpgradeFromVersion))
                                {
                                    m_bMinorUpdate = true;
                                }
                                else
                                {
                                    UtilsFiles.GetVersionNumber(m_strOldestUpgradeFromVersion, ref nOldestMajorVer, ref nOldestMinorVer, 
                                        ref nOldestBuildNumber, ref nOldestSuperNumber);
                                    versionOldestUpgradeFrom = new Version(nOldestMajorVer, nOldestMinorVer, nOldestBuildNumber, nOldestSuperNumber);
                                    // CompareTo returns zero or more when the installed version
                                    // equals or exceeds the oldest allowed one.
                                    if (0 <= version.CompareTo( versionOldestUpgradeFrom ))
                                    {
                                        m_bMinorUpdate = true;
                                    }
                                }

                                // Major/minor are mutually exclusive
                                if (m_bMinorUpdate)
                                {
                                    m_bMajorUpdate = false;
                                }
                            }

                        }
                        else if ((nPatchMajorVer == nMajorVer) && 
                            (nPatchMinorVer == nMinorVer) &&
                            ((nPatchBuildNumber > nBuildNumber) || ((nPatchBuildNumber == nBuildNumber) &&
                            (nPatchSuperNumber > nSuperNumber))))
                        {
                            // Current/update  80.16.0.2 --> 80.17.0.0
                            // Update must be 80.16.0.3 or later or VersionOldestUpgradeFrom = "80.16.0.2" in patch xml
                            if (String.IsNullOrWhiteSpace(m_strOldestUpgradeFromVersion))
                            {
                                m_bMinorUpdate = true;
                            }
                            else
                            {
                                UtilsFiles.GetVersionNumber(m_strOldestUpgradeFromVersion, ref nOldestMajorVer, ref nOldestMinorVer, 
                                    ref nOldestBuildNumber, ref nOldestSuperNumber);
                                versionOldestUpgradeFrom = new Version(nOldestMajorVer, nOldestMinorVer, nOldestBuildNumber, nOldestSuperNumber);
                                if (0 <= version.CompareTo( versionOldestUpgradeFrom ))
                                {
                                    m_bMinorUpdate = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                // Any exception is shown and leaves the flags as set so far.
                MessageBox.Show(ex.Message, Application.ProductName);
            }
        }

    }
}
