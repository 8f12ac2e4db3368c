/*
 * Drives SimManager's view models without a window over copies of the sample batch files. StartRun
 * installs InlineSynchronizationContext on the test thread, loads a manifest into a
 * BatchEntryManager, builds MainViewModel with a recording message service, and calls
 * BatchViewLoaded, after which the run proceeds with no further calls. Because the run goes on by
 * itself, WaitForRunEnd and WaitUntil poll view model state against deadlines. The constructor
 * makes a new temp folder the process's current directory, and Dispose restores the old one. The
 * last test checks ConfidenceCalculator directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using SimManager.Model;
using SimManager.MVVM;
using SimManager.ViewModel;
using SimManager.WindowsForms;
using Xunit;

namespace SimManager.Tests
{
    /// <summary>
    /// Runs what the view models post to the interface thread at once, on the posting thread.
    /// Mono's chart control has no chart areas, so the running efficiency chart cannot be built
    /// here; the view model gets an unbuilt one, and the calls posted to it fail and are dropped.
    /// </summary>
    internal class InlineSynchronizationContext : SynchronizationContext
    {
        /// <summary>
        /// Post runs the callback synchronously, on the thread that posts it.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Send(d, state);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            try
            {
                d(state);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Records messages instead of showing them, and answers every question Yes.
    /// </summary>
    internal class RecordingMessageBoxService : IMessageBoxService
    {
        public List<string> Messages = new List<string>();
        public List<string> Questions = new List<string>();

        public void ShowMessage(string message)
        {
            // Locked since messages may arrive from run threads while the test thread reads.
            lock (Messages)
                Messages.Add(message);
        }

        public MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            Questions.Add(text);
            // Yes confirms whatever is asked, such as the abort prompt in
            // AbortEndsTheRunWithoutResults.
            return MessageBoxResult.Yes;
        }
    }

    /// <summary>
    /// Each test works on a copy of the shipped samples, in a folder that is the current folder,
    /// as when SimManager is started beside its samples.
    /// </summary>
    public class SimManagerTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string m_strOldDir = Environment.CurrentDirectory;
        private readonly RecordingMessageBoxService m_messages = new RecordingMessageBoxService();

        /// <summary>
        /// The libc call creates the config link with no shell.
        /// </summary>
        [DllImport("libc")]
        private static extern int symlink(string strTarget, string strLinkPath);

        public SimManagerTests()
        {
            Directory.CreateDirectory(Path.Combine(m_strDir, "samples"));
            // Copies only the files at the top of samples, not subfolders.
            foreach (string strFile in Directory.GetFiles(Path.Combine(Utils.GetApplicationDirectory(), "samples")))
                File.Copy(strFile, Path.Combine(m_strDir, "samples", Path.GetFileName(strFile)));
            // The current directory is process-wide; Dispose puts the old one back.
            Environment.CurrentDirectory = m_strDir;
            // SimManager starts "<folder>\SimResultsMerge.exe" and "<folder>\SimulatorManager.exe";
            // Mono takes the folder before the last '/' as the program's base, so it is told where
            // their assemblies are. Its runtime reads "<folder>\SimulatorManager.exe.config" by that
            // very name, so a link of that name hands it the settings that keep the finalizers of
            // Mono's missing OleDb from ending the conversion.
            Environment.SetEnvironmentVariable("MONO_PATH", Utils.GetApplicationDirectory());
            // Off Windows a backslash is an ordinary file-name character. For example, an
            // application folder of /x/bin gets the link /x/bin\SimulatorManager.exe.config, a
            // file in /x that points to /x/bin/SimulatorManager.exe.config.
            if (Path.DirectorySeparatorChar != '\\')
                symlink(Path.Combine(Utils.GetApplicationDirectory(), "SimulatorManager.exe.config"), Utils.GetApplicationDirectory() + "\\SimulatorManager.exe.config");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_strOldDir;
            Directory.Delete(m_strDir, true);
        }

        private MainViewModel StartRun(string strManifest)
        {
            // Installed before the view models are built, so their posts run inline.
            SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
            BatchEntryManager manager = new BatchEntryManager();
            // A manifest that fails to load stops the test here.
            Assert.True(manager.LoadManifest(strManifest));
            MainViewModel vmMain = new MainViewModel(m_messages, manager);
            // GetUninitializedObject skips the chart's constructor, so the view model gets a
            // non-null chart without building one.
            vmMain.BatchRunViewModel.RunningEfficiencyChart = (GraphRunningEfficiency)FormatterServices.GetUninitializedObject(typeof(GraphRunningEfficiency));
            // Starts the batch run, as when the batch view appears.
            vmMain.BatchViewLoaded();
            return vmMain;
        }

        private static void WaitForRunEnd(BatchRunViewModel vm)
        {
            // Two-minute deadline; the close button shows once a run ends, whether finished,
            // aborted or stopped.
            DateTime dtEnd = DateTime.Now.AddMinutes(2);
            while (vm.VisibilityCloseButton != Visibility.Visible && DateTime.Now < dtEnd)
                Thread.Sleep(100);
            Assert.Equal(Visibility.Visible, vm.VisibilityCloseButton);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime dtEnd = DateTime.Now.AddMinutes(1);
            while (!condition() && DateTime.Now < dtEnd)
                Thread.Sleep(20);
            // Checked once more after the loop, so a timeout fails on the condition's final value.
            Assert.True(condition());
        }

        [Fact]
        public void LoadManifestHandsTheBatchCycleCountToEntriesWithoutTheirOwn()
        {
            // Three entries, the third repeating a.mdl. The batch gives NumCycles 7 and MergeRun
            // 1, and one GraphPrefs set.
            File.WriteAllText("batch.manifest", "<BatchManifest NumCores=\"3\"><Batches><Batch NumCycles=\"7\" MergeRun=\"1\"><Entries>" +
                "<Entry Document=\"a.doc\" MDL=\"a.mdl\" NumCycles=\"5\" Initsc=\"1\" /><Entry Document=\"b.doc\" MDL=\"b.mdl\" Initsc=\"6\" />" +
                "<Entry Document=\"c.doc\" MDL=\"a.mdl\" /></Entries><GraphPrefs><Set SubnetNo=\"-99\" SetNo=\"1\" /></GraphPrefs></Batch></Batches></BatchManifest>");
            BatchEntryManager manager = new BatchEntryManager();

            Assert.True(manager.LoadManifest("batch.manifest"));
            Assert.Equal(3, manager.NumCoresToUtilize);
            Assert.True(manager.MergeRun && manager.SingleModelRun);
            // Two entries result: a keeps its own 5 and b takes the batch's 7; c, which repeats
            // a.mdl, is not among them.
            Assert.Equal(new[] { 5, 7 }, manager.GetEntries().Select(e => e.NumCycles));
            Assert.Equal(new[] { 1, 6 }, manager.GetEntries().Select(e => e.Initsc));
            // With no JRFPath, an entry's destination is its document path with a .jrf extension.
            Assert.Equal(Path.ChangeExtension("b.doc", ".jrf"), manager.GetEntries()[1].DestinationJRFPath);
            // The single GraphPrefs set is flagged as the efficiency set.
            Assert.True(manager.GetGraphSets().Single().IsEfficiencySet);

            File.WriteAllText("other.manifest", "<Other />");
            // A root other than BatchManifest makes LoadManifest return false.
            Assert.False(new BatchEntryManager().LoadManifest("other.manifest"));
        }

        [Fact]
        public void TwoEntryManifestRunsMergesAndZips()
        {
            MainViewModel vmMain = StartRun("samples/TwoEntries.manifest");
            BatchRunViewModel vm = vmMain.BatchRunViewModel;
            WaitForRunEnd(vm);

            Assert.Empty(m_messages.Messages);
            Assert.All(vm.Entries, e => Assert.Equal(BatchEntry.StatusType.HaveJRF, e.Status));
            // The title counts simulations over both entries, and progress ends at 1.0.
            Assert.Equal("Simulation 4 of 4", vmMain.WindowTitle);
            Assert.Equal(1.0, vmMain.TaskBarProgressValue);
            Assert.Equal("Run finished", vm.StatusText);
            // The merged .jrf is replaced by its zipped form, Sample Plant.zjrf.
            Assert.False(File.Exists("samples/Sample Plant.jrf"));

            ZipLib.ArchiveReader reader = new ZipLib.ArchiveReader();
            reader.Open("samples/Sample Plant.zjrf");
            MemoryStream stream = new MemoryStream();
            // Extracts the merged report into memory and compares the result with the reader's
            // success code.
            Assert.Equal(ZipLib.ArchiveReader.m_cnExtractSuccess, reader.Extract("Sample Plant.jrf", stream));
            reader.Close();
            // Split on both line endings, since the archived text may use CRLF.
            string[] lines = Encoding.ASCII.GetString(stream.ToArray()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            // The merged report counts all four simulations.
            Assert.Contains(lines, l => l.StartsWith("  96:") && l.Contains("NUMBER of SIMULATIONS  : 4"));
            Assert.Contains(lines, l => l.StartsWith("  96:") && l.Contains("INITSC=1"));
            Assert.Contains(lines, l => l.StartsWith(" 150:") && l.Contains("average efficiency"));
        }

        [Fact]
        public void SingleModelRunConvertsTheJRFWithSimulatorManager()
        {
            // One entry with JRFPath and DatabaseResultsPath set, so the run converts its result
            // with SimulatorManager.exe.
            File.WriteAllText("samples/One.manifest", "<BatchManifest LogPath=\"samples/SimManager.log\" NumCores=\"1\"><Batches><Batch NumCycles=\"2\" " +
                "JRFPath=\"samples/Sample Plant 1.jrf\" DatabaseResultsPath=\"samples/Sample Plant.udb\"><Entries>" +
                "<Entry Document=\"samples/Sample Plant 1.doc\" MDL=\"samples/Sample Plant 1.mdl\" /></Entries></Batch></Batches></BatchManifest>");
            MainViewModel vmMain = StartRun("samples/One.manifest");
            BatchRunViewModel vm = vmMain.BatchRunViewModel;
            WaitForRunEnd(vm);

            Assert.Empty(m_messages.Messages);
            Assert.Equal(BatchEntry.StatusType.HaveJRF, vm.Entries.Single().Status);
            // SimulatorManager.exe writes the legacy text results, then stops at the missing OleDb
            // provider; its exit code is not checked.
            Assert.Equal("Run finished", vm.StatusText);
            // Sample Plant.r holds the text results written by the conversion.
            string[] lines = File.ReadAllLines("samples/Sample Plant.r");
            Assert.Contains("| NUMBER of SIMULATIONS  : 2 |", lines);
            Assert.Contains("GRP50", lines);
            // The entry's .jrf is also zipped beside it.
            Assert.True(File.Exists("samples/Sample Plant 1.zjrf"));
        }

        [Fact]
        public void AbortEndsTheRunWithoutResults()
        {
            // A very large simulation count keeps the first entry running until the abort arrives.
            File.WriteAllText("samples/Sample Plant 1.mdl", "NUMSIM=100000000, INITSC=1");
            MainViewModel vmMain = StartRun("samples/TwoEntries.manifest");
            BatchRunViewModel vm = vmMain.BatchRunViewModel;
            WaitUntil(() => vm.Entries[0].Status == BatchEntry.StatusType.RunningSimulator);

            // Asks through the message service, which answers Yes, then aborts.
            vm.AbortBatchRun();
            WaitForRunEnd(vm);

            Assert.Equal("Are you sure you want to abort this run ?", m_messages.Questions.Single());
            // The entry that was running is marked failed.
            Assert.Equal(BatchEntry.StatusType.SimRunFailed, vm.Entries[0].Status);
            Assert.Equal("******* Run aborted!! ******* ", vm.StatusText);
            // An aborted run leaves no zipped result.
            Assert.False(File.Exists("samples/Sample Plant.zjrf"));
        }

        [Fact]
        public void StopFinishesTheCurrentCycleAndMergesWhatRan()
        {
            // One core, so the entries run one after another and entry 2 has not started when the
            // stop comes.
            File.WriteAllText("samples/TwoEntries.manifest", File.ReadAllText("samples/TwoEntries.manifest").Replace("NumCores=\"2\"", "NumCores=\"1\""));
            File.WriteAllText("samples/Sample Plant 1.mdl", "NUMSIM=100000000, INITSC=1, DOCID=SAMPLE-PLANT");
            MainViewModel vmMain = StartRun("samples/TwoEntries.manifest");
            BatchRunViewModel vm = vmMain.BatchRunViewModel;
            WaitUntil(() => vm.Entries[0].Status == BatchEntry.StatusType.RunningSimulator);

            // Stop lets the current cycle finish, then merges what ran.
            vm.StopBatchRun();
            WaitForRunEnd(vm);

            Assert.Equal(BatchEntry.StatusType.HaveJRF, vm.Entries[0].Status);
            Assert.Equal(BatchEntry.StatusType.NotStarted, vm.Entries[1].Status);
            Assert.Equal("******* Run stopped!! ******* ", vm.StatusText);
            // Only entry 1's cycles are merged; the partial results database that would follow
            // needs OleDb, which Mono lacks.
            string[] lines = File.ReadAllLines("samples/Sample Plant.jrf");
            Assert.Contains(lines, l => l.StartsWith("  96:") && l.Contains("INITSC=1"));
            // The merged report does not carry the model's full requested count.
            Assert.DoesNotContain(lines, l => l.Contains("NUMBER of SIMULATIONS  : 100000000"));
        }

        [Fact]
        public void ConfidenceBandsWidenWithTheLevel()
        {
            List<double> listEfficiencies = new List<double> { 90, 92, 94, 96, 98, 90, 92, 94, 96, 98, 94 };
            // The efficiencies are passed by ref.
            ConfidenceCalculator calculator = new ConfidenceCalculator(ref listEfficiencies);

            double dLower95 = calculator.CalcLessThanEqualToConfidenceValue(ConfidenceCalculator.ConfidenceInterval.e95);
            double dUpper95 = calculator.CalcGreaterThanEqualToConfidenceValue(ConfidenceCalculator.ConfidenceInterval.e95);
            // mean 94, s = 2.828, n = 11, t(0.975, 10) = 2.228: half width 1.900
            Assert.Equal(92.100, dLower95, 3);
            Assert.Equal(95.900, dUpper95, 3);
            // A higher level widens the band: the 99% lower bound lies below the 95% one, and the
            // 90% bound lies above it.
            Assert.True(calculator.CalcLessThanEqualToConfidenceValue(ConfidenceCalculator.ConfidenceInterval.e99) < dLower95);
            Assert.True(calculator.CalcLessThanEqualToConfidenceValue(ConfidenceCalculator.ConfidenceInterval.e90) > dLower95);

            List<double> listOne = new List<double> { 93 };
            // PerformBasicCalcs reloads the calculator with a new list; with one value the bound
            // is the value itself, 93.
            calculator.PerformBasicCalcs(ref listOne);
            Assert.Equal(93.0, calculator.CalcGreaterThanEqualToConfidenceValue(ConfidenceCalculator.ConfidenceInterval.e99));
        }
    }
}
