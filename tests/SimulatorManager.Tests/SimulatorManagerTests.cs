/*
 * Covers SimulatorManager both through its classes and through its executable. In-process tests
 * feed sample .jrf lines to TextResultsGenerator or ResultsManager and check the legacy .r and
 * .elg files, animation playback, handler routing and parsing; small subclasses expose protected
 * members. Process tests start SimulatorManager.exe, through mono where needed, with standard
 * output redirected, and check exit code, messages and written files. CaptureTrace collects Trace
 * output around an action for tests that run without a process. Each instance gets its own
 * temporary folder, deleted by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CYLATRO.Animation;
using CYLATRO.SimulatorManager;
using Syvenor;
using Xunit;

namespace SimulatorManager.Tests
{
    public class SimulatorManagerTests : IDisposable
    {
        readonly string m_strDir = Path.Combine(Path.GetTempPath(), "SimulatorManagerTests_" + Guid.NewGuid().ToString("N"));
        static readonly string s_strBase = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string s_strSample = Path.Combine(s_strBase, "samples", "SamplePlatform.jrf");

        public SimulatorManagerTests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { Directory.Delete(m_strDir, true); }

        /// <summary>
        /// Starts without waiting and hands the Process to the caller, which must read the
        /// redirected output and dispose it.
        /// </summary>
        static Process StartExe(string strArgs)
        {
            string strExe = Path.Combine(s_strBase, "SimulatorManager.exe");
            bool bMono = null != Type.GetType("Mono.Runtime");
            ProcessStartInfo psi = new ProcessStartInfo(bMono ? "mono" : strExe, bMono ? "\"" + strExe + "\" " + strArgs : strArgs)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            return Process.Start(psi);
        }

        /// <summary>Captures what the program reports (it traces its messages when automated).</summary>
        static string CaptureTrace(Action action)
        {
            // The listener is removed in finally, so it never stays on the process-wide
            // Trace.Listeners after the action, even when the action throws.
            StringWriter writer = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try { action(); }
            finally { Trace.Listeners.Remove(listener); }
            return writer.ToString();
        }

        [Fact]
        public void LegacyTextResults_FromSampleJrf_WriteTheSectionsAndStreamFiles()
        {
            string strDatabase = Path.Combine(m_strDir, "SamplePlatform.mdb");
            TextResultsGenerator generator = new TextResultsGenerator(null, strDatabase);
            // Every sample line must split into a stream number and a payload, which is passed on
            // as that stream's output.
            foreach (string strLine in File.ReadLines(s_strSample))
            {
                SimStreams.Nums nStream;
                string strPayload;
                Assert.True(ResultsManager.GetStreamNum(strLine, out nStream, out strPayload));
                generator.OutputFilesCallback(nStream, strPayload, 1);
            }
            // The .r and .elg files beside the database path are read only after Dispose.
            generator.Dispose();

            string strResults = File.ReadAllText(Path.Combine(m_strDir, "SamplePlatform.r"));
            Assert.StartsWith("|---", strResults);
            Assert.Contains("| SYSTEM LIFE     : 20.0 years |", strResults);
            // Line ends are normalised so the GRP9 check holds whatever Environment.NewLine is.
            Assert.Contains("GRP9\r\n     PARALLEL BLOCK DATA", strResults.Replace(Environment.NewLine, "\r\n"));
            Assert.Contains("Gas Compression|4|3|no|yes|no|no|Gas", strResults);
            Assert.Contains("GRP45", strResults);
            Assert.Contains("GRP50", strResults);
            Assert.Contains("average efficiency              :  95.500 % +/-  1.500 %", strResults);
            Assert.DoesNotContain("Animation Info", strResults);
            // The event log holds exactly the repair start at 2.5 and its end at 2.9.
            Assert.Equal(new[] { "  2.500  Repair starts   Pump A seal leak", "  2.900  Repair ends     Pump A seal leak" },
                File.ReadAllLines(Path.Combine(m_strDir, "SamplePlatform.elg")));
        }

        [Fact]
        public void AnimationPlayback_FromSampleJrf_AnswersEventsBranchesAndFlows()
        {
            // The model hierarchy, as the results database would give it.
            ResultsManager manager = new ResultsManager();
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 101, TagParent = 1, TypeID = HierTypeConstants.kHIERTYPE_BRANCH, Reference = "1", Description = "Export Line to shore" });
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 102, TagParent = 1, TypeID = HierTypeConstants.kHIERTYPE_BRANCH, Reference = "2", Description = "Gas Lift header" });
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 201, TagParent = 1, TypeID = HierTypeConstants.kHIERTYPE_UFMOD, Reference = "12", Description = "Seal leak", Misc = "SL" });
            // Only the 96, 701 and 702 sections are interpreted, and each of their lines must be
            // accepted.
            foreach (string strLine in File.ReadLines(s_strSample).Where(l => l.StartsWith("  96:") || l.StartsWith(" 701:") || l.StartsWith(" 702:")))
            {
                Assert.True(manager.InterpretSimulatorDataLine(strLine), strLine);
            }

            AnimationManager animation = new AnimationManager(manager);
            Assert.Equal(20f, animation.MaximumTime);
            Assert.True(animation.HasData);

            // At 2.7 the repair between 2.5 and 2.9 is the one active event, shown with its Misc
            // text in brackets, and both branches are active with flows 40 and 80.
            animation.CurrentTime = 2.7f;
            Assert.Equal(new DateTime(2022, 9, 13), animation.CurrentWorldTime.Date);
            AnimationEvent repair = Assert.Single(animation.ActiveEvents.Cast<AnimationEvent>());
            Assert.Equal(201, repair.Tag);
            Assert.Equal("Seal leak (SL)", animation.GetItemDescription(repair));
            Assert.Equal(2, animation.ActiveBranches.Count);
            Assert.Equal(40f, animation.GetFlowAtTime(101, 2.7f, false, int.MaxValue));
            Assert.Equal(80f, animation.GetFlowAtTime(102, 2.7f, false, int.MaxValue));

            // The continued line "3|2.9|100_" + "75" sets both branches.
            animation.CurrentTime = 3f;
            // At 3 the repair has ended.
            Assert.Empty(animation.ActiveEvents);
            Assert.Equal(100f, animation.GetFlowAtTime(101, 3f, false, int.MaxValue));
            Assert.Equal(75f, animation.GetFlowAtTime(102, 3f, false, int.MaxValue));
        }

        [Fact]
        public void AnimationPlayback_SwitchingCycleOrPassingTheLastEvent_KeepsTimeAndActiveEventsInStep()
        {
            ResultsManager manager = new ResultsManager();
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 201, TagParent = 1, TypeID = HierTypeConstants.kHIERTYPE_UFMOD, Reference = "12", Description = "Seal leak" });
            foreach (string strLine in File.ReadLines(s_strSample).Where(l => l.StartsWith("  96:") || l.StartsWith(" 701:")))
            {
                Assert.True(manager.InterpretSimulatorDataLine(strLine), strLine);
            }
            // Cycle 2 is added empty, so switching to it must clear the active events and
            // switching back must restore them.
            manager.AnimationData[2] = new AnimationCycle(2);

            AnimationManager animation = new AnimationManager(manager);
            animation.CurrentTime = 2.7f;
            Assert.Single(animation.ActiveEvents);
            animation.Cycle = 2;
            Assert.Empty(animation.ActiveEvents);
            animation.Cycle = 1;
            Assert.Single(animation.ActiveEvents);

            // An id past the last one is clamped to it (the repair's stop), and the time follows.
            animation.MaximumId = 3;
            animation.CurrentEvent = 99;
            Assert.Equal(3, animation.CurrentEvent);
            Assert.Equal(2.9f, animation.CurrentTime);
        }

        [Fact]
        public void BufferAverageVolumeLines_ReachTheAveragesReaderOfTheBufferStatisticsInterpreter()
        {
            ResultsManager manager = new ResultsManager();
            // The trace level is set to Error so error reports are traced, and restored in finally
            // for the other tests.
            TraceLevel level = MainForm.GetTraceSwitch().Level;
            MainForm.GetTraceSwitch().Level = TraceLevel.Error;
            string strReported;
            try { strReported = CaptureTrace(() => manager.InterpretSimulatorDataLine("  31:  Int|    1|    2|")); }
            finally { MainForm.GetTraceSwitch().Level = level; }

            // Mono has no OleDb: the reader stops where it prepares the averages insert.
            Assert.Contains("ResultsBufferStatistics.PrepareDBAveragesCommand", strReported);
            Assert.Contains("ResultsBufferStatistics.InterpretSimulatorDataLineAverages", strReported);
            // Both stream numbers must map to the same handler instance.
            Assert.Same(manager.GetHandler(SimStreams.Nums.eBufferStatistics), manager.GetHandler(SimStreams.Nums.eBufferStatisticsAverageVolume));
        }

        [Fact]
        public void AnimationCycle_SectionAddedAgainAndSectionsInsideARange_AreStoredOnceAndFound()
        {
            AnimationCycle cycle = new AnimationCycle(1);
            FlowSection flows = new FlowSection { FirstTime = 2f, LastTime = 3f };
            EventSection events = new EventSection { FirstTime = 2f, LastTime = 3f, HasIncompleteItems = true };
            // Adding the same section object twice must store it once in each list.
            cycle.AddFlowSection(flows);
            cycle.AddFlowSection(flows);
            cycle.AddEventSection(events);
            cycle.AddEventSection(events);
            Assert.Single(cycle.Flows);
            Assert.Single(cycle.Events);

            // The range 1..4 holds the whole section, and the event still open from time 2.
            flows.Add(101);
            flows.Get(101).AddFlow(new FlowPoint(1, 2.5f, 40f));
            FlowPointArrayList points = new FlowPointArrayList();
            cycle.GetFlowPoints(101, 1f, 4f, int.MaxValue, points);
            Assert.Contains(points.Cast<FlowPoint>(), p => p.Time == 2.5f && p.Flow == 40f);
            Assert.True(events.IsActivePossible(1f, 4f));
        }

        [Fact]
        public void Convert_WritesLegacyResultsSkippingIgnoredStreams_ThenStopsAtTheDatabaseConnection()
        {
            string strDatabase = Path.Combine(m_strDir, "SamplePlatform.mdb");
            using (Process process = StartExe(string.Format("/AUTOMATED /IGNORESTREAMS \"109\" /CONVERT \"{0}||{1}\"", strDatabase, s_strSample)))
            {
                // Output is read to the end before waiting, so a full stdout pipe cannot block the
                // child while the test waits.
                string strOutput = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // Exit code 1 with the database message shows the text results were written before
                // the database step failed.
                Assert.Equal(1, process.ExitCode);
                Assert.Contains("Cannot open the results database '" + strDatabase + "'", strOutput);
            }
            string strResults = File.ReadAllText(Path.Combine(m_strDir, "SamplePlatform.r"));
            Assert.Contains("Key Simulation Results", strResults);
            // PARALLEL BLOCK DATA, written by the full sample conversion above, is missing here,
            // showing that lines of the ignored stream 109 were skipped.
            Assert.DoesNotContain("PARALLEL BLOCK DATA", strResults);
        }

        [Fact]
        public void TypedLists_TrimmedWhileEmpty_GrowAgain_AndARangedSearchReachesTheLastItem()
        {
            StringArrayList strings = new StringArrayList();
            BoolArrayList flags = new BoolArrayList();
            ShortArrayList shorts = new ShortArrayList();
            AnimationEventArrayList events = new AnimationEventArrayList();
            FlowPointArrayList points = new FlowPointArrayList();
            // Each list is trimmed while empty, so its first Add must still grow it from zero
            // capacity.
            strings.TrimToSize();
            flags.TrimToSize();
            shorts.TrimToSize();
            events.TrimToSize();
            points.TrimToSize();

            strings.Add("a");
            flags.Add(true);
            shorts.Add(7);
            AnimationEvent first = new AnimationEvent(), last = new AnimationEvent();
            events.Add(first);
            events.Add(last);
            points.Add(new FlowPoint(1, 2f, 3f));

            Assert.Equal("a", strings[0]);
            Assert.True(flags[0]);
            Assert.Equal(7, shorts[0]);
            Assert.Equal(3f, points[0].Flow);
            // IndexOf with start 0 and count 2 must find the item at index 1, the last one in the
            // range.
            Assert.Equal(1, events.IndexOf(last, 0, 2));
        }

        [Fact]
        public void Start_WithoutConvert_TheTrayProgramKeepsRunning()
        {
            using (Process process = StartExe(""))
            {
                // With no arguments the process must still be running after 5000 ms; it is then
                // killed so it does not outlive the test.
                Assert.False(process.WaitForExit(5000));
                process.Kill();
            }
        }

        class ErrorsWarningsProbe : ResultsErrorsWarnings
        {
            public string Parse(string strLine, out List<int> tags)
            {
                string strFormatted;
                // Exposes the protected parser, returning the formatted text and the tags of the
                // references in the line.
                ParseErrorWarningString(strLine, out strFormatted, out tags);
                return strFormatted;
            }
        }

        [Fact]
        public void ErrorReference_ThatCannotBeResolved_TakesNeitherTagNorDescriptionOfTheOneBefore()
        {
            ResultsManager manager = new ResultsManager();
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 201, TagParent = 1, TypeID = HierTypeConstants.kHIERTYPE_UFMOD, Reference = "12", Description = "Seal leak" });
            ErrorsWarningsProbe probe = new ErrorsWarningsProbe { Manager = manager };
            List<int> tags;

            // <EV 12> resolves to the failure mode with reference 12 (tag 201, 'Seal leak'); <PU
            // 4,U1> and <BB 99> resolve to nothing, so each gives '' and tag 0 instead of
            // repeating the reference before it.
            Assert.Equal("'Seal leak' stopped '' at 3", probe.Parse("<EV 12> stopped <PU 4,U1> at 3", out tags));
            Assert.Equal(new[] { 201, 0 }, tags);
            Assert.Equal("'Seal leak' stopped '' at 3", probe.Parse("<EV 12> stopped <BB 99> at 3", out tags));
            Assert.Equal(new[] { 201, 0 }, tags);
        }

        class NormallyClosedNodeLogHeading : ResultsNormallyClosedNodeLog
        {
            // Headings write nothing, so no insert command is made (Mono has no OleDb).
            protected override void PrepareDBCommand() { }
            /// <summary>
            /// Exposes the protected column map, expected to hold each subnet number with its tag.
            /// </summary>
            public Dictionary<int, int> Columns { get { return m_dictHeader; } }
        }

        [Fact]
        public void NormallyClosedNodeLogHeading_ReadTwice_MapsEachSubnetColumnToItsTag()
        {
            ResultsManager manager = new ResultsManager();
            // Tags are crossed against references (reference 1 has tag 2), so the expected map {1:
            // 2, 2: 1} shows lookup by subnet number rather than by order of addition.
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 2, TypeID = HierTypeConstants.kHIERTYPE_SUBNET, Reference = "1", Description = "Export" });
            manager.HierTypeCollection.Add(new DocHierTypeCollectionItem { Tag = 1, TypeID = HierTypeConstants.kHIERTYPE_SUBNET, Reference = "2", Description = "Gas Lift" });
            NormallyClosedNodeLogHeading log = new NormallyClosedNodeLogHeading { Manager = manager };

            Assert.True(log.InterpretSimulatorDataLine("   Time   | SubNet 1 (Export) | SubNet 2 (Gas Lift) |"));
            // Reading the same heading again must succeed and leave the map unchanged.
            Assert.True(log.InterpretSimulatorDataLine("   Time   | SubNet 1 (Export) | SubNet 2 (Gas Lift) |"));
            Assert.Equal(new Dictionary<int, int> { { 1, 2 }, { 2, 1 } }, log.Columns);
        }

        [Fact]
        public void RunSimulator_WithoutDongle_IsRefusedWithTheNoDongleMessage()
        {
            IApplication application = new SimulatorManagerApplication(new MainForm(true));
            int nAbortStatus = 0;
            bool bResult = true;
            // Without a dongle the run must be refused: false is returned, the status is eAborted,
            // the no-dongle message is traced first, and no model.jrf is written.
            string strReported = CaptureTrace(() => bResult = application.RunSimulatorAndWaitForResult(
                Path.Combine(m_strDir, "model.mdl"), Path.Combine(m_strDir, "model.mdb"), "", false, false, false, ref nAbortStatus));

            Assert.False(bResult);
            Assert.Equal((int)Simulator.AbortStatus.eAborted, nAbortStatus);
            Assert.StartsWith("Simulation requires the Maross\u2122 dongle to be inserted.", strReported);
            Assert.False(File.Exists(Path.Combine(m_strDir, "model.jrf")));
        }

        [Fact]
        public void AboutBox_ShowsVersionsAndNoDongleFound()
        {
            using (AboutBoxDlg dialog = new AboutBoxDlg())
            {
                Assert.Equal("Dongle number: No dongle found!", dialog.Controls["m_lblDongleNumber"].Text);
                Assert.Equal("Ver: 1.0.0.0", dialog.Controls["m_lblVersion"].Text);
                Assert.StartsWith("Simulation Runtime Version: " + Environment.Version, dialog.Controls["m_lblFrameworkVersion"].Text);
            }
        }

        [Fact]
        public void AutomationState_ReadyAndRunningAnswerFromTheProgram_UntilShutdown()
        {
            IApplication application = new SimulatorManagerApplication(new MainForm(true));
            // A non-empty starting value shows that IsSimulatorRunning sets the ref path to ""
            // when nothing runs.
            string strDatabasePath = "unchanged";

            Assert.True(application.ReadyForAutomation());
            Assert.False(application.IsSimulatorRunning(ref strDatabasePath));
            Assert.Equal("", strDatabasePath);

            // After Shutdown the program no longer reports itself ready.
            application.Shutdown();
            Assert.False(application.ReadyForAutomation());
        }
    }
}
