/*
 * Collects subnetwork outage records caused by global utilization, grouped per simulation, and
 * writes them back as one report with renumbered simulations and outage counters. ProcessLine
 * sorts each input line into header text, skipped layout lines, a "SIMULATION NR." marker that
 * closes the current group, or a data row parsed into a ResultsOutageDueToGlobalUtilizationItem.
 * PerfomPostFileLoadOperations must run after each input file so its last group is stored and the
 * next file starts fresh. Export then numbers simulations from 1 and counts outages per subnet
 * across all simulations, prefixing every line with "  60:".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace SimResultsMerge {
    /// <summary>
    /// One outage row: start, end and duration as parsed numbers, plus the subnet id both as an
    /// integer and as the text written back on export.
    /// </summary>
    public class ResultsOutageDueToGlobalUtilizationItem {
        protected double m_dStartTime;
        protected double m_dEndTime;
        protected double m_dDuration;
        protected int m_iSubnetID;
        protected string m_strSubnetIDComplete = "";

        public double StartTime {
            set {
                m_dStartTime = value;
            }
            get {
                return m_dStartTime;
            }
        }
        public double EndTime {
            set {
                m_dEndTime = value;
            }
            get {
                return m_dEndTime;
            }
        }
        public double Duration {
            set {
                m_dDuration = value;
            }
            get {
                return m_dDuration;
            }
        }
        public string SubnetIDComplete {
            set {
                m_strSubnetIDComplete = value;
            }
            get {
                return m_strSubnetIDComplete;
            }
        }
        public int SubnetID {
            get {
                return m_iSubnetID;
            }
            set {
                m_iSubnetID = value;
            }
        }
    }

    public class ResultsOutageDueToGlobalUtilization : BaseStream {
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eOutageGlobalUtilization;
        /// <summary>
        /// Completed simulation groups in the order they were read, across all input files; the
        /// order sets the simulation numbers in Export.
        /// </summary>
        protected List<List<ResultsOutageDueToGlobalUtilizationItem>> m_listAllSimulations;
        /// <summary>
        /// Group receiving data rows; null between files and before the first row or marker.
        /// </summary>
        protected List<ResultsOutageDueToGlobalUtilizationItem> m_listCurrentSimulationGroup;
        /// <summary>
        /// Outage counter per subnet id: rows seed it at 0, and Export increments it to number the
        /// outages.
        /// </summary>
        protected Dictionary<int, int> m_dictOutageCounter;
        protected List<string> m_strListHeaders;

        public ResultsOutageDueToGlobalUtilization() {
            try {
                m_listAllSimulations = new List<List<ResultsOutageDueToGlobalUtilizationItem>>();
                m_dictOutageCounter = new Dictionary<int, int>();
                m_strListHeaders = new List<string>();
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }

        public override void Dispose() {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode) {
            bool bSuccess = true;
            List<string> ListSplittedColumns = null;

            int nCurrentMergedSimulations = MainForm.Global_nCurrentMergedSimulations;
            int nThisNumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisNumberOfSimulationRuns2 = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try {
                // Header lines are kept only in Extraction mode and are written back with an added
                // "  60:" prefix.
                if ((strLine.IndexOf("Filename :") != -1) || (strLine.IndexOf("Time :") != -1) || (strLine.IndexOf("SubNetwork Outage data due to Global Utilization") != -1)) {
                    if (mode == Mode.Extraction) {
                        m_strListHeaders.Add(strLine);
                    }
                } else if ((strLine.IndexOf("Nr. Outages") != -1) || (strLine.IndexOf("Nr. Simulations :") != -1) ||
                    (strLine == "") || (strLine.IndexOf("---------------------------------------------------------------------") != -1)) {
                } else if (strLine.IndexOf("SIMULATION NR.") != -1) {
                    // A new simulation marker stores the group built so far, if any, and starts an
                    // empty one.
                    if (m_listCurrentSimulationGroup != null) {
                        m_listAllSimulations.Add(m_listCurrentSimulationGroup);
                    }
                    m_listCurrentSimulationGroup = new List<ResultsOutageDueToGlobalUtilizationItem>();
                } else {
                    // reading data
                    ListSplittedColumns = Utils.ExtractDelimitedStringsFromWhiteSpace(strLine, true, true);
                    ResultsOutageDueToGlobalUtilizationItem outageItem = new ResultsOutageDueToGlobalUtilizationItem();
                    outageItem.StartTime = Utils.FastParseDouble(ListSplittedColumns[1]);
                    outageItem.EndTime = Utils.FastParseDouble(ListSplittedColumns[2]);
                    outageItem.Duration = Utils.FastParseDouble(ListSplittedColumns[3]);
                    // The subnet id is the part of column 4 before any ':'.
                    outageItem.SubnetID = Utils.FastParseInt(Utils.ExtractDelimitedString(ListSplittedColumns[4], ':', 0, true, true));
                    outageItem.SubnetIDComplete = outageItem.SubnetID.ToString();
                    // If the line has a colon, the text from its first colon to the end is
                    // appended, e.g. id 12 and a line ending "12:3" give "12:3".
                    if (strLine.IndexOf(":") != -1) {
                        outageItem.SubnetIDComplete += strLine.Substring(strLine.IndexOf(":"));
                    }
                    if (!m_dictOutageCounter.ContainsKey(outageItem.SubnetID)) {
                        m_dictOutageCounter.Add(outageItem.SubnetID, 0);
                    }
                    // Rows seen before any "SIMULATION NR." marker still get a group.
                    if (m_listCurrentSimulationGroup == null) {
                        m_listCurrentSimulationGroup = new List<ResultsOutageDueToGlobalUtilizationItem>();
                    }
                    m_listCurrentSimulationGroup.Add(outageItem);

                } // endif
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Called after an input file is loaded: stores the file's last group and clears the
        /// current one, so groups never span files.
        /// </summary>
        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns) {
            if (m_listCurrentSimulationGroup != null) {
                m_listAllSimulations.Add(m_listCurrentSimulationGroup);
            }
            m_listCurrentSimulationGroup = null;
        }

        /// <summary>
        /// Exceptions are traced and swallowed, leaving the output partly written.
        /// </summary>
        public override void Export(StreamWriter swOutfile) {
            int nLine = 1;
            string strCounter = "";
            string strStartTime = "";
            string strEndTime = "";
            string strDurationTime = "";
            string strSubNetIDComplete = "";
            try {
                foreach (string strHeaderLine in m_strListHeaders) {
                    swOutfile.WriteLine("  60:" + strHeaderLine);
                }

                // The simulation count written is the number of stored groups, not a value from
                // the input.
                swOutfile.WriteLine("  60:     Nr. Simulations : {0,6}", m_listAllSimulations.Count.ToString());

                foreach (List<ResultsOutageDueToGlobalUtilizationItem> listAllOutages in m_listAllSimulations) {
                    swOutfile.WriteLine("  60:");
                    swOutfile.WriteLine("  60:");
                    // Simulations are numbered 1, 2, 3 in stored order, whatever their input
                    // numbers were.
                    swOutfile.WriteLine("  60:     SIMULATION NR.{0,4}", nLine.ToString());
                    swOutfile.WriteLine("  60:");
                    swOutfile.WriteLine("  60:   Nr. Outages    Start          End      Duration (days)    SubNet ID");
                    swOutfile.WriteLine("  60: ---------------------------------------------------------------------");
                    foreach (ResultsOutageDueToGlobalUtilizationItem SingleObject in listAllOutages) {
                        // Counters are never reset between simulations, so a subnet with two
                        // outages in simulation 1 and one in simulation 2 is numbered 1, 2, then
                        // 3.
                        m_dictOutageCounter[SingleObject.SubnetID]++;
                        strCounter = m_dictOutageCounter[SingleObject.SubnetID].ToString();
                        strStartTime = Utils.SafeString(SingleObject.StartTime, 9, "F6");
                        strEndTime = Utils.SafeString(SingleObject.EndTime, 9, "F6");
                        strSubNetIDComplete = SingleObject.SubnetIDComplete;
                        // A subnet id with a colon part selects three decimals for the duration
                        // and writes the id left-aligned after nine spaces; otherwise two decimals
                        // and the id right-aligned in nine characters.
                        bool bHasDecimals = (SingleObject.SubnetIDComplete.IndexOf(":") != -1);
                        strDurationTime = Utils.SafeString(SingleObject.Duration, 6, bHasDecimals ? "F3" : "F2");
                        string strFormatLine = bHasDecimals ? "  60: {0,8}{1, 15}{2,15}{3,15}         {4}" : "  60: {0,8}{1, 15}{2,15}{3,15}{4,9}";
                        swOutfile.WriteLine(strFormatLine, strCounter, strStartTime, strEndTime, strDurationTime, strSubNetIDComplete);

                    }
                    nLine++;
                } //endforeach

            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }
    }
}
