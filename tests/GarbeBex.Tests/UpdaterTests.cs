/*
 * Tests the updater end to end by starting this test assembly as a separate process for each
 * scenario and reading what it prints. RunUpdater passes the controls to click and registry
 * settings as quoted arguments, waits for the child, and turns its "key=value" output lines into a
 * dictionary the tests assert on. Each test instance gets a fresh work folder holding a server
 * folder, a tmp folder and the app folder. The child's HOME and TMPDIR point into that folder, so
 * a second RunUpdater in the same test sees what the first one stored. Dispose deletes the folder;
 * the last theory calls UpdateEntry in-process instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace GarbeBex.Tests
{
    /// <summary>
    /// Starts the updater (through UpdaterDriver) with its own registry, temporary folder and an
    /// application folder holding Syvenor.exe (a copy of this assembly, file version 9.1.2.3).
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// Folder of the test binaries with no trailing separator; used to find the exe to copy and
        /// start, and compared with the /u path the updater hands on.
        /// </summary>
        private static readonly string s_strBinDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        /// <summary>
        /// A new Guid per test instance, so tests never share a work folder.
        /// </summary>
        private readonly string m_strWorkDir = Path.Combine(Path.GetTempPath(), "UpdaterTests_" + Guid.NewGuid().ToString("N"));
        private readonly string m_strServerDir;

        public UpdaterTests()
        {
            m_strServerDir = Path.Combine(m_strWorkDir, "server");
            // The manifest and package sit in this subfolder under the server URL given to the
            // updater.
            Directory.CreateDirectory(Path.Combine(m_strServerDir, "Syvenor9"));
            Directory.CreateDirectory(Path.Combine(m_strWorkDir, "tmp"));
            Directory.CreateDirectory(Path.Combine(m_strWorkDir, "app"));
            File.Copy(Path.Combine(s_strBinDir, "GarbeBex.Tests.exe"), Path.Combine(m_strWorkDir, "app", "Syvenor.exe"));
        }

        public void Dispose()
        {
            Directory.Delete(m_strWorkDir, true);
        }

        private Dictionary<string, string> RunUpdater(string strClicks, params string[] astrSettings)
        {
            // Command line: the click list as one quoted argument, each setting quoted, then "--
            // /d app". For example, RunUpdater("m_miCheckForUpdates", "A=B") gives
            // "m_miCheckForUpdates" "A=B" -- /d app, where app is resolved against the working
            // directory below.
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(s_strBinDir, "GarbeBex.Tests.exe"),
                "\"" + strClicks + "\" " + string.Join(" ", astrSettings.Select(s => "\"" + s + "\"")) + " -- /d app");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.WorkingDirectory = m_strWorkDir;
            // Keeps the child's per-user data and temp files inside the work folder; the install
            // test checks that the extractor runs from tmp.
            info.EnvironmentVariables["HOME"] = Path.Combine(m_strWorkDir, "home");
            info.EnvironmentVariables["TMPDIR"] = Path.Combine(m_strWorkDir, "tmp");
            using (Process process = Process.Start(info))
            {
                // Both pipes are drained before the wait, so a child that fills one pipe cannot
                // stall while the test waits on the other.
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                // 90 000 ms limit; a child stuck on a modal dialog would otherwise block the test
                // run.
                if (!process.WaitForExit(90000))
                {
                    process.Kill();
                    Assert.Fail("The updater did not close (a message box is open?): " + output.Result);
                }
                // A completed run prints a Visible= line; without it the child ended early, so
                // both outputs go into the failure text.
                Assert.True(output.Result.Contains("Visible="), "The updater stopped: " + output.Result + errors.Result);
                // Each output line holding '=' becomes an entry keyed by the text before the first
                // '='. The value keeps any later '=' and loses a trailing CR, so "Balloon=No new
                // updates available." gives the key Balloon. A repeated key makes ToDictionary
                // throw.
                return output.Result.Split('\n').Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
            }
        }

        private string ServerSetting(string strServerDir)
        {
            return @"UpdateChecker\UpdateServerURL=" + new Uri(strServerDir).AbsoluteUri;
        }

        [Fact]
        public void Start_ReadsScheduleFromRegistry_AndKeepsDisabledStateForNextStart()
        {
            // Seeds a weekly Friday 9:30 schedule, then clicks the enable/disable item once.
            Dictionary<string, string> state = RunUpdater("m_miEnableDisableToggle",
                @"UpdateChecker\SchedFrequency=eWeekly", @"UpdateChecker\SchedTime=9:30", @"UpdateChecker\SchedDayOfWeek=Friday");

            const string kstrPrefix = "Next scheduled Syvenor 9 update check is ";
            Assert.StartsWith(kstrPrefix, state["Tip"]);
            // The tip ends with the next check time, parsed with the current culture's month
            // names.
            DateTime dtNext = DateTime.ParseExact(state["Tip"].Substring(kstrPrefix.Length), "d MMM yyyy HH:mm", CultureInfo.CurrentCulture);
            Assert.Equal(DayOfWeek.Friday, dtNext.DayOfWeek);
            Assert.Equal(new TimeSpan(9, 30, 0), dtNext.TimeOfDay);
            // The next Friday 9:30 lies at most seven days ahead; the lower bound allows two
            // minutes before now.
            Assert.InRange(dtNext, DateTime.Now.AddMinutes(-2), DateTime.Now.AddDays(7));
            // After one toggle the item offers &Enable, so checks are now off.
            Assert.Equal("&Enable", state["Toggle"]);

            // A second run with no clicks still offers &Enable, so the off state was stored and
            // read back at start.
            Assert.Equal("&Enable", RunUpdater("")["Toggle"]);
        }

        [Theory]
        [InlineData(null, "9.1.2.3", null, "Visible=False", "Balloon=No new updates available.")]
        [InlineData(null, "9.1.2.4", null, "Visible=True", "Title=Update available", "Install=True", "Portal=False")]
        [InlineData("9.2.0.0", "9.1.2.4", null, "Visible=True", "Title=Update available", "Install=False", "Portal=True")]
        [InlineData(null, "9.1.2.4", @"Settings\FlexLMExpiryYear=2024", "Visible=True", "Text=Maintenance Expired", "Title=Maintenance expired", "Install=False", "Portal=False")]
        [InlineData(null, null, null, "Visible=False", "Balloon=Failed to access update server.")]
        public void CheckNow_FindsUpToDateMinorMajorOrRefusesExpired(string strRootVersion, string strEntryVersion, string strExpiry, params string[] astrExpected)
        {
            // With no entry version no manifest is written, and the check cannot read one from the
            // server (last row).
            if (null != strEntryVersion)
            {
                XElement manifest = new XElement("UpdateManifest",
                    new XAttribute("PackageDate", "2024-06-01"), new XAttribute("ZipName", "Update.zip"), new XAttribute("RelNotesName", "ReleaseNotes.html"),
                    new XAttribute("DialogDisplayTitle", "Update available"), new XAttribute("DialogMaintenanceExpiredTitle", "Maintenance expired"),
                    new XElement("UpdateEntry", new XAttribute("Component", "Syvenor.exe"), new XAttribute("Version", strEntryVersion)));
                if (null != strRootVersion)
                    manifest.AddFirst(new XElement("RootComponent", new XAttribute("Component", "Syvenor.exe"), new XAttribute("Version", strRootVersion)));
                manifest.Save(Path.Combine(m_strServerDir, "Syvenor9", "Updater.xml"));
                File.WriteAllText(Path.Combine(m_strServerDir, "Syvenor9", "ReleaseNotes.html"), "<html><body>Notes</body></html>");
            }

            List<string> astrSettings = new List<string> { ServerSetting(m_strServerDir) };
            // The expiry row adds a maintenance year, and the found update then shows the
            // maintenance-expired dialog with neither install nor portal.
            if (null != strExpiry)
                astrSettings.Add(strExpiry);
            Dictionary<string, string> state = RunUpdater("m_miCheckForUpdates", astrSettings.ToArray());

            // Each expected "Key=Value" is rebuilt from the key and the actual value, so a
            // mismatch shows both full strings; a missing key throws KeyNotFoundException.
            foreach (string strExpected in astrExpected)
                Assert.Equal(strExpected, strExpected.Split('=')[0] + "=" + state[strExpected.Split('=')[0]]);
        }

        /// <summary>
        /// The sample package is served from GarbeBex/samples. FileExtractor.exe beside the updater is
        /// a script that records its arguments: the real one, under Mono, reads the updater's absolute
        /// path after /u as a flag (see FileExtractorTests for the install itself).
        /// </summary>
        [Fact]
        public void Install_DownloadsPackageAndHandsItToFileExtractorCopy()
        {
            // Five levels up from the bin folder to the GarbeBex samples folder, served through a
            // file URI.
            string strSamples = Path.GetFullPath(Path.Combine(s_strBinDir, "..", "..", "..", "..", "..", "GarbeBex", "samples"));
            string strExtractor = Path.Combine(s_strBinDir, "FileExtractor.exe");
            string strReceived = Path.Combine(m_strWorkDir, "received.txt");
            // The script writes its own path ($0) as the first line of received.txt, then each
            // argument on its own line.
            File.WriteAllText(strExtractor, "#!/bin/sh\necho \"$0\" > \"" + strReceived + "\"\nprintf '%s\\n' \"$@\" >> \"" + strReceived + "\"\n");
            // The script must be executable for the updater to start it directly.
            Process.Start("chmod", "+x \"" + strExtractor + "\"").WaitForExit();
            try
            {
                RunUpdater("m_miCheckForUpdates,m_btnInstall", ServerSetting(strSamples));
            }
            finally
            {
                // Deleted even if the run fails, since it sits in the shared bin folder where
                // later runs would find it.
                File.Delete(strExtractor);
            }

            // The record may appear after the updater exits, so poll up to 50 × 100 ms.
            for (int i = 0; i < 50 && !File.Exists(strReceived); i++)
                System.Threading.Thread.Sleep(100);
            string[] astrReceived = File.ReadAllLines(strReceived);
            Assert.Equal(Path.Combine(m_strWorkDir, "tmp"), Path.GetDirectoryName(astrReceived[0]));
            // The package path after /p is read from the record itself; its content is checked on
            // the next line.
            Assert.Equal(new[] { "/p", astrReceived[2], "/d", "app", "/u", Path.Combine(s_strBinDir, "GarbeBex.Tests.exe"), "/deletepackage" }, astrReceived.Skip(1));
            // The downloaded package must match the sample byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(strSamples, "Syvenor9", "Update.zip")), File.ReadAllBytes(astrReceived[2]));
        }

        [Theory]
        [InlineData("Missing.dll", "1.0.0.0", "", "", true, false)]
        [InlineData("Syvenor.exe", "9.2.0.0", "9.1.0.0", "true", true, false)]
        [InlineData("Syvenor.exe", "9.2.0.0", "9.1.0.0", "True", false, true)]
        [InlineData("Syvenor.exe", "9.1.2.4", "9.1.2.5", "", false, false)]
        public void UpdateEntry_RulesForMinorAndMajor(string strComponent, string strVersion, string strOldest, string strAllowMajor, bool bMinor, bool bMajor)
        {
            // MainForm.AppDir is static and is where UpdateEntry looks for installed components,
            // so it is pointed at this test's app folder.
            MainForm.AppDir = Path.Combine(m_strWorkDir, "app");
            UpdateEntry entry = new UpdateEntry(new XElement("UpdateEntry", new XAttribute("Component", strComponent), new XAttribute("Version", strVersion),
                new XAttribute("OldestUpgradeFromVersion", strOldest), new XAttribute("AllowMajorUpdate", strAllowMajor)));

            entry.CheckForUpdate();

            Assert.Equal(bMinor, entry.MinorUpdate);
            Assert.Equal(bMajor, entry.MajorUpdate);
        }
    }
}
