/*
 * Routes each line the simulator emits, tagged with a SimStreams.Nums stream number, into legacy
 * text files that sit next to the database file. Lines from recognised results streams go to one
 * shared ".r" file. There each stream's DumpRes formatter wraps them in heading, body and tail
 * sections, built from TextResultsLines templates and keyword tests on the line text. Separately,
 * any stream registered in m_mapFileInfo has its raw lines copied into a file of its own, whose
 * extension comes from the map. OutputFilesCallback is the single per-line entry point: it
 * remembers the last results stream and keeps a per-section line counter that the formatters read.
 * Dispose has to come last so that every writer is flushed and closed.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics ;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Lifecycle: build one instance per run, pass every emitted line to OutputFilesCallback in
	/// output order, then call Dispose. The ".r" writer is opened in the constructor, while each
	/// per-stream writer opens only when its stream sends its first line.
	/// </summary>
	public class TextResultsGenerator
	{
		#region Protected Declarations
		/// <summary>
		/// Names the part of a section a formatter is asked to write. eHead comes once, when a
		/// results stream takes over from another. eBody comes for every line, including the first
		/// one. eTail comes once, when a different results stream takes over. Most formatters
		/// handle only eHead and eBody and ignore eTail.
		/// </summary>
		protected enum SectionType 
			{
				eHead		= 0,
				eBody		= 1,
				eTail		= 2
			}

        /// <summary>
        /// Shared ".r" writer. It stays null when the legacy options exclude "r". In that case
        /// OutputFilesCallback skips all results formatting but still copies lines to the
        /// per-stream files.
        /// </summary>
        protected StreamWriter m_streamResultsFile;
		/// <summary>
		/// Only the spreadsheet heading sets this, to true when its first line is longer than 80
		/// characters. While it is true, the five-argument DumpLine widens template lines by
		/// inserting padding. The value persists across later streams until another spreadsheet
		/// heading measures again.
		/// </summary>
		protected bool m_b132Mode;
		/// <summary>
		/// Base path whose extension is replaced for every output file through
		/// Path.ChangeExtension. For example, "model.db" becomes "model.r" for results or
		/// "model.tkf" for the tank file.
		/// </summary>
		protected string m_strDatabasePath = "";

		/// <summary>
		/// Results stream whose section is currently open. It starts at the enum's zero value, so
		/// the very first results line is always compared against that value.
		/// </summary>
		protected SimStreams.Nums m_nLastStream;
		/// <summary>
		/// Holds 1 while the first body line of a section is formatted, and is incremented after
		/// every body line. Formatters whose heading already printed the incoming line test for 1
		/// so they do not write it a second time.
		/// </summary>
		protected int m_iResGroupLine;  
        /// <summary>
        /// May be null. In that case the results file is always created, and only the unconditional
        /// log streams are registered in the file map.
        /// </summary>
        protected DocLegacyFileOptions m_legacyFileOptionsData;

        /// <summary>
        /// Read from application settings once in the constructor. It controls the encoding of the
        /// ".r" file and of every per-stream file opened later.
        /// </summary>
        protected bool m_bWriteFilesAsUnicode = false; 

        /// <summary>
        /// Maps a boxed SimStreams.Nums value to a TextResultsGeneratorInfo that carries the file
        /// extension and its lazily opened writer. BuildFileInfoMap fills it once, and lookups by
        /// enum value work because boxed enums compare by value.
        /// </summary>
        protected Hashtable m_mapFileInfo = new Hashtable();

		#endregion

		public TextResultsGenerator(DocLegacyFileOptions legacyFileOptionsData,
									string strDatabasePath )
		{
			m_strDatabasePath = strDatabasePath;

            m_legacyFileOptionsData = legacyFileOptionsData; 

            // The integer setting is compared with 1, so any other value keeps the default
            // encoding.
            if (Properties.Settings.Default.WriteOutLegacyFilesAsUnicode == 1)
                m_bWriteFilesAsUnicode = true; 

            // The inner if/else is the only body of this if. Without options, or with "r" enabled,
            // the ".r" file is created; otherwise m_streamResultsFile remains null. Nothing here
            // catches creation failures, so an IOException or access error propagates out of the
            // constructor.
            if (m_legacyFileOptionsData == null || m_legacyFileOptionsData.OutputFile("r"))
                if (m_bWriteFilesAsUnicode == true)
                {
                    // Create results file.
                    m_streamResultsFile = new StreamWriter(Path.ChangeExtension(m_strDatabasePath, "r"), false, System.Text.Encoding.Unicode);
                }
                else
                {
                    // Create results file.
                    m_streamResultsFile = new StreamWriter(Path.ChangeExtension(m_strDatabasePath, "r"), false);
                }
            // Must run after m_legacyFileOptionsData is assigned, because building the map reads
            // the options to decide which optional streams to register.
            BuildFileInfoMap();
        } // end of TextResultsGenerator constructor

		/// <summary>
		/// Flushes and closes the results writer and every per-stream writer opened so far, then
		/// sets each reference to null so a second call does nothing. It writes no tail for the
		/// section still open in m_nLastStream. If a line arrived after this, DumpAdditionalFiles
		/// would reopen that stream's file with truncation, so this call must follow the final
		/// line.
		/// </summary>
		public void Dispose()
		{
			if( m_streamResultsFile != null )
			{
				m_streamResultsFile.Flush();
				m_streamResultsFile.Close();
				m_streamResultsFile = null;
			}

			// Per-stream entries whose file was never opened still have File null and are passed
			// over by the check below.
			IDictionaryEnumerator en = m_mapFileInfo.GetEnumerator() ;
			while (en.MoveNext())
			{
				TextResultsGeneratorInfo info = (TextResultsGeneratorInfo)en.Value;
				if (info != null && info.File != null)
				{
					info.File.Flush();
					info.File.Close();
					info.File = null;
				}
			}			
			return ;
		} // end of Dispose 

        /// <summary>
        /// Registers which streams get a raw-line file of their own. The optional entries depend on
        /// OutputFile checks against the legacy options. The block starting at eLogEvent is added
        /// every time, even when the options are null. Registering an entry creates no file; a file
        /// appears only when its stream emits a line.
        /// </summary>
        protected void BuildFileInfoMap()
        {
            // Hashtable.Add throws ArgumentException on a key that is already present. Any
            // exception here is only traced, and every entry after the failing Add is left out of
            // the map, while the earlier entries stay.
            try
            {
                // With null options every optional file is skipped, which differs from the ".r"
                // decision in the constructor, where null options still create the results file.
                if (m_legacyFileOptionsData != null)
                {
                    if (m_legacyFileOptionsData.OutputFile("tkf"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eTKF, new TextResultsGeneratorInfo("tkf"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("c"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eLifeCycleEfficiency, new TextResultsGeneratorInfo("c"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("o"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eOutageGlobalUtilization, new TextResultsGeneratorInfo("o"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("e"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eContractLosses, new TextResultsGeneratorInfo("e"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("ef"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eContractLossesContributors, new TextResultsGeneratorInfo("ef"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("t"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eBufferStatistics, new TextResultsGeneratorInfo("t"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("rec"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eRecovery, new TextResultsGeneratorInfo("rec"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("opx"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eOpex, new TextResultsGeneratorInfo("opx"));
                    }

                    // The three stream flow analysis streams share the single "sfa" option but
                    // write to the separate "sfa", "sfa2" and "sfa3" files, so enabling "sfa"
                    // registers all three.
                    if (m_legacyFileOptionsData.OutputFile("sfa"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eStreamFlowAnalysis, new TextResultsGeneratorInfo("sfa"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("sfa"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eStreamFlowAnalysisSecondary, new TextResultsGeneratorInfo("sfa2"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("sfa"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eStreamFlowAnalysisTertiary, new TextResultsGeneratorInfo("sfa3"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("mex"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eMaintCost, new TextResultsGeneratorInfo("mex"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("rev"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eRevenueProf, new TextResultsGeneratorInfo("rev"));
                    }

                    if (m_legacyFileOptionsData.OutputFile("lpk"))
                    {
                        m_mapFileInfo.Add(SimStreams.Nums.eGasBank, new TextResultsGeneratorInfo("lpk"));
                    }
                }

                // These entries are registered regardless of the options. A stream in this list
                // gets its own file as soon as it emits its first line.
                m_mapFileInfo.Add(SimStreams.Nums.eLogEvent, new TextResultsGeneratorInfo("elg"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogProduction, new TextResultsGeneratorInfo("plg"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogPhaseCheck, new TextResultsGeneratorInfo("phl"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogTransient, new TextResultsGeneratorInfo("tlg"));
                m_mapFileInfo.Add(SimStreams.Nums.eCLG, new TextResultsGeneratorInfo("clg"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogPlo, new TextResultsGeneratorInfo("plo"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogNodeProdRateDiary, new TextResultsGeneratorInfo("sbr"));
                m_mapFileInfo.Add(SimStreams.Nums.eLogTankLevelTrans, new TextResultsGeneratorInfo("tkl"));

                m_mapFileInfo.Add(SimStreams.Nums.eContractShortfallLog, new TextResultsGeneratorInfo("u"));

                m_mapFileInfo.Add(SimStreams.Nums.eDailyProduction, new TextResultsGeneratorInfo("pel"));
                m_mapFileInfo.Add(SimStreams.Nums.eM9FlaringLog, new TextResultsGeneratorInfo("flg"));
                m_mapFileInfo.Add(SimStreams.Nums.eStatusProfileLog, new TextResultsGeneratorInfo("spr"));
                m_mapFileInfo.Add(SimStreams.Nums.eCompAvail, new TextResultsGeneratorInfo("sbc"));
                m_mapFileInfo.Add(SimStreams.Nums.eMPC, new TextResultsGeneratorInfo("mpc"));
                m_mapFileInfo.Add(SimStreams.Nums.eGasOfftakeLog, new TextResultsGeneratorInfo("gol"));
                m_mapFileInfo.Add(SimStreams.Nums.ePRO, new TextResultsGeneratorInfo("pro"));
                m_mapFileInfo.Add(SimStreams.Nums.eNodeAvailabilityAndUtilizationLog, new TextResultsGeneratorInfo("sau"));

                m_mapFileInfo.Add(SimStreams.Nums.eDV1, new TextResultsGeneratorInfo("dv1"));
                m_mapFileInfo.Add(SimStreams.Nums.eDV2, new TextResultsGeneratorInfo("dv2"));
                m_mapFileInfo.Add(SimStreams.Nums.eDV3, new TextResultsGeneratorInfo("dv3"));

                m_mapFileInfo.Add(SimStreams.Nums.eResourceLog, new TextResultsGeneratorInfo("reslog"));
            }
            catch (Exception e)
            {
                // Failures only reach the trace output when the switch from
                // MainForm.GetTraceSwitch has error tracing on; otherwise they leave no sign.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }//end of protected void BuildFileInfoMap()

		/// <summary>
		/// Writes template lines nFirstIndex through nLastIndex, both inclusive, to the results
		/// file; for example, (0, 5) writes six lines. A first index greater than the last writes
		/// nothing. An index past the end of the array throws IndexOutOfRangeException, which the
		/// caller's catch absorbs after the earlier lines are already written.
		/// </summary>
		protected void DumpBlock( StreamWriter stream, string[] strLines, int nFirstIndex, int nLastIndex )
		{
			for ( int i=nFirstIndex; i<=nLastIndex; i++ )
				DumpLine( m_streamResultsFile, strLines[i] );
		} // end of DumpBlock

		/// <summary>
		/// Plain write. WriteLine adds its own terminator, so passing "\r\nGRP13" produces an empty
		/// line followed by the label, and passing "" produces one empty line.
		/// </summary>
		protected void DumpLine(StreamWriter stream, string strLine )
		{
			stream.WriteLine( strLine );
		} // end of DumpLine

		/// <summary>
		/// In 132-column mode this inserts nNumChars copies of ch at nInsertPos before writing. For
		/// example, with 35, ' ' and 25, the template line gains 35 spaces at column 25 and
		/// everything after them shifts right. Outside that mode, or when nNumChars is zero or
		/// less, the line is written unchanged. String.Insert throws ArgumentOutOfRangeException if
		/// nInsertPos is greater than the line length.
		/// </summary>
		protected void DumpLine(StreamWriter stream, string strLine, int nNumChars, char ch, int nInsertPos )
		{
			if( m_b132Mode == true && nNumChars > 0 )
				strLine = strLine.Insert( nInsertPos, new string(ch, nNumChars));

			stream.WriteLine( strLine );
		} // end of DumpLine
		/// <summary>
		/// Works out which section should be dumped to file.
		/// </summary>
		public void OutputFilesCallback(SimStreams.Nums nStreamNum, string strLine, int nSimNo)
		{
			// Exceptions from the results formatting and from the per-stream copy are both caught
			// and traced, so a bad line never propagates back to the simulator caller.
			try
			{
				// Lines from non-results streams, and every line when the ".r" file was not
				// created, skip straight to the per-stream copy.
				if(IsResultsStream(nStreamNum) && m_streamResultsFile != null)
				{
					// A change of stream closes the previous section with its tail and opens the
					// new one with its head. The head receives the incoming line because several
					// formatters print it as their column header. If streams arrive as A, B, A,
					// stream A gets a second head and its heading templates appear twice in the
					// file.
					if(m_nLastStream != nStreamNum)
					{
						// The tail is written first so the old section ends before the new heading
						// starts. On the first results line this call targets the enum's zero
						// value, which goes to whatever formatter DumpStream maps that value to,
						// or to the empty default.
						DumpStream(SectionType.eTail,m_nLastStream,strLine,nSimNo);
						DumpStream(SectionType.eHead,nStreamNum,strLine,nSimNo);
						// This is updated only after both section calls return. If either one
						// throws, the next line of the same stream still sees a change and retries
						// the tail and the head.
						m_nLastStream = nStreamNum;
						// Reset before the body call so that the first body line of every section
						// sees the value 1.
						m_iResGroupLine = 1;
					}

					// Every line, including the first line of a section, is offered as a body
					// line; each formatter decides whether to write it, replace it or drop it.
					DumpStream(SectionType.eBody,nStreamNum,strLine,nSimNo);
					// Incremented after the body call, so the second line sees 2. When
					// DumpResCrewMaintenance writes 0 here, this step turns it back into 1 and the
					// next line is handled as the start of a new group.
					m_iResGroupLine++;
				}

                // Runs for every stream, results or not, after the results formatting. It is
                // skipped for this line only when the formatting above threw, because both calls
                // share one try block.
                DumpAdditionalFiles(nStreamNum, strLine, nSimNo); 
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
				}
			}
		} // end of OutputFilesCallback

		/// <summary>
		/// Streams put here goes into their own text files, and they are not 
		/// dependent on the stream number being after each other, in the same
		/// file.
		/// </summary>
		protected void DumpAdditionalFiles(SimStreams.Nums nStreamNum, string strLine, int nSimNo)
		{
            // Copies the raw line, without any heading, into the file registered for its stream,
            // so interleaved lines from different streams do not disturb each other's files.
            TextResultsGeneratorInfo fileDescriptor = null;
            StreamWriter file = null;
            try
            {
                // Streams that are not in the map, including every stream whose option was off,
                // produce no file.
                if (m_mapFileInfo.ContainsKey(nStreamNum))
                {
                    fileDescriptor = (TextResultsGeneratorInfo)m_mapFileInfo[nStreamNum];
                    if (fileDescriptor != null)
                    {
                        file = fileDescriptor.File;
                        // The first line for a stream opens its file with append false. That
                        // truncates any existing file once per generator, and the writer then
                        // stays open until Dispose.
                        if (file == null)
                        {
                            // Same encoding choice as the ".r" file, made once in the constructor.
                            if (m_bWriteFilesAsUnicode == true)
                            {
                                // File has not yet been opened to write the data to
                                file = new StreamWriter(Path.ChangeExtension(m_strDatabasePath, fileDescriptor.Extension), false, System.Text.Encoding.Unicode);
                            }
                            else
                            {
                                // File has not yet been opened to write the data to
                                file = new StreamWriter(Path.ChangeExtension(m_strDatabasePath, fileDescriptor.Extension), false);
                            }
                            // Stored only after the writer is created. If the StreamWriter
                            // constructor throws, File stays null and the next line of the same
                            // stream tries to open the file again.
                            fileDescriptor.File = file;
                        }

                        if (file != null)
                        {
                            file.WriteLine(strLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
		} // end of DumpAdditionalFiles

		/// <summary>
		/// Membership test for the streams that go into the shared ".r" file. Each value listed
		/// here has its own case in DumpStream, so adding a results stream means adding it to both
		/// switches and writing a formatter for it.
		/// </summary>
		protected bool IsResultsStream(SimStreams.Nums nStreamNum)
		{
			bool	b = false;
			switch (nStreamNum)
			{
				case SimStreams.Nums.eSpreadsheet:
				case SimStreams.Nums.eWarning:
				case SimStreams.Nums.eError:
				case SimStreams.Nums.eParallelBlockData:
				case SimStreams.Nums.eEventCriticality:
				case SimStreams.Nums.eSubsystemCrit:
				case SimStreams.Nums.eContractLossesMostCriticalContributors:
				case SimStreams.Nums.eJobSummaryPerElement:
				case SimStreams.Nums.eScheduledEvents:
				case SimStreams.Nums.eMaintPerAsset:
				case SimStreams.Nums.ePassiveRedundancy:
				case SimStreams.Nums.eFlaringOperations:
				case SimStreams.Nums.eElementCategoryCriticality:
				case SimStreams.Nums.eOpportunityMaintenance:
				case SimStreams.Nums.ePlannedMaintenance:
				case SimStreams.Nums.eBypassOperations:
				case SimStreams.Nums.eFlaringOperationsSummary:
				case SimStreams.Nums.eBufferEfficiency:
				case SimStreams.Nums.eResourceUtilization:
				case SimStreams.Nums.eTransientFlow:
				case SimStreams.Nums.eSystemPerformance:
				case SimStreams.Nums.eProductionOperationsRecoverySummary:
				case SimStreams.Nums.eAvailability:
				case SimStreams.Nums.eKPI:
				case SimStreams.Nums.ePBlockTransients:
				case SimStreams.Nums.eShuttleTankerStatistics:
				case SimStreams.Nums.eShuttleExport:
				case SimStreams.Nums.eTankerOnLocation:
				case SimStreams.Nums.eTankerDemurrage:
				case SimStreams.Nums.eWeatherDelays:
				case SimStreams.Nums.eLoadingInterrupts:
				case SimStreams.Nums.eWeatherDowntime:
				case SimStreams.Nums.eMechanicalDowntime:
				case SimStreams.Nums.eTankShutdown:
				case SimStreams.Nums.eAllTanksFull:
				case SimStreams.Nums.eShuttleArrivals:
				case SimStreams.Nums.eNightBerthing:
				case SimStreams.Nums.eSegregatedLoad:
				case SimStreams.Nums.eConcurrentLoading:
				case SimStreams.Nums.eBerthOccupancy:
				case SimStreams.Nums.eProdFlaringStats:
				case SimStreams.Nums.eProductionStatistics:
				case SimStreams.Nums.eBufferFillReasons:
				case SimStreams.Nums.eRampingOperations:
				case SimStreams.Nums.eOpCostEstimates:
				case SimStreams.Nums.eSynthesisedStats:
				case SimStreams.Nums.eGroupLifeCost:
				case SimStreams.Nums.eMaintWorkloadStats:
				case SimStreams.Nums.ePMWorkload:
				case SimStreams.Nums.ePlantSummary:
				case SimStreams.Nums.eMPSummary:
                case SimStreams.Nums.ePlantProductionStats:
				case SimStreams.Nums.eBufferLevelSummary:
				case SimStreams.Nums.eSparesConsumption:
				case SimStreams.Nums.eUseOfConsumables:
				case SimStreams.Nums.eAnnualUseOfResources:
				case SimStreams.Nums.eCrewMaintenanceStatistics:
				case SimStreams.Nums.eTradeManhourStatistics:
				case SimStreams.Nums.eMaintWorkloadDetails:
				case SimStreams.Nums.eShiftOverrun:
				case SimStreams.Nums.eMaintWorkloadLocation:
				case SimStreams.Nums.eLevelOnePriority:
				case SimStreams.Nums.eOperationsWarning:
				case SimStreams.Nums.eLevelOfRepair:
				case SimStreams.Nums.eTransportationStats:
				case SimStreams.Nums.eTravelConstraints:
				case SimStreams.Nums.eExtraBedsSummary:
				case SimStreams.Nums.eTradesSkillCongestion:
				case SimStreams.Nums.eStartUpUtilizationReport:
				case SimStreams.Nums.eParallelCompensation:
				case SimStreams.Nums.eFeedStreamReport:
				case SimStreams.Nums.eSalesStreamReport:
				case SimStreams.Nums.eCatchUpOperations:
				case SimStreams.Nums.eUtilitySupply:
				case SimStreams.Nums.ePlantPerformanceSummary:
				case SimStreams.Nums.eAbnormalIncident:
				case SimStreams.Nums.eStartUpTankActivityReport:
				case SimStreams.Nums.eUllage:
				case SimStreams.Nums.eUnallocatedStreamReport:
				case SimStreams.Nums.eBlendCriticality:
				case SimStreams.Nums.eEqualPriorityMix:
				case SimStreams.Nums.eCustomerDeliveryData:
				case SimStreams.Nums.eSalesShipmentData:
				case SimStreams.Nums.eShipActivitySummary:
				case SimStreams.Nums.eCustomerFleetSummary:
				case SimStreams.Nums.eCustomerDelaySummary:
				case SimStreams.Nums.eCargoStatistics:
				case SimStreams.Nums.eDetailedCargoStats:
				case SimStreams.Nums.eCatchUpOpsData:
				case SimStreams.Nums.eBatchOperations:
				case SimStreams.Nums.eMultiProductRevenueSummary:
				case SimStreams.Nums.eDistributionMaterialBalanceChecks:
				case SimStreams.Nums.eGlobMaterialBalance:
				case SimStreams.Nums.eVariableRateNodeStatistics:
				case SimStreams.Nums.eMaintenanceCostEstimates:
				case SimStreams.Nums.eGroupMaintCost:
				case SimStreams.Nums.eAssetMaintCost:
				case SimStreams.Nums.eBulkTransportOperations:
				case SimStreams.Nums.eBulkTransportLoad:
				case SimStreams.Nums.eBulkTransportUtilization:
				case SimStreams.Nums.eBulkTransportSimultaneousUsage:
				case SimStreams.Nums.eBerthUtilization:
				case SimStreams.Nums.eBlendingIterationLoopReport:
				case SimStreams.Nums.eDistributionMaterialBalanceTable:
				case SimStreams.Nums.eSubnetworkOutageSummary:
				case SimStreams.Nums.ePlantPerformanceProfile:
				case SimStreams.Nums.eNodesConnectivitySummary:
				case SimStreams.Nums.eSubnetConstrainedSales:
				case SimStreams.Nums.eVariableRateSubnetworkDemandProfiles:
				case SimStreams.Nums.eConditionMonitoringSummary:
				case SimStreams.Nums.eRateManagementSummary:
					b = true;
					break;
			}
			// Unlisted streams return false; their lines are considered only for a per-stream
			// file.
			return b;
		} // end of IsResultsStream
		
		/// <summary>
		/// Sends one section part to the stream's formatter. Each formatter writes only the
		/// SectionType values it handles, so this one dispatch serves heads, bodies and tails
		/// alike.
		/// </summary>
		private void DumpStream(SectionType sectionType, SimStreams.Nums nStreamNum, string strLine, int nSimNo)
		{
			switch( nStreamNum )
			{
				case SimStreams.Nums.eSpreadsheet:
					DumpResSpreadsheet(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eWarning:
					DumpResWarnings(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eError:
					DumpResErrors(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eParallelBlockData:
					DumpResParallelBlock(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eEventCriticality:
					DumpResCritDowntime(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eSubsystemCrit:
					DumpResSubsystemCrit(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eContractLossesMostCriticalContributors:
					DumpResContractLosses(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eJobSummaryPerElement:
					DumpResJobsPerElement(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eScheduledEvents:
					DumpResScheduledEvent(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.ePassiveRedundancy:
					DumpResPassiveRedundancy(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eFlaringOperations:
					DumpResFlaringOperations(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eElementCategoryCriticality:
					DumpResElementCriticality(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eOpportunityMaintenance:
					DumpResOpportunityMaint(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.ePlannedMaintenance:
					DumpResPlannedMaint(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eBypassOperations:
					DumpResBypassOperations(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eFlaringOperationsSummary:
					DumpResFlaringOpsSummary(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eBufferEfficiency:
					DumpResBufferEfficiency(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eResourceUtilization:
					DumpResServiceUtility(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eTransientFlow:
					DumpResTransientFlow(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eSystemPerformance:
					DumpResSystemPerformance(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eProductionOperationsRecoverySummary:
					DumpResProductionOpsRec(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eAvailability:
					DumpResAvailability(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eKPI:
					DumpResPerformance(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.ePBlockTransients:
					DumpResPBlockTransients(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eShuttleTankerStatistics:
					DumpResLoadingOperations(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eShuttleExport:
					DumpResShuttleExport(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eTankerOnLocation:
					DumpResTankerOnLocation(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eTankerDemurrage:
					DumpResDemmurage(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eWeatherDelays:
					DumpResWeatherDelays(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eLoadingInterrupts:
					DumpResLoadingInterrupts(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eWeatherDowntime:
					DumpResWeatherDowntime(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eMechanicalDowntime:
					DumpResMechanicalDowntime(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eTankShutdown:
					DumpResTankShutdown(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eAllTanksFull:
					DumpResAllTanksFull(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eShuttleArrivals:
					DumpResShuttleArrivals(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eNightBerthing:
					DumpResNightBerthing(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eSegregatedLoad:
					DumpResSegregatedExport(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eConcurrentLoading:
					DumpResConcurrentLoading(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eBerthOccupancy:
					DumpResBerthOccupancy(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eProdFlaringStats:
					DumpResProdFlaringStats(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eProductionStatistics:
					DumpResProductionStats(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eBufferFillReasons:
					DumpResBufferFillReasons(sectionType, nStreamNum, strLine, nSimNo);
					break;
				// eRampingOperations reuses DumpResWarnings, so its section has no heading or tail
				// and its lines are copied unchanged.
				case SimStreams.Nums.eRampingOperations:
					DumpResWarnings(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eOpCostEstimates:
					DumpResOpCostEstimates(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eMaintPerAsset:
					DumpResMaintPerAsset(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eSynthesisedStats:
					DumpResSynthesisedStats( sectionType, nStreamNum, strLine, nSimNo );
                    break;
                case SimStreams.Nums.eGroupLifeCost:
                    DumpResGroupLifeCost(sectionType, nStreamNum, strLine, nSimNo);
                    break;
				case SimStreams.Nums.eMaintWorkloadStats:
					DumpResMaintWorkloadStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.ePMWorkload:
					DumpResPMWorkload( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.ePlantSummary:
					DumpResPlantSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eMPSummary:
					DumpResMPSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.ePlantProductionStats:
					DumpResPlantProductionStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBufferLevelSummary:
					DumpResBufferLevelSummary(sectionType, nStreamNum, strLine, nSimNo);
					break;
				case SimStreams.Nums.eSparesConsumption:
					DumpResSparesConsumption( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eUseOfConsumables:
					DumpResUseOfConsumables( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eAnnualUseOfResources:
					DumpResAnnualResources( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCrewMaintenanceStatistics:
					DumpResCrewMaintenance( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eTradeManhourStatistics:
					DumpResTradeManhour( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eMaintWorkloadDetails:
					DumpResMaintWorkloadDetails( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eShiftOverrun:
					DumpResShiftOverrun( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eMaintWorkloadLocation:
					DumpResInstallationMaint( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eLevelOnePriority:
					DumpResLevelOnePriority( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eOperationsWarning:
					DumpResOperationsWarning( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eLevelOfRepair:
					DumpResLevelOfRepair( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eTransportationStats:
					DumpResTransportationStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eTravelConstraints:
					DumpResTravelConstraints( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eExtraBedsSummary:
					DumpResExtraBedsSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eTradesSkillCongestion:
					DumpResTradesSkillCongestion( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eStartUpUtilizationReport:
					DumpResNormalUtilization( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eParallelCompensation:
					DumpResParallelCompensation( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eFeedStreamReport:
					DumpResFeedStreamReport( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eSalesStreamReport:
					DumpResSalesStreamReport( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCatchUpOperations:
					DumpResCatchUpOperations( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eUtilitySupply:
					DumpResUtilitySupply( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.ePlantPerformanceSummary:
					DumpResPlantPerformance( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eAbnormalIncident:
					DumpResAbnormalIncident( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eStartUpTankActivityReport:
					DumpResNormalTankActivity( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eUllage:
					DumpResUllage( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eUnallocatedStreamReport:
					DumpResUnallocatedStreams( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBlendCriticality:
					DumpResBlendCriticality( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eEqualPriorityMix:
					DumpResEqualPriorityMix( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCustomerDeliveryData:
					DumpResCustomerDeliveryData( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eSalesShipmentData:
					DumpResSalesShipmentData( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eShipActivitySummary:
					DumpResShipActivitySummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCustomerFleetSummary:
					DumpResCustomerFleetSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCustomerDelaySummary:
					DumpResCustomerDelaySummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eCargoStatistics:
					DumpResCargoStatistics( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eDetailedCargoStats:
					DumpResDetailedCargoStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				// DumpResCatchUpOpsData writes the same GRP220 heading line as
				// DumpResCatchUpOperations, so both sections open identically.
				case SimStreams.Nums.eCatchUpOpsData:
					DumpResCatchUpOpsData( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBatchOperations:
					DumpResBatchOperations( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eMultiProductRevenueSummary:
					DumpResMPRevenueSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eDistributionMaterialBalanceChecks:
					DumpResDistMaterialBalance( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eGlobMaterialBalance:
					DumpResGlobalMaterialBalance( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eVariableRateNodeStatistics:
					DumpResDemandProfileStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eMaintenanceCostEstimates:
					DumpResMaintCostEstimates( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eGroupMaintCost:
					DumpResGroupMaintCost( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eAssetMaintCost:
					DumpResAssetMaintCost( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBulkTransportOperations:
					DumpResBulkTransportOperations( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBulkTransportLoad:
					DumpResBulkTransportLoadStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBulkTransportUtilization:
					DumpResBulkTransportUtilization( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBulkTransportSimultaneousUsage:
					DumpResBulkTransportSimultaneous( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBerthUtilization:
					DumpResBerthUtilizationStats( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eBlendingIterationLoopReport:
					DumpResBlendingIterationReport( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eDistributionMaterialBalanceTable:
					DumpResDistMaterialBalanceTable( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eSubnetworkOutageSummary:
					DumpResPlantOutageSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.ePlantPerformanceProfile:
					DumpResPlantPerformanceProfile( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eNodesConnectivitySummary:
					DumpResSubnetConnectivitySummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eSubnetConstrainedSales:
					DumpResSubnetConstrainedSales( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eVariableRateSubnetworkDemandProfiles:
					DumpResVariableRateSubnetworkDemandProfiles( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eConditionMonitoringSummary:
					DumpResConditionMonitoring( sectionType, nStreamNum, strLine, nSimNo );
					break;
				case SimStreams.Nums.eRateManagementSummary:
					DumpResRateManagementSummary( sectionType, nStreamNum, strLine, nSimNo );
					break;
				// Values not listed above, such as the initial m_nLastStream when it is not a
				// results stream, go to DumpSingleStream, which writes nothing.
				default:
					DumpSingleStream(sectionType,nStreamNum,strLine,nSimNo);
					break;
			}
		} // end of DumpStream

		#region Results stream dump methods
		/// <summary>
		/// Spreadsheet section. The heading writes no text; it only measures the first line, so a
		/// line of, for example, 100 characters turns on 132-column mode for later padded
		/// templates, while one of 80 turns it off. The body then writes every line, including that
		/// first one, because this formatter does not check m_iResGroupLine.
		/// </summary>
		private void DumpResSpreadsheet(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{  
			switch(Type)
			{	
				case SectionType.eHead:
					// Get size of line.....
					m_b132Mode = str.Length > 80;
					break;
				case SectionType.eBody:
					DumpLine( m_streamResultsFile, str );
					break;
			}           
		} // end of DumpResSpreadsheet

		/// <summary>
		/// Warnings have no heading or tail; every body line is copied as it arrives.
		/// </summary>
		private void DumpResWarnings(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{           
			switch(Type)
			{			
                case SectionType.eBody:
                    DumpLine(m_streamResultsFile, str);
                    break;
            }
		} // end of DumpResWarnings

		/// <summary>
		/// Errors are handled the same way as warnings: no heading or tail, and every body line
		/// copied unchanged.
		/// </summary>
		private void DumpResErrors(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{           
			switch(Type)
			{	
                case SectionType.eBody:
                    DumpLine(m_streamResultsFile, str);
                    break;
            }
		} // end of DumpResErrors

		private void DumpResParallelBlock(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			try
			{
				switch(Type)
				{	
					case SectionType.eHead:
						for(int i = 0; i < 6; i++)
						{
							string strLine = TextResultsLines.GRP009Lines[i];
							if(i == 3)
							{
								strLine = strLine + "|Product";
							}
							else if(i == 4)
							{
								strLine = strLine + "|";
							}
							else if(i == 5)
							{
								strLine = strLine + "|------------";
							}
							DumpLine(m_streamResultsFile,strLine);
						}
						break;
					case SectionType.eBody:
						DumpLine( m_streamResultsFile, str );
						break;
				}
			}
			catch(Exception)
			{
			}
		} // end of DumpResParallelBlock

		/// <summary>
		/// Puts the text inside the first pair of parentheses into strUnits1 and the text inside
		/// the next pair into strUnits2. For example, "description (m3) rate (m3/d)" gives "m3" and
		/// "m3/d". A missing bracket throws and is swallowed locally, leaving whatever was already
		/// assigned: with only "(m3)" present, strUnits2 keeps the caller's value, and for "x (m3"
		/// with no closing bracket, strUnits1 becomes "m3".
		/// </summary>
		private void GetCriticalityUnits(string strLine, ref string strUnits1, ref string strUnits2)
		{
			try
			{
				int nPos = strLine.IndexOf('(');
				if(nPos == -1)
				{
					throw new Exception();
				}

				strUnits1 = strLine.Substring(nPos+1);
				nPos = strUnits1.IndexOf(')');
				if(nPos == -1)
				{
					throw new Exception();
				}	

				// strLine now holds only the text after the first ')', so the second search starts
				// beyond the first pair and cannot match it again.
				strLine = strUnits1.Substring(nPos+1);
				strUnits1 = strUnits1.Substring(0,nPos);

				nPos = strLine.IndexOf('(');
				if(nPos == -1)
				{
					throw new Exception();
				}
				strUnits2 = strLine.Substring(nPos+1);
				nPos = strUnits2.IndexOf(')');
				if(nPos == -1)
				{
					throw new Exception();
				}

				strUnits2 = strUnits2.Substring(0,nPos);
			}
			catch(Exception)
			{
			}	
		} // end of GetCriticalityUnits

		private void DumpResCritDowntime(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			const int iNumChars = 35;
			switch(Type)
			{	
				case SectionType.eBody:
					if(str.IndexOf("CRITICALITY") != -1) 
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP010Lines[0]);
						DumpLine(m_streamResultsFile,str);	
						DumpLine(m_streamResultsFile,TextResultsLines.GRP010Lines[2]);
						DumpLine( m_streamResultsFile, TextResultsLines.GRP010Lines[3], iNumChars, ' ', 25);					
					}
					else if(str.IndexOf("description") != -1) 
					{
						// Both units start empty, so a line without parentheses fills the
						// template's unit slots with blanks.
						string strStorageUnits = "";
						string strFlowUnits = "";
						string strOriginalLine = str;

						GetCriticalityUnits(strOriginalLine,ref strStorageUnits, ref strFlowUnits);
						// GRP010Lines[4] receives the storage units as {0} and the flow units as
						// {1}. The simulator's own column header line is not written; the
						// formatted template replaces it.
						string strLine =	string.Format( TextResultsLines.GRP010Lines[4], 
													strStorageUnits, 
													strFlowUnits);

						DumpLine( m_streamResultsFile, strLine, iNumChars, ' ', 25);
						DumpLine( m_streamResultsFile, TextResultsLines.GRP010Lines[5], iNumChars, '-', 25);
					}
					else if(str.IndexOf("TOTALS") != -1) 
					{
						// A rule is written before the totals line and another after it. Here the
						// padding uses '-' and '_' rather than spaces.
						DumpLine( m_streamResultsFile, TextResultsLines.GRP010Lines[7], iNumChars, '-', 25);
						DumpLine(m_streamResultsFile, str);
						DumpLine( m_streamResultsFile, TextResultsLines.GRP010Lines[9], iNumChars, '_', 25);
					} 
					else if (str.IndexOf("MTTF") == -1) 
					{
						DumpLine(m_streamResultsFile,str);	
					}
					break;
				case SectionType.eTail:
					// Runs only when another results stream takes over, so the closing lines
					// appear once per criticality section.
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP010Lines, 10, 13);
					break;
			}
		} // end of DumpResCritDowntime

		/// <summary>
		/// Six GRP012 heading lines, with every body line copied.
		/// </summary>
		private void DumpResSubsystemCrit(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP012Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResSubsystemCrit

        private void DumpResGroupLifeCostCrit(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
        {
            switch (Type)
            {
                case SectionType.eHead:
                    DumpBlock(m_streamResultsFile, TextResultsLines.GRP0122Lines, 0, 5);
                    break;
                case SectionType.eBody:
                    DumpLine(m_streamResultsFile, str);
                    break;
            }
        } // end of DumpResGroupLifeCostCrit

		/// <summary>
		/// The heading is just the section label after an empty line; the simulator sends the body
		/// lines already formatted.
		/// </summary>
		private void DumpResContractLosses(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile,"\r\nGRP13");
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);	
					break;
			}
		} // end of DumpResContractLosses

		/// <summary>
		/// Chooses the heading template by the column count of the first line: a result of 7 from
		/// Utils.NumSplits selects GRP015Lines and 9 selects GRP015FORMAT2Lines. Any other count
		/// leaves Lines null, so DumpBlock throws and OutputFilesCallback catches it; no heading is
		/// written, and the head is retried on the next line.
		/// </summary>
		private void DumpResScheduledEvent(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			string[] Lines = null;
			switch(Type)
			{	
				case SectionType.eHead:			
				{
					int iNumSplits = Utils.NumSplits(str,'|');
					if(iNumSplits == 7)
					{
						Lines = TextResultsLines.GRP015Lines;
					}
					else if(iNumSplits == 9)
					{
						Lines = TextResultsLines.GRP015FORMAT2Lines;
					}

					DumpBlock(m_streamResultsFile, Lines, 0, 2);
					DumpLine( m_streamResultsFile, Lines[3], 26, ' ', 33);					
					DumpLine( m_streamResultsFile, Lines[4], 26, ' ', 32);
					DumpLine(m_streamResultsFile,str);	
					DumpLine( m_streamResultsFile, Lines[6], 26, '-', 31);
				}
					break;
				case SectionType.eBody:	
					// The first line was already written by the heading as the column header;
					// skipping it here avoids a duplicate.
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResScheduledEvent

		private void DumpResPassiveRedundancy(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP017Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
				case SectionType.eTail:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP017Lines[7]);
					break;
			}
		} // end of DumpResPassiveRedundancy

		private void DumpResFlaringOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP018Lines, 0, 3);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					if(str.IndexOf("ID") != -1)
					{
						DumpLine(m_streamResultsFile, TextResultsLines.GRP018Lines[5]);
					}
					break;
			}
		} // end of DumpResFlaringOperations

		/// <summary>
		/// Opportunity maintenance uses six GRP020 heading lines and copies every body line.
		/// </summary>
		private void DumpResOpportunityMaint(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP020Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResOpportunityMaint

		private void DumpResPlannedMaint(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP021Lines, 0, 3);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP021Lines[5]);
					break;
				case SectionType.eBody:			
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPlannedMaint

		/// <summary>
		/// The heading is a label after an empty line. A body line carrying the "NOTE1" marker is
		/// replaced by a fixed four-line note; every other line is copied.
		/// </summary>
		private void DumpResBypassOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile,"\r\nGRP22");
					break;
				case SectionType.eBody:
					if(str.IndexOf("NOTE1") != -1)
					{
						DumpLine(m_streamResultsFile,"\r\nNote : Col. 4 above is the true runtime estimate accounting for host unit overcapacity cf.\r\n       Maximum Potential runtime given in the Passive Redundancy table.\r\n       Col. 7 above includes losses due to insufficient bypass capacity as well as any \r\n       shut-in downtime due to constraints set on use of bypasses");
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResBypassOperations

		/// <summary>
		/// The heading is a label after an empty line; body lines are copied unchanged.
		/// </summary>
		private void DumpResFlaringOpsSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile,"\r\nGRP123");
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResFlaringOpsSummary

		/// <summary>
		/// Each body line is copied. A dash rule is added after the line holding the "|Saving(%)|
		/// nr %duratn." column header, and an empty line after any line containing a run of '='
		/// characters.
		/// </summary>
		private void DumpResBufferEfficiency(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile,"\r\nGRP25");
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					if(str.IndexOf("|Saving(%)| nr %duratn.") != -1)
					{
						DumpLine(m_streamResultsFile," ------------------------------|---|---------|---------|------------|------------|------");
					}
					else if(str.IndexOf("======================") != -1)
					{
						DumpLine(m_streamResultsFile,"");
					}
					break;
			}
		} // end of DumpResBufferEfficiency

		/// <summary>
		/// Three GRP0160 heading lines; body copied.
		/// </summary>
		private void DumpResBufferFillReasons(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0160Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBufferFillReasons

		/// <summary>
		/// Three GPR266 heading lines; body copied.
		/// </summary>
		private void DumpResPBlockTransients(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GPR266Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPBlockTransients

		private void DumpResLoadingOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0170Lines, 0, 6);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Total") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0170Lines[8]);
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResLoadingOperations

		private void DumpResShuttleExport(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0171Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0171Lines[13]);
					}
					if(str.IndexOf("-----") == -1)
					{
						DumpLine(m_streamResultsFile,str);
					}
					if(str.IndexOf("|Loads  Volume") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0171Lines[13]);
					}
					break;
			}
		} // end of DumpResShuttleExport

		private void DumpResTankerOnLocation(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0172Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0172Lines[14]);
					}
					if(str.IndexOf("-------") == -1)
					{
						DumpLine(m_streamResultsFile,str);
					}
					if(str.IndexOf("Days on") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0172Lines[14]);
					}
					break;
			}
		} // end of DumpResTankerOnLocation


		private void DumpResDemmurage(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0173Lines, 0, 2);
					DumpLine(m_streamResultsFile,str);
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0173Lines, 4, 5);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					if(str.IndexOf("Total") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0173Lines[5]);
					}
					else if(str.IndexOf("Excess") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0173Lines[8]);
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResDemmurage

		private void DumpResWeatherDelays(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0174Lines, 0, 4);
					break;			
				case SectionType.eBody:
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0174Lines[6]);
					}
					DumpLine(m_streamResultsFile,str);
					break;			
				case SectionType.eTail:
					DumpLine(m_streamResultsFile,TextResultsLines.GRP0174Lines[8]);
					break;			
			}
		} // end of DumpResWeatherDelays

		private void DumpResLoadingInterrupts(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0175Lines, 0, 4);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0175Lines[6]);
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResLoadingInterrupts

		private void DumpResWeatherDowntime(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0176Lines, 0, 1);
					break;
				case SectionType.eBody:			
					if(str.IndexOf("No Mechanical") != -1)	
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP0176Lines[7]);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResWeatherDowntime

		private void DumpResMechanicalDowntime(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0177Lines, 0, 1);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Note") != -1)	
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP0177Lines[7]);
					}
					else if(str.IndexOf("Mechanical") != -1)	
					{
						DumpBlock( m_streamResultsFile, TextResultsLines.GRP0177Lines, 8, 10);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResMechanicalDowntime

		/// <summary>
		/// Two GRP0178 heading lines; body copied.
		/// </summary>
		private void DumpResTankShutdown(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0178Lines, 0, 1);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResTankShutdown

		/// <summary>
		/// Three GRP0179 heading lines; body copied.
		/// </summary>
		private void DumpResAllTanksFull(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0179Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResAllTanksFull

		private void DumpResShuttleArrivals(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0180Lines, 0, 3);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP0180Lines[5]);
					break;
				case SectionType.eBody:			
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResShuttleArrivals

		private void DumpResSegregatedExport(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0182Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0182Lines[13]);
					}
					DumpLine(m_streamResultsFile,str);

					if(str.IndexOf("Longest waiting time in queue") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP0182Lines, 6, 7);
					}
					else if(str.IndexOf("Tank ref") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0182Lines[9]);
					}
					else if(str.IndexOf("Year") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0182Lines[11]);
					}
					break;
			}
		} // end of DumpResSegregatedExport

		private void DumpResServiceUtility(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP030Lines, 0, 2);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP030Lines[35]);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP030Lines[37]);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					else if(str.IndexOf("WARNING") != -1)
					{
						DumpLine(m_streamResultsFile, TextResultsLines.GRP030Lines[7]);
					}
					else if(str.IndexOf("CONSUMPTION") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP030Lines, 10, 14);
					}
					else if(str.IndexOf("ANNUAL") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP030Lines, 16, 18);
					}
					else if ((str.IndexOf("VESSELS") != -1) || (str.IndexOf("MANPOWER") != -1) || (str.IndexOf("SPARES") != -1) || (str.IndexOf("GROUP") != -1) || (str.IndexOf("TOOLS") != -1) || (str.IndexOf("MISC") != -1))
					{
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP030Lines[25]);
					}
					else if(str.IndexOf("description") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP030Lines[26]);
						DumpLine(m_streamResultsFile,str);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResServiceUtility

		/// <summary>
		/// Three GRP0181 heading lines; body copied.
		/// </summary>
		private void DumpResNightBerthing(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0181Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResNightBerthing

		/// <summary>
		/// Three GRP0183 heading lines; body copied.
		/// </summary>
		private void DumpResConcurrentLoading(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0183Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResConcurrentLoading

		private void DumpResBerthOccupancy(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
				{
					if(str.IndexOf("Year") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP0184Lines, 0, 2);
						DumpLine(m_streamResultsFile,str);
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP0184Lines, 15, 16);
					}
					else
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP0184Lines, 0, 5);
					}
				}
					break;
				case SectionType.eBody:
					if((m_iResGroupLine == 1) && (str.IndexOf("Year") != -1))
					{
						break;
					}
					if(str.IndexOf("Tot") != -1)
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP0184Lines[16]);
					}

					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBerthOccupancy

		private void DumpResMaintenanceCost(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP035Lines, 0, 2);
					break;	
				case SectionType.eBody:
					if(str.IndexOf("Equipment") != -1)
					{						
						DumpLine(m_streamResultsFile,"\r\n");
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP035Lines[12]);
					}
					else if(str.IndexOf("Annual Operating") != -1)
					{
						DumpLine(m_streamResultsFile,"\r\n");
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP035Lines[19]);
					}
					else if(str.IndexOf("Maintenance Utility") != -1)
					{
						DumpLine(m_streamResultsFile,"\r\n");
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP035Lines[5]);
					}
					else if(str.IndexOf("NOTE") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP035Lines[25]);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResMaintenanceCost

		private void DumpResProdFlaringStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP421Lines, 0, 3);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP421Lines[5]);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					if(str.IndexOf("delta") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP421Lines[10]);
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResProdFlaringStats

		private void DumpResProductionStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP422Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(str.IndexOf("delta") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP422Lines[10]);
					}
					if(str.IndexOf("MASS") != -1)
					{
						DumpLine(m_streamResultsFile,"\r\n");
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResProductionStats

		/// <summary>
		/// Six GRP040 heading lines; body copied.
		/// </summary>
		private void DumpResTransientFlow(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP040Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResTransientFlow

		private void DumpResSystemPerformance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP042Lines, 0, 2);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP042Lines[4]);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResSystemPerformance

		private void DumpResProductionOpsRec(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP043Lines, 0, 2);
					DumpLine(m_streamResultsFile,str);
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP043Lines, 4, 5);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					if(str.IndexOf("NOTE5") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP043Lines[8]);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResProductionOpsRec

		/// <summary>
		/// Three GRP045 heading lines; body copied.
		/// </summary>
		private void DumpResAvailability(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP045Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResAvailability

		/// <summary>
		/// A single GRP050 heading line; body copied.
		/// </summary>
		private void DumpResPerformance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP050Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPerformance

		private void DumpPlotGeneral(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
		} // end of DumpPlotGeneral
		
		private void DumpSingleStream(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
		} // end of DumpSingleStream
		#endregion

		/// <summary>
		/// Five GRP016 heading lines; body copied.
		/// </summary>
		private void DumpResMaintPerAsset(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP016Lines, 0, 4);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResMaintPerAsset

		/// <summary>
		/// Like most formatters below, this writes one template line as the heading and copies
		/// every body line unchanged, ignoring m_iResGroupLine.
		/// </summary>
		private void DumpResSparesConsumption(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP200Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResSparesConsumption

		private void DumpResUseOfConsumables(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP201Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResUseOfConsumables

		private void DumpResAnnualResources(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
				{
					string strCapital = "ANNUAL";
					DumpLine(m_streamResultsFile,TextResultsLines.GRP202Lines[0]);
					DumpLine(m_streamResultsFile,string.Format(TextResultsLines.GRP202Lines[1],strCapital));
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP202Lines, 2, 7);
					DumpLine(m_streamResultsFile,string.Format(TextResultsLines.GRP202Lines[8],strCapital));
					DumpLine(m_streamResultsFile,string.Format(TextResultsLines.GRP202Lines[9],strCapital));
					DumpLine(m_streamResultsFile,string.Format(TextResultsLines.GRP202Lines[10],strCapital));
					DumpLine(m_streamResultsFile,string.Format(TextResultsLines.GRP202Lines[11],strCapital));
					DumpLine(m_streamResultsFile,TextResultsLines.GRP202Lines[12]);
					break;
				}
				case SectionType.eBody:
					if(str.IndexOf(":") != -1)
					{
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP202Lines[19]);
					}
					else if(str.IndexOf("description") != -1)
					{			
						string strLine = string.Format(TextResultsLines.GRP202Lines[20],"year");
						DumpLine(m_streamResultsFile,"");
						DumpLine(m_streamResultsFile,strLine);
						DumpLine(m_streamResultsFile,str);
					}
					else if(str.IndexOf("For CREW") != -1)
					{
						DumpLine(m_streamResultsFile,"");
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,"");
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResAnnualResources

		private void DumpResCrewMaintenance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP203Lines, 0, 2);
					break;
				case SectionType.eBody:
					if((str.IndexOf("Year") != -1) || (str.IndexOf("used") != -1))
					{
						break;
					}
					if(m_iResGroupLine == 1)
					{
						DumpLine(m_streamResultsFile,str);
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP203Lines, 4, 6);
						break;
					}
					else if(str.IndexOf("Mean") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP203Lines[6]);
					}

					if(str.IndexOf("Tot.") != -1)
					{
						m_iResGroupLine = 0;
					}	

					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCrewMaintenance

		private void DumpResTradeManhour(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP204Lines, 0, 2);
					break;
				case SectionType.eBody:
					bool bRet = false;
					if(str.IndexOf("Nr. Off") != -1)
					{
						bRet = true;
						DumpLine(m_streamResultsFile, str);
						DumpLine(m_streamResultsFile, TextResultsLines.GRP204Lines[5]);
					}

					if(!bRet)
					{
						if(str.IndexOf("Note :") != -1)
						{
							DumpLine( m_streamResultsFile, TextResultsLines.GRP204Lines[7] );
						}
						else
						{
							DumpLine(m_streamResultsFile,str);
						}
					}

					break;
			}
		} // end of DumpResTradeManhour

		private void DumpResInstallationMaint(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP208Lines, 0, 4);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Total") != -1)
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP208Lines[4] );
					}

					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResInstallationMaint

		private void DumpResLevelOnePriority(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP209Lines, 0, 4);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Total") != -1)
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP209Lines[4] );
					}

					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResLevelOnePriority

		/// <summary>
		/// Six GRP211 heading lines; body copied.
		/// </summary>
		private void DumpResLevelOfRepair(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP211Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResLevelOfRepair

		/// <summary>
		/// Six GRP0122 heading lines; body copied.
		/// </summary>
		private void DumpResGroupLifeCost(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0122Lines, 0, 5);
					break;
                case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResGroupLifeCost

		/// <summary>
		/// Three GRP0140 heading lines; body copied.
		/// </summary>
		private void DumpResMaintWorkloadStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0140Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResMaintWorkloadStats

		private void DumpResPMWorkload(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					if(str.IndexOf("PM WORKLOAD ACTIVITY") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0141Lines[0]);
					}
					else
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP0141Lines, 0, 6);
					}
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPMWorkload

		private void DumpResPlantSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0151Lines, 0, 3);
					DumpLine(m_streamResultsFile,str);
					DumpLine(m_streamResultsFile,TextResultsLines.GRP0151Lines[5]);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					if(str.IndexOf("Total") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0151Lines[7]);
						DumpLine(m_streamResultsFile,str);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0151Lines[7]);
					}
					else if(str.IndexOf("Note5") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0151Lines[9]);
					}
					else if(str.IndexOf("Note6") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0151Lines[10]);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResPlantSummary

		/// <summary>
		/// The heading ends with the incoming line itself, so the body drops the first line.
		/// </summary>
		private void DumpResMPSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0152Lines, 0, 2);
					DumpLine(m_streamResultsFile,str);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResMPSummary

		private void DumpResPlantProductionStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP0156Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(str.IndexOf("delta") != -1 && str.IndexOf("tank vols") == -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0156Lines[12]);
						DumpLine(m_streamResultsFile,str);
					}
					else if(str.IndexOf("NOTE") != -1)
					{
						DumpLine(m_streamResultsFile,TextResultsLines.GRP0156Lines[14]);
					}
					else if(str.IndexOf("WARNING :") != -1)
					{
						DumpLine(m_streamResultsFile, TextResultsLines.GRP0156Lines[15]);
					}
					else if(str.IndexOf("MASS BALANCE") != -1)
					{
						DumpLine(m_streamResultsFile,"");
						DumpLine(m_streamResultsFile,str);
					}
					else
					{
						DumpLine(m_streamResultsFile,str);
					}
					break;
			}
		} // end of DumpResPlantProductionStats

		private void DumpResMaintWorkloadDetails(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					break;
				case SectionType.eBody:
					break;
			}
		} // end of DumpResMaintWorkloadDetails

		/// <summary>
		/// Three GRP210 heading lines; body copied.
		/// </summary>
		private void DumpResOperationsWarning(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP210Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResOperationsWarning

		/// <summary>
		/// Six GRP212 heading lines; body copied.
		/// </summary>
		private void DumpResTransportationStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP212Lines, 0, 5);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResTransportationStats

		private void DumpResExtraBedsSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					if(str.IndexOf("Host Installn.") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP214Lines, 0, 2);
						DumpLine(m_streamResultsFile,str);
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP214Lines, 4, 6);
					}
					else if(str.IndexOf("No free beds") != -1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP214Lines, 0, 2);
						DumpLine(m_streamResultsFile,TextResultsLines.GRP214Lines[10]);
					}
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					// An empty line separates each line containing "CM/IPM" from what comes before
					// it.
					if(str.IndexOf("CM/IPM") != -1)
					{
						DumpLine(m_streamResultsFile,"");
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResExtraBedsSummary

		/// <summary>
		/// The heading is five template lines; the body skips the first simulator line even though
		/// the heading did not print it.
		/// </summary>
		private void DumpResTradesSkillCongestion(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP215Lines, 0, 4);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResTradesSkillCongestion

		private void DumpResMaintCostEstimates(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP400Lines, 0, 2);
					DumpLine(m_streamResultsFile, str);
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP400Lines, 4, 7);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					if(str.IndexOf("Total") != -1)
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP400Lines[7] );
					}
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResMaintCostEstimates

		/// <summary>
		/// Five GRP401 heading lines; body copied.
		/// </summary>
		private void DumpResGroupMaintCost(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP401Lines, 0, 4);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResGroupMaintCost

		/// <summary>
		/// Five GRP402 heading lines; body copied.
		/// </summary>
		private void DumpResAssetMaintCost(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP402Lines, 0, 4);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResAssetMaintCost

		private void DumpResOpCostEstimates(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP403Lines, 0, 4);
					break;
				case SectionType.eBody:
					if(str.IndexOf("Sum") != -1)
					{
						DumpLine( m_streamResultsFile, TextResultsLines.GRP403Lines[6] );
					}

					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResOpCostEstimates

		/// <summary>
		/// Six GRP121 heading lines. The body skips the first simulator line, which the heading did
		/// not print, so the templates take its place.
		/// </summary>
		private void DumpResSynthesisedStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP121Lines, 0, 5);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResSynthesisedStats

		/// <summary>
		/// A single GRP165 heading line; body copied.
		/// </summary>
		private void DumpResBufferLevelSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP165Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResBufferLevelSummary

		private void DumpResRateManagementSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP360Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResRateManagementSummary

		private void DumpResVariableRateSubnetworkDemandProfiles(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP357Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile, str);
					break;
			}
		} // end of DumpResVariableRateSubnetworkDemandProfiles

		private void DumpResShiftOverrun(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP207Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					if(m_iResGroupLine == 1)
					{
						DumpBlock(m_streamResultsFile, TextResultsLines.GRP207Lines, 4, 6);
					}
					break;
			}
		} // end of DumpResShiftOverrun

		/// <summary>
		/// Three GRP213 heading lines; the first simulator line is skipped by the body even though
		/// the heading did not print it.
		/// </summary>
		private void DumpResTravelConstraints(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP213Lines, 0, 2);
					break;
				case SectionType.eBody:
					if(m_iResGroupLine == 1)
					{
						break;
					}
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResTravelConstraints

		/// <summary>
		/// A single GRP014 heading line; body copied.
		/// </summary>
		private void DumpResJobsPerElement(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP014Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResJobsPerElement

		private void DumpResElementCriticality(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP019Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResElementCriticality

		/// <summary>
		/// Single GRP216 heading line; each formatter from here to the end follows this
		/// one-line-heading, copy-every-line pattern with its own template, apart from the
		/// three-line GRP234 heading of the revenue summary.
		/// </summary>
		private void DumpResNormalUtilization(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP216Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResNormalUtilization

		private void DumpResParallelCompensation(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP217Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResParallelCompensation

		private void DumpResFeedStreamReport(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP218Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResFeedStreamReport

		private void DumpResSalesStreamReport(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP219Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResSalesStreamReport

		private void DumpResCatchUpOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP220Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCatchUpOperations

		private void DumpResUtilitySupply(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP221Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResUtilitySupply

		private void DumpResPlantPerformance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP222Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPlantPerformance

		private void DumpResAbnormalIncident(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP223Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResAbnormalIncident

		private void DumpResNormalTankActivity(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP224Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResNormalTankActivity

		private void DumpResUllage(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP225Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResUllage

		private void DumpResUnallocatedStreams(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP226Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResUnallocatedStreams

		private void DumpResBlendCriticality(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP227Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBlendCriticality

		private void DumpResEqualPriorityMix(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP228Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResEqualPriorityMix

		private void DumpResCustomerDeliveryData(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP229Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCustomerDeliveryData

		private void DumpResSalesShipmentData(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP230Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResSalesShipmentData

		private void DumpResShipActivitySummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP231Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResShipActivitySummary

		private void DumpResCustomerFleetSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP185Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCustomerFleetSummary

		private void DumpResCustomerDelaySummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP186Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCustomerDelaySummary

		private void DumpResCargoStatistics(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP187Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCargoStatistics

		private void DumpResDetailedCargoStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP188Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResDetailedCargoStats

		private void DumpResCatchUpOpsData(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP220Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResCatchUpOpsData

		private void DumpResBatchOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP233Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBatchOperations

		private void DumpResMPRevenueSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpBlock(m_streamResultsFile, TextResultsLines.GRP234Lines, 0, 2);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResMPRevenueSummary

		private void DumpResDistMaterialBalance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP235Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResDistMaterialBalance

		private void DumpResGlobalMaterialBalance(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP236Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResGlobalMaterialBalance

		private void DumpResDemandProfileStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP237Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResDemandProfileStats

		private void DumpResBulkTransportOperations(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP238Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBulkTransportOperations

		private void DumpResBulkTransportLoadStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP239Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBulkTransportLoadStats

		private void DumpResBulkTransportUtilization(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP240Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBulkTransportUtilization

		private void DumpResBulkTransportSimultaneous(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP241Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBulkTransportSimultaneous

		private void DumpResBerthUtilizationStats(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP242Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBerthUtilizationStats

		private void DumpResBlendingIterationReport(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP246Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResBlendingIterationReport

		private void DumpResDistMaterialBalanceTable(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP250Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResDistMaterialBalanceTable

		private void DumpResPlantOutageSummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP251Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPlantOutageSummary

		private void DumpResPlantPerformanceProfile(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP252Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResPlantPerformanceProfile

		private void DumpResSubnetConnectivitySummary(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP254Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResSubnetConnectivitySummary

		private void DumpResSubnetConstrainedSales(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP255Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResSubnetConstrainedSales

		private void DumpResConditionMonitoring(SectionType Type, SimStreams.Nums iIndex, string str, int iSimNo)
		{
			switch(Type)
			{	
				case SectionType.eHead:
					DumpLine(m_streamResultsFile, TextResultsLines.GRP257Lines[0]);
					break;
				case SectionType.eBody:
					DumpLine(m_streamResultsFile,str);
					break;
			}
		} // end of DumpResConditionMonitoring
	}
}
