/*
 * Exercises three results-table pieces in-process. A subclass exposes the protected gas-bank
 * duration spreading. TextResultsGenerator writes section text to a .r file beside the database
 * path. The criticality tables must throw rather than swallow a failed write. Each test instance
 * has its own temporary folder, removed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYLATRO.SimulatorManager;
using Xunit;

namespace SimulatorManager.Tests
{
    public class ResultsTablesTests : IDisposable
    {
        readonly string m_strDir = Path.Combine(Path.GetTempPath(), "ResultsTablesTests_" + Guid.NewGuid().ToString("N"));

        public ResultsTablesTests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { Directory.Delete(m_strDir, true); }

        /// <summary>Spreads one reading of bank 1 (maximum 100) over the percent-of-max bins.</summary>
        class GasBankDurations : ResultsGasBankData
        {
            /// <summary>
            /// Sets up bank 1 with one maximum-volume entry of 100, so a volume reads directly as a
            /// percent, and a previous volume at time 0; it then spreads the move to fVolume over
            /// fDuration into the 101 bins (0 to 100 percent) it returns.
            /// </summary>
            public List<float> Spread(float fPrevVolume, float fDuration, float fVolume)
            {
                int nIndex = 0;
                List<float> list = Enumerable.Repeat(0f, 101).ToList();
                m_gasBankDurations.Add(list);
                m_gasBankMaxVolumes.Add(new ResultsGasBankVolumeEntryArray());
                m_gasBankVolumes.Add(new ResultsGasBankVolumeEntryArray());
                ((ResultsGasBankVolumeEntryArray)m_gasBankMaxVolumes[0]).AddEntry(0f, 100f, ref nIndex);
                ((ResultsGasBankVolumeEntryArray)m_gasBankVolumes[0]).AddEntry(0f, fPrevVolume, ref nIndex);
                CalculateDurations(1, fDuration, fVolume);
                return list;
            }
        }

        [Fact]
        public void GasBankDurations_RisingAndFalling_GiveEachBinItsShareOfTheTime()
        {
            // 57.8% to 60.3% in 2.5 years: 0.2 in bin 57, 1 in bins 58 and 59, 0.3 in bin 60.
            float[] expected = { 0.2f, 1f, 1f, 0.3f };
            List<float> rising = new GasBankDurations().Spread(57.8f, 2.5f, 60.3f);
            List<float> falling = new GasBankDurations().Spread(60.3f, 2.5f, 57.8f);

            // Both directions must give the same shares; the comparer allows 0.001 for float
            // rounding.
            Assert.Equal(expected, rising.GetRange(57, 4), new ToleranceComparer());
            Assert.Equal(expected, falling.GetRange(57, 4), new ToleranceComparer());
            // The bins add up to the 2.5 years given, so no time falls outside bins 57 to 60.
            Assert.Equal(2.5f, rising.Sum(), 3);
            Assert.Equal(2.5f, falling.Sum(), 3);
        }

        [Fact]
        public void LegacyTextResults_BulkTransportAndRampingSections_ReachTheResultsFileUnderTheirMarkers()
        {
            string strDatabase = Path.Combine(m_strDir, "Sections.mdb");
            // The results file takes the database path with extension .r, here Sections.r.
            TextResultsGenerator generator = new TextResultsGenerator(null, strDatabase);
            generator.OutputFilesCallback(SimStreams.Nums.eBulkTransportOperations, "     BULK TRANSPORT OPERATIONS STATISTICS", 1);
            generator.OutputFilesCallback(SimStreams.Nums.eBulkTransportLoadStatistics, "     BULK TRANSPORT LOAD STATISTICS", 1);
            generator.OutputFilesCallback(SimStreams.Nums.eRampingOperations, "     RAMPING OPERATIONS", 1);
            generator.OutputFilesCallback(SimStreams.Nums.eRampingOperations, " SubNet 3 |     2 |  0.45", 1);
            // The files are read only after Dispose.
            generator.Dispose();

            string[] lines = File.ReadAllLines(Path.Combine(m_strDir, "Sections.r"));
            // Each bulk transport heading must be directly preceded by its GRP marker line; the
            // ramping lines are only checked to be present.
            Assert.Equal("GRP238", lines[Array.IndexOf(lines, "     BULK TRANSPORT OPERATIONS STATISTICS") - 1]);
            Assert.Equal("GRP239", lines[Array.IndexOf(lines, "     BULK TRANSPORT LOAD STATISTICS") - 1]);
            Assert.Contains("     RAMPING OPERATIONS", lines);
            Assert.Contains(" SubNet 3 |     2 |  0.45", lines);
        }

        [Fact]
        public void CriticalityTablesDerivedAtTheEnd_WhoseWriteFails_PassTheFailureOnSoNothingIsCommitted()
        {
            // Mono has no OleDb: the insert fails as it would on a lost connection.
            ResultsManager manager = new ResultsManager();
            ResultsEventCriticality events = new ResultsEventCriticality();
            // ThrowsAny accepts any exception type, since the exact type the failed insert raises
            // is not fixed.
            Assert.ThrowsAny<Exception>(() => new ResultsElementCriticality { Manager = manager }.CalculateData(events));
            Assert.ThrowsAny<Exception>(() => new ResultsSubsystemCriticality { Manager = manager }.CalculateData(events));
        }

        /// <summary>
        /// Every hash code is 0, so values within 0.001 of each other are never split apart by
        /// hashing and Equals alone decides.
        /// </summary>
        class ToleranceComparer : IEqualityComparer<float>
        {
            public bool Equals(float x, float y) { return Math.Abs(x - y) < 1e-3f; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
