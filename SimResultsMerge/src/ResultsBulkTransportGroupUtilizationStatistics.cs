/*
 * Parses stream 340 into groups of rows and writes the merged groups back as a fixed-width table.
 * Each group opens with a "Bulk Transport ref" heading and holds data rows plus a "Group Stats"
 * summary row. The first file, read in MERGE_NO_ACCUMULATOR mode, creates every group and row.
 * Later files are matched to them only by position, using m_nBTIndex for the group and
 * m_nDataLineIndex for the row, and their numeric columns are averaged in through
 * MergeMethods.MeanCalculation. Because the title line resets these positions, every file must
 * list groups and rows in the same order as the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SimStreams;

namespace SimResultsMerge
{
	/// <summary>
	/// Stats for stream 340.
	/// </summary>
	public class ResultsBulkTransportGroupUtilizationStatistics : BaseStream
	{
        #region Data Members

		///<summary>
		/// Each instance of this member, and all contained data, will be populated
		/// with the data from the lines of the stream, starting with "Bulk Transport ref".
		/// </summary>
		protected ResultsBulkTransportGroupUtilizationStatisticsGroup m_itemCurrentGroup = null;
		
		///<summary>
		/// Each instance of this member will be the sum of
		/// all instances of the ResultsBulkTransportGroupUtilizationStatisticsGroup that have 
		/// the same "Bulk Transport ref"
		/// </summary>
		protected List<ResultsBulkTransportGroupUtilizationStatisticsGroup> m_listRecords = new List<ResultsBulkTransportGroupUtilizationStatisticsGroup>();
		
		/// <summary>
		/// Passed to CustomExceptions to identify the stream when a line has the wrong field count.
		/// </summary>
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBTUtilization;

		/// <summary>
		/// Position in m_listRecords of the group being updated in accumulate mode; it is -1 until
		/// the first heading after the title. For example, a file's third heading moves it from 1
		/// to 2.
		/// </summary>
		protected int m_nBTIndex = -1;
		/// <summary>
		/// Position of the current data row within its group. Each heading resets it to -1, so the
		/// first data row after a heading is 0; "Group Stats" rows do not advance it.
		/// </summary>
		protected int m_nDataLineIndex = -1;

        #endregion

        ///<summary>
        /// Actual constructor, used during runtime.
        ///</summary>
		public ResultsBulkTransportGroupUtilizationStatistics()
		{
		}
		
        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool    bReturn = true;

			List<string>					strListFields = null;
			string							strField = "";
			ResultsBulkTransportGroupUtilizationStatisticsItem theRecord = null;
			double				dTemp = 0;
			bool 							bIsGroupStats = false;
			// these next 2 are used to modify the current record
			int 							nNumberOfPreviousSimulationRuns = MainForm.Global_nCurrentMergedSimulations-ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int 							nSimulationsInThisRun = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
				// Drops the first five characters, the width of the " 340:" prefix that Export
				// writes. A line shorter than that makes Substring throw, and ProcessLine returns
				// false.
				strLine = strLine.Substring(5).Trim();
				//check for the beginning of a new group of records - either at the end of the header (first time through), or as indicated by a special line
				if (-1 != strLine.IndexOf("Bulk Transport ref") )
				{
					m_nDataLineIndex = -1;
					// The first pass appends a new group, so list order matches heading order.
					// Later passes step to the next existing group, and a heading beyond the first
					// file's count throws an out-of-range error that the catch reports.
					if ( mode == Mode.MERGE_NO_ACCUMULATOR )
					{
						m_itemCurrentGroup = new ResultsBulkTransportGroupUtilizationStatisticsGroup();
						m_listRecords.Add( m_itemCurrentGroup );
					}
					else //MERGE_COLLECT_TO_FILE_HANDLES
					{
						m_nBTIndex++;
						m_itemCurrentGroup = m_listRecords[ m_nBTIndex ];
					}
				}
				//check for the title of the stream
				if ( -1 != strLine.IndexOf("BULK TRANSPORT UTILIZATION STATISTICS") )
				{
					// Resetting to -1 makes this file's next heading select group 0 again.
					m_nBTIndex = -1;
					m_itemCurrentGroup = null;
				}
				//skip the section headers
				else if  (  (-1 == strLine.IndexOf("==========================")) 
						 && (-1 == strLine.IndexOf("Bulk Transport ref"))
						 && (-1 == strLine.IndexOf("------------"))
						 && (!String.IsNullOrWhiteSpace(strLine))
						 )
				{
					strListFields = Utils.ExtractDelimitedStrings( strLine, '|', false, true );
					// Data rows and summary rows must each split into ten '|' fields.
					if ( 10 != strListFields.Count )
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException( 10, (int) m_nStreamNum, strLine);
					}
					// A "Group Stats" row writes into the group's existing Summary object, not a
					// new row. Either kind of row needs a current group set by an earlier heading.
					if ( -1 != strListFields[ 0 ].IndexOf("Group Stats") )
					{
						bIsGroupStats = true;
						theRecord = m_itemCurrentGroup.Summary;
					}
					else
					{
						m_nDataLineIndex++;
						if ( mode == Mode.MERGE_NO_ACCUMULATOR )
						{
							theRecord = new ResultsBulkTransportGroupUtilizationStatisticsItem();
							m_itemCurrentGroup.Records.Add( theRecord );
							// Only a group's first data row supplies its BT ref and subnet number.
							if ( 0 == m_nDataLineIndex )
							{
								m_itemCurrentGroup.BTRef = strListFields[ 0 ];
								m_itemCurrentGroup.SubnetNumber = Utils.FastParseInt( strListFields[ 1 ] );
							}
						}
						else //MERGE_COLLECT_TO_FILE_HANDLES
						{
							// Reuses the row at the same position from the first file; a group
							// with more rows than the first file had throws here.
							theRecord = m_itemCurrentGroup.Records[m_nDataLineIndex];
						}
					}
					if ( null == theRecord )
						throw new System.Exception( "No record instance has been generated while processing Bulk Transport Utilization results.");						

					// Group Stats rows start at field 3 because their Nr. In Group column is
					// blank, as Export's summary line shows; data rows start at field 2.
					for	( int i=(bIsGroupStats ? 3 : 2);(i<10);i++)
					{
						strField = strListFields[i];
						// Field 5 is the units text, so it is not parsed; dTemp keeps the previous
						// field's value, but case 5 reads strField instead.
						if ( 5 != i )
						dTemp = Utils.FastParseDouble( strField );
						switch(i)
						{
							case 2:
								// Nr. In Group and Units come only from the first file; later
								// files do not change them.
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.NrInGroup = Utils.FastParseInt(strField);
								}
								break;
							case 3:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{	
									theRecord.NrLoads = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									// Each numeric column from a later file is combined with the
									// stored value, using the previous-run count and this file's
									// run count.
									theRecord.NrLoads = MergeMethods.MeanCalculation( theRecord.NrLoads, dTemp, nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							case 4:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.TotalCarried = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									theRecord.TotalCarried = MergeMethods.MeanCalculation( theRecord.TotalCarried, dTemp , nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							case 5:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.Units = strField;
								}
								break;
							case 6:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.Utilization = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									theRecord.Utilization = MergeMethods.MeanCalculation( theRecord.Utilization, dTemp , nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							case 7:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.Queueing = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									theRecord.Queueing = MergeMethods.MeanCalculation( theRecord.Queueing, dTemp , nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							case 8:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.Idle = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									theRecord.Idle = MergeMethods.MeanCalculation( theRecord.Idle, dTemp , nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							case 9:
								if ( mode == Mode.MERGE_NO_ACCUMULATOR )
								{
									theRecord.OutOfService = dTemp;
								}
								else //MERGE_COLLECT_TO_FILE_HANDLES
								{
									theRecord.OutOfService = MergeMethods.MeanCalculation( theRecord.OutOfService, dTemp , nNumberOfPreviousSimulationRuns, nSimulationsInThisRun );
								}
								break;
							default:
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				if ( MainForm.GetTraceSwitch().TraceError )
					System.Diagnostics.Trace.WriteLine( ex.Message + ex.StackTrace );
                // The failure is traced only when error tracing is on, and the caller receives
                // false.
                bReturn = false;
			}
            return bReturn;
        }

        public override void Export(StreamWriter swOutfile)
        {
			ResultsBulkTransportGroupUtilizationStatisticsItem theRecord = null;
			try
			{
				// Export writes its own title and column headings, since no header lines are
				// stored for this stream.
				swOutfile.WriteLine( " 340:     BULK TRANSPORT UTILIZATION STATISTICS" );
				swOutfile.WriteLine( " 340:     =====================================" );
				// Groups are written in the order the first file introduced them.
				foreach( ResultsBulkTransportGroupUtilizationStatisticsGroup g in m_listRecords )
				{
					swOutfile.WriteLine( " 340:" );
					swOutfile.WriteLine( " 340:             Bulk Transport ref           | SbN |Nr. In Group| Nr.Loads | Total Carried| Units |  % Utiln.  | % Queueing |   % Idle   |% Out of Service" );
					swOutfile.WriteLine( " 340: -----------------------------------------|-----|------------|----------|--------------|-------|------------|------------|------------|----------------" );
					for ( int i=0; i<g.Records.Count; i++ )
					{
						theRecord = g.Records[ i ];
						if ( null != theRecord )
						{
							// Only the first row of a group shows the BT ref and subnet number;
							// the later rows leave those columns blank.
							string strBTRef = ( 0 == i ) ? g.BTRef : "" ;
							string strSbN = ( 0 == i ) ? g.SubnetNumber.ToString() : "" ;
							swOutfile.WriteLine(" 340: {0,-40} |{1,4} |{2,8}    |   {3,8}  |{4,13} | {5,-6}|{6,8}    |{7,8}    |{8,8}    |{9,8}"
											, strBTRef
											, strSbN
											, Utils.SafeString( theRecord.NrInGroup, 8 )
											, Utils.FormatWithScientificNotation( Utils.SafeString( theRecord.NrLoads,6,"E5") )
											, Utils.FormatWithScientificNotation( Utils.SafeString( theRecord.TotalCarried,8,"E7") )
											, theRecord.Units
											, Utils.SafeString( theRecord.Utilization,8,"F2") 
											, Utils.SafeString( theRecord.Queueing,8,"F2") 
											, Utils.SafeString( theRecord.Idle, 8, "F2" )
											, Utils.SafeString( theRecord.OutOfService,8,"F2" ) );
						}
					}
					swOutfile.WriteLine( " 340: -----------------------------------------|-----|------------|----------|--------------|-------|------------|------------|------------|----------------" );
					theRecord = g.Summary;
					// The summary row repeats the group's subnet number and leaves the Nr. In
					// Group and Units columns empty.
					if ( null != theRecord )
					{
						swOutfile.WriteLine(" 340:           Group Stats                    |{0,4} |            |   {1,8}  |{2,13} |       |{3,8}    |{4,8}    |{5,8}    |{6,8}"
										, g.SubnetNumber.ToString()
										, Utils.FormatWithScientificNotation( Utils.SafeString( theRecord.NrLoads,6,"E5") )
										, Utils.FormatWithScientificNotation( Utils.SafeString( theRecord.TotalCarried,8,"E7") )
										, Utils.SafeString( theRecord.Utilization,8,"F2") 
										, Utils.SafeString( theRecord.Queueing,8,"F2") 
										, Utils.SafeString( theRecord.Idle, 8, "F2" )
										, Utils.SafeString( theRecord.OutOfService,8,"F2" ) );
					}
				}
				// A final line holding only the prefix closes the stream.
				swOutfile.WriteLine( " 340:");
			}
			catch (Exception ex)
			{
				if ( MainForm.GetTraceSwitch().TraceError )
					System.Diagnostics.Trace.WriteLine( ex.Message + ex.StackTrace );
			}
		}
	}
}
