/*
 * Contract the rest of the program uses to read a loaded batch: run-wide and batch-wide settings,
 * the entry list, the graph sets and the overall completion state. LoadManifest fills all of
 * these, and only a few settings can be changed afterwards through the setters.
 */
using System.Collections.ObjectModel;

namespace SimManager.Model
{
    public interface IBatchEntryManager
    {
        bool AutoClose { get; set; }
        bool MergeRun { get; }
        bool SingleModelRun { get; }
        int NumCoresToUtilize { get; }
        int NumCycles { get; }
        /// <summary>
        /// True only when every entry finished without error, and also true when there are no
        /// entries at all.
        /// </summary>
        bool AllRunsCompletedSuccessfully { get; }
        
        bool IntegrityTestMode { get; set; }
        string SimulatorPath { get; }
        string JRFPath { get; }
        string DatabaseResultsPath { get; }
        string DatabaseResultsWorkingPath { get; }
        string GUIModuleName { get; }
        string BinaryStubPath { get; }
        string BinaryResultsPath { get; }
        string AbortMonitorFilePath { get; set; }
        bool SensitivityManagerRun { get; set; }
        string IgnoreStreams { get; set; }
        string LogPath { get; }

        /// <summary>
        /// GetNumEntries (accessor)
        /// </summary>
        /// <returns>The number of entries currently attached to the instance</returns>
        int GetNumEntries();

        /// <summary>
        /// GetEntries (accessor)
        /// </summary>
        /// <returns>The list of entries in the instance</returns>
        ObservableCollection<BatchEntry> GetEntries();

        ObservableCollection<GraphSet> GetGraphSets();
        int NumGraphSets { get; }

        /// <summary>
        /// Returns false when the manifest could not be opened or has no BatchManifest root.
        /// </summary>
        bool LoadManifest(string strManifestPath);
    }
}
