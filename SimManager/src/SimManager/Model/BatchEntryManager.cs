/*
 * Loads an XML batch manifest into a list of run entries and a list of graph sets, then lets the
 * runner pick entries that are not started yet and check whether every run finished. LoadManifest
 * opens the file exclusively, reads run-wide settings from the root, then batch settings and
 * entries from the first Batches/Batch node, and graph sets from its GraphPrefs node. The log path
 * and the .tim path are static, so every instance and every static Write method shares them. A
 * manifest must load before log or timing messages are written; until a path is set, those
 * messages are silently dropped.
 */
using OBBEBEX.Shared;

namespace SimManager.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Xml;


    /// <summary>
    /// BatchEntryManager
    /// </summary>
    public class BatchEntryManager : IBatchEntryManager
    {
        #region Static Data Members
        /// <summary>
        /// Taken from the root LogPath attribute; while it is empty or whitespace, WriteLogMessage
        /// writes nothing.
        /// </summary>
        protected static string _strLogPath = "";
        /// <summary>
        /// Set only when the manifest has a Batch node with an Entries node; WriteTimFileMessage
        /// does nothing while it is empty.
        /// </summary>
        protected static string _strTimFilePath = "";
        #endregion

        #region Xml Element and Attribute constants
        /// <summary>
        /// Names looked up in the manifest; changing any of them changes which files can be read.
        /// </summary>
        protected const string kstrElementRoot = "BatchManifest";
        protected const string kstrElementBatches = "Batches";
        protected const string kstrElementBatch = "Batch";
        protected const string kstrElementEntries = "Entries";
        protected const string kstrElementEntry = "Entry";
        protected const string kstrAttribNumCores = "NumCores";
        protected const string kstrAttribAutoClose = "AutoClose";
        protected const string kstrAttribIntegrityTestMode = "IntegrityTestMode";
        protected const string kstrAttribSimulatorPath = "SimulatorPath";
        protected const string kstrAttribLogPath = "LogPath";
        protected const string kstrAttribAbortMonitorFilePath = "AbortMonitorFilePath";
        protected const string kstrAttribIgnoreStreams = "IgnoreStreams";
        protected const string kstrAttribSensitivityManagerRun = "SensitivityManagerRun";
        protected const string kstrAttribDocument = "Document";
        protected const string kstrAttribMDL = "MDL";
        protected const string kstrAttribDatabaseStub = "DatabaseStub";
        protected const string kstrAttribBinaryStub = "BinaryStub";
        protected const string kstrAttribMergeGroup = "MergeGroup";
        protected const string kstrAttribConvertToBinary = "ConvertToBinary";
        protected const string kstrAttribNumCycles = "NumCycles";
        protected const string kstrAttribInitsc = "Initsc";
        protected const string kstrAttribMergeRun = "MergeRun";
        protected const string kstrAttribSingleModelRun = "SingleModelRun";
        protected const string kstrAttribJRFPath = "JRFPath";
        protected const string kstrAttribDatabaseResultsPath = "DatabaseResultsPath";
        protected const string kstrAttribDatabaseResultsWorkingPath = "DatabaseResultsWorkingPath";
        protected const string kstrAttribDatabaseResultsStubPath = "DatabaseResultsStubPath";       // DEPRECATED. Only required to suppor pre v9.3 fractal XLS batch files. Persist till next manifest file format change
        protected const string kstrAttribGUIModuleName = "GUIModuleName";
        protected const string kstrAttribBinaryStubPath = "BinaryStubPath";
        protected const string kstrAttribBinaryResultsPath = "BinaryResultsPath";

        // Graph pereferences
        protected const string kstrElementGraphPrefs = "GraphPrefs";
        protected const string kstrElementGraphSet = "Set";
        protected const string kstrAttribSubnetDesc = "SubnetDesc";
        protected const string kstrAttribSubnetNo = "SubnetNo";
        protected const string kstrAttribSetNo = "SetNo";
        protected const string kstrAttribAvailability = "Availability";
        #endregion

        #region Private Data Members
        /// <summary>
        /// Batch-level cycle count from the Batch NumCycles attribute, which defaults to 0 there;
        /// an entry's own NumCycles overrides it for that entry only.
        /// </summary>
        protected int _nNumCycles;
        /// <summary>
        /// LoadManifest swaps in new collections rather than clearing these, so a reference taken
        /// before a reload keeps pointing at the old list.
        /// </summary>
        protected ObservableCollection<BatchEntry> _listEntries = new ObservableCollection<BatchEntry>();
        protected ObservableCollection<GraphSet> _listGraphSets = new ObservableCollection<GraphSet>();
        protected bool _bAutoClose;
        protected bool _bIntegrityTestMode;
        protected bool _bMergeRun;
        protected bool _bSingleModelRun;
        protected bool _bSensitivityManagerRun;
        /// <summary>
        /// Starts at 1, and the root NumCores attribute also defaults to 1.
        /// </summary>
        protected int _nNumCoresToUtilize = 1;
        protected string _strSimulatorPath = "";
        protected string _strJRFPath = "";
        protected string _strDatabaseResultsPath = "";
        protected string _strDatabaseResultsWorkingPath = "";
        protected string _strGUIModuleName = "";
        protected string _strBinaryResultsPath = "";
        protected string _strBinaryStubPath = "";
        protected string _strAbortMonitorFilePath = "";
        protected string _strIgnoreStreams = "";
        #endregion

        #region IBatchEntryManager accessors
        /// <summary>
        /// GetEntries (accessor)
        /// </summary>
        /// <returns>The list of entries in the instance</returns>
        public ObservableCollection<BatchEntry> GetEntries()
        {
            // Returns the live collection, not a copy, so changes made by callers change this
            // manager's state.
            return _listEntries;
        }

        /// <summary>
        /// GetNumEntries (accessor)
        /// </summary>
        /// <returns>The number of entries currently attached to the instance</returns>
        public int GetNumEntries()
        {
            return _listEntries.Count;
        }

        /// <summary>
        /// GetGraphSets
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<GraphSet> GetGraphSets()
        {
            return _listGraphSets;
        }

        /// <summary>
        /// NumGraphSets
        /// </summary>
        public int NumGraphSets
        {
            // Returns 0 when the list is null.
            get { return ((_listGraphSets != null) ? _listGraphSets.Count : 0); }
        }

        /// <summary>
        /// Autoclose (accessor)
        /// </summary>
        public bool AutoClose
        {
            get { return _bAutoClose; }
            set { _bAutoClose = value; }
        }
                
        /// <summary>
        /// IntegrityTestMode (accessor)
        /// </summary>
        public bool IntegrityTestMode
        {
            get { return _bIntegrityTestMode; }
            set { _bIntegrityTestMode = value; }
        }

        /// <summary>
        /// SimulatorPath (accessor)
        /// </summary>
        public string SimulatorPath
        {
            get { return _strSimulatorPath; }
        }

        /// <summary>
        /// NumCoresToUtilize
        /// </summary>
        public int NumCoresToUtilize
        {
            get { return _nNumCoresToUtilize; }
        }

        /// <summary>
        /// NumCycles
        /// </summary>
        public int NumCycles
        {
            get { return _nNumCycles; }
        }

        /// <summary>
        /// MergeRun (accessor)
        /// </summary>
        public bool MergeRun
        {
            get { return _bMergeRun; }
        }

        /// <summary>
        /// SingleModelRun (accessor)
        /// </summary>
        public bool SingleModelRun
        {
            get { return _bSingleModelRun; }
        }

        /// <summary>
        /// JRFPath (accessor)
        /// </summary>
        public string JRFPath
        {
            get { return _strJRFPath; }
            set { _strJRFPath = value; }
        }

        /// <summary>
        /// DatabaseResultsPath (accessor)
        /// </summary>
        public string DatabaseResultsPath
        {
            get { return _strDatabaseResultsPath; }
            set { _strDatabaseResultsPath = value; }
        }

        /// <summary>
        /// DatabaseResultsWorkingPath (accessor)
        /// </summary>
        public string DatabaseResultsWorkingPath
        {
            get { return _strDatabaseResultsWorkingPath; }
            set { _strDatabaseResultsWorkingPath = value; }
        }

        /// <summary>
        /// GUIModuleName (accessor)
        /// </summary>
        public string GUIModuleName
        {
            get { return _strGUIModuleName; }
            set { _strGUIModuleName = value; }
        }

        /// <summary>
        /// BinaryStubPath (accessor)
        /// </summary>
        public string BinaryStubPath
        {
            get { return _strBinaryStubPath; }
            set { _strBinaryStubPath = value; }
        }

        /// <summary>
        /// BinaryResultsPath (accessor)
        /// </summary>
        public string BinaryResultsPath
        {
            get { return _strBinaryResultsPath; }
            set { _strBinaryResultsPath = value; }
        }

        /// <summary>
        /// LogPath (accessor)
        /// </summary>
        public string LogPath
        {
            // Returns the static path shared by all instances, which is set by the most recent
            // LoadManifest.
            get { return _strLogPath; }
        }

        public string AbortMonitorFilePath
        {
            get { return _strAbortMonitorFilePath; }
            set { _strAbortMonitorFilePath = value; }
        }

        public string IgnoreStreams
        {
            get { return _strIgnoreStreams; }
            set { _strIgnoreStreams = value; }
        }

        public bool SensitivityManagerRun
        {
            get { return _bSensitivityManagerRun; }
            set { _bSensitivityManagerRun = value; }
        }

        /// <summary>
        /// AllRunsCompletedSuccessfully
        /// </summary>
        public bool AllRunsCompletedSuccessfully
        {
            // Every entry must be out of error and either Complete or HaveJRF. All returns true
            // for an empty list, so a manifest with no entries, or one that failed to load,
            // reports success.
            get { return _listEntries.All(entry => ((!entry.InErrorState) && ((BatchEntry.StatusType.Complete == entry.Status) || (BatchEntry.StatusType.HaveJRF == entry.Status)))); }
        }
        #endregion

        #region Construction
        /// <summary>
        /// BatchEntryManager Constructor
        /// </summary>
        public BatchEntryManager()
        {
        }
        #endregion

        #region IBatchEntryManager Methods
        /// <summary>
        /// LoadManifest
        /// </summary>
        public bool LoadManifest(string strManifestPath)
        {
            // Used whenever an Entry has no ConvertToBinary attribute.
            const bool bConvertToBinaryDefault = true;
            
            bool bSuccess = false;
            XmlDocument xmlDocument = new XmlDocument();
            XmlNamespaceManager nsmgr = null;
            XmlNodeList nodeList = null;
            string strMDLPath = "";
            string strDocPath = "";
            BatchEntry sEntry = null;
            XmlNode xmlRootNode;
            XmlNode xmlBatchNode = null;
            XmlNode xmlEntriesNode = null;
            XmlNode xmlGraphPrefsNode;
            // Only entries that are added take a number, so with three Entry nodes where the
            // second repeats the first's MDL path, the numbers are 1 and 2 while NumEntries is 3.
            int nEntryNumber = 1;           // Arbitrarily start at 1
            // These variables, together with strDocPath and strMDLPath, are declared outside the
            // entry loop and keep their values from one Entry node to the next.
            bool bConvertToBinary = bConvertToBinaryDefault;
            System.Guid guidMergeGroup = Guid.Empty;
            string strMergeGroup = "";
            int nNumCycles = 1;
            int nInitsc = 1;

            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // manifest.
            xmlDocument.XmlResolver = null;

            // Any exception is written to trace output only, and the method returns whatever
            // bSuccess holds at that point. A failure while reading graph sets, after parsing has
            // finished, still returns true.
            try
            {
                // Clear out the current entries
                _listEntries = new ObservableCollection<BatchEntry>();
                // Graph sets from an earlier load are dropped together with the entries.
                _listGraphSets = new ObservableCollection<GraphSet>();

                // Read access with FileShare.None: the open fails if another process has the
                // file open, and no other process can open it until the using block ends.
                using (FileStream fileStream = new FileStream(strManifestPath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    xmlDocument.Load(fileStream);

                    // Create and namespace manager for the doc as it uses one    
                    nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
                                        
                    // Finds the first BatchManifest element anywhere in the document. The
                    // namespace manager has no namespaces added, so an unprefixed name matches
                    // only elements in no namespace.
                    xmlRootNode = xmlDocument.SelectSingleNode("//" + kstrElementRoot, nsmgr);
                    if (xmlRootNode == null)
                    {
                        // If it doesn't have the required element, it was not originally saved by this app
                        throw new System.Exception("Unable to locate root node of file '" + strManifestPath + "'");
                    }

                    // Read before any other logging, so on a first load every message after this
                    // line reaches the log file.
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribLogPath, ref _strLogPath, "");
                    WriteMasterLogMessage("Processing batch manifest file...'" + strManifestPath + "'");

                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribNumCores, ref _nNumCoresToUtilize, 1);
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribAutoClose, ref _bAutoClose, false);
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribIntegrityTestMode, ref _bIntegrityTestMode, false);
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribSimulatorPath, ref _strSimulatorPath, "");
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribAbortMonitorFilePath, ref _strAbortMonitorFilePath, "");
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribSensitivityManagerRun, ref _bSensitivityManagerRun, false);
                    XMLUtils.GetAttributeValue(xmlRootNode, kstrAttribIgnoreStreams, ref _strIgnoreStreams, "");

                    WriteMasterLogMessage(String.Format("Loading manifest '{0}'.", strManifestPath));

                    // Get the node that contains the entries - must have one for SimMgr to support it
                    xmlBatchNode = xmlRootNode.SelectSingleNode("Batches/Batch");
                    // Only the first Batch under Batches is read; any other Batch elements are
                    // ignored.
                    if (xmlBatchNode != null)
                    {
                        xmlEntriesNode = xmlBatchNode.SelectSingleNode(kstrElementEntries);
                    }

                    // If either node is missing, no entries are created and the batch-level fields
                    // keep their values from an earlier load, yet the load still reports success.
                    if ((xmlBatchNode != null) && (xmlEntriesNode != null))
                    {
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribNumCycles, ref _nNumCycles, 0);
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribMergeRun, ref _bMergeRun, false);
                        // Defaults to true when the attribute is absent, unlike MergeRun.
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribSingleModelRun, ref _bSingleModelRun, true);
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribJRFPath, ref _strJRFPath, "");
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribDatabaseResultsPath, ref _strDatabaseResultsPath, "");
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribDatabaseResultsWorkingPath, ref _strDatabaseResultsWorkingPath, "");
                        // Derive the path where the simulator will generate the .tim file
                        _strTimFilePath = System.IO.Path.ChangeExtension(_strDatabaseResultsPath, ".tim");
                        // Runs before any timing messages for this batch, so WriteTimFileMessage
                        // appends to a new file rather than to one left over from an earlier
                        // batch.
                        Utils.DeleteFile(_strTimFilePath);

                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribGUIModuleName, ref _strGUIModuleName, "");
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribBinaryStubPath, ref _strBinaryStubPath, "");
                        XMLUtils.GetAttributeValue(xmlBatchNode, kstrAttribBinaryResultsPath, ref _strBinaryResultsPath, "");

                        // Load the set list and create the Entry objects
                        nodeList = xmlEntriesNode.SelectNodes(kstrElementEntry, nsmgr);
                        foreach (XmlNode xmlEntryNode in nodeList)
                        {
                            // Reset for each entry, unlike the document and MDL paths declared
                            // outside the loop.
                            string strDatabaseStubPath = "";
                            string strBinaryStubPath = "";

                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribDocument, ref strDocPath, "");
                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribMDL, ref strMDLPath, "");
                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribDatabaseStub, ref strDatabaseStubPath, "");
                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribBinaryStub, ref strBinaryStubPath, "");
                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribConvertToBinary, ref bConvertToBinary, bConvertToBinaryDefault);

                            // The boolean result decides between reading the merge group and
                            // clearing it. Text that is not a valid GUID also leaves Guid.Empty,
                            // because TryParse sets its output to Guid.Empty on failure.
                            if (XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribMergeGroup, ref strMergeGroup, ""))
                            {
                                // Record the guid for the merge group
                                System.Guid.TryParse(strMergeGroup, out guidMergeGroup);
                            }
                            else
                            {
                                guidMergeGroup = Guid.Empty;
                            }

                            XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribInitsc, ref nInitsc, 1);

                            // Check if we already have an entry for this raw file. If so, do not duplicate.
                            sEntry = LocateEntry(strMDLPath);
                            if (sEntry == null)
                            {
                                sEntry = new BatchEntry();
                                // Numbers start at 1 and rise by one for each entry that is added.
                                sEntry.EntryNumber = nEntryNumber++;
                                // The count of all Entry nodes, duplicates included.
                                sEntry.NumEntries = nodeList.Count;
                                sEntry.DocumentPath = strDocPath;
                                sEntry.MDLPath = strMDLPath;
                                sEntry.DatabaseStubPath = strDatabaseStubPath;
                                sEntry.BinaryStubPath = strBinaryStubPath;
                                sEntry.ConvertToBinary = bConvertToBinary;
                                sEntry.MergeGroupGuid = guidMergeGroup;
                                sEntry.Initsc = nInitsc;
                                sEntry.IntegrityTestMode = _bIntegrityTestMode;

                                // An entry's own NumCycles attribute wins; the value left in
                                // nNumCycles by an earlier entry is never applied to another one.
                                if (XMLUtils.GetAttributeValue(xmlEntryNode, kstrAttribNumCycles, ref nNumCycles, 1))     // Otherwise, use one assigned at the batch node level
                                    sEntry.NumCycles = nNumCycles;
                                else
                                    sEntry.NumCycles = _nNumCycles;

                                _listEntries.Add(sEntry);
                                // Only a non-empty simulator path replaces whatever SimulatorPath
                                // the new entry already holds.
                                if (!string.IsNullOrEmpty(_strSimulatorPath))
                                {
                                    sEntry.SimulatorPath = _strSimulatorPath;
                                }
                                WriteMasterLogMessage(string.Format("Entry {0} - MDLPath='{1}'.", sEntry.EntryNumber, strMDLPath));
                            }
                        }
                    }

                    // Success! If we get this far!
                    bSuccess = true;
                }

                // Process the graph preferences as represented in the SliceSDM spec. Done for SimMgr to survive.
                xmlGraphPrefsNode = (xmlBatchNode != null) ? xmlBatchNode.SelectSingleNode(BatchEntryManager.kstrElementGraphPrefs) : null;
                if (xmlGraphPrefsNode != null)
                {
                    XmlNodeList nodeListGraphSets = xmlGraphPrefsNode.SelectNodes(kstrElementGraphSet, nsmgr);
                    foreach (XmlNode xmlSetNode in nodeListGraphSets)
                    {
                        string strSubnetDesc = "";
                        int nSubnetNo = 0;
                        int nSetNo = 0;
                        // Values used for any Set attribute that is missing: no description,
                        // subnet 0, set 0, utilisation.
                        bool bAvailability = false;

                        XMLUtils.GetAttributeValue(xmlSetNode, kstrAttribSubnetDesc, ref strSubnetDesc, "");
                        XMLUtils.GetAttributeValue(xmlSetNode, kstrAttribSubnetNo, ref nSubnetNo, 0);
                        XMLUtils.GetAttributeValue(xmlSetNode, kstrAttribSetNo, ref nSetNo, 0);
                        XMLUtils.GetAttributeValue(xmlSetNode, kstrAttribAvailability, ref bAvailability, false);

                        GraphSet graphSetNode = new GraphSet();
                        graphSetNode.SubnetDescription = strSubnetDesc;
                        graphSetNode.SubnetNumber = nSubnetNo;
                        graphSetNode.SetNumber = nSetNo;
                        graphSetNode.Availability = bAvailability;

                        if (graphSetNode != null)
                            _listGraphSets.Add(graphSetNode);
                    }
                }

                WriteMasterLogMessage("LoadManifest complete");

                // Dump the raw file to the log
                // Targeted at SliceSDM edge case
                try
                {
                    WriteMasterLogMessage("Manifest Contents START...");
                    foreach (string strLine in File.ReadAllLines(strManifestPath))
                    {
                        WriteMasterLogMessage(strLine);
                    }
                    WriteMasterLogMessage("Manifest Contents END...");
                }
                catch (Exception)
                {
                    // No action. Just don't write the file if there's a problem
                }
            }
            catch (Exception ex)
            {
                // Goes to trace output, not to the log file.
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }

            return (bSuccess);
        }

        /// <summary>
        /// Locate entry for the raw file.
        /// </summary>
        /// <param name="strRawFile">The raw file.</param>
        /// <returns>The entry associated with the raw file (or null if one cannot be found).</returns>
        public BatchEntry LocateEntry(string strRawFile)
        {
            BatchEntry sEntry = null;

            foreach (BatchEntry entry in _listEntries)
            {
                if (String.Compare(strRawFile, entry.MDLPath) == 0)
                {
                    sEntry = entry;
                    break;
                }
            }

            return (sEntry);
        }

        /// <summary>
        /// GetNextEntry (accessor)
        /// </summary>
        /// <param name="nEntryIndex">Current index specifying the entry. Value is incremented on return.</param>
        /// <returns>The next entry if one exists.</returns>
        public BatchEntry GetNextEntry(ref int nEntryIndex)
        {
            BatchEntry batchEntry = null;

            if ((nEntryIndex >= 0) && (nEntryIndex < _listEntries.Count))
            {
                batchEntry = _listEntries[nEntryIndex];
                ++nEntryIndex;
            }

            return (batchEntry);
        }

        /// <summary>
        /// GetNextUnallocatedEntry
        /// </summary>
        /// <returns>The next entry in the list that does not have a task associated with it. Returns null if not found.</returns>
        public BatchEntry GetNextUnallocatedEntry()
        {
            BatchEntry entry = null;

            foreach (BatchEntry batchEntry in _listEntries)
            {
                if (batchEntry.Status == BatchEntry.StatusType.NotStarted)
                {
                    entry = batchEntry;
                    break;
                }
            }

            return (entry);
        }

        /// <summary>
        /// HasUnallocatedFiles
        /// </summary>
        /// <returns>Returns whether there are unallocated files.</returns>
        public bool HasUnallocatedFiles()
        {
            bool bResult = false;

            foreach (BatchEntry batchEntry in _listEntries)
            {
                if (batchEntry.Status == BatchEntry.StatusType.NotStarted)
                {
                    bResult = true;
                    break;
                }
            }

            return (bResult);
        }

        /// <summary>
        /// WriteMasterLogMessage
        /// </summary>
        /// <param name="exAggregate">The AggregrateException object whose errors we will write</param>
        public static void WriteMasterLogMessage(AggregateException exAggregate)
        {
            try
            {
                WriteMasterLogMessage(exAggregate.StackTrace);

                foreach (System.Exception x in exAggregate.InnerExceptions)
                {
                    WriteMasterLogMessage(x.Message);
                }
            }
            catch (Exception)
            {
            } 
        }

        /// <summary>
        /// WriteMasterLogMessage
        /// </summary>
        /// <param name="ex">The exception object whose errors we will write</param>
        public static void WriteMasterLogMessage(Exception ex)
        {
            try
            {
                WriteMasterLogMessage(ex.StackTrace);
                WriteMasterLogMessage(ex.Message);
            }
            catch (Exception )
            {

            }
        }

        /// <summary>
        /// WriteMasterLogMessage
        /// </summary>
        /// <param name="strMessage">The information we want to write to the log file</param>
        public static void WriteMasterLogMessage(string strMessage)
        {
            WriteLogMessage(strMessage, "Master");
        }

        /// <summary>
        /// WriteSlaveLogMessage
        /// </summary>
        /// <param name="ex">The exception object whose errors we will write</param>
        /// <param name="batchEntry">The batch entry that triggered the exception</param>
        public static void WriteSlaveLogMessage(BatchEntry batchEntry, Exception ex)
        {
            try
            {
                WriteSlaveLogMessage(batchEntry, ex.StackTrace);
                WriteSlaveLogMessage(batchEntry, ex.Message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// WriteSlaveLogMessage
        /// </summary>
        /// <param name="strMessage">The information we want to write to the log file</param>
        /// <param name="batchEntry">The batch entry that triggered the exception</param>
        public static void WriteSlaveLogMessage(BatchEntry batchEntry, string strMessage)
        {
            // Example: entry 2 of 5 with MDL path a.mdl and the message "Started" gives
            // "(2/5),a.mdl,Started". A null batchEntry throws here and nothing catches it.
            strMessage = string.Format("({0}/{1}),{2},{3}", batchEntry.EntryNumber, batchEntry.NumEntries, batchEntry.MDLPath, strMessage);

            WriteSlaveLogMessage(strMessage);
        }

        /// <summary>
        /// WriteSlaveLogMessage
        /// </summary>
        /// <param name="strMessage">The information we want to write to the log file</param>
        public static void WriteSlaveLogMessage(string strMessage)
        {
            WriteLogMessage(strMessage, "Slave");
        }

        /// <summary>
        /// Writes a message to the SimMgr log file
        /// </summary>
        /// <param name="strMessage">The message</param>
        /// <param name="strOriginator">The source of the message</param>
        public static void WriteLogMessage(string strMessage, string strOriginator)
        {
			bool bWrote = false;
			try
			{
				if (!String.IsNullOrWhiteSpace(_strLogPath))
				{

					// The timestamp is taken once, before any retry, so it records when the
					// message was created. The / and : in the format use the current culture's
					// date and time separators.
					string strFileString = String.Format("{0},SimManager,{1},{2}", DateTime.Now.ToString("dd/MM/yy HH:mm:ss"), strOriginator, strMessage);

					for (int x = 0; x < 10000; x++)
					{
						try
						{
							// Opens in append mode with little-endian UTF-16, no byte order mark
							// and throwing on invalid data. Without a byte order mark, each append
							// adds only text, so no mark ends up in the middle of the file.
							using (StreamWriter file = new StreamWriter(_strLogPath, true, new UnicodeEncoding(false, false, true)))
							{
								file.WriteLine(strFileString);
								bWrote = true;
							}
						}
						catch (DirectoryNotFoundException)
						{
							break;
						}
						catch (UnauthorizedAccessException)
						{
							break;
						}
						catch (Exception)
						{
							// Exception 'expected' every once in a while if another thread holds the file
						}

						// If successful, terminate the loop
						if (bWrote)
							break;

						Thread.Sleep(25);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
        }

        /// <summary>
        /// Writes a message for the .tim file - merged to the .jrf by SliceSDM after all simulators have run
        /// </summary>
        /// <param name="strMessage">The message</param>
        public static void WriteTimFileMessage(string strMessage)
        {
			bool bWrote = false;

			try
			{
				if (!String.IsNullOrWhiteSpace(_strTimFilePath))
				{
					for (int x = 0; x < 10000; x++)
					{
						try
						{
							using (StreamWriter file = new StreamWriter(_strTimFilePath, true))
							{
								file.WriteLine(strMessage);
								bWrote = true;
							}
						}
						catch (DirectoryNotFoundException)
						{
							break;
						}
						catch (UnauthorizedAccessException)
						{
							break;
						}
						catch (Exception)
						{
							// Exception 'expected' every once in a while if another thread holds the file
						}

						// If successful, terminate the loop
						if (bWrote)
							break;

						Thread.Sleep(25);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
        }
        #endregion Methods
    }
}
