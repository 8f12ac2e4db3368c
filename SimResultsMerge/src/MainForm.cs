/*
 * Merges a list of result files into one output file, or reorders the lines of a single file by
 * section number, driven either from the form's buttons or from the command line. Each line's
 * section number picks a handler object from the shared sorted dictionary filled by
 * SetUpTheDictionary. The first file's lines go to the handlers in Load mode and later files'
 * lines in Merge mode, and each used handler then writes its own section during export.
 * SetUpTheDictionary must run before any merge, which is why Load fills it before reading the
 * arguments. The public static Global fields hold state shared with the handler classes across
 * files, and batch progress goes to an optional log file whose path only the manifest route sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO; 
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

namespace SimResultsMerge
{
	/// <summary>
	/// Main form of the merge utility.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until the constructor creates it; every catch block in the form reads TraceError
		/// through GetTraceSwitch, and the level comes from the application configuration's switch
		/// named TraceLevelSwitch.
		/// </summary>
		private static TraceSwitch s_TraceLevelSwitch = null;
		/// <summary>
		/// This is the batch manager debug log.  It will write some messages from this utility for debugging.
		/// </summary>
		private static string s_strBatchManagerLogPath = "";

		/// <summary>
		/// Running total of simulation runs across the files merged so far; a rolled-back file's
		/// runs are taken out again in DoMergeAndOrder.
		/// </summary>
		public static int Global_nCurrentMergedSimulations = 0;
		/// <summary>
		/// Starts at 1; on a rollback it goes back to its value before the rejected file.
		/// </summary>
		public static int Global_nCurrentMergedINITSC = 1;
		public static float Global_nSystemLife = 1.00f;
		public static string Global_strCurrentDocumentID = "";
		public static SortedDictionary<int, bool> Global_sDictINITSCsSimualted = new SortedDictionary<int, bool>();
		/// <summary>
		/// Handler per section number. Because this is a SortedDictionary, its keys enumerate in
		/// ascending order whatever the insertion order, and that order is the export order for
		/// every section except 96 and 150.
		/// </summary>
		public static SortedDictionary<int, BaseStream> Global_sDictMainStreamStore = new SortedDictionary<int, BaseStream>();
		public static SortedDictionary<int, string> Global_sDictStoredSimulations = new SortedDictionary<int, string>();

		/// <summary>
		/// When this is set while a file is being read, the next line read triggers the rollback in
		/// DoMergeAndOrder, which clears it again.
		/// </summary>
		public static bool Global_bErroneousMerge = false;
		/// <summary>
		/// One-based number of the file being read, e.g. 3 while the third listed file is
		/// processed; Global_nTotNumFiles holds the list length.
		/// </summary>
		public static int Global_nFileNum = 0;
		public static int Global_nNumstr150 = 0;
		public static int Global_nTotNumFiles = 0;
		public static int Global_nStatus = -150;
		/// <summary>
		/// Reset to false before each file is read; if it is still false once that file ends,
		/// merging stops and that file is copied to the destination as it stands.
		/// </summary>
		public static bool Global_Stream150 = false;
		public static bool Global_Stream481 = false;
		public static string Global_strFaultyJRF = string.Empty;
		public static string Global_ExtraLabel = string.Empty;


		/// <summary>
		/// Held until the Load event, because the arguments can only be acted on after
		/// SetUpTheDictionary has filled the handler table.
		/// </summary>
		protected string[] m_strCommandLineArgs;

		protected string m_strWildCard = "";
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnAdd;
		private System.Windows.Forms.Button m_btnRemove;
		private System.Windows.Forms.Button m_btnOrder;
		private System.Windows.Forms.GroupBox m_groupJRFs;
		private System.Windows.Forms.ListBox m_lbPathNames;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button m_btnOrderOriginal;

		public MainForm(string[] args)
		{
			try
			{
				m_strCommandLineArgs = args;

				InitializeComponent();

				s_TraceLevelSwitch = new TraceSwitch("TraceLevelSwitch", "Trace Level Switch for use by the whole application.");

				// create a log file and set the trace listener.
				string strLogFile = Utils.GetNonVersionedAppDataPath() + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log";
				// The log name is the executable's name with .log, appended to the app data path,
				// e.g. Merge.exe gives Merge.log; an old copy is removed so that CreateNew below
				// does not throw on an existing file.
				if (File.Exists(strLogFile))
				{
					File.Delete(strLogFile);
				}

				FileStream fileStream = new FileStream(strLogFile, FileMode.CreateNew);
				// The stream is new and empty, so this seek leaves the position at zero.
				fileStream.Seek(0, SeekOrigin.End);
				TextWriterTraceListener writer = new TextWriterTraceListener(fileStream);
				Trace.Listeners.Add(writer);
				// AutoFlush sends each trace line to the file as it is written rather than holding
				// it until the writer closes.
				Trace.AutoFlush = true;
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}//public MainForm(string[] args)


		/// <summary>
		/// Interprets the command line.
		/// </summary>
		/// <param name="args">The command line argument tokens, where args[0] is the name of the jrf file or contains the extra wildcard, e.g. *</param>
		protected void InterpretCommandLine(string[] args)
		{
			bool bReOrder = false;
			string strSource = "";

			try
			{
				// With fewer than two arguments nothing happens and the form stays open for
				// interactive use.
				if ((null != args) && (2 <= args.Length))
				{
					// Only the switch test is case-insensitive: '/reorder', '-REORDER' and
					// 'Reorder' all become REORDER after upper-casing and dropping one leading
					// slash or dash; the manifest route below uses the original args[0].
					string strFirstArg = args[0].ToUpper();
					if (('/' == strFirstArg[0]) || ('-' == strFirstArg[0]))
					{
						strFirstArg = strFirstArg.Substring(1);
					}
					if (0 == strFirstArg.CompareTo("REORDER"))
					{
						bReOrder = true;
						strSource = args[1];
					}

					if (bReOrder)
					{
						// Called with the default flags, so the original file is replaced and the
						// form closes when the reorder succeeds.
						ReOrderJRF(strSource);
					}
					else
					{
						// The arguments are manifest path, destination path, then an optional
						// batch log path; a missing third argument leaves logging off.
						string strBatchManagerLogPath = "";
						if (3 <= args.Length)
						{
							strBatchManagerLogPath = args[2];
						}
						ProcessMergeManifestFile(args[0], args[1], strBatchManagerLogPath);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors, including those rethrown by ProcessMergeManifestFile, are shown in a
				// message box only when the trace level includes errors.
				if (GetTraceSwitch().TraceError)
				{
					MessageBox.Show(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}//protected void InterpretCommandLine(string[] args)

		/// <summary>
		/// Method that writes a log message that the batch manager will be looking for.
		/// </summary>
		/// <param name="ex">Exception to report.</param>
		public static void WriteBatchManagerLogMessage(Exception ex)
		{
			// Writes two entries, the message and then the stack trace, each with its own
			// timestamp; any failure is swallowed so logging never breaks the caller's error
			// handling.
			try
			{
				WriteBatchManagerLogMessage("Exception occurred..." + ex.Message);
				WriteBatchManagerLogMessage(ex.StackTrace);
			}
			catch (Exception)
			{
			}
		}//public static void WriteBatchManagerLogMessage(Exception ex)

		/// <summary>
		/// Method that writes a log message that the batch manager will be looking for.
		/// </summary>
		/// <param name="strMessage">Log message string to write.</param>
		public static void WriteBatchManagerLogMessage(string strMessage)
		{
			string strLogMessage = "";
			bool bWritten = false;
			try
			{
				if (false == string.IsNullOrWhiteSpace(s_strBatchManagerLogPath))
				{
					// Each entry reads as a day/month/year timestamp, ' - MergeUtility - ', then
					// the message.
					strLogMessage = string.Format("{0} - MergeUtility - {1}", DateTime.Now.ToString("dd/MM/yy HH:mm:ss"), strMessage);
					const Int32 nMaxAttempts = 10000;
					// The log file may be held by another process, so the append is retried: up to
					// 10000 attempts with a 25 ms pause after each failure, about 250 seconds of
					// sleeping at most, after which the message is dropped silently.
					for (Int32 nAttempt = 0; nAttempt < nMaxAttempts; nAttempt++)
					{
						try
						{
							// Appends as UTF-16 little-endian without a byte order mark; the
							// encoder throws on invalid characters, which the empty catch turns
							// into another retry.
							using (StreamWriter writer = new StreamWriter(s_strBatchManagerLogPath, true, new UnicodeEncoding(false, false, true)))
							{
								writer.WriteLine(strLogMessage);
								bWritten = true;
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
						}
						if (true == bWritten)
						{
							break;
						}

						// Problem logging, sleep for a momment before trying again.
						const int nRetryPauseMs = 25; // 25 milliseconds.
						System.Threading.Thread.Sleep(nRetryPauseMs);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
		}//public static void WriteBatchManagerLogMessage(string strMessage)

		/// <summary>
		/// Reads the manifest, one input path per line, and merges those files in listed order into
		/// strDestMergedJRFPath. Every path is checked before any merging starts, so a missing
		/// file, or a blank line because an empty path does not exist, stops the run with nothing
		/// written. Errors are logged, shown, traced and then rethrown to InterpretCommandLine.
		/// </summary>
		protected void ProcessMergeManifestFile(string strMergeManifestFile, string strDestMergedJRFPath, string strBatchManagerLogPath)
		{
			List<string> strJRFPathList = new List<string>();

			try
			{
				// Removes any CR LF pairs from the log path, while a lone CR or LF stays in place;
				// an empty path leaves logging off.
				s_strBatchManagerLogPath = strBatchManagerLogPath.Replace("\r\n", "");

				if (false == File.Exists(strMergeManifestFile))
				{
					throw new FileNotFoundException(string.Format("The merge manifest file '{0}' does not exist.", strMergeManifestFile), strMergeManifestFile);
				}

				using (StreamReader streamReader = new StreamReader(strMergeManifestFile))
				{
					string strJrfFile = "";
					while (null != (strJrfFile = streamReader.ReadLine()))
					{
						if (false == File.Exists(strJrfFile))
						{
							throw new FileNotFoundException(string.Format("The JRF file '{0}' listed in the merge manifest file '{1}' does not exist.", strJrfFile, strMergeManifestFile), strJrfFile);
						}
						strJRFPathList.Add(strJrfFile);
					}
				}
				DoMergeAndOrder(strJRFPathList, strDestMergedJRFPath);
			}
			catch (Exception ex)
			{
				// Written to the batch log before the message box, which waits for the user.
				WriteBatchManagerLogMessage(ex);
				MessageBox.Show(ex.Message, Application.ProductName);
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
				throw ex;
			}
		}//protected void ProcessMergeManifestFile(string strMergeManifestFile, string strDestMergedJRFPath, string strBatchManagerLogPath)

		/// <summary>
		/// Builds the merge list from a wildcard path. For 'd:\docs\Run*.jrf' the last '*' is
		/// dropped to name the base file 'd:\docs\Run.jrf', and 'd:\docs' is searched for 'Run
		/// [*.jrf'. The base file, if present, and the matches are sorted by FileEntry's own
		/// ordering and merged in that order.
		/// </summary>
		protected void ProcessWildCardCommandLine(string strWildCard)
		{
			List<FileEntry> fileEntryList = new List<FileEntry>();
			List<string> strPathList = new List<string>();
			string strUnExtraedFileName = "";
			int nIndex = 0;
			Boolean bOriginalFilePresent = false;

			try
			{
				nIndex = strWildCard.LastIndexOf('*');
				if (nIndex == -1)
				{
					throw new Exception(string.Format("If a command line argument is specified it must be a wildcard for a filename eg. 'd:\\documents\\Sample Project*.jtrf'.  There is no wildcard specified in '{0}'!", strWildCard));
				}
				strUnExtraedFileName = strWildCard.Substring(0, nIndex) + strWildCard.Substring(nIndex + 1);

				bOriginalFilePresent = File.Exists(strUnExtraedFileName);
				if (bOriginalFilePresent)
				{
					fileEntryList.Add(new FileEntry(strUnExtraedFileName));
				}

				strWildCard = Path.GetDirectoryName(strUnExtraedFileName) + "\\" + Path.GetFileNameWithoutExtension(strUnExtraedFileName) + " [*" + Path.GetExtension(strWildCard);

				string strDirectory = Path.GetDirectoryName(strWildCard);
				strWildCard = Path.GetFileName(strWildCard);

				string[] fileList = Directory.GetFiles(strDirectory, strWildCard);
				foreach (string f in fileList)
				{
					fileEntryList.Add(new FileEntry(f));
				}

				fileEntryList.Sort();

				//If it was extra-ed no simnums defined and there is a file, one up, then rename it.
				if (fileEntryList.Count > 0)
				{
					FileEntry fe = fileEntryList[0];
					if (fe != null)
					{
						//Can't extra a file with a simnum defined.
						if (fe.SimNumsDefined)
						{
							// Only when the first sorted entry starts at simulation 1 and no base
							// file exists is it copied to the base name; the entry then stands for
							// the base file without simulation numbers, so the merge reads the
							// copy.
							if (fe.LowSimNum == 1 && !bOriginalFilePresent)
							{
								File.Copy(fe.FileName, strUnExtraedFileName);
								//Save this file for later deletion
								fe.FileName = strUnExtraedFileName;
								fe.SimNumsDefined = false;
							}
						}
					}
				}

				foreach (FileEntry fe in fileEntryList)
				{
					Trace.WriteLine(fe.FileName);
					strPathList.Add(fe.FileName);
				}

				// No destination is passed, so the output goes to a new temporary .JRF file.
				DoMergeAndOrder(strPathList);


			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
				MessageBox.Show(ex.Message, Application.ProductName);
			}
		}// protected void ProcessWildCardCommandLine(string strWildCard)
		/// <summary>
		/// The handler table must be filled before the command line is acted on, since merging
		/// looks up handlers by section number and export indexes sections 96 and 150 directly.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				SetUpTheDictionary();
				InterpretCommandLine(m_strCommandLineArgs);
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Gets the level of trace
		/// </summary>
		public static TraceSwitch GetTraceSwitch()
		{
			return s_TraceLevelSwitch;
		}

		/// <summary>
		/// Appends every chosen file to the end of the list in the order the dialog returns them;
		/// duplicates are not filtered, and list order is the merge order.
		/// </summary>
		private void m_btnAdd_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			try
			{
				openFileDialog.Filter = "JRF Documents (*.jrf)|*.jrf";
				openFileDialog.Multiselect = true;

				if (DialogResult.OK == openFileDialog.ShowDialog())
				{
					foreach (string fn in openFileDialog.FileNames)
					{
						m_lbPathNames.Items.Add(fn);
					}
				}
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
				MessageBox.Show(ex.Message, Application.ProductName);
			}
		}

		/// <summary>
		/// Escape also runs this handler, because this button is the form's CancelButton.
		/// </summary>
		private void m_btnCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}

		/// <summary>
		/// Merges the listed files top to bottom into a temporary .JRF file: the first entry is
		/// loaded and the rest are merged into it.
		/// </summary>
		private void m_btnOrder_Click(object sender, System.EventArgs e)
		{
			List<string> strPathList = new List<string>();

			try
			{
				foreach (string s in m_lbPathNames.Items)
				{
					strPathList.Add(s);
				}
				DoMergeAndOrder(strPathList);
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}

		}
		private void m_lbPathNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				EnableDisableWindows();
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}

		/// <summary>
		/// Empties the whole list in one step.
		/// </summary>
		private void RemoveAllPathNames()
		{
			try
			{
				m_lbPathNames.Items.Clear();
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}
		private void m_btnRemove_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Nothing happens when no item is selected.
				if (null != m_lbPathNames.SelectedItem)
				{
					m_lbPathNames.Items.Remove(m_lbPathNames.SelectedItem);
				}
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}

		/// <summary>
		/// Remove is enabled only while an item is selected; this runs whenever the list selection
		/// changes.
		/// </summary>
		protected void EnableDisableWindows()
		{
			try
			{
				m_btnRemove.Enabled = (null != m_lbPathNames.SelectedItem);
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}

		private void m_groupJRFs_Enter(object sender, EventArgs e)
		{

		}


		/// <summary> 
		/// Fill the sorted dictionary with elements in the same order they will appear 
		/// in the JRF file.  This is not absolutely essential, but will provide a speed 
		/// increase!
		/// </summary> 
		public void SetUpTheDictionary()
		{
			// Each call replaces every handler with a new object, discarding whatever it had
			// loaded. Section numbers not listed here are ignored by the merge, so their lines
			// never reach the merged output.
			try
			{
				Global_sDictMainStreamStore[30] = new ResultsBufferStatisticsDuration();
				Global_sDictMainStreamStore[31] = new ResultsBufferStatisticsAverageVolume();
				Global_sDictMainStreamStore[34] = new ResultsQuotaLosses();
				Global_sDictMainStreamStore[35] = new ResultsBufferStatistics();
				Global_sDictMainStreamStore[37] = new ResultsLifeCycleEfficiency();
				Global_sDictMainStreamStore[38] = new ResultsOutageDueToLocalUnavailability();
				Global_sDictMainStreamStore[39] = new ResultsStreamFlowAnalysisCycle();
				Global_sDictMainStreamStore[40] = new ResultsStreamPRDUMP();
				Global_sDictMainStreamStore[41] = new ResultsStreamFlowAnalysis();
				Global_sDictMainStreamStore[42] = new ResultsOpex();
				Global_sDictMainStreamStore[56] = new ResultsProductionRevenue();
				Global_sDictMainStreamStore[60] = new ResultsOutageDueToGlobalUtilization();
				Global_sDictMainStreamStore[62] = new ResultsMaintCost();
				Global_sDictMainStreamStore[91] = new ResultsBulkTransportOperationsDiary();
				Global_sDictMainStreamStore[94] = new ResultsLogSubNetProdRateDiary();
				Global_sDictMainStreamStore[96] = new ResultsSpreadSheet();
				Global_sDictMainStreamStore[97] = new ResultsScanner();
				Global_sDictMainStreamStore[99] = new ResultsWarning();
				Global_sDictMainStreamStore[100] = new ResultsRunTimeErrorWarnings();
				Global_sDictMainStreamStore[101] = new ResultsOrderedWarningsErrors();

				Global_sDictMainStreamStore[107] = new ResultsEventLog();
				Global_sDictMainStreamStore[108] = new ResultsProductionProfile();
				Global_sDictMainStreamStore[109] = new ResultsParallelBlock();
				Global_sDictMainStreamStore[110] = new ResultsComplexCriticality();
				Global_sDictMainStreamStore[112] = new ResultsSubsystemCriticality();
				Global_sDictMainStreamStore[114] = new ResultsJobSummaryPerElementType();
				Global_sDictMainStreamStore[115] = new ResultsScheduledEventSummary();
				Global_sDictMainStreamStore[116] = new ResultsMaintPerAsset();
				Global_sDictMainStreamStore[117] = new ResultsPassiveRedundancy();
				Global_sDictMainStreamStore[119] = new ResultsElementCriticality();
				Global_sDictMainStreamStore[121] = new ResultsPlannedMaint();
				Global_sDictMainStreamStore[123] = new ResultsFlaringOperations();
				Global_sDictMainStreamStore[125] = new ResultsBufferEfficiencySummary();
				Global_sDictMainStreamStore[130] = new ResultsResourceUtilizationSummary();
				Global_sDictMainStreamStore[142] = new ResultsSystemPerformance();
				Global_sDictMainStreamStore[143] = new ResultsProductionOpsRec();
				Global_sDictMainStreamStore[145] = new ResultsAvailability();
				Global_sDictMainStreamStore[150] = new ResultsSimulationSummary();

				Global_sDictMainStreamStore[256] = new ResultsPlantProductionStatistics();
				Global_sDictMainStreamStore[265] = new ResultsBufferLevelManagementSummary();
				Global_sDictMainStreamStore[300] = new ResultsSparesConsumption();
				Global_sDictMainStreamStore[302] = new ResultsAnnualResources();
				Global_sDictMainStreamStore[303] = new ResultsCrewMaintenanceStatistics();
				Global_sDictMainStreamStore[308] = new ResultsInstallationMaint();
				Global_sDictMainStreamStore[309] = new ResultsLevelOnePriority();
				Global_sDictMainStreamStore[316] = new ResultsStartUpUtilizationReport();
				Global_sDictMainStreamStore[318] = new ResultsFeedStreamReport();
				Global_sDictMainStreamStore[319] = new ResultsSalesStreamReport();
				Global_sDictMainStreamStore[322] = new ResultsPlantPerformanceSummary();
				Global_sDictMainStreamStore[324] = new ResultsStartUpTankActivityReport();
				Global_sDictMainStreamStore[325] = new ResultsUllageReport();
				Global_sDictMainStreamStore[326] = new ResultsUnallocatedStreamReport();
				Global_sDictMainStreamStore[328] = new ResultsEqualPriorityMixReport();
				Global_sDictMainStreamStore[334] = new ResultsMultiProductRevenueSummary();
				Global_sDictMainStreamStore[335] = new ResultsDistributionMaterialBalanceCheck();
				Global_sDictMainStreamStore[336] = new ResultsGlobalMaterialBalanceChecks();
				Global_sDictMainStreamStore[337] = new ResultsVariableRateSubnetStatistics();
				Global_sDictMainStreamStore[338] = new ResultsBulkTransportOperationStatistics();
				Global_sDictMainStreamStore[339] = new ResultsBulkTransportLoadStatistics();
				Global_sDictMainStreamStore[340] = new ResultsBulkTransportGroupUtilizationStatistics();
				Global_sDictMainStreamStore[341] = new ResultsBulkTransportSimultaneousUsage();
				Global_sDictMainStreamStore[342] = new ResultsBerthUtilizationStatistics();
				Global_sDictMainStreamStore[346] = new ResultsBlendingIterationLoopReport();
				Global_sDictMainStreamStore[350] = new ResultsDistributionMaterialBalanceTable();
				Global_sDictMainStreamStore[351] = new ResultsSubnetworkOutageSummary();
				Global_sDictMainStreamStore[352] = new ResultsPlantPerformanceProfile();
				Global_sDictMainStreamStore[353] = new ResultsSubnetworkTransientThroughputSummary();
				Global_sDictMainStreamStore[354] = new ResultsSubnetworksConnectivitySummary();
				Global_sDictMainStreamStore[357] = new ResultsVariableRateSubnetDemand();
				Global_sDictMainStreamStore[359] = new ResultsSubnetRateManagementOpsDiary();
				Global_sDictMainStreamStore[360] = new ResultsRateManagementSummary();

				Global_sDictMainStreamStore[404] = new ResultsResourceLog();

				Global_sDictMainStreamStore[481] = new ResultsMaterialBalanceLog();
				Global_sDictMainStreamStore[482] = new ResultsSubnetworkLifecycleLog();
				Global_sDictMainStreamStore[483] = new ResultsBulkTransportLifecycleLog();
				Global_sDictMainStreamStore[484] = new ResultsBufferLevelManagementLifecycleLog();
				Global_sDictMainStreamStore[485] = new ResultsSubnetAvailabilityLog();
				Global_sDictMainStreamStore[486] = new ResultsBufferLevelManagementOperationsLog();
				Global_sDictMainStreamStore[488] = new ResultsBulkTransportLogisticsStatusLog();
				Global_sDictMainStreamStore[489] = new ResultsNormallyClosedSubnetLog();
				Global_sDictMainStreamStore[490] = new ResultsRateManagementOperationsLog();
				Global_sDictMainStreamStore[491] = new ResultsSubnetAvailabilityAndUtilization();
				Global_sDictMainStreamStore[492] = new ResultsBlendManagementConcentrations();
				Global_sDictMainStreamStore[493] = new ResultsBlendManagementExportRates();
				Global_sDictMainStreamStore[494] = new ResultsBlendManagementOperationsLog();

				Global_sDictMainStreamStore[500] = new ResultsMaintCostEstimates();
				Global_sDictMainStreamStore[501] = new ResultsGroupMaintCost();
				Global_sDictMainStreamStore[503] = new ResultsOpCostEstimates();

				Global_sDictMainStreamStore[507] = new ResultsFlaringLog();
				Global_sDictMainStreamStore[508] = new ResultsFlaringSummary();
				Global_sDictMainStreamStore[509] = new ResultsStreamUnplannedDownTime();

				Global_sDictMainStreamStore[522] = new ResultsProductionStats();

				Global_sDictMainStreamStore[605] = new ResultsEqualPriorityStatistics();

				Global_sDictMainStreamStore[1111] = new ResultsPlotProduction();
				Global_sDictMainStreamStore[4444] = new ResultsFlaringData();


				// Every handler starts unused; DoMergeAndOrder marks one used when a line for its
				// section arrives, and only used handlers are exported, so sections absent from
				// all inputs are left out of the output.
				foreach (int nStreamOrdinal in Global_sDictMainStreamStore.Keys)
				{
					Global_sDictMainStreamStore[nStreamOrdinal].bIsStreamUsed = false;
				}
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(string.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}//public void SetUpTheDictionary()


		/// <summary>
		/// Method that merges and orders jrfs.
		/// </summary>
		/// <param name="strPathList">List of rep. file names to merge and order.</param>
		/// <param name="strMergedJRFPath">Destination path and filename to use for the merged jrf output.</param>
		protected void DoMergeAndOrder(List<string> strPathList, string strMergedJRFPath = "")
		{
			Import import = new Import();
			// False only while the first file is read: its lines go to handlers in Load mode, and
			// every later file's lines go in Merge mode.
			bool bFirstFileRead = false;
			// Set when the file being read is rejected (overlapping simulations or another
			// Document ID) and rolled back.
			bool bRolledBack = false;
			string strLine = "";
			int streamNum = 0;
			int nFortranFileNum = 0;
			String dirName = Path.GetDirectoryName(Application.ExecutablePath);

			Global_nTotNumFiles = strPathList.Count;

			try
			{
				foreach (string fn in strPathList)
				{
					//open input ASCII file for processing
					using (StreamReader srIn = new StreamReader(fn))
					{
						nFortranFileNum++;

						Global_nFileNum = nFortranFileNum;

						//set initial value of Global_Stream150.  Used for each jrf file.  
						//If the file does not have 150 in it then the results are discarded and the user must request to proceed
						Global_Stream150 = false;
						bRolledBack = false;
						int nMergedINITSCBefore = Global_nCurrentMergedINITSC;
						int nMergedSimulationsBefore = Global_nCurrentMergedSimulations;
						SortedDictionary<int, string> sDictStoredSimulationsBefore = new SortedDictionary<int, string>(Global_sDictStoredSimulations);

						WriteBatchManagerLogMessage("Processing file - " + fn);

						while ((strLine = srIn.ReadLine()) != null)
						{
							//If we're meant to copy the original file because of a broken merge, then just do opy of original file nothing else is required.
							if (Global_bErroneousMerge)
							{
								// Rollback for the file being read: the merged INITSC, run total
								// and stored simulations go back to what they were before it,
								// the flag is cleared and the rest of the file is skipped.
								Global_nCurrentMergedINITSC = nMergedINITSCBefore;
								Global_nCurrentMergedSimulations = nMergedSimulationsBefore;
								Global_sDictStoredSimulations = sDictStoredSimulationsBefore;
								Global_bErroneousMerge = false;
								bRolledBack = true;
								break;
							}
							else if (strLine != "")
							{
								//Get the stream number of the document...
								if (Import.GetStreamNum(ref strLine, ref streamNum))
								{
									// Lines whose section number has no handler, and lines
									// GetStreamNum rejects, are dropped; GetStreamNum takes the
									// line by ref, so ProcessLine receives the string as
									// GetStreamNum leaves it.
									if (Global_sDictMainStreamStore.ContainsKey(streamNum))
									{
										//load the Stream
										Global_sDictMainStreamStore[streamNum].bIsStreamUsed = true;
										if (!bFirstFileRead)
										{
											Global_sDictMainStreamStore[streamNum].ProcessLine(strLine, BaseStream.Mode.Load);
										}
										else
										{
											Global_sDictMainStreamStore[streamNum].ProcessLine(strLine, BaseStream.Mode.Merge);
										}
									}
								}
							}
						}
					} // using (StreamReader srIn = new StreamReader(fn))
					// Switches to Merge mode for every file after the first, whether or not this
					// one was rolled back.
					bFirstFileRead = true;

					// A rejected file is left out and the merge goes on with the next one.
					if (bRolledBack)
					{
						continue;
					}

					// Stops at the first file that ends with the flag still false; later files are
					// never read and the output becomes a copy of this file.
					if (!Global_Stream150)
					{
						Global_strFaultyJRF = fn;
						break;
					}
					else
					{
						//Perform whatever post file load operations are required to work out which simulation 
						//we have for the 'N' key, and what to do if the previous operation was erroneous
						int nMinSimulation = Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
						// nMinSimulation is the running total minus this file's run count, e.g. 30
						// − 10 = 20, and nMaxSimulation is the run count itself, 10; every handler
						// receives both together with the one-based file number.
						int nMaxSimulation = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

						foreach (int nKey in Global_sDictMainStreamStore.Keys)
						{
							BaseStream pStream = Global_sDictMainStreamStore[nKey];
							if (pStream != null)
							{
								pStream.PerfomPostFileLoadOperations(nFortranFileNum, nMinSimulation, nMaxSimulation);
							}
						}

					} // if (Global_Stream150)
				}
				
				// With no destination given, as from the form or the wildcard route, the output
				// goes to a new temporary .JRF file.
				if(string.IsNullOrWhiteSpace(strMergedJRFPath))
				{
					strMergedJRFPath = Utils.CreateTempFileWithExtension(".JRF");
				}
				WriteBatchManagerLogMessage("Outputing merged jrf to " + strMergedJRFPath);

				// Output is written only if the last file read kept the flag set; otherwise the
				// file that stopped the loop is copied unchanged.
				if (Global_Stream150)
				{
					using (StreamWriter sw = new StreamWriter(strMergedJRFPath))
					{
						//Always export the spreadsheet document first (if used)
						if (Global_sDictMainStreamStore[96].bIsStreamUsed)
						{
							Global_sDictMainStreamStore[96].Export(sw);
						}

						foreach (int nStreamOrdinal in Global_sDictMainStreamStore.Keys)
						{
							// Skipped here so that 96 and 150 are written once each, at the start
							// and at the end.
							if (nStreamOrdinal == 96 ||
								nStreamOrdinal == 150)
							{
								continue;
							}

							if (Global_sDictMainStreamStore[nStreamOrdinal].bIsStreamUsed)
							{
								Global_sDictMainStreamStore[nStreamOrdinal].Export(sw);
							}
						}


						//Always export the simulation summary last (if used)
						if (Global_sDictMainStreamStore[150].bIsStreamUsed)
						{
							Global_sDictMainStreamStore[150].Export(sw);
						}
					}
				}
				else // in this instance we just copy the faulty file to the destination.
				{
					// Skips the copy when the faulty file is itself the destination, compared
					// ignoring case, since copying a file onto itself fails.
					if (string.Compare(Global_strFaultyJRF, strMergedJRFPath, StringComparison.InvariantCultureIgnoreCase) != 0)
					{
						File.Copy(Global_strFaultyJRF, strMergedJRFPath, true);
					}
				}

				WriteBatchManagerLogMessage("Completed - Outputing merged jrf to " + strMergedJRFPath);
				// Reached only when every step succeeded: exit code 0 and the form closes, which
				// ends a command-line run. On an exception the error goes to both logs and the
				// form stays open.
				Environment.ExitCode = 0;
				this.Close();

			}
			catch (Exception ex)
			{
				WriteBatchManagerLogMessage(ex);
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
			finally
			{
				// Releases the handlers' temporary files, also when the merge stopped before export.
				foreach (BaseStream pStream in Global_sDictMainStreamStore.Values)
				{
					pStream.Dispose();
				}
			}
		}//protected void DoMergeAndOrder(List<string> strPathList)


		/// <summary>
		/// Rewrites one file with its lines grouped by section number and returns true when the
		/// whole rewrite finished. Lines keep their order within a section, and blank lines and
		/// lines without a section number are dropped. The result goes to '&lt;name&gt;
		/// Ordered.jrf' beside the input, e.g. 'C:\r\Run.jrf' gives 'C:\r\Run Ordered.jrf', which
		/// replaces the original when bReplaceOriginal is set. Any error is traced and false is
		/// returned.
		/// </summary>
		protected bool ReOrderJRF(string strJRFPath, bool bReplaceOriginal = true, bool bExitApplicationAfter = true)
		{
			bool bSuccess = false;
			SortedDictionary<int, List<string>> orderedLinesOfJrfFile = new SortedDictionary<int, List<string>>();
			string strNewFilename = "";

			//Sort date into SortedDictionary sorted by 'jrf document number'.
			//Each value in the dictionary is a list of strings corresponding to each line of the jrf.
			try
			{
				using (StreamReader stream = new StreamReader(strJRFPath))
				{
					string strLine = "";
					int nStreamNumber = 0;

					while (null != (strLine = stream.ReadLine()))
					{
						if (strLine != "")
						{
							// GetStreamNum takes the line by ref, so a copy is passed and the line
							// is stored exactly as it was read.
							string strLineDup = strLine;
							if (true == Import.GetStreamNum(ref strLineDup, ref nStreamNumber))
							{
								List<string> lines = null;
								if (true == orderedLinesOfJrfFile.ContainsKey(nStreamNumber))
								{
									lines = orderedLinesOfJrfFile[nStreamNumber];
								}
								else
								{
									lines = new List<string>();
								}
								lines.Add(strLine);
								orderedLinesOfJrfFile[nStreamNumber] = lines;
							}
						}
					}
				}

                strNewFilename = Path.Combine(Path.GetDirectoryName(strJRFPath), Path.GetFileNameWithoutExtension(strJRFPath));
				strNewFilename += " Ordered.jrf";

				// An existing Ordered file is overwritten.
				using (StreamWriter streamWriter = new StreamWriter(strNewFilename))
				{
					if (orderedLinesOfJrfFile.ContainsKey(96))
					{
						DumpStream(streamWriter, orderedLinesOfJrfFile[96]);
					}

					foreach (int nStreamOrdinal in orderedLinesOfJrfFile.Keys)
					{
						// Sections 96 and 150 are written separately at the start and the end; 34,
						// 42, 62, 95 and 108 are not written at all, so the ordered file omits
						// them.
						if (nStreamOrdinal == 96 ||
							nStreamOrdinal == 150 ||
							nStreamOrdinal == 34 ||
							nStreamOrdinal == 42 ||
							nStreamOrdinal == 62 ||
							nStreamOrdinal == 95 ||
							nStreamOrdinal == 108)
						{
							continue;
						}
						DumpStream(streamWriter, orderedLinesOfJrfFile[nStreamOrdinal]);
					}

					if (orderedLinesOfJrfFile.ContainsKey(150))
					{
						DumpStream(streamWriter, orderedLinesOfJrfFile[150]);
					}
				}

				if (bReplaceOriginal)
				{
					// The original is deleted before the move because File.Move fails if the
					// destination already exists.
					Utils.DeleteFile(strJRFPath);
					File.Move(strNewFilename, strJRFPath);
				}

				bSuccess = true;

				// Command-line runs close the form with exit code 0; the button passes false, so
				// the form stays open.
				if (bExitApplicationAfter)
				{
					Environment.ExitCode = 0;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(String.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Reorders one chosen file into '&lt;name&gt; Ordered.jrf' and keeps the original, since
		/// both flags are false, then reports the outcome in a message box.
		/// </summary>
		private void m_btnOrderOriginal_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "JRF Documents (*.jrf)|*.jrf";
				openFileDialog.Multiselect = false;

                if (DialogResult.OK == openFileDialog.ShowDialog())
				{
					if (ReOrderJRF(openFileDialog.FileName, false, false))
					{
						MessageBox.Show("Done");
					}
					else
					{
						MessageBox.Show("Problem occurred!");
					}
				}
			}
			catch (Exception ex)
			{
				if (GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(string.Format("{0}{1}", ex.Message, ex.StackTrace));
				}
			}
		}


		/// <summary>
		/// Writes the lines in list order, one per line, with no separator between sections.
		/// </summary>
		protected void DumpStream(StreamWriter sw, List<string> strLines)
		{

			foreach (string strLine in strLines)
			{
				sw.WriteLine(strLine);
			}

		}

		/// <summary>
		/// Disposes the designer's component container before the base form cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (null != components))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the list and the Add and Remove buttons inside the 'Files to Merge'
		/// group, plus the Merge and Order, Order Original and Cancel buttons. It wires each Click
		/// handler, the list's selection handler and the form's Load handler, and makes Cancel the
		/// form's CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_btnAdd = new System.Windows.Forms.Button();
			this.m_btnRemove = new System.Windows.Forms.Button();
			this.m_btnOrder = new System.Windows.Forms.Button();
			this.m_groupJRFs = new System.Windows.Forms.GroupBox();
			this.m_lbPathNames = new System.Windows.Forms.ListBox();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.m_btnOrderOriginal = new System.Windows.Forms.Button();
			this.m_groupJRFs.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnAdd
			// 
			this.m_btnAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_btnAdd.Location = new System.Drawing.Point(42, 291);
			this.m_btnAdd.Name = "m_btnAdd";
			this.m_btnAdd.Size = new System.Drawing.Size(123, 22);
			this.m_btnAdd.TabIndex = 2;
			this.m_btnAdd.Text = "&Add";
			this.m_btnAdd.UseVisualStyleBackColor = true;
			this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
			// 
			// m_btnRemove
			// 
			this.m_btnRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_btnRemove.Location = new System.Drawing.Point(174, 290);
			this.m_btnRemove.Name = "m_btnRemove";
			this.m_btnRemove.Size = new System.Drawing.Size(123, 23);
			this.m_btnRemove.TabIndex = 3;
			this.m_btnRemove.Text = "&Remove";
			this.m_btnRemove.UseVisualStyleBackColor = true;
			this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
			// 
			// m_btnOrder
			// 
			this.m_btnOrder.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_btnOrder.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOrder.Location = new System.Drawing.Point(9, 343);
			this.m_btnOrder.Name = "m_btnOrder";
			this.m_btnOrder.Size = new System.Drawing.Size(105, 22);
			this.m_btnOrder.TabIndex = 4;
			this.m_btnOrder.Text = "&Merge and Order";
			this.m_btnOrder.UseVisualStyleBackColor = true;
			this.m_btnOrder.Click += new System.EventHandler(this.m_btnOrder_Click);
			// 
			// m_groupJRFs
			// 
			this.m_groupJRFs.Controls.Add(this.m_lbPathNames);
			this.m_groupJRFs.Controls.Add(this.m_btnAdd);
			this.m_groupJRFs.Controls.Add(this.m_btnRemove);
			this.m_groupJRFs.Location = new System.Drawing.Point(12, 12);
			this.m_groupJRFs.Name = "m_groupJRFs";
			this.m_groupJRFs.Size = new System.Drawing.Size(303, 325);
			this.m_groupJRFs.TabIndex = 5;
			this.m_groupJRFs.TabStop = false;
			this.m_groupJRFs.Text = "Files to Merge";
			this.m_groupJRFs.Enter += new System.EventHandler(this.m_groupJRFs_Enter);
			// 
			// m_lbPathNames
			// 
			this.m_lbPathNames.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lbPathNames.FormattingEnabled = true;
			this.m_lbPathNames.Location = new System.Drawing.Point(11, 21);
			this.m_lbPathNames.Name = "m_lbPathNames";
			this.m_lbPathNames.Size = new System.Drawing.Size(281, 251);
			this.m_lbPathNames.TabIndex = 2;
			this.m_lbPathNames.SelectedIndexChanged += new System.EventHandler(this.m_lbPathNames_SelectedIndexChanged);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(236, 343);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(79, 22);
			this.m_btnCancel.TabIndex = 6;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			this.openFileDialog1.Filter = "JRF files|*.jrf";
			this.openFileDialog1.Multiselect = true;
			// 
			// m_btnOrderOriginal
			// 
			this.m_btnOrderOriginal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_btnOrderOriginal.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOrderOriginal.Location = new System.Drawing.Point(126, 343);
			this.m_btnOrderOriginal.Name = "m_btnOrderOriginal";
			this.m_btnOrderOriginal.Size = new System.Drawing.Size(87, 22);
			this.m_btnOrderOriginal.TabIndex = 8;
			this.m_btnOrderOriginal.Text = "&Order Original";
			this.m_btnOrderOriginal.UseVisualStyleBackColor = true;
			this.m_btnOrderOriginal.Click += new System.EventHandler(this.m_btnOrderOriginal_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(327, 377);
			this.Controls.Add(this.m_btnOrderOriginal);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_groupJRFs);
			this.Controls.Add(this.m_btnOrder);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Merge Taro (.JRF) ";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.m_groupJRFs.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
	// public class MainForm : System.Windows.Forms.Form
}
// namespace SimResultsMerge
