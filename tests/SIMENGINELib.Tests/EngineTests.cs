/*
 * Runs the simulation engine on a tiny model file, then checks the events it raises and the .jrf
 * report it writes beside the model. Handlers are attached before OpenFile and RunSimulator. The
 * run may finish after RunSimulator returns, so the test waits on SimulatorFinished through a
 * ManualResetEventSlim before reading the collected lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SIMENGINELib;
using Xunit;

namespace SIMENGINELib.Tests
{
    public class EngineTests
    {
        [Fact]
        public void TwoCycleRunRaisesEventsAndWritesTheJrf()
        {
            string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(strDir);
            string strModel = Path.Combine(strDir, "model.mdl");
            // The model is one line of comma-separated settings; NUMSIM=2 asks for two
            // simulations.
            File.WriteAllText(strModel, "NUMSIM=2, INITSC=5, RNDSEE=7, DOCID=DOC-1");

            Application engine = EngineActivator.CreateApplication();
            var counts = new List<int>();
            var efficiencies = new List<string>();
            var phases = new List<int>();
            string strFinished = null;
            var finished = new ManualResetEventSlim();
            engine.SimulatorCount += (r, n) => counts.Add(n);
            engine.SimulatorEfficiency += (r, s) => efficiencies.Add(s);
            engine.PhaseCallback += n => phases.Add(n);
            // Signals the wait below and keeps the reference string passed to OpenFile.
            engine.SimulatorFinished += r => { strFinished = r; finished.Set(); };

            engine.OpenFile(strModel, "ref1");
            engine.RunSimulator();
            // Up to 10 000 ms for both cycles.
            Assert.True(finished.Wait(10000));

            Assert.Equal("ref1", strFinished);
            // One SimulatorCount per cycle, numbered from 1.
            Assert.Equal(new[] { 1, 2 }, counts);
            Assert.Equal(2, efficiencies.Count);
            Assert.StartsWith("-99,", efficiencies[0]);
            // Phase 0 comes once, then phases 1 to 3 repeat for each of the two cycles.
            Assert.Equal(new[] { 0, 1, 2, 3, 1, 2, 3 }, phases);
            // The report takes the model's name with a .jrf extension, in the same folder.
            string[] lines = File.ReadAllLines(Path.Combine(strDir, "model.jrf"));
            Assert.Equal("  96:", lines[0].Substring(0, 5));
            Assert.Contains("  96:| NUMBER of SIMULATIONS  : 2 |", lines);
            Assert.Contains("  96:| Document ID      : DOC-1 |", lines);
            Assert.Contains(lines, l => l.StartsWith("  96:") && l.Contains("INITSC=5"));
            Assert.Contains(lines, l => l.StartsWith(" 150:") && l.Contains("average efficiency"));
            Directory.Delete(strDir, true);
        }
    }
}
