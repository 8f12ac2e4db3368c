using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// SimResultsMerge for BulkTransportLogisticsStatLog.out (488)
    /// </summary>
    class ResultsBulkTransportLogisticsStatusLog : BaseStream
    {
        /// <summary>
        /// Header lines from only the first file are kept; later files contribute data rows only,
        /// so the merged file has one header block.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroBulkTransportLogisticsStatusLog;

        // Keyed on simulation number
        protected SortedDictionary<int, List<string>> perSimulationData;
        protected List<string> strListStreamContent;     // for a specific simulation
		protected List<string> strListHeaders;

        // Obtained from rec no field
        protected int m_nThisSimulationNumber = -1;
        //The 'rec no.' number which was checked last -- initialise to max value to handle first check
        protected int nLastRecordNoProcessed = Int32.MaxValue;

		public ResultsBulkTransportLogisticsStatusLog() : base()
		{
			strListHeaders = new List<string>();
            perSimulationData = new SortedDictionary<int, List<string>>();
		}
        public override void Dispose()
        {
            base.Dispose();
        }
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool bRetCode = true;

            try
            {
                // Pnly pick up the series of active simulation numbers because if we allow
                // data from inactive simulations to slip through, our 'record' numbering
                // will be not only wrong, but also holes in the numbering.
                // This figure is set to zero at the start of a Batch run and is not relevant
                // for single runs
                if (m_nThisSimulationNumber == -1) m_nThisSimulationNumber = ResultsSpreadSheet.Global_nThisINITSCNumber - 1;

                // Write out headers directly or store them up
                if ((strLine.Length == 0) || (strLine.IndexOf("Bulk") != -1) ||
                    (strLine.IndexOf("=====") != -1) || (strLine.IndexOf("--------") != -1) ||
                    (strLine.IndexOf("Rec. Nr.") != -1))
                {
                    if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
                        strListHeaders.Add(strLine);
                    return bRetCode;
                }

                // Parse the line to determine if it represents a new simulation by comparing the 'rec no.' in the line with 
                // the 'rec no' of the last line
                int nPipePos = strLine.IndexOf("|");
                // The record number is everything before the first pipe minus one character, so a
                // data line must contain a pipe; without one IndexOf gives -1 and Substring
                // throws, which the catch turns into a false return.
                string strRecNo = strLine.Substring(0, nPipePos - 1);
                int nRecNo = 0;
                if (Int32.TryParse(strRecNo, out nRecNo))
                {
                    // Starting nLastRecordNoProcessed at Int32.MaxValue makes the first data line
                    // always look like a reset, so the first simulation's list is created before
                    // anything is added to it.
                    if (nRecNo <= nLastRecordNoProcessed)
                    {
                        // A recno not above the previous one means the the 'rec no.' has been reset, which implies that we have a new 
                        // simulation
                        m_nThisSimulationNumber++;

                        strListStreamContent = new List<string>();
                        // Add throws on a duplicate key, so a simulation number must not repeat;
                        // the first is Global_nThisINITSCNumber, and each later reset takes the
                        // next number.
                        perSimulationData.Add(m_nThisSimulationNumber, strListStreamContent);
                    }

                    // Lines are grouped under the simulation current when they arrive, so the
                    // order of lines within a simulation is kept.
                    strListStreamContent.Add(strLine);
                    nLastRecordNoProcessed = nRecNo;
                }
                else
                {
                    // raise an exception
                    throw (new Exception(string.Format("Error in ResultsBulkTransportLogisticsStatusLog::ProcessLine - The 'Rec. No.' field is not a number")));
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bRetCode = false;
            }
            return (bRetCode);
        }

        /// <summary>
        /// Headers come first, then every simulation's records in ascending simulation number,
        /// since SortedDictionary enumerates keys in order. Each line gets the " 488:" prefix.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                if (swOutfile != null)
                {
                    foreach (string strLine in strListHeaders)
                        swOutfile.WriteLine(" 488:{0}", strLine);

					foreach (int key in perSimulationData.Keys)
                    {
                        List<string> strListAllRecsPerSim = perSimulationData[key];
                        foreach (string strLine in strListAllRecsPerSim)
                        {
                            swOutfile.WriteLine(" 488:{0}", strLine);
                        }
                    }
				}
			}
			catch (Exception e)
			{
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
			}
		}


    }
};
