using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SimResultsMerge
{
	/// <summary>
	/// Encapsulates one record of the Bulk Transport Operations Statistics (Stream 338).
	/// </summary>
	public class ResultsBulkTransportOperationStatisticsItem
	{
		/// <summary>
		/// A string containing the reference address of the Bulk Transport generating this data.
		/// </summary>
		public string BTReference
		{
			set
			{
				m_strBTReference = value;
			}
			get
			{
				return m_strBTReference;
			}
		}

		/// <summary>
		/// A string containing the reference address of the sub-network associated with the Bulk Transport generating this data.
		/// </summary>
		public string SubnetReference
		{
			set
			{
				m_strSubnetReference = value;
			}
			get
			{
				return m_strSubnetReference;
			}
		}

		/// <summary>
		/// An integer representing the number of Bulk Transport in this group.
		/// </summary>
		public int NrInGroup
		{
			set
			{
				m_nNrInGroup = value;
			}
			get
			{
				return m_nNrInGroup;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group travelling to their suppliers.
		/// </summary>
		public double TravelToSupplierDays
		{
			set
			{
				m_fTravelToSupplierDays = value;
			}
			get
			{
				return m_fTravelToSupplierDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group travelling to their suppliers.
		/// </summary>
		public double TravelToSupplierPer
		{
			set
			{
				m_fTravelToSupplierPer = value;
			}
			get
			{
				return m_fTravelToSupplierPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group berthing at suppliers.
		/// </summary>
		public double BerthingDays
		{
			set
			{
				m_fBerthingDays = value;
			}
			get
			{
				return m_fBerthingDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group berthing at suppliers.
		/// </summary>
		public double BerthingPer
		{
			set
			{
				m_fBerthingPer = value;
			}
			get
			{
				return m_fBerthingPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group loading at suppliers.
		/// </summary>
		public double LoadingDays
		{
			set
			{
				m_fLoadingDays = value;
			}
			get
			{
				return m_fLoadingDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group loading at suppliers.
		/// </summary>
		public double LoadingPer
		{
			set
			{
				m_fLoadingPer = value;
			}
			get
			{
				return m_fLoadingPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group disembarking at suppliers.
		/// </summary>
		public double DisembarkDays
		{
			set
			{
				m_fDisembarkDays = value;
			}
			get
			{
				return m_fDisembarkDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group disembarking at suppliers.
		/// </summary>
		public double DisembarkPer
		{
			set
			{
				m_fDisembarkPer = value;
			}
			get
			{
				return m_fDisembarkPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group travelling to their customers.
		/// </summary>
		public double TravelToCustomerDays
		{
			set
			{
				m_fTravelToCustomerDays = value;
			}
			get
			{
				return m_fTravelToCustomerDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group travelling to their customers.
		/// </summary>
		public double TravelToCustomerPer
		{
			set
			{
				m_fTravelToCustomerPer = value;
			}
			get
			{
				return m_fTravelToCustomerPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group unloading at their customers.
		/// </summary>
		public double UnloadingDays
		{
			set
			{
				m_fUnloadingDays = value;
			}
			get
			{
				return m_fUnloadingDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group unloading at their customers.
		/// </summary>
		public double UnloadingPer
		{
			set
			{
				m_fUnloadingPer = value;
			}
			get
			{
				return m_fUnloadingPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group queueing at suppliers.
		/// </summary>
		public double QueueToLoadDays
		{
			set
			{
				m_fQueueToLoadDays = value;
			}
			get
			{
				return m_fQueueToLoadDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group queueing at suppliers.
		/// </summary>
		public double QueueToLoadPer
		{
			set
			{
				m_fQueueToLoadPer = value;
			}
			get
			{
				return m_fQueueToLoadPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group queueing at customers.
		/// </summary>
		public double QueueToUnloadDays
		{
			set
			{
				m_fQueueToUnloadDays = value;
			}
			get
			{
				return m_fQueueToUnloadDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group queueing at customers.
		/// </summary>
		public double QueueToUnloadPer
		{
			set
			{
				m_fQueueToUnloadPer = value;
			}
			get
			{
				return m_fQueueToUnloadPer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group out of service.
		/// </summary>
		public double OutOfServiceDays
		{
			set
			{
				m_fOutOfServiceDays = value;
			}
			get
			{
				return m_fOutOfServiceDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group out of service.
		/// </summary>
		public double OutOfServicePer
		{
			set
			{
				m_fOutOfServicePer = value;
			}
			get
			{
				return m_fOutOfServicePer;
			}
		}

		/// <summary>
		/// A float representing the total number of days spent by this group idle.
		/// </summary>
		public double IdleDays
		{
			set
			{
				m_fIdleDays = value;
			}
			get
			{
				return m_fIdleDays;
			}
		}

		/// <summary>
		/// A float representing the total percentage of days spent by this group idle.
		/// </summary>
		public double IdlePer
		{
			set
			{
				m_fIdlePer = value;
			}
			get
			{
				return m_fIdlePer;
			}
		}

		/// <summary>
		/// A float representing the total percentage of time calculated by this group.
		/// </summary>
		public double CheckUse
		{
			set
			{
				m_fCheckUse = value;
			}
			get
			{
				return m_fCheckUse;
			}
		}

		/// <summary>
		/// A string containing the reference address of the Bulk Transport generating this data.
		/// </summary>
		protected string m_strBTReference = "";

		/// <summary>
		/// A string containing the reference address of the sub-network associated with the Bulk Transport generating this data.
		/// </summary>
		protected string m_strSubnetReference = "";

		/// <summary>
		/// An integer representing the number of Bulk Transport in this group.
		/// </summary>
		protected int m_nNrInGroup;

		/// <summary>
		/// A float representing the total number of days spent by this group travelling to their suppliers.
		/// </summary>
		protected double m_fTravelToSupplierDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group travelling to their suppliers.
		/// </summary>
		protected double m_fTravelToSupplierPer;

		/// <summary>
		/// A float representing the total number of days spent by this group berthing at suppliers.
		/// </summary>
		protected double m_fBerthingDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group berthing at suppliers.
		/// </summary>
		protected double m_fBerthingPer;

		/// <summary>
		/// A float representing the total number of days spent by this group loading at suppliers.
		/// </summary>
		protected double m_fLoadingDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group loading at suppliers.
		/// </summary>
		protected double m_fLoadingPer;

		/// <summary>
		/// A float representing the total number of days spent by this group disembarking at suppliers.
		/// </summary>
		protected double m_fDisembarkDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group disembarking at suppliers.
		/// </summary>
		protected double m_fDisembarkPer;

		/// <summary>
		/// A float representing the total number of days spent by this group travelling to their customers.
		/// </summary>
		protected double m_fTravelToCustomerDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group travelling to their customers.
		/// </summary>
		protected double m_fTravelToCustomerPer;

		/// <summary>
		/// A float representing the total number of days spent by this group unloading at their customers.
		/// </summary>
		protected double m_fUnloadingDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group unloading at their customers.
		/// </summary>
		protected double m_fUnloadingPer;

		/// <summary>
		/// A float representing the total number of days spent by this group queuing at suppliers.
		/// </summary>
		protected double m_fQueueToLoadDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group queuing at suppliers.
		/// </summary>
		protected double m_fQueueToLoadPer;

		/// <summary>
		/// A float representing the total number of days spent by this group queuing at customers.
		/// </summary>
		protected double m_fQueueToUnloadDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group queuing at customers.
		/// </summary>
		protected double m_fQueueToUnloadPer;

		/// <summary>
		/// A float representing the total number of days spent by this group out of service.
		/// </summary>
		protected double m_fOutOfServiceDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group out of service.
		/// </summary>
		protected double m_fOutOfServicePer;

		/// <summary>
		/// A float representing the total number of days spent by this group idle.
		/// </summary>
		protected double m_fIdleDays;

		/// <summary>
		/// A float representing the total percentage of days spent by this group idle.
		/// </summary>
		protected double m_fIdlePer;

		/// <summary>
		/// A float representing the total percentage of time calculated by this group.
		/// </summary>
		protected double m_fCheckUse;
	}


	/// <summary>
	/// Encapsulates the Bulk Transport Statistics (Stream 338).
	/// </summary>
	public class ResultsBulkTransportOperationStatistics : BaseStream
	{

		#region Members

		/// <summary>
		/// The list of Bulk Transport Operations Statistics records.
		/// </summary>
		protected List<ResultsBulkTransportOperationStatisticsItem>  m_listRecords;

		/// <summary>
		/// The current record indes.
		/// </summary>
		protected int m_nRecordIndex;

		/// <summary>
		/// The value of the enum for this data.
		/// </summary>
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBulkTransportOperations;

		/// <summary>
		/// we need to store the stream headers to use for export, so that we can keep any stream header comments for each in the export files
		/// </summary>
		protected List<string> m_strListOfHeaders = new List<string>();

		#endregion Members


		#region Constructors

		public ResultsBulkTransportOperationStatistics()
		{
			try
			{
				m_listRecords							= new List<ResultsBulkTransportOperationStatisticsItem>();
			}
			catch (Exception excep)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(excep.Message + excep.StackTrace);
				}
			}
		}
		#endregion Constructors


		#region Methods


		public override void Dispose()
		{
			base.Dispose();
		}


		/// <summary>
		/// Sorts out data parsed in from merge output.
		/// </summary>
		/// <param name="strLine">A <see cref="System.String"/>, the line to process.</param>
		/// <param name="mode">Flag to indicate mode of update, i.e. initial pass or merge pass.</param>
		/// <returns>True if the data were processed successfully, false otherwise.</returns>
		public override bool ProcessLine( string strLine, Mode mode )
		{
			/// Basic assume the data are good.
			bool bWasSuccessful				= true;
			string strItemBulkTransportRef		= "";
			string strItemSubnetRef		= "";
			int nItemNrInGroup				= 0;
			ResultsBulkTransportOperationStatisticsItem bulkTransportSS = null;
			List<string> strListSplitStrings = null;
			string strCurrent = "";
			// Runs already folded into the stored means, found by taking this file's run count off
			// the merged total. With 6 runs merged so far and 2 in this file, the stored values
			// carry the weight of 4 runs.
			int nLastNonMergedSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			// Weight given to this file's values when they are folded into the stored means.
			int nNumberCurrentSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			double valItem1 = 0.0;
			double valItem2 = 0.0;
			// Every failure, including a field-count mismatch, is caught below and reported only
			// as a false return, so callers must check the result.
			try
			{
				// Remove stream number prefix.
				strLine = strLine.Substring( 5 );

				//Skip title lines, blank lines and column header lines
				if (strLine.IndexOf("BULK TRANSPORT OPERATIONS STATISTICS") != -1 || strLine.IndexOf("============") != -1
					|| strLine.IndexOf("|Travl 2 Sup") != -1 || strLine.IndexOf("| Group|") != -1
					|| strLine.IndexOf("------------") != -1 || String.IsNullOrWhiteSpace(strLine))
				{
					// Headers are kept from the initial pass only; merge passes see the same
					// header lines and would otherwise add them again.
					if (mode == Mode.Initial)
					{
						m_strListOfHeaders.Add(strLine);
					}

					// A header or blank line resets the record index, so each data block in a
					// merge pass is matched against the stored records from the first one again.
					m_nRecordIndex = 0;
				}
				else
				{
					
					// The split must give 14 fields: reference, subnet, group size, ten
					// "days,percent" pairs and a final check value.
					strListSplitStrings	= Utils.ExtractDelimitedStrings( strLine, '|', false, true );
					// For a sanity check.
					if ( strListSplitStrings.Count != 14 )
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException( 14, (int) m_nStreamNum, strLine );
					}

					// For 1st set up.
					if (mode == Mode.Initial)
					{
						// The initial pass creates one record per data line, in file order. Later
						// passes rely on that order to line up with the stored records.
						bulkTransportSS = new ResultsBulkTransportOperationStatisticsItem();
						m_listRecords.Add( bulkTransportSS );
					}
					else
					{
						// A merge file with more data lines than the initial file cannot be
						// matched and is rejected. A merge file with fewer lines is not detected,
						// and the records after its last line keep their old means.
						if( m_nRecordIndex >= m_listRecords.Count )
						{
							throw new Exception( "Mismatched number of data lines between results groups for Bulk Transport Operations Statistics " +
								"results." );
						}
						
							// Retrieve Bulk Transport Operations Statistics items from IR.
							bulkTransportSS = m_listRecords[ m_nRecordIndex ];
						}

					
					// Only reachable if neither branch above assigned a record.
					if( bulkTransportSS == null )
					{
						throw new Exception( "No record instance has been generated while processing Bulk Transport Operations Statistics results." );
					}

					// The identity fields are parsed on every pass but stored only on the initial
					// pass. Merged files are assumed to list the same groups in the same order,
					// and this is not checked.
					strItemBulkTransportRef = strListSplitStrings[0].Trim();
					strItemSubnetRef	= strListSplitStrings[1].Trim();
					nItemNrInGroup			= Utils.FastParseInt( strListSplitStrings[2] );

					
					if (mode == Mode.Initial)  
					{
						bulkTransportSS.BTReference					= strItemBulkTransportRef;
						bulkTransportSS.SubnetReference				= strItemSubnetRef;
						bulkTransportSS.NrInGroup						= nItemNrInGroup;
						
					}
					
					
					// Field 3 onwards holds the statistics; the field index picks the property
					// pair.
					for (int i = 3; i < strListSplitStrings.Count; i++) 
					{
						strCurrent = strListSplitStrings[i];
						// Fields 3 to 12 each hold a "days,percent" pair split on the comma; field
						// 13 is a single value.
						if (i < 13) 
						{
							Utils.ExtractTwoValues(strCurrent, out valItem1, out valItem2, ',');
							switch (i) 
							{
								case 3:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.TravelToSupplierDays = valItem1;
										bulkTransportSS.TravelToSupplierPer = valItem2;
									}
									else 
									{
										// Running mean: the stored value is weighted by the runs
										// already merged and the new value by this file's runs.
										// With 4 prior runs at 10.0 and 2 new runs at 16.0, the
										// result is 12.0, provided MeanCalculation weights in that
										// way.
										bulkTransportSS.TravelToSupplierDays = MergeMethods.MeanCalculation(bulkTransportSS.TravelToSupplierDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.TravelToSupplierPer = MergeMethods.MeanCalculation(bulkTransportSS.TravelToSupplierPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 4:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.BerthingDays = valItem1;
										bulkTransportSS.BerthingPer = valItem2;
									}
									else 
									{
										bulkTransportSS.BerthingDays = MergeMethods.MeanCalculation(bulkTransportSS.BerthingDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.BerthingPer = MergeMethods.MeanCalculation(bulkTransportSS.BerthingPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 5:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.LoadingDays = valItem1;
										bulkTransportSS.LoadingPer = valItem2;
									}
									else 
									{
										bulkTransportSS.LoadingDays = MergeMethods.MeanCalculation(bulkTransportSS.LoadingDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.LoadingPer = MergeMethods.MeanCalculation(bulkTransportSS.LoadingPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 6:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.DisembarkDays = valItem1;
										bulkTransportSS.DisembarkPer = valItem2;
									}
									else 
									{
										bulkTransportSS.DisembarkDays = MergeMethods.MeanCalculation(bulkTransportSS.DisembarkDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.DisembarkPer = MergeMethods.MeanCalculation(bulkTransportSS.DisembarkPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 7:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.TravelToCustomerDays = valItem1;
										bulkTransportSS.TravelToCustomerPer = valItem2;
									}
									else 
									{
										bulkTransportSS.TravelToCustomerDays = MergeMethods.MeanCalculation(bulkTransportSS.TravelToCustomerDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.TravelToCustomerPer = MergeMethods.MeanCalculation(bulkTransportSS.TravelToCustomerPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 8:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.UnloadingDays = valItem1;
										bulkTransportSS.UnloadingPer = valItem2;
									}
									else 
									{
										bulkTransportSS.UnloadingDays = MergeMethods.MeanCalculation(bulkTransportSS.UnloadingDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.UnloadingPer = MergeMethods.MeanCalculation(bulkTransportSS.UnloadingPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 9:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.QueueToLoadDays = valItem1;
										bulkTransportSS.QueueToLoadPer = valItem2;
									}
									else 
									{
										bulkTransportSS.QueueToLoadDays = MergeMethods.MeanCalculation(bulkTransportSS.QueueToLoadDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.QueueToLoadPer = MergeMethods.MeanCalculation(bulkTransportSS.QueueToLoadPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 10:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.QueueToUnloadDays = valItem1;
										bulkTransportSS.QueueToUnloadPer = valItem2;
									}
									else 
									{
										bulkTransportSS.QueueToUnloadDays = MergeMethods.MeanCalculation(bulkTransportSS.QueueToUnloadDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.QueueToUnloadPer = MergeMethods.MeanCalculation(bulkTransportSS.QueueToUnloadPer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 11:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.OutOfServiceDays = valItem1;
										bulkTransportSS.OutOfServicePer = valItem2;
									}
									else 
									{
										bulkTransportSS.OutOfServiceDays = MergeMethods.MeanCalculation(bulkTransportSS.OutOfServiceDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.OutOfServicePer = MergeMethods.MeanCalculation(bulkTransportSS.OutOfServicePer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								case 12:
									if (mode == Mode.Initial) 
									{
										bulkTransportSS.IdleDays = valItem1;
										bulkTransportSS.IdlePer = valItem2;
									}
									else 
									{
										bulkTransportSS.IdleDays = MergeMethods.MeanCalculation(bulkTransportSS.IdleDays, valItem1, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
										bulkTransportSS.IdlePer = MergeMethods.MeanCalculation(bulkTransportSS.IdlePer, valItem2, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
									}
									break;
								default:
									break;
							}
							// Skips the single-value handling below, which applies only to field
							// 13.
							continue;
						}
						
						// Field 13 holds CheckUse, the total percentage of time accounted for by
						// the group.
						double val = Utils.FastParseDouble(strCurrent);
						if (mode == Mode.Initial) 
						{
							bulkTransportSS.CheckUse = val;
						}
						else 
						{
							bulkTransportSS.CheckUse = MergeMethods.MeanCalculation(bulkTransportSS.CheckUse, val, nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns); 
						}
					}

					// Advances only after a data line is fully processed. A failed line leaves the
					// index where it was, so later lines may be matched to the wrong records.
					m_nRecordIndex++;
				}
			}
			catch ( Exception excep )
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(excep.Message + excep.StackTrace);
				}
				bWasSuccessful = false;
			}
			return bWasSuccessful;
		}

		/// <summary>
		/// Sets up the string to write to the outfile, then writes the information to the outfile when called to.
		/// </summary>
		/// <param name="swOutfile">The outfile name</param>
		public override void Export( StreamWriter swOutfile)
		{
			string strExport = "";
			
			try
			{
				//Write all stream header (inc. any comment lines)
				foreach(string strHeader in m_strListOfHeaders)
				{
					// Adds back the stream prefix that ProcessLine removed, so the header lines
					// come out as they were read.
					strExport = " 338:" + strHeader;
					swOutfile.WriteLine(strExport);
				}
				
				foreach(ResultsBulkTransportOperationStatisticsItem items in m_listRecords)
				{
					// The fixed field widths and the scientific notation for the day figures are
					// meant to reproduce the column layout of the source stream. A change here
					// changes the output format.
					swOutfile.WriteLine(" 338:   {0,-41}|{1,3}|{2,4}  | {3,4},{4,5}| {5,4},{6,5}| {7,4},{8,5}| {9,4},{10,5}| {11,4},{12,5}| {13,4},{14,5}| {15,4},{16,5}| {17,4},{18,5}| {19,4},{20,5}| {21,4},{22,5}|{23,7}", new object[]{items.BTReference, items.SubnetReference, Utils.SafeString(items.NrInGroup, 4), 
						Utils.FormatWithScientificNotation(Utils.SafeString(items.TravelToSupplierDays, 6, "E5")), 
						Utils.SafeString(items.TravelToSupplierPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.BerthingDays, 6, "E5")), 
						Utils.SafeString(items.BerthingPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.LoadingDays, 6, "E5")), 
						Utils.SafeString(items.LoadingPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.DisembarkDays, 6, "E5")), 
						Utils.SafeString(items.DisembarkPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.TravelToCustomerDays, 6, "E5")), 
						Utils.SafeString(items.TravelToCustomerPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.UnloadingDays, 6, "E5")), 
						Utils.SafeString(items.UnloadingPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.QueueToLoadDays, 6, "E5")), 
						Utils.SafeString(items.QueueToLoadPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.QueueToUnloadDays, 6, "E5")), 
						Utils.SafeString(items.QueueToUnloadPer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.OutOfServiceDays, 6, "E5")), 
						Utils.SafeString(items.OutOfServicePer, 5, "F1"),
						Utils.FormatWithScientificNotation(Utils.SafeString(items.IdleDays, 6, "E5")), 
						Utils.SafeString(items.IdlePer, 5, "F1"),
						Utils.SafeString(items.CheckUse, 7, "F1")});
				}
			}
			catch (Exception excep)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(excep.Message + excep.StackTrace);
				}
			}		
		}				
		#endregion Methods
	}
}
