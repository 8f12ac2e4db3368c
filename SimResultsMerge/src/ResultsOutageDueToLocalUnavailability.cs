/*
 * Merges the subnetwork outage-due-to-local-unavailability stream from several result files into
 * one renumbered listing. ProcessLine keeps the first file's header lines, drops lines that Export
 * regenerates, starts a new outage group at each SIMULATION NR. line and parses each data line
 * into an item. PerfomPostFileLoadOperations closes the last group of a file, so it must run after
 * every file and before Export. Export writes all groups as consecutive simulations and recomputes
 * the outage numbers per subnet.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
	/// <summary>
	/// One outage row: start, end and duration values plus the subnet it belongs to.
	/// </summary>
	public class ResultsOutageDueToLocalUnavailabilityItem
	{
        protected double m_dStartTime;
        protected double m_dEndTime;
        protected double m_dDuration;
        protected int m_iSubnetID;

        public double StartTime
        {
 	         get {return m_dStartTime;}
             set {m_dStartTime = value;}
        }

        public double EndTime
        {
 	         get {return m_dEndTime;}
             set {m_dEndTime = value;}
        }

        public double Duration
        {
            get { return m_dDuration; }
            set { m_dDuration = value; }
        }

        public int SubnetID
        {
            get { return m_iSubnetID; }
            set { m_iSubnetID = value; }
        }
    }

    public class ResultsOutageDueToLocalUnavailability : BaseStream
    {
        /// <summary>
        /// Finished outage groups, one per simulation, in the order read across all files; their
        /// count becomes the merged simulation count.
        /// </summary>
        protected List<List<ResultsOutageDueToLocalUnavailabilityItem>> m_listAllSimulations;
        /// <summary>
        /// Group being filled for the current simulation; null before a file's first SIMULATION NR.
        /// line and after each file is closed off.
        /// </summary>
        protected List<ResultsOutageDueToLocalUnavailabilityItem> m_listCurrentSimulationGroup;
        /// <summary>
        /// Running outage number per subnet ID; ProcessLine registers each subnet at 0 and Export
        /// increments it for each written row.
        /// </summary>
        protected Dictionary<int, int> m_dictOutageCounter;

        protected List<string> m_strListHeaders;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eOutageLocalUnavailability;

        public ResultsOutageDueToLocalUnavailability()
        {
            try
            {
                m_listAllSimulations = new List<List<ResultsOutageDueToLocalUnavailabilityItem>>();
                m_dictOutageCounter = new Dictionary<int, int>();
                m_strListHeaders = new List<string>();
            }
            catch (Exception oEx)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bReturn = true;
            List<string> strList = null;
            int nTotalINITSC = MainForm.Global_nCurrentMergedSimulations;
            int nTotalThisNumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;


            try
            {
                // Title, Filename and Time lines are kept from the first reading only, giving a
                // single header; the count, blank and dashed lines matched next are dropped
                // because Export writes its own.
                if (strLine.IndexOf("Filename :") != -1 ||
                    strLine.IndexOf("Time :") != -1 ||
                    strLine.IndexOf("SubNetwork Outage data due to Local Unavailability") != -1)
                {
                    if (mode == Mode.eFirstReading)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }


                else if (strLine.IndexOf("Nr. Outages") != -1 ||
                         strLine.IndexOf("Nr. Simulations :") != -1 ||
                         strLine == "" ||
                         strLine.IndexOf("---------------------------------------------------------------------") != -1)
                {
                }

                else if (strLine.IndexOf("SIMULATION NR.") != -1)
                {
                    // A SIMULATION NR. line closes the previous group, if any, and starts an empty
                    // one; the source simulation number is dropped because Export renumbers.
                    if (m_listCurrentSimulationGroup != null)
                    {
                        m_listAllSimulations.Add(m_listCurrentSimulationGroup);
                    }

                    m_listCurrentSimulationGroup = new List<ResultsOutageDueToLocalUnavailabilityItem>();
                }
                else
                {
                    // Other lines are data rows of five whitespace-separated fields; field 0, the
                    // source outage number, is not kept since Export recomputes it.
                    strList = Utils.ExtractDelimitedStringsFromWhiteSpace(strLine, true, true);

                    if (strList.Count != 5)
                    {
                        // Anything thrown for a wrong field count lands in the catch, so the row
                        // is not stored and the method returns false.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
                    }

                    ResultsOutageDueToLocalUnavailabilityItem oItem = new ResultsOutageDueToLocalUnavailabilityItem();
                    oItem.StartTime = Utils.FastParseDouble(strList[1]);
                    oItem.EndTime = Utils.FastParseDouble(strList[2]);
                    oItem.Duration = Utils.FastParseDouble(strList[3]);
                    oItem.SubnetID = Utils.FastParseInt(strList[4]);

                    if (!m_dictOutageCounter.ContainsKey(oItem.SubnetID))
                    {
                        m_dictOutageCounter.Add(oItem.SubnetID, 0);
                    }

                    // A data row before any SIMULATION NR. line finds no current group, throws and
                    // is reported as a failed line.
                    m_listCurrentSimulationGroup.Add(oItem);
                }
            }

            catch (Exception oEx)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }

                bReturn = false;
            }

            return bReturn;
        }

        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {
            // Adds the file's last group, which no later SIMULATION NR. line would close, and
            // resets the current group so it cannot be added twice.
            if (m_listCurrentSimulationGroup != null)
            {
                m_listAllSimulations.Add(m_listCurrentSimulationGroup);
            }

            m_listCurrentSimulationGroup = null;
        }

        public override void Export(StreamWriter swOutfile)
        {
            int nSimulationNumber = 1;

            string strNrOutage = "";
            string strStart = "";
            string strEnd = "";
            string strDuration = "";

            string SubNetID = "";

            try
            {
                foreach (string strLine in m_strListHeaders)
                {
                    // Header lines get the stream's "  38:" prefix, followed by the merged
                    // simulation count.
                    swOutfile.WriteLine("  38:" + strLine);
                }

                swOutfile.WriteLine("  38:     Nr. Simulations : {0,6}", m_listAllSimulations.Count.ToString());

                foreach (List<ResultsOutageDueToLocalUnavailabilityItem> listSimulationOutages in m_listAllSimulations)
                {
                    swOutfile.WriteLine("  38:");
                    swOutfile.WriteLine("  38:");
                    // Simulations are numbered from 1 in stored order, so the numbers run on
                    // across files.
                    swOutfile.WriteLine("  38:     SIMULATION NR.{0,4}", nSimulationNumber.ToString());
                    swOutfile.WriteLine("  38:");
                    swOutfile.WriteLine("  38:   Nr. Outages    Start          End      Duration (days)    SubNet ID");
                    swOutfile.WriteLine("  38: ---------------------------------------------------------------------");

                    foreach (ResultsOutageDueToLocalUnavailabilityItem oItem in listSimulationOutages)
                    {
                        // Outage numbers count per subnet and continue across simulations: subnet
                        // 4 with two rows in simulation 1 and one in simulation 2 gets 1, 2 and 3.
                        strNrOutage = (++m_dictOutageCounter[oItem.SubnetID]).ToString();
                        strStart = Utils.SafeString(oItem.StartTime, 9, "F6");
                        strEnd = Utils.SafeString(oItem.EndTime, 9, "F6");
                        strDuration = Utils.SafeString(oItem.Duration, 6, "F2");
                        SubNetID = oItem.SubnetID.ToString();

                        swOutfile.WriteLine("  38: {0,8}{1, 15}{2,15}{3,15}{4,9}", strNrOutage, strStart, strEnd, strDuration, SubNetID);

                    }

                    ++nSimulationNumber;
                }
            }

            catch (Exception oEx)
            {
                // Errors are only traced; the output keeps the lines written so far.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }
        }
    }
}
