using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SimResultsMerge
{
	/// <summary>
	/// Encapsulates one record of the Bulk Transport Load Statistics (Stream 339).
	/// </summary>
	public class ResultsBulkTransportLoadStatisticsItem
	{
		/// <summary>
		/// The Customer or Supplier BOSL address reference.
		/// </summary>
		public string strCustomerSupplierRef
		{
			get
			{
				return m_strCustomerSupplierRef;
			}
			set
			{
				m_strCustomerSupplierRef = value;
			}
		}

		/// <summary>
		/// The subnetwork ID.
		/// </summary>
		public int iSubnetworkID
		{
			get
			{
				return m_iSubnetworkID;
			}
			set
			{
				m_iSubnetworkID = value;
			}
		}

		/// <summary>
		/// The product reference.
		/// </summary>
		public string strProductRef
		{
			get
			{
				return m_strProductRef;
			}
			set
			{
				m_strProductRef = value;
			}
		}

		/// <summary>
		/// The generation branch number.
		/// </summary>
		public int iBrn
		{
			get
			{
				return m_iBrn;
			}
			set
			{
				m_iBrn = value;
			}
		}

		/// <summary>
		/// The order mode being delivered.
		/// </summary>
		public string strMode
		{
			get
			{
				return m_strMode;
			}
			set
			{
				m_strMode = value;
			}
		}

		/// <summary>
		/// The total number of loads received in the period.
		/// </summary>
		public double dTotalLoads
		{
			get
			{
				return m_dTotalLoads;
			}
			set
			{
				m_dTotalLoads = value;
			}
		}

		/// <summary>
		/// The number of part loads received in the period.
		/// </summary>
		public double dNumPartLoads
		{
			get
			{
				return m_dNumPartLoads;
			}
			set
			{
				m_dNumPartLoads = value;
			}
		}

		/// <summary>
		/// The accumulated volume of the part loads received.
		/// </summary>
		public double dAccVolume
		{
			get
			{
				return m_dAccVolume;
			}
			set
			{
				m_dAccVolume = value;
			}
		}

		/// <summary>
		/// The units of measure in which the total received amount is measured.
		/// </summary>
		public string strUnits
		{
			get
			{
				return m_strUnits;
			}
			set
			{
				m_strUnits = value;
			}
		}

		/// <summary>
		/// The number of times the loads was delivered on time.
		/// </summary>
		public double dNumOnTime
		{
			get
			{
				return m_dNumOnTime;
			}
			set
			{
				m_dNumOnTime = value;
			}
		}

		/// <summary>
		/// The number of times the loads was delivered late.
		/// </summary>
		public double dNumDelayed
		{
			get
			{
				return m_dNumDelayed;
			}
			set
			{
				m_dNumDelayed = value;
			}
		}

		/// <summary>
		/// The average delay for all deliveries.
		/// </summary>
		public double dAvgDelay
		{
			get
			{
				return m_dAvgDelay;
			}
			set
			{
				m_dAvgDelay = value;
			}
		}

		/// <summary>
		/// The subnetwork ID.
		/// </summary>
		protected int m_iSubnetworkID;

		/// <summary>
		/// The generation branch number.
		/// </summary>
		protected int m_iBrn;

		/// <summary>
		/// The total number of loads received in the period.
		/// </summary>
		protected double m_dTotalLoads;

		/// <summary>
		/// The number of part loads received in the period.
		/// </summary>
		protected double m_dNumPartLoads;

		/// <summary>
		/// The accumulated volume of the part loads received.
		/// </summary>
		protected double m_dAccVolume;

		/// <summary>
		/// The units of measure in which the total received amount is measured.
		/// </summary>
		protected string m_strUnits;

		/// <summary>
		/// The number of times the loads was delivered on time.
		/// </summary>
		protected double m_dNumOnTime;

		/// <summary>
		/// The number of times the loads was delivered late.
		/// </summary>
		protected double m_dNumDelayed;

		/// <summary>
		/// The average delay for all deliveries.
		/// </summary>
		protected double m_dAvgDelay;

		/// <summary>
		/// The BOSL address of the customer or supplier.
		/// </summary>
		protected string m_strCustomerSupplierRef = "";

		/// <summary>
		/// The product reference.
		/// </summary>
		protected string m_strProductRef = "";

		/// <summary>
		/// The mode of order being delivered.
		/// </summary>
		protected string m_strMode = "";
	}


	/// <summary>
	/// Encapsulates a Bulk Transport Statistics (Stream 339).
	/// </summary>
	public class ResultsBulkTransportLoadStatistics : BaseStream
	{
		/// <summary>
		/// The aggregated bulk transport load statistics.
		/// </summary>
		protected Dictionary<string, ResultsBulkTransportLoadStatisticsItem> m_dictBulkTransportLoadStatisticsItems;


		public override void Dispose()
		{
			base.Dispose();
		}


		/// <summary>
		/// The streams value of the ResultsStreamsBulkTransportLoadStatistics data.
		/// </summary>
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBulkTransportLoadStatistics;

		/// <summary>
		/// A flag indicating if the data has been loaded from all given files.
		/// </summary>
		protected bool m_bLoaded;

		/// <summary>
		/// The header lines of stream 339 (title, column headers, separators and blank lines), kept for export.
		/// </summary>
		protected List<string> m_strListHeaders = new List<string>();

		#region Constructors

		public ResultsBulkTransportLoadStatistics()
		{
			m_dictBulkTransportLoadStatisticsItems = new Dictionary<string, ResultsBulkTransportLoadStatisticsItem>();
		}
		#endregion Constructors


		#region Methods
		/// <summary>
		/// Sorts out data parsed in from merge output.
		/// </summary>
		/// <param name="strLine">A <see cref="System.String"/>, the line to process.</param>
		/// <param name="mode">Flag to indicate mode of update, i.e. initial pass or merge pass.</param>
		/// <returns>True if the data were processed successfully, false otherwise.</returns>
		public override bool ProcessLine(string strLine, Mode mode)
		{
			/// Basic assume the data are good.
			bool						bWasSuccessful = true;

			List<string>				strListSplitStrings = null;
			string						strTempVal = "";
			ResultsBulkTransportLoadStatisticsItem		bulkTransportLoadstatsitems = null;

			// Same run weighting as stream 338: the stored mean covers the runs merged before this
			// file, and the new value is weighted by this file's run count.
			int nLastNonMergedSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int nNumberCurrentSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;


			try
			{
				// Import.GetStreamNum has already removed the " 339:" prefix, so stored headers
				// do not carry it and the match strings are searched in the rest of the line.
				if (strLine.Equals("") || strLine.IndexOf("|SbN|") != -1 || strLine.IndexOf("============================") != -1 
					|| strLine.IndexOf("BULK TRANSPORT LOAD STATISTICS") != -1 || strLine.IndexOf(" -----------------------------------------") != -1)
				{
					if (mode == Mode.Initial)
					{
						m_strListHeaders.Add(strLine);
					}
				}
				else
				{					
					// The split must give 12 fields; field 3 completes the record key.
					strListSplitStrings = Utils.ExtractDelimitedStrings(strLine, '|', false, true );

					// For a sanity check.
					if ( strListSplitStrings.Count != 12 )
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException( 12, (int) m_nStreamNum, strLine );
					}

					// Create a new item.
					bulkTransportLoadstatsitems = new ResultsBulkTransportLoadStatisticsItem();

					string extKey = "";

					for( int i = 0; i < strListSplitStrings.Count; i++ )
					{
						strTempVal = strListSplitStrings[ i ];

						switch( i )
						{
							case 0:
								bulkTransportLoadstatsitems.strCustomerSupplierRef = strTempVal;
							break;
							case 1:
								bulkTransportLoadstatsitems.iSubnetworkID = Utils.FastParseInt( strTempVal );
							break;
							case 2:
								bulkTransportLoadstatsitems.strProductRef = strTempVal;
							break;
							case 3:
								bulkTransportLoadstatsitems.iBrn = Utils.FastParseInt( strTempVal );
								// The key is "customer_subnet_product_branch_mode"; the mode is
								// appended when field 4 is read, so lines that differ in any of
								// these fields get their own key.
								extKey = bulkTransportLoadstatsitems.strCustomerSupplierRef + "_" + bulkTransportLoadstatsitems.iSubnetworkID.ToString() + "_" + bulkTransportLoadstatsitems.strProductRef + "_" + bulkTransportLoadstatsitems.iBrn.ToString();
							break;
							case 4:
								bulkTransportLoadstatsitems.strMode = strTempVal;
								extKey += "_" + strTempVal;
							break;
							case 5:
								// On merge passes the key must already exist from the initial
								// pass; an unknown key throws KeyNotFoundException, which is
								// caught below and reported as a false return.
								if (mode == Mode.Initial) 
								{

									bulkTransportLoadstatsitems.dTotalLoads = Utils.FastParseDouble(strTempVal);
								}
								else 
								{

									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dTotalLoads = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dTotalLoads,
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
							case 6:
								// Set all the generic stuff the first time round.
								if (mode == Mode.Initial) 
								{
									bulkTransportLoadstatsitems.dNumPartLoads = Utils.FastParseDouble(strTempVal);
								}
								else 
								{
									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dNumPartLoads = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dNumPartLoads, 
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
							case 7:
								// Set all the generic stuff the first time round.
								if (mode == Mode.Initial) 
								{
									bulkTransportLoadstatsitems.dAccVolume = Utils.FastParseDouble(strTempVal);
								}
								else 
								{
									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dAccVolume = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dAccVolume, 
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
							// Units are taken from the initial file only and are never averaged.
							case 8:
								if (mode == Mode.Initial)
								{
									bulkTransportLoadstatsitems.strUnits = strTempVal;
								}
								break;
							case 9:
								if (mode == Mode.Initial) 
								{
									bulkTransportLoadstatsitems.dNumOnTime = Utils.FastParseDouble(strTempVal);
								}
								else 
								{
									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dNumOnTime = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dNumOnTime, 
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
							case 10:
								if (mode == Mode.Initial) 
								{
									bulkTransportLoadstatsitems.dNumDelayed = Utils.FastParseDouble(strTempVal);
								}
								else 
								{
									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dNumDelayed = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dNumDelayed, 
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
							case 11:
								if (mode == Mode.Initial) 
								{
									bulkTransportLoadstatsitems.dAvgDelay = Utils.FastParseDouble(strTempVal);
								}
								else 
								{
									// Normal merge.
									m_dictBulkTransportLoadStatisticsItems[extKey].dAvgDelay = MergeMethods.MeanCalculation(m_dictBulkTransportLoadStatisticsItems[extKey].dAvgDelay, 
										Utils.FastParseDouble(strTempVal), nLastNonMergedSimulationRuns, nNumberCurrentSimulationRuns);
								}
								break;
						}
					}

					if (mode == Mode.Initial) 
					{
						// The placeholder added here is always overwritten on the next line.
						if (!m_dictBulkTransportLoadStatisticsItems.ContainsKey(extKey)) 
						{
							m_dictBulkTransportLoadStatisticsItems.Add(extKey, new ResultsBulkTransportLoadStatisticsItem());
						}
						m_dictBulkTransportLoadStatisticsItems[extKey] = bulkTransportLoadstatsitems;
					}
				}
			}
			catch (Exception excep)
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
		public override void Export(StreamWriter swOutfile)
		{
			try
			{
				//Write all stream header (inc. any comment lines)
				foreach(string strHeader in m_strListHeaders)
				{
					// Stored headers do not carry the prefix, because Import removes it.
					// The output line therefore holds the stream number once.
					swOutfile.WriteLine(" 339:" + strHeader);
				}

				// Rows are written in Dictionary enumeration order. For a dictionary that only has
				// entries added, this matches insertion order in practice, but the order is not
				// guaranteed.
				foreach (string itemKey in m_dictBulkTransportLoadStatisticsItems.Keys)
				{
					string cust_supp_ref = m_dictBulkTransportLoadStatisticsItems[itemKey].strCustomerSupplierRef;
					int subnet = m_dictBulkTransportLoadStatisticsItems[itemKey].iSubnetworkID;
					string prod_ref = m_dictBulkTransportLoadStatisticsItems[itemKey].strProductRef;
					int BRN = m_dictBulkTransportLoadStatisticsItems[itemKey].iBrn;
					string mode = m_dictBulkTransportLoadStatisticsItems[itemKey].strMode;
					string totalLoads = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dTotalLoads,7, "E5"));
					string partLoads = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dNumPartLoads,7, "E5"));
					// Accumulated volume is written wider and with more digits than the other
					// counts.
					string accVol = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dAccVolume,8, "E7"));
					string units = m_dictBulkTransportLoadStatisticsItems[itemKey].strUnits;
					string numOnTime = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dNumOnTime, 7, "E5"));
					string numDelayed = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dNumDelayed, 7, "E5"));
					string avgDelay = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBulkTransportLoadStatisticsItems[itemKey].dAvgDelay, 7, "E5"));
					
					swOutfile.WriteLine(
							" 339:  {0, -38}  |{1,3}| {2, -40} |{3, 3}| {4, -4} |    {5, 13}    |    {6, 13}     | {7, 12} | {8, -10} | {9,15}   | {10,15}   | {11,15}", 
							new object[] {
							cust_supp_ref, 
							subnet, 
							prod_ref, 
							BRN, 
							mode, 
							totalLoads, 
							partLoads, 
							accVol, 
							units, 
							numOnTime, 
							numDelayed, 
							avgDelay
					}
							);
				
				} // foreach 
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
