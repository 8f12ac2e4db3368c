/*
 * Checks the merge tool end to end. Each test builds .jrf inputs in a temporary folder of its own,
 * mostly copies of the two samples with edited text or extra section rows appended. It lists them
 * in a manifest and runs SimResultsMerge.exe as its own process, passing manifest, output and log
 * paths. Assertions then look for exact formatted lines in the merged file or for text in the log.
 * RunExe starts the tool, directly or through mono, and bounds the wait; Merge writes the manifest
 * and requires exit code 0, and MergeWithSamples first appends lines to copies of both samples.
 * One test instead drives the merge form in-process on an STA thread and picks up its output from
 * the system temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SimResultsMerge.Tests
{
    /// <summary>
    /// Runs SimResultsMerge.exe the way 010 starts it (one process per run, since the merge keeps
    /// its state in statics) on the shipped samples: run1.jrf (10 runs from 1) and run2.jrf
    /// (15 runs from 11, sections out of order).
    /// </summary>
    public class SimResultsMergeTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder; the Guid in
        /// "N" format (32 hex digits, no hyphens) keeps instances apart.
        /// </summary>
        readonly string m_strDir = Path.Combine(Path.GetTempPath(), "SimResultsMergeTests_" + Guid.NewGuid().ToString("N"));
        // The test run shadow-copies assemblies, so files are found from the output folder.
        static readonly string s_strSamples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples");
        /// <summary>
        /// The samples are only read; every test that edits one writes the edited copy into
        /// m_strDir.
        /// </summary>
        static readonly string s_strRun1 = Path.Combine(s_strSamples, "run1.jrf");
        static readonly string s_strRun2 = Path.Combine(s_strSamples, "run2.jrf");

        public SimResultsMergeTests() { Directory.CreateDirectory(m_strDir); }

        /// <summary>
        /// Removes the folder recursively, taking manifests, logs, edited inputs and merged outputs
        /// with it.
        /// </summary>
        public void Dispose() { Directory.Delete(m_strDir, true); }

        /// <summary>
        /// Returns the tool's exit code; Mono is detected by the Mono.Runtime type being loadable,
        /// and there the mono launcher is started with the quoted exe path ahead of the arguments.
        /// </summary>
        static int RunExe(params string[] args)
        {
            string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimResultsMerge.exe");
            // Each argument is wrapped in double quotes so a path containing spaces stays a single
            // argument.
            string strArgs = string.Join(" ", args.Select(a => "\"" + a + "\""));
            bool bMono = null != Type.GetType("Mono.Runtime");
            // The child inherits this process's environment variables, which the LC_ALL test
            // relies on.
            ProcessStartInfo psi = new ProcessStartInfo(bMono ? "mono" : strExe, bMono ? "\"" + strExe + "\" " + strArgs : strArgs) { UseShellExecute = false };
            using (Process process = Process.Start(psi))
            {
                // A merge that hangs is killed after 60000 ms and reported as a timeout, so the
                // test fails instead of blocking the run.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("SimResultsMerge.exe did not exit");
                }
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Writes one input path per manifest line and names the output strName.jrf and the log
        /// strName.log, so Merge("good", a, b) runs the tool with good.manifest, good.jrf and
        /// good.log in m_strDir and returns the good.jrf path; a non-zero exit fails the calling
        /// test here.
        /// </summary>
        string Merge(string strName, params string[] inputs)
        {
            string strManifest = Path.Combine(m_strDir, strName + ".manifest");
            string strDest = Path.Combine(m_strDir, strName + ".jrf");
            File.WriteAllLines(strManifest, inputs);
            Assert.Equal(0, RunExe(strManifest, strDest, Path.Combine(m_strDir, strName + ".log")));
            return strDest;
        }

        /// <summary>
        /// Merges run1.jrf and run2.jrf, each with the given lines added at its end.
        /// </summary>
        string MergeWithSamples(string strName, IEnumerable<string> linesRun1, IEnumerable<string> linesRun2)
        {
            // The "1" and "2" suffixes keep the edited inputs (crit1.jrf and crit2.jrf for "crit")
            // apart from the merged output crit.jrf that Merge writes.
            string strRun1 = Path.Combine(m_strDir, strName + "1.jrf");
            string strRun2 = Path.Combine(m_strDir, strName + "2.jrf");
            // The extra lines go after the whole sample, so they follow every section already in
            // the file.
            File.WriteAllLines(strRun1, File.ReadAllLines(s_strRun1).Concat(linesRun1));
            File.WriteAllLines(strRun2, File.ReadAllLines(s_strRun2).Concat(linesRun2));
            return Merge(strName, strRun1, strRun2);
        }

        string BatchLog(string strName)
        {
            // The log is decoded as little-endian UTF-16 without expecting a byte order mark.
            return File.ReadAllText(Path.Combine(m_strDir, strName + ".log"), new UnicodeEncoding(false, false));
        }

        [Fact]
        public void Merge_FromManifest_GivesRunWeightedFigures()
        {
            // The merged header must show 10 + 15 = 25 runs and keep INITSC=1, the start of the
            // first file's runs.
            string strMerged = File.ReadAllText(Merge("merged", s_strRun1, s_strRun2));

            Assert.Contains("| NUMBER of SIMULATIONS  : 25 ", strMerged);
            Assert.Contains("INITSC=1 ", strMerged);
            Assert.Contains(" 145:          Plant   |   96.70   |     97.20", strMerged);           // (95.5*10 + 97.5*15) / 25
            Assert.Contains(" 308: Platform A                              |      13. |     364. ", strMerged);
            Assert.Contains("average efficiency              :  96.700  %  +/-  2.064 %", strMerged);
            Assert.Contains("average nr. outages/annum     :  3.2000E+00", strMerged);
            Assert.Contains("average  duration of outages:   5.5000E+00 hours", strMerged);  // weighted by outages
            Assert.Contains("Total nr. of events  :       3000", strMerged);                // summed
            Assert.Contains(" 117:  10  | Vac Relief & Vac Brkr Sys|    0.00 |  1660.42 ", strMerged);
            Assert.Contains(" 353:  1.5000   | 01-Jul-2021 |     3169.5   |     2426.5 ", strMerged);
            // The log must hold the completion line, showing the merge reached its output step.
            Assert.Contains("MergeUtility - Completed - Outputing merged jrf to ", BatchLog("merged"));
        }

        [Fact]
        public void Merge_SkipsRejectedFiles_AndMergesTheOthers()
        {
            // strOtherDocument differs from run1 in its identifier text and reports 50%;
            // strOverlapping keeps run1's identifier and run numbers but reports 10%, so its runs
            // overlap run1's.
            string strOtherDocument = Path.Combine(m_strDir, "otherdoc.jrf");
            string strOverlapping = Path.Combine(m_strDir, "overlap.jrf");
            File.WriteAllText(strOtherDocument, File.ReadAllText(s_strRun1).Replace("7F3A-2020-0001", "9C01-2019-0042").Replace("95.500 %", "50.000 %"));
            File.WriteAllText(strOverlapping, File.ReadAllText(s_strRun1).Replace("95.500 %", "10.000 %"));

            // The rejected files sit between the two good ones, so the merge must carry on to run2
            // after skipping them.
            string strWithBad = Merge("withbad", s_strRun1, strOtherDocument, strOverlapping, s_strRun2);
            string strGood = Merge("good", s_strRun1, s_strRun2);

            Assert.Contains("| NUMBER of SIMULATIONS  : 25 ", File.ReadAllText(strWithBad));
            // Text equality with the plain run1 + run2 merge shows that neither the 50% nor the
            // 10% figures reached any merged value.
            Assert.Equal(File.ReadAllText(strGood), File.ReadAllText(strWithBad));
        }

        [Fact]
        public void Reorder_PutsSection96FirstThenAscendingAnd150Last()
        {
            // -reorder rewrites the file in place, so it works on a copy in m_strDir.
            string strFile = Path.Combine(m_strDir, "run2.jrf");
            File.Copy(s_strRun2, strFile);

            Assert.Equal(0, RunExe("-reorder", strFile));

            // The first four characters of every line are its section number ("  96", " 117",
            // "1111"); Distinct yields each number at its first appearance, so the list follows
            // the section order of the rewritten file.
            List<int> sections = File.ReadAllLines(strFile).Select(l => int.Parse(l.Substring(0, 4))).Distinct().ToList();
            Assert.Equal(new List<int> { 96, 117, 145, 308, 353, 150 }, sections);
            // Comparing both files' lines after sorting shows the reorder only moved lines: none
            // were added, dropped or altered.
            Assert.Equal(File.ReadAllLines(s_strRun2).OrderBy(l => l), File.ReadAllLines(strFile).OrderBy(l => l));
            // No separate " Ordered" copy may be left beside the input.
            Assert.False(File.Exists(Path.Combine(m_strDir, "run2 Ordered.jrf")));
        }

        /// <summary>
        /// Rows of 359 and 509 must keep a prefix that reads back as their section, so a merged
        /// file can be merged again.
        /// </summary>
        [Fact]
        public void Sections359And509_SurviveASecondMerge()
        {
            // Only sections 96 and 150 of run1 are kept, followed by the 359 and 509 titles, their
            // header rows and one data row each.
            string strInput = Path.Combine(m_strDir, "diary.jrf");
            File.WriteAllLines(strInput, File.ReadAllLines(s_strRun1).Where(l => l.StartsWith("  96:") || l.StartsWith(" 150:")).Concat(new[]
            {
                " 359: SubNetwork Rate Management Operations Diary",
                " 359: --------|-----------|--------|------",
                " 359:       1 |   0.2500  |   12   | 350.0",
                " 509: Unplanned Downtime per Stream",
                " 509: Cycle\tStream\tHours",
                " 509:     1\t 41\t12.50",
            }));

            // The first merge's output is the only input of the second, so its rewritten 359 and
            // 509 rows must read back as those sections.
            string strOnce = Merge("once", strInput);
            string strTwice = File.ReadAllText(Merge("twice", strOnce));

            // After the rewrite the 359 cycle field is one space narrower and the 509 row has lost
            // the spaces before its cycle number, but both still start with their section prefix.
            Assert.Contains(" 359:      1 |   0.2500  |   12   | 350.0", strTwice);
            Assert.Contains(" 509:1\t 41\t12.50", strTwice);
        }

        /// <summary>
        /// A 37 row keeps all nine fields, the last two included.
        /// </summary>
        [Fact]
        public void Section37_KeepsTheLastTwoFields()
        {
            string strInput = Path.Combine(m_strDir, "lifecycle.jrf");
            File.WriteAllLines(strInput, File.ReadAllLines(s_strRun1).Concat(new[]
            {
                "  37:     Individual life-cycle efficiencies",
                "  37:     Sim. Nr.",
                "  37:     95.50     96.00     1000.0     500.0     12.0     3.0     1     250.0     75.0",
            }));

            string strMerged = File.ReadAllText(Merge("lifecycle", strInput));

            // The last three input fields, 1, 250.0 and 75.0, must come out side by side in the
            // merged row.
            Assert.Contains("      1        250.0        75.0", strMerged);
        }

        /// <summary>
        /// The 110 TOTALS sigma of 10 runs (mean 1, sigma 2) and 15 runs (mean 2, sigma 0) is
        /// weighted by the run counts: 1.36, not the 1.5 of equal weights.
        /// </summary>
        [Fact]
        public void Section110_TotalsSigmaIsWeightedByRuns()
        {
            // run1 gets a file with mean 1.000 and sigma 2.0, and run2 one with mean 2.000 and
            // sigma 0.0.
            string strMerged = File.ReadAllText(MergeWithSamples("crit", Criticality("1.000", "2.0"), Criticality("2.000", "0.0")));

            // TOTALS shows the mean (1*10 + 2*15) / 25 = 1.6 and the sigma 1.36 rounded to one
            // decimal, 1.4.
            Assert.Contains(" 110:    TOTALS                                                      1.6   1.4", strMerged);
        }

        /// <summary>
        /// Builds the four 110 lines one file contributes: title, column header, element 7 with the
        /// given mean and sigma, and a TOTALS row repeating them, so each file's totals carry its
        /// own figures.
        /// </summary>
        static string[] Criticality(string strMean, string strSigma)
        {
            return new[]
            {
                " 110: CRITICALITY  DOWNTIME and FAILURE DATA for Plant",
                " 110:  ID |DESCRIPTION                                  |Rel.loss|mean  |sigma | MTTF |   MTTR     | abs.mean   | abs.sigma",
                " 110:   7 |WATER DRILLING                               |  0.50  |" + strMean + " |" + strSigma + " | 100.0|     5.0    | 0.000      | 0.000",
                " 110: TOTALS    " + strMean + "  " + strSigma + "   0.0 | 0.000 | 0.000 | 0.000 |    0.000",
            };
        }

        /// <summary>
        /// A later file's rows merge into their own records: a 130 row with an empty group field
        /// is left out as in the first file, and a blank line between 360 groups does not send
        /// the following rows back to the first record. A 360 trigger value keeps its decimals,
        /// and its percent sign only where it had one.
        /// </summary>
        [Fact]
        public void Sections130And360_LaterRowsMergeIntoTheirOwnRecords()
        {
            // The 130 usage of 0.5 over 10 runs and 0.7 over 15 merges to 0.62; the 360 occasions
            // give (1*10 + 5*15) / 25 = 3.4 for SRUFEED and (3*10 + 7*15) / 25 = 5.4 for H2PLANT.
            string strMerged = File.ReadAllText(MergeWithSamples("rows", Rows("5.000E-01", "1.0000", "3.0000"), Rows("7.000E-01", "5.0000", "7.0000")));

            Assert.Contains("|  Permanent  | 6.200E-01 |  3.0 |   4.0 | Platform A", strMerged);      // (0.5*10 + 0.7*15) / 25
            // The SRUFEED trigger stays "> 131.012" without a percent sign, while H2PLANT keeps
            // "91.4878%" with its sign and all four decimals.
            Assert.Contains(" 360: SRUFEED -  sr.SRU reaction furnace      |    increase feed.| > 131.012  |      3.40 ", strMerged);
            Assert.Contains(" 360: H2PLANT -  ht. Hydrogen Plant           |    decrease feed.| > 91.4878%  |      5.40 ", strMerged);
        }

        /// <summary>
        /// Per file: a 130 header, a Crane row whose usage varies, and a row with a blank resource
        /// name whose 9.000E-01 usage must not enter the Crane figure; then the 360 title, header
        /// and rule lines and two groups split by a bare " 360:" line.
        /// </summary>
        static string[] Rows(string strUsage, string strOccasions1, string strOccasions2)
        {
            return new[]
            {
                " 130:   Resource                            |group| mob. range  | type        | usage     | mob. | rep. | location",
                " 130:   Crane                               |   2.|  1.00   4.00|  Permanent  | " + strUsage + " |  3.0 |  4.0 | Platform A",
                " 130:                                       |   2.|  1.00   4.00|  Permanent  | 9.000E-01 |  9.0 |  9.0 | Platform A",
                " 360:  RATE MANAGEMENT SUMMARY",
                " 360:  SubNetwork Reference                | Action      |Trigger values   | Nr. Occasions | Residence",
                " 360:  ---------------------------------- |------------------|-----------------|---------------|-------------",
                " 360: SRUFEED -  sr.SRU reaction furnace  | increase feed.   |   > 131.012     |    " + strOccasions1 + " |     80.00",
                " 360:",
                " 360: H2PLANT -  ht. Hydrogen Plant       | decrease feed.   |   > 91.4878%    |    " + strOccasions2 + " |     84.00",
            };
        }

        /// <summary>
        /// A 337 minimum duration left blank by a run without losses does not hide the minimum of
        /// a later run.
        /// </summary>
        [Fact]
        public void Section337_MinimumDurationOfARunWithoutLossesIsSkipped()
        {
            // The first file's row has frequency 0.000 and a blank minimum, average and maximum;
            // the second has frequency 1.000 with 2.5, 3 and 4.
            string strMerged = File.ReadAllText(MergeWithSamples("vrs", new[] { VariableRateRow("0.000", "", "", "") }, new[] { VariableRateRow("1.000", "2.500", "3.000", "4.000") }));

            // Frequency becomes (0*10 + 1*15) / 25 = 0.600, while minimum, average and maximum are
            // the second file's values, so the blank minimum did not count as zero.
            Assert.Contains("|       0.600 |       1.000 |   2.500 |   3.000 |   4.000", strMerged);
        }

        /// <summary>
        /// A 117 row that the middle one of three files leaves out counts as zero for that file's
        /// runs: 100 over runs 1-10, none over 11-25 and 100 over 26-30 give 50.
        /// </summary>
        [Fact]
        public void Section117_RowMissingFromTheMiddleFileCountsAsZeroForItsRuns()
        {
            // The same 117 row, 100.00 in each figure, is added to the first and third files only.
            string strRow = " 117:  20 | Standby Pump | 0.00 | 100.00 | 100.00 | 100.000000";
            string strRun1 = Path.Combine(m_strDir, "redundancy1.jrf");
            string strRun3 = Path.Combine(m_strDir, "redundancy3.jrf");
            File.WriteAllLines(strRun1, File.ReadAllLines(s_strRun1).Concat(new[] { strRow }));
            // The third file is run2 relabelled as 5 runs starting at 26, so the three files cover
            // 10, 15 and 5 runs.
            File.WriteAllLines(strRun3, File.ReadAllLines(s_strRun2).Select(l => l.Replace("SIMULATIONS  : 15", "SIMULATIONS  : 5").Replace("INITSC=11", "INITSC=26")).Concat(new[] { strRow }));

            string strMerged = File.ReadAllText(Merge("redundancy", strRun1, s_strRun2, strRun3));

            // Weighting the absent row as 0 gives (100*10 + 0*15 + 100*5) / 30 = 1500 / 30 = 50.
            Assert.Contains(" 117:  20  | Standby Pump        |    0.00 |    50.00    |     50.00    |     50.00", strMerged);
        }

        static string VariableRateRow(string strFrequency, string strMin, string strAverage, string strMax)
        {
            // Minimum, average and maximum are right-aligned in eight characters, so blank values
            // become eight spaces and the columns sit where they would in a filled row.
            return string.Format(" 337:   SUB1 - variable subnet   |  1.00000E+05 |  9.00000E+04 |  1.00000E+04 |m3     |       2.000 |       {0} |       1.000 |{1,8} |{2,8} |{3,8}", strFrequency, strMin, strAverage, strMax);
        }

        /// <summary>
        /// The 359 title and column header lines of a later file are headers, not rows that fail.
        /// </summary>
        [Fact]
        public void Section359_HeadersOfALaterFileAreNotReportedAsFailed()
        {
            string[] diary =
            {
                " 359: SubNetwork Rate Management Operations Diary",
                " 359: --------|-----------|--------|------",
                " 359:       1 |   0.2500  |   12   | 350.0",
            };

            // The same three diary lines go to both files; run2's runs start at 11, so its cycle 1
            // must come out as cycle 11.
            string strMerged = File.ReadAllText(MergeWithSamples("diary", diary, diary));

            Assert.Contains(" 359:      11|   0.2500  |   12   | 350.0", strMerged);
            // The log may not contain "Exception", so the second file's title and rule lines were
            // read without error.
            Assert.DoesNotContain("Exception", BatchLog("diary"));
        }

        /// <summary>
        /// The header keeps a START YEAR text that repeats the year, and a SYSTEM LIFE read where
        /// the decimal mark is a comma (mono takes the culture from LC_ALL).
        /// </summary>
        [Fact]
        public void Section96_KeepsRepeatedStartYearAndSystemLife_UnderCommaCulture()
        {
            string strInput = Path.Combine(m_strDir, "header.jrf");
            // The START YEAR field is edited to hold extra text that repeats the year.
            File.WriteAllText(strInput, File.ReadAllText(s_strRun1).Replace("START YEAR      : 2020 |", "START YEAR      : 2020 EOL Y~ 2020 |"));
            // LC_ALL is set in this process so the child tool inherits a comma decimal culture; it
            // is restored in finally, where a null old value removes the variable again, so later
            // tests are not affected.
            string strOldLcAll = Environment.GetEnvironmentVariable("LC_ALL");
            Environment.SetEnvironmentVariable("LC_ALL", "fr_FR.UTF-8");
            string strMerged;
            try
            {
                strMerged = File.ReadAllText(Merge("header", strInput, s_strRun2));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LC_ALL", strOldLcAll);
            }

            Assert.Contains("| START YEAR      : 2020 EOL Y~ 2020 |", strMerged);
            // SYSTEM LIFE must still print 20.0 with a point, so the value was neither misread nor
            // re-rendered with a comma.
            Assert.Contains("| SYSTEM LIFE     : 20.0 years |", strMerged);
        }

        /// <summary>
        /// Run-weighted 256 mass balance volume (taken after the last '|'), 324 tank rates kept to
        /// four decimals, and 1111 rows after a blank row (kept as a blank row).
        /// </summary>
        [Fact]
        public void Merge_KeepsMassBalanceVolumeTankRatesAndProfileRows()
        {
            // Per file, the 256 feeds volume is 100000 or 200000, the 324 tank inflow .0250 or
            // .0350, and the 1111 profile value 0.96 or 0.98.
            List<string> merged = File.ReadAllLines(MergeWithSamples("plant", Plant("100000.0", ".0250", "0.96000"), Plant("200000.0", ".0350", "0.98000"))).ToList();

            Assert.Contains(merged, l => l.Contains("(+)sum of feeds   : 12859900.000 %    1.6000E+05 Bbl"));  // (1e5*10 + 2e5*15) / 25
            // Tank inflow is (0.025*10 + 0.035*15) / 25 = 0.031, shown to four decimals; the .0120
            // shared by both files stays 0.0120.
            Assert.Contains(merged, l => l.StartsWith(" 324: Tank A") && l.Contains("|     0.0310 |     0.0120 |"));
            // The blank row must be exactly "1111:"; the next line holds (0.96*10 + 0.98*15) / 25
            // = 0.972 and the two unchanged values.
            int nBlank = merged.IndexOf("1111:");
            Assert.Equal("1111:     1.000   0.97200   110.000   210.000", merged[nBlank + 1]);
        }

        /// <summary>
        /// In the 256 feeds row, the volume to merge is the number after the last '|', set off by
        /// tabs and followed by "bbl".
        /// </summary>
        static string[] Plant(string strFeeds, string strInflow, string strProfile)
        {
            return new[]
            {
                " 256: SubNet : CDU = 190000.0bpd                                  Capacity :   190000.0 bpd",
                " 256:                   Stream ref.           |   Type   |  Factor  |    Bbl      |    by   % |    bbl",
                " 256:     (+)sum of feeds   :  1.28599E+07   %   | 2.69942E+06 |\t" + strFeeds + " \tbbl",
                " 324: Tank A                        |  3|Kerrobert       | Base|        30.00   | m3|         5.00|       " + strInflow + " |       .0120 |     .0030   |     .0| .0",
                "1111:     1111.          Production Profile Data",
                "1111:",
                "1111:     1.000   " + strProfile + "   110.000   210.000",
            };
        }

        /// <summary>
        /// The form route: a third batch added by mistake is removed, then "Merge and Order" writes the
        /// merge to a new temporary .JRF file and closes the form.
        /// </summary>
        [Fact]
        public void Form_RemoveThenMergeAndOrder_WritesMergedTempFile()
        {
            // A five-run third batch that must not end up in the merge.
            string strRun3 = Path.Combine(m_strDir, "run3.jrf");
            File.WriteAllText(strRun3, File.ReadAllText(s_strRun2).Replace("SIMULATIONS  : 15", "SIMULATIONS  : 5").Replace("INITSC=11", "INITSC=26"));
            // The temp .JRF files present beforehand are listed so that the one the form writes
            // can be found by difference.
            string[] before = Directory.GetFiles(Path.GetTempPath(), "*.JRF");
            Exception error = null;
            // WinForms needs an STA thread running its own message loop, so the form runs on a
            // separate thread and any exception is kept in error for the test thread to check.
            Thread thread = new Thread(() =>
            {
                try
                {
                    MainForm form = new MainForm(new string[0]);
                    // Shown fires once the form is on screen; the handler fills the list through
                    // the private controls, removes the selected second entry (strRun3) and clicks
                    // the order button.
                    form.Shown += (s, e) =>
                    {
                        ListBox list = Field<ListBox>(form, "m_lbPathNames");
                        list.Items.AddRange(new object[] { s_strRun1, strRun3, s_strRun2 });
                        list.SelectedIndex = 1;
                        Field<Button>(form, "m_btnRemove").PerformClick();
                        Field<Button>(form, "m_btnOrder").PerformClick();
                        // If the merge left the form open, it is closed here so Application.Run
                        // returns and the thread ends.
                        if (!form.IsDisposed && form.Visible)
                        {
                            form.Close();
                        }
                    };
                    Application.Run(form);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join gives up after 60000 ms, so a form that never closes fails the test.
            Assert.True(thread.Join(60000));
            Assert.Null(error);

            // Single fails unless exactly one new .JRF appeared; the merged file is deleted before
            // the checks, so a failing assertion does not leave it in the temp folder.
            string strMerged = Directory.GetFiles(Path.GetTempPath(), "*.JRF").Except(before).Single();
            string strText = File.ReadAllText(strMerged);
            File.Delete(strMerged);
            // 25 runs (10 + 15) and the 96.70 Plant figure show that the five-run batch was
            // removed before merging.
            Assert.Contains("| NUMBER of SIMULATIONS  : 25 ", strText);
            Assert.Contains(" 145:          Plant   |   96.70   |     97.20", strText);
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and
        /// GetValue throw NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string strName)
        {
            return (T)o.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
