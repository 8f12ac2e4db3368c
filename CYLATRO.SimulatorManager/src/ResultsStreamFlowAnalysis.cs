/*
 * Parses the simulator's stream flow analysis output line by line into result tables. Column
 * headers for each subnet, product and branch go to a header table, and per-interval mean,
 * standard deviation and loss values go either to a data table or to an in-memory blob, depending
 * on the WriteDataToBlob setting. InterpretSimulatorDataLine prepares the commands on first use.
 * It then routes stream flow analysis lines through a state machine (summary header, branch header
 * block, data rows, and back to a header block after a dashed line) and spools every other
 * stream's lines to a temporary file. SimulatorFinishedCleanUp must run after the last line: it
 * records the focal-branch flag, writes the blob, then replays the spooled cycle lines. Cycle
 * headers take their IDs from matching main headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Data.OleDb;
using System.Diagnostics;

using Syvenor.Core;
using Syvenor.Core;
using Syvenor.Core.Database;

namespace CYLATRO.SimulatorManager
{
	//-------------------------------------------------------------------------
	//-- ResultsStreamFlowAnalysis
	//-------------------------------------------------------------------------
	public class ResultsStreamFlowAnalysis : ResultsBase
	{

		/// <summary>
		/// Starts true so the first line after the summary header is read as branch header info.
		/// Set false by the "|----|" line, and back to true by a dashed line among the data rows.
		/// </summary>
		protected bool m_bReadingBranchHeaderInfo = true;
		/// <summary>
		/// False while summary header lines are read; InterpretHeader sets it on the first dashed
		/// line, and it never goes back to false.
		/// </summary>
		protected bool m_bDataStarted; 

		/// <summary>
		/// Set through the out parameter once a replayed cycle line starts with "Cycl."; after
		/// that, replayed lines are cycle data rows.
		/// </summary>
		protected bool m_bFinishedReadingCycleHeaderData;

		/// <summary>
		/// Makes SimulatorFinishedCleanUp run its work once; it is set only after that work
		/// finished without an exception.
		/// </summary>
		protected bool m_bSimulatorFinishedCleanUpProcessed;

		//These queues hold the headers relating to the SFA data for each branch..	
		protected List<ResultsStreamFlowAnalysisHeader> m_listAllDataHeaders = new List<ResultsStreamFlowAnalysisHeader>();
		/// <summary>
		/// Replaced by a new list on each main subnet line, so it holds only the columns of the
		/// batch being read. Data rows pick headers from it by triplet position.
		/// </summary>
		protected List<ResultsStreamFlowAnalysisHeader> m_listCurrentBatchHeaders = new List<ResultsStreamFlowAnalysisHeader>();

		//These queues hold the headers relating to the SFA cycle data for each branch..	
		protected List<ResultsStreamFlowAnalysisHeader> m_listCycleHeaders = new List<ResultsStreamFlowAnalysisHeader>();
		/// <summary>
		/// Spool file for non-flow-analysis lines, opened on the first such line and closed in
		/// SimulatorFinishedCleanUp before replay.
		/// </summary>
		private FileStream m_fileStreamStream39 = null;
		private string m_strCycleDataDumpTempPath = "";

		protected bool m_bAlwaysStoreDailyForBranch = true;

		/// <summary>
		/// Keys are cumulative month-end day counts; rebuilt only when daily data is not stored for
		/// every branch.
		/// </summary>
		protected Hashtable m_dictionaryOutputDays = new Hashtable();
		
		/// <summary>
		/// Data-row counter for progress, clamped to m_nNumExpectedLines.
		/// </summary>
		protected int m_nLineNum; 
		protected int m_nNumExpectedLines;
		/// <summary>
		/// Last percentage shown, so the window text is only updated when the value changes.
		/// </summary>
		protected int m_nLastPercentage;
		
		protected int m_nNumIntervals;
		
		protected int m_nNumStreams;

		/// <summary>
		/// One counter for main and cycle headers, so main header IDs stay unique across all
		/// batches in this instance.
		/// </summary>
		protected int m_nLastAllocatedID;
	
		protected bool m_bHaveSFAFocalBranchData;
		
		/// <summary>
		/// Stays -1 unless branch data supplies a focal branch number.
		/// </summary>
		protected short m_nFocalBranchNum = -1;
		
		protected string m_strBlobTable = "";

		/// <summary>
		/// Blob buffer, created only when WriteDataToBlob is above zero.
		/// </summary>
		protected MemoryStream m_stream = null;

		protected OleDbCommand m_dbHeaderCommand = null;
		protected OleDbCommand m_dbCycleDataCommand = null;

		public bool HasData
		{
			get { return m_bDataStarted; }
		}

		DocBranchData m_docBranchData = null;
		
		//-----------------------------------------------------------------
		//-- Construction
		//-----------------------------------------------------------------
		public ResultsStreamFlowAnalysis() : base()
		{
			// Marks this results object as the owner of the stream flow analysis stream.
			m_nStreamNum = SimStreams.Nums.eStreamFlowAnalysis;
		}

		//-----------------------------------------------------------------------------
		// Dispose()
		//-----------------------------------------------------------------------------
		public override void Dispose()
		{
			// Frees the commands, the blob buffer and the spool stream.
			base.Dispose();
			
			if (m_dbHeaderCommand != null)
			{
				m_dbHeaderCommand.Dispose();
				m_dbHeaderCommand = null;
			}
			if (m_dbCycleDataCommand != null)
			{
				m_dbCycleDataCommand.Dispose();
				m_dbCycleDataCommand = null;
			}
			
			if (m_stream != null)
			{
				m_stream.Close();
				m_stream = null;
			}

			if (m_fileStreamStream39 != null)
			{
				m_fileStreamStream39.Close();
				m_fileStreamStream39 = null;
			}
			// Removes a spool file that cleanup never replayed and deleted.
			if (!string.IsNullOrEmpty(m_strCycleDataDumpTempPath) && File.Exists(m_strCycleDataDumpTempPath))
			{
				File.Delete(m_strCycleDataDumpTempPath);
				m_strCycleDataDumpTempPath = "";
			}
		}

		public static OleDbCommand GetHeaderCommand(ResultsManager manager)
		{
			string strTable = "";
			
			strTable = "ResultsStreamFlowAnalysis";
			OleDbCommand dbCommand = new OleDbCommand();
			// Inserts join the manager's connection and transaction, so they commit or roll back
			// with the other results.
			dbCommand.Connection = manager.DBConnection;
			dbCommand.Transaction = manager.DBTransaction;
			dbCommand.CommandText = "INSERT INTO " + strTable +
																" (ID, NodeTag, ProductNumber, ProductName, BranchNum, BranchTag, Description, HasDailyData, TaroProductUnits) VALUES" +
																" (@ID, @NodeTag, @ProductNumber, @ProductName, @BranchNum, @BranchTag, @Description, @HasDailyData, @TaroProductUnits)";
						
			// OleDb binds parameters by position, so this order must match the column list and the
			// indices 0 to 8 in AddBranchHeaderToTable.
			dbCommand.Parameters.Add("@ID",OleDbType.SmallInt);
			dbCommand.Parameters.Add("@NodeTag",OleDbType.Integer);
			dbCommand.Parameters.Add("@ProductNumber",OleDbType.SmallInt);
			dbCommand.Parameters.Add("@ProductName",OleDbType.BSTR);
			dbCommand.Parameters.Add("@BranchNum",OleDbType.SmallInt);
			dbCommand.Parameters.Add("@BranchTag",OleDbType.Integer);
			dbCommand.Parameters.Add("@Description",OleDbType.BSTR);
			dbCommand.Parameters.Add("@HasDailyData",OleDbType.Boolean);
			dbCommand.Parameters.Add("@TaroProductUnits",OleDbType.BSTR);
			dbCommand.Prepare();
			return dbCommand;
		}
	
		public static OleDbCommand GetDataCommand(OleDbCommand dbCommand, ResultsManager manager)
		{
			string strTable = "";
			
			// Reuses the command the base class created when one is passed in; otherwise builds a
			// new one on the manager's connection.
			if (dbCommand == null)
			{
				dbCommand = new OleDbCommand();
				dbCommand.Connection = manager.DBConnection;
				dbCommand.Transaction = manager.DBTransaction;
			}
			strTable = "ResultsStreamFlowAnalysisData";
			dbCommand.CommandText = "INSERT INTO " + strTable +
				" ([ParentID], [Interval], [Mean], [StDev], [Loss]) VALUES (@ParentID, @Interval, @Mean, @StDev, @Loss)";
			
			// InterpretSFADataLine sets these by index 0 to 4 in this order.
			dbCommand.Parameters.Add("@ParentID",OleDbType.SmallInt);
			dbCommand.Parameters.Add("@Interval",OleDbType.SmallInt);
			dbCommand.Parameters.Add("@Mean",OleDbType.Single);
			dbCommand.Parameters.Add("@StDev",OleDbType.Single);
			dbCommand.Parameters.Add("@Loss",OleDbType.Single);
			dbCommand.Prepare();
			
			return dbCommand;
		}

		private static OleDbCommand GetDataCycleCommand(ResultsManager manager)
		{
			// Cycle rows have no standard deviation column; parameter indices 0 to 4 are used by
			// InterpretSFACycleDataLine.
			OleDbCommand dbCommand = new OleDbCommand("INSERT INTO ResultsStreamFlowAnalysisDataCycle ([ParentID], [Cycle], [Interval], [Mean], [Loss]) VALUES (@ParentID, @Cycle, @Interval, @Mean, @Loss)");
			dbCommand.Connection = manager.DBConnection;
			dbCommand.Transaction = manager.DBTransaction;   
			dbCommand.Parameters.Add("@ParentID", OleDbType.SmallInt);
			dbCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
			dbCommand.Parameters.Add("@Interval", OleDbType.SmallInt);
			dbCommand.Parameters.Add("@Mean", OleDbType.Single);
			dbCommand.Parameters.Add("@Loss", OleDbType.Single);
			dbCommand.Prepare();
			
			return dbCommand;
		}
		//-------------------------------------------------------------------------
		//-- PrepareDBCommand
		//-------------------------------------------------------------------------
		protected override void PrepareDBCommand()
		{
			// Runs the base preparation first. Once this method returns, m_dbCommand is non-null,
			// and InterpretSimulatorDataLine relies on that to initialise only once.
			base.PrepareDBCommand();
			
			m_strBlobTable = "ResultsStreamFlowAnalysisDataBLOB";
			m_dbCommand = GetDataCommand(m_dbCommand, m_Manager);
			m_dbHeaderCommand = GetHeaderCommand(m_Manager);
			m_dbCycleDataCommand = GetDataCycleCommand(m_Manager);
		}

		//-------------------------------------------------------------------------
		//-- InterpretSimulatorDataLine()
		//-------------------------------------------------------------------------
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			// The first line of any stream prepares commands, the blob buffer and branch settings.
			if (m_dbCommand == null)
			{
				InitializeSFAInterpret();  
			}	
			
			// A missing stream number is treated as the flow analysis stream. Lines for any other
			// stream are spooled for replay in SimulatorFinishedCleanUp.
			if ((nStreamNum == null) || ((int) SimStreams.Nums.eStreamFlowAnalysis == nStreamNum.Value))
			{
				return InterpretSFAStreamLine(strLine);
			}    
			return ProcessSFACycleLine(strLine);
		}


		//-------------------------------------------------------------------------
		//-- ProcessSFACycleLine() - 
		//-------------------------------------------------------------------------
		public bool ProcessSFACycleLine(string strLine)
		{
			// The temporary file is created on the first spooled line and reused for the rest of
			// the run.
			if (m_fileStreamStream39 == null)
			{
				m_strCycleDataDumpTempPath = Path.GetTempFileName();
				m_fileStreamStream39 = new FileStream(m_strCycleDataDumpTempPath,FileMode.OpenOrCreate, FileAccess.Write);
			}
			if (m_fileStreamStream39 != null)
			{
				// Each line gets a CRLF so that StreamReader.ReadLine in cleanup splits the file
				// back into the same lines.
				byte [] writeBuffer = Utils.StrToByteArray(strLine + "\r\n");
				m_fileStreamStream39.Write(writeBuffer, 0, writeBuffer.GetLength(0));	
			}
			// Always reports success; parsing of these lines is deferred.
			return true;
		}

		//-------------------------------------------------------------------------
		//-- InterpretSFACycleLine() - 
		//-------------------------------------------------------------------------
		public bool InterpretSFACycleLine(string strLine)
		{
			bool bRes = false;
			// Returns false until PrepareDBCommand has created the cycle command.
			if (m_dbCycleDataCommand == null)
			{
				return false;
			}

			if (!m_bFinishedReadingCycleHeaderData)
			{
				// Header lines add to m_listCycleHeaders. This branch returns false even when the
				// line was used.
				this.InterpretBranchHeaderInfo(strLine, true, '\t', out m_bFinishedReadingCycleHeaderData, ref m_listCycleHeaders);
				if (m_bFinishedReadingCycleHeaderData)
				{
					// Cycle rows must be stored under the ID of the main header with the same node
					// tag, product number, branch number and units, so main headers must already
					// be complete.
					foreach (ResultsStreamFlowAnalysisHeader cycleHeader in m_listCycleHeaders)
					{
						ResultsStreamFlowAnalysisHeader headerMatch = m_listAllDataHeaders.FirstOrDefault(h => h.NodeTag == cycleHeader.NodeTag &&
																																																	h.ProductNumber == cycleHeader.ProductNumber && 
																																																	h.BranchNum == cycleHeader.BranchNum &&
																																																	h.TaroProductUnits == cycleHeader.TaroProductUnits);

						if (headerMatch == null)
						{ 
							// The exception reaches the catch in SimulatorFinishedCleanUp and
							// stops the replay there.
							throw new Exception ("Failed to find match on cycle header data to main sfa data");
						}
						else
						{
							cycleHeader.ID = headerMatch.ID;
						}
					}
				}
			}
			else
			{
				// Data rows are rejected when the cycle header block produced no headers.
				if (m_listCycleHeaders.Count == 0)
				{
					return false;
				}
				bRes = InterpretSFACycleDataLine(strLine);
			}
			return bRes;
		}

		//---------------------------------------------------------------
		//-- InterpretSFACycleDataLine() - 
		//---------------------------------------------------------------
		private bool InterpretSFACycleDataLine(string strLine)
		{
			StringArrayList arrayFields = Utils.ExtractDelimitedStrings(strLine, '\t', true, true);
			// Rows need cycle, interval, then mean and loss per header; with 3 headers that is 3 ×
			// 2 + 2 = 8 fields, and any other count skips the row.
			if (arrayFields.Count != m_listCycleHeaders.Count * 2 + 2)
			{
				return false;
			}

			// Both values are cast to short to match the SmallInt parameters.
			short nCycleNum = (short) Utils.FastParseInt(arrayFields[0]);
			short nInterval = (short) Utils.FastParseInt(arrayFields[1]);
			int i = 2; //-- Start FactorColumnNum.
			float fMean;
			float fLoss;

			foreach (ResultsStreamFlowAnalysisHeader header in m_listCycleHeaders)
			{
				fMean = Utils.FastParseFloat(arrayFields[i]);
				fLoss = Utils.FastParseFloat(arrayFields[i + 1]);

				// Writes one row per header for this cycle and interval, moving two fields along
				// each time.
				m_dbCycleDataCommand.Parameters[0].Value = (short) header.ID;
				m_dbCycleDataCommand.Parameters[1].Value = nCycleNum;
				m_dbCycleDataCommand.Parameters[2].Value = nInterval;
				m_dbCycleDataCommand.Parameters[3].Value = fMean;
				m_dbCycleDataCommand.Parameters[4].Value = fLoss;
				m_dbCycleDataCommand.ExecuteNonQuery();		
				i += 2;
			}
			return true;
		}

		//-------------------------------------------------------------------------
		//-- InterpretSFAStreamLine() - 
		//-------------------------------------------------------------------------
		public bool InterpretSFAStreamLine(string strLine)
		{
			bool bRes = true;

			try
			{
				// Summary header lines come first, then a branch header block, then data rows
				// until a dashed line starts the next header block.
				if (!m_bDataStarted)
				{
					InterpretHeader(strLine);
				}
				else if (m_bReadingBranchHeaderInfo)
				{
					bool bFoundEndOfHeaderData = false;
					// Passed by ref because a subnet line replaces the list with a new one.
					this.InterpretBranchHeaderInfo(strLine, false, '|', out bFoundEndOfHeaderData, ref m_listCurrentBatchHeaders);
					m_bReadingBranchHeaderInfo = !bFoundEndOfHeaderData;
					if (bFoundEndOfHeaderData)
					{
						// Adds this batch's header objects to the full list used later for cycle
						// matching.
						m_listAllDataHeaders.AddRange(m_listCurrentBatchHeaders);
					}
				}
				else	
				{
					InterpretSFADataLine(strLine);
				}
			}
			catch (Exception e)
			{
				// Failures are logged and the line is reported as failed, but the state flags are
				// left as they were, so the next line continues in the same phase.
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
				bRes = false;
			}
			return bRes;
		}

		//-------------------------------------------------------------------------
		//-- InterpretSFADataLine() - 
		//-------------------------------------------------------------------------
		private void InterpretSFADataLine(string strLine)
		{
			// A dashed row closes this batch; the next subnet line then starts a fresh header
			// list.
			if (strLine.IndexOf("-------------") != -1)
			{
				this.m_bReadingBranchHeaderInfo = true;
				return;
			}

			// Only data rows advance the progress count; the dashed row above returns first.
			UpdatePhaseWindowMessage();
			
			// Empty fields are kept so positions are fixed: field 1 is the interval and triplets
			// begin at field 2.
			StringArrayList arrayFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

			short nInterval = (short) Utils.FastParseInt(arrayFields[1]);

			int i = 0; //-- FactorColumnNum.
			for (int j = 2; j < arrayFields.Count; j += 3)
			{
				// Skips a lone trailing field. For fields "", "1", m, s, l, "" (count 6), j = 2
				// reads fields 2 to 4, then j = 5 equals 5 and the loop stops.
				if (j == arrayFields.Count - 1)
				{
					break;
				}
				float fMean = Utils.FastParseFloat(arrayFields[j]);
				float fStdev = Utils.FastParseFloat(arrayFields[j + 1]);
				float fLoss = Utils.FastParseFloat(arrayFields[j + 2]);
				
				// The i-th triplet belongs to the i-th header. More triplets than headers throws,
				// and InterpretSFAStreamLine catches it.
				ResultsStreamFlowAnalysisHeader header = m_listCurrentBatchHeaders[i++];
				if (header != null)
				{
					// Each blob record is short ID, short interval, then mean, standard deviation
					// and loss as floats, written in that order.
					if (CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
					{
						Utils.WriteToStream(m_stream, (short) header.ID);
						Utils.WriteToStream(m_stream, nInterval);
						Utils.WriteToStream(m_stream, fMean);
						Utils.WriteToStream(m_stream, fStdev);
						Utils.WriteToStream(m_stream, fLoss);
					}
					else
					{
						// Parameter indices follow the order set in GetDataCommand.
						m_dbCommand.Parameters[0].Value = header.ID;
						m_dbCommand.Parameters[1].Value = nInterval;
						m_dbCommand.Parameters[2].Value = fMean;
						m_dbCommand.Parameters[3].Value = fStdev;
						m_dbCommand.Parameters[4].Value = fLoss;
						m_dbCommand.ExecuteNonQuery();
					}
				}
			}
		}
		
		//-------------------------------------------------------------------------
		//-- InterpretBranchHeaderInfo() -
		//-------------------------------------------------------------------------
		private void InterpretBranchHeaderInfo(string strLine, bool bIsCycleBasedData, char cDelimiter, out bool bFoundEndOfHeaderData, ref List<ResultsStreamFlowAnalysisHeader> listHeaders)
		{
			bFoundEndOfHeaderData = false;
			
			// Tab-separated cycle lines drop empty fields and start at field 0. Pipe-separated
			// main lines keep them and skip the first two fields.
			bool bIgnoreEmpty = bIsCycleBasedData;
			
			int nLeftFieldStart = (bIsCycleBasedData ? 0 : 2);

			// "Cycl." ends a cycle header block, and "|----|" ends a main one; the ending line
			// itself adds no headers.
			if (bIsCycleBasedData &&
					strLine.StartsWith("Cycl."))
			{
				bFoundEndOfHeaderData = true;
				return;
			}

			if (!bIsCycleBasedData &&
				strLine.IndexOf("|----|") != -1)
			{
				bFoundEndOfHeaderData = true;
				return;
			}
					 
			string strField = "";
			bool bSubnetLine = false;
			bool bProductLine = false;
			bool bBranchLine = false;
			bool bProdUnitsLine = false;

			// Main lines are recognised by text anywhere in the line, and cycle lines by the text
			// they start with after trimming.
			if (!bIsCycleBasedData)
			{
				bSubnetLine = (-1 != strLine.IndexOf("| SubNet"));
				bProductLine = (-1 != strLine.IndexOf("| Product"));
				bBranchLine = (-1 != strLine.IndexOf("Stream ref"));
				bProdUnitsLine = (-1 != strLine.IndexOf("Prod Units"));
			}
			else
			{
				//-- Do the above but for the context of a SFA Data File.
				string strLineTrimmed = strLine.Trim();
				bSubnetLine = strLineTrimmed.StartsWith("SubNet");
				bProductLine = strLineTrimmed.StartsWith("Product");
				bBranchLine = strLineTrimmed.StartsWith("Stream ref");
				bProdUnitsLine = strLineTrimmed.StartsWith("Prod Units");
			}
			if (bSubnetLine)
			{
				if (!bIsCycleBasedData)
				{
					// Only main batches get a new list; cycle headers keep adding to one list.
					listHeaders = new List<ResultsStreamFlowAnalysisHeader>();
				}
				StringArrayList fields = Utils.ExtractDelimitedStrings(strLine, cDelimiter, bIgnoreEmpty, true);
				
				for (int i = nLeftFieldStart; i < fields.Count; i++)
				{
					// An ID is taken even for a blank field, so IDs can skip values.
					ResultsStreamFlowAnalysisHeader netHeader = new ResultsStreamFlowAnalysisHeader()
						{
							ID = ++m_nLastAllocatedID
						};
					
					strField = fields[i];
					string strValue = "";
					if (!string.IsNullOrWhiteSpace(strField))
					{
						Utils.ExtractData(strField, "SubNet", ":", false, ref strValue);
						int nNodeTag = 0;
						int nNodeRef = 0;
						// The node tag comes from a bracketed tag and reference when present;
						// otherwise it is looked up from the subnet description.
						if (!ExtractBracketedNodeTagAndRef(strValue, out nNodeTag, out nNodeRef))
						{
							RetrieveSubnetTagFromDescription(strValue, ref nNodeTag);
						}
						netHeader.NodeTag = nNodeTag;
						listHeaders.Add(netHeader);
					}
				}
			}
			else if (bProductLine)
			{
				StringArrayList fields = Utils.ExtractDelimitedStrings(strLine, cDelimiter, bIgnoreEmpty, true);
				for (int i = nLeftFieldStart; i < fields.Count; i++)
				{
					// Later lines map columns to headers by position, so the subnet line must come
					// first and set up the columns.
					ResultsStreamFlowAnalysisHeader netHeader = listHeaders[i - nLeftFieldStart];
					if (netHeader != null)
					{
						strField = fields[i];
						string strField2 = "";
						Utils.ExtractData(strField, "Product", ":", false, ref strField2);
						// A plain value is used as the product name. The bracketed form is reduced
						// to the number before the first comma.
						if (!strField2.StartsWith("["))
						{
							netHeader.ProductName = strField2;
						}
						else
						{
							//-- From [19, 42: 48 Bc MANHOG]
							//-- To get 19.
							strField2 = strField2.Substring(1);
							if (strField2.EndsWith("]"))
							{
								strField2 = strField2.Substring(0, strField2.Length - 1);	
							}
							int nPos = strField2.IndexOf(",");
							if (-1 != nPos)
							{
								strField2 = strField2.Substring(0, nPos);
							}
							// The number is looked up in the manager's product list. If nothing
							// matches, the header keeps its default product number and name.
							int nFeedStreamID = Utils.FastParseInt(strField2);
							if (m_Manager.ProductsData != null)
							{
								DocProduct feedProductData = m_Manager.ProductsData.ProductList.FirstOrDefault(p => p.ProductNumber == nFeedStreamID);
								if (feedProductData != null)
								{
									netHeader.ProductNumber = (short) feedProductData.ProductNumber;
									netHeader.ProductName = feedProductData.ProductName;
								}
							}
						}
					}
				}
			}
			else if (bBranchLine)
			{
				StringArrayList fields = Utils.ExtractDelimitedStrings(strLine, cDelimiter, bIgnoreEmpty, true);
				for (int i = nLeftFieldStart; i < fields.Count; i++)
				{
					ResultsStreamFlowAnalysisHeader netHeader = listHeaders[i - nLeftFieldStart];
					if (netHeader != null)
					{
						strField = fields[i];
						int nBranchNum = 0;
						int tagBranch = 0;
						// Throws when the field has no stream reference number, which fails the
						// whole line.
						ExtractBranchNumberAndTag(strField, ref nBranchNum, ref tagBranch);
						// Records that the focal branch appears in this run's data;
						// SimulatorFinishedCleanUp stores the flag.
						if (nBranchNum == m_nFocalBranchNum)
						{
							m_bHaveSFAFocalBranchData = true;
						}
						netHeader.BranchNum = nBranchNum;
						netHeader.BranchTag = tagBranch;
						netHeader.HasDailyData = StoreDailyDataForBranch(tagBranch);
					}
				}
			}
			else if (bProdUnitsLine)
			{
				StringArrayList fields = Utils.ExtractDelimitedStrings(strLine, cDelimiter, bIgnoreEmpty, true);
				
				for (int i = nLeftFieldStart; i < fields.Count; i++)
				{
					ResultsStreamFlowAnalysisHeader netHeader = listHeaders[i - nLeftFieldStart];
					if (netHeader != null)
					{
						strField = fields[i];
						// Keeps the trimmed text after the first colon, or the whole field when
						// there is no colon.
						int colonPos = strField.IndexOf(":");
						if (-1 != colonPos)
						{
							strField = strField.Substring(colonPos + 1).Trim();
						}
						netHeader.TaroProductUnits = strField;

						// The units line completes a main header, so each header row is inserted
						// here. This line must therefore come last among the four header lines.
						if (!bIsCycleBasedData)
						{
							AddBranchHeaderToTable(m_dbHeaderCommand, netHeader);
						}
					}
				}
			}
		}

		//---------------------------------------------------------------
		//-- InitializeSFAInterpret()
		//--
		//--	This function returns the number of days for the output
		//--	if 80 years is selected.
		//---------------------------------------------------------------
		private short InitializeSFAInterpret()
		{
			// Returns the day count only when the day table is built, otherwise 0; the caller
			// ignores it.
			short nNumDays = 0;

			if (m_dbCommand == null)
			{
				PrepareDBCommand();

				//
				//-- Start the output data..
				//
				if (CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
				{
					m_stream = new MemoryStream();
					// A short value of 1 is written before any records.
					Utils.WriteToStream(m_stream, (short) 1);
				}

				//------------------
				//-- Obtain daily output details.
				//------------------
				m_docBranchData = m_Manager.BranchData;
					
				if (m_docBranchData != null)
				{
					m_bAlwaysStoreDailyForBranch = true;
					// With branch data available, daily data is stored for every branch and the
					// focal branch number is read.
					m_nFocalBranchNum = m_docBranchData.GetFocalBranchNum();
				}

				if (!m_bAlwaysStoreDailyForBranch)
				{
					//
					//-- Create a list of days indicating which days we want output for..
					//
					short [] DaysPerMonth = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
					m_dictionaryOutputDays = new Hashtable();

					nNumDays = 0;
					// Adds the month lengths 12 times for each of 80 years, giving keys 31, 59, 90
					// and so on up to 80 × 365 = 29200, which fits a short. Leap days are not
					// counted.
					for (int i = 0; i < 80; i++)
					{
						for (int j = 0; j < 12; j++)
						{
							nNumDays += DaysPerMonth[j];
							m_dictionaryOutputDays.Add(nNumDays, 1);
						}
					}
				}
			}

			return nNumDays;
		}
	

		//-----------------------------------------------------------------------------
		//-- InterpretHeader() - 
		//-----------------------------------------------------------------------------
		private void InterpretHeader(string strLine)
		{
			string strValue  = "";

			float fReportingFrom = 0.0f;
			float fReportingTo = 0.0f;
			string strReportingFromUnits = "";
			string strReportingToUnits = "";

			float fConversionFactor = 1.0f;
			string strConversionUnits = "";

			int nNumIntervals = 0;
			int nNumStreams = 0;

			if (Utils.ExtractData(strLine, "Reporting Interval", ":", false, ref strValue))
			{
				// The extracted value loses its last character before parsing; an empty value
				// throws and the line is reported as failed.
				if (ObtainReportingIntervalValues(strValue.Substring(0, strValue.Length - 1), ref fReportingFrom, ref strReportingFromUnits, ref fReportingTo, ref strReportingToUnits))
				{
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisReportingInterval, fReportingFrom);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisReportingIntervalUnits, strReportingFromUnits);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisReportingIntervalOver, fReportingTo);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisReportingIntervalOverUnits, strReportingToUnits);
				}
			}
			else if ((-1 != strLine.IndexOf("No conversion factor")) ||
							(Utils.ExtractData(strLine, "Conversion to", ":", ref fConversionFactor)))
			{
				// A "No conversion factor" line stores factor 1.0 and empty units. Otherwise the
				// units are the text after "Conversion to", cut at the first colon.
				if ((-1 == strLine.IndexOf("No conversion factor"))
					  && (Utils.ExtractData(strLine, "Conversion to", "", false, ref strConversionUnits)))
				{
					int nColonPos = strConversionUnits.IndexOf(':');
					if (nColonPos != -1)
					{
						strConversionUnits = strConversionUnits.Substring(0, nColonPos).Trim();
					}
				}
				m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisConversionFactor, fConversionFactor);
				m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisConversionFactorUnits, strConversionUnits);
			}
			else if (Utils.ExtractData(strLine, "Number of Streams", ":", ref nNumStreams))
			{
				// The stream count must arrive before the interval count, because the
				// expected-line total is computed from both when the intervals line arrives.
				this.m_nNumStreams = nNumStreams;
			}
			else if (Utils.ExtractData(strLine, "Number of Intervals", ":", ref nNumIntervals))
			{
				this.m_nNumIntervals = nNumIntervals;
				// This is ceil(streams / 2) rows per interval; 5 streams and 100 intervals give (4
				// / 2 + 1) × 100 = 300.
				this.m_nNumExpectedLines = ((this.m_nNumStreams - 1) / 2 + 1) * m_nNumIntervals;
			}
			else if (-1 != strLine.IndexOf("-------------"))
			{
				// The first dashed line ends the summary header; branch header info follows.
				this.m_bDataStarted = true;
			}
		}

		//-----------------------------------------------------------------------------
		// SimulatorFinishedCleanUp() - 
		//-----------------------------------------------------------------------------
		public override void SimulatorFinishedCleanUp()
		{
			try
			{
				if (!m_bSimulatorFinishedCleanUpProcessed)
				{
					//-- Ensure the SFA Focal branch data is available and stored.
					ObtainFocalBranchSFADataFromProdProfileIfRequired();

					if (CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
					{
						if (m_stream != null)
						{
							// GetBuffer may be longer than the written data, so the stream length
							// is passed to bound the insert.
							DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction, m_strBlobTable, "Data", m_stream.GetBuffer(), m_stream.Length, CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataBlobChunkSize, false);
						}
					}
					

					if (m_fileStreamStream39 != null)
					{
						// The spool file must be closed before it can be reopened for reading.
						m_fileStreamStream39.Close();
						m_fileStreamStream39.Dispose();
						try
						{
							using (StreamReader outputFile = new StreamReader(m_strCycleDataDumpTempPath))
							{
								string strLine = "";
								while ((strLine = outputFile.ReadLine()) != null)
								{
									// Replays the lines in their original order; header lines
									// return false by design, so results are ignored.
									InterpretSFACycleLine(strLine);
								}	
							}
						}
						finally
						{
							// The spool file is deleted even if the replay throws.
							Utils.DeleteFile(m_strCycleDataDumpTempPath);
						}
					}
					// An exception skips this line, so a later call would repeat the cleanup.
					m_bSimulatorFinishedCleanUpProcessed = true;
				}
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
			}
		}

		//---------------------------------------------------------------------------
		//-- ObtainFocalBranchSFADataFromProdProfileIfRequired()
		//---------------------------------------------------------------------------
		public void ObtainFocalBranchSFADataFromProdProfileIfRequired()
		{
			try
			{
				// Stores whether any branch header matched the focal branch number.
				m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStreamFlowAnalysisHaveFocalBranchDataProduct1, m_bHaveSFAFocalBranchData);
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
			}
		}

		public static void ObtainFocalBranchSFADataFromProdProfile(ResultsManager manager)
		{
		}

		//-------------------------------------------------------------------------
		//-- UpdatePhaseWindowMessage()
		//-------------------------------------------------------------------------
		protected void UpdatePhaseWindowMessage()
		{
			int nPercent = 0;
			string strMessage = "";

			try
			{
				// Called once per data row; does nothing visible until the expected total is
				// known.
				m_nLineNum++;
				if (m_nNumExpectedLines > 0)
				{
					// Clamping keeps the percentage at 100 or below when more rows arrive than
					// expected.
					if (m_nLineNum > m_nNumExpectedLines)
					{
						m_nLineNum = m_nNumExpectedLines;
					}

					// For example, 150 of 300 rows gives 50; the text is sent only when this
					// differs from the last value.
					nPercent = (int) (((float) m_nLineNum / (float) m_nNumExpectedLines) * 100.0f);

					if (m_nLastPercentage != nPercent)
					{
						m_nLastPercentage = nPercent;
						strMessage = string.Format("{0}% Performing Primary Product Stream Flow Analysis", nPercent);
						UIThreadSetPhaseWindowText(strMessage);
					}
				}
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
			}
		}

		//-------------------------------------------------------------------------
		//-- UIThreadSetPhaseWindowText()
		//-------------------------------------------------------------------------
		protected void UIThreadSetPhaseWindowText(string strText)
		{
			if ((MainForm.Form != null) &&
					MainForm.Form.DisplaySimFeedbackOnMainForm)
			{
				// Invoke runs the update on the UI thread and waits for it to finish.
				MainForm.Form.Invoke(new MainForm.SetPhaseWindowTextDelegate(MainForm.Form.SetPhaseWindowText), new object [] {strText});
			}
		}

		//-------------------------------------------------------------------------
		//-- StoreDailyDataForBranch()
		//-------------------------------------------------------------------------
		protected bool StoreDailyDataForBranch(int tagBranch)
		{
			bool bShouldStoreDailyData = false;

			// Per-branch output settings are consulted only when daily data is not stored for
			// every branch; without branch data it defaults to true.
			if (m_bAlwaysStoreDailyForBranch)
			{
				bShouldStoreDailyData = true;
			}
			else if (m_docBranchData != null)
			{
				bShouldStoreDailyData = m_docBranchData.OutputSFADataForBranch(tagBranch);
			}
			else
			{
				bShouldStoreDailyData = true;
			}
			
			return bShouldStoreDailyData;
		}

		protected static void AddBranchHeaderToTable(OleDbCommand dbHeaderCommand, ResultsStreamFlowAnalysisHeader header)
		{
			// Values go by the indices set up in GetHeaderCommand; ID and branch number are
			// narrowed to short.
			dbHeaderCommand.Parameters[0].Value = (short) header.ID;
			dbHeaderCommand.Parameters[1].Value = header.NodeTag;

			dbHeaderCommand.Parameters[2].Value = header.ProductNumber;
			dbHeaderCommand.Parameters[3].Value = header.ProductName;

			dbHeaderCommand.Parameters[4].Value = (short) header.BranchNum;
			dbHeaderCommand.Parameters[5].Value = header.BranchTag;
			dbHeaderCommand.Parameters[6].Value = header.Description;
			dbHeaderCommand.Parameters[7].Value = header.HasDailyData;
			dbHeaderCommand.Parameters[8].Value = header.TaroProductUnits;
			dbHeaderCommand.ExecuteNonQuery();
		}

		protected void ExtractBranchNumberAndTag(string strField, ref int nBranchNum, ref int tagBranch)
		{
			nBranchNum = 0;
			tagBranch = 0;

			// Throws when no "Stream ref" number is found, which fails the header line.
			if (!Utils.ExtractData(strField, "Stream ref", ":", ref nBranchNum))
			{
				throw new Exception("Failed to obtain Branch nr.");
			}
			// Converts the branch reference number into its hierarchy tag through the base class
			// lookup.
			RetrieveTagFromReference(nBranchNum, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref tagBranch, false);
		}

		protected void ExtractBranchDescription(string strField, ref string strDescription)
		{
			strDescription	= "";
			// Throws when no "Strm" value is found.
			if (!Utils.ExtractData(strField, "Strm", ":", false, ref strDescription))
			{
				throw new Exception("Failed to obtain Branch description.");
			}
		}

		//-------------------------------------------------------------------------
		//-- ObtainReportingIntervalValues() - 
		//-------------------------------------------------------------------------
		protected bool ObtainReportingIntervalValues(string strLine, ref float fReportingFrom, ref string strReportingFromUnits, ref float fReportingTo, ref string strReportingToUnits)
		{
			bool bHaveValues = false;
			string strValue;
			int nPos;

			strValue = "";
			// The first space splits off the from value, so "1 day over ..." gives 1 and units
			// "day". The over value and its units come from the text after "over".
			nPos = strLine.IndexOf(' ');
			if (nPos != -1)
			{
				strValue = strLine.Substring(0, nPos);
				strLine = strLine.Substring(nPos + 1);
				fReportingFrom = Utils.FastParseFloat(strValue);
				strLine = strLine.Trim();
				nPos = strLine.IndexOf("over");
				if (nPos != -1)
				{
					strReportingFromUnits = strLine.Substring(0, nPos).Trim();
					if (Utils.ExtractData(strLine, "over", ":", false, ref strValue))
					{
						// Returns true only when a space, "over", its value and its units were all
						// found.
						bHaveValues = Utils.ExtractValueAndUnits(strValue, ref fReportingTo, ref strReportingToUnits);
					}
				}
			}
			return bHaveValues;
		}
	}
}
