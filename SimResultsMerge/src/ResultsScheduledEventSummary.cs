/*
 * Parses the pipe-separated table of scheduled events, merges the rows of several result files
 * into one set per key, and writes the merged table back with the " 115:" prefix.
 * ResultsScheduledEventSummaryItem holds one row's values. ResultsScheduledEventSummary keeps
 * those rows in a dictionary keyed by the first column's text. ProcessLine first runs in
 * Mode.eLoadingIntialFile to create rows and keep header lines. For merged files it folds each
 * numeric field of an existing row in through MergeMethods.MeanCalculation, except the maximum
 * delay, which keeps the larger value. Export writes the saved header lines and then one formatted
 * line per stored row.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

#endregion

namespace SimResultsMerge // Stream 115
                {
                    /// <summary>
                    /// One table row: the description text, a year range given as minimum and
                    /// maximum, and the counts and delay hours from the remaining columns. All
                    /// values, counts included, are stored as doubles.
                    /// </summary>
                    public class ResultsScheduledEventSummaryItem
                    {
                        #region Properties

                        /// <summary>
                        /// Taken from column 1 on the initial load only; merging never changes it.
                        /// </summary>
                        protected string m_strDescriptionAndActivityCode = "";
                        public string strDescriptionAndActivityCode
                        {
                            get {
                                return m_strDescriptionAndActivityCode;
                            }

                            set {
                                m_strDescriptionAndActivityCode = value;
                            }
                        }

                        /// <summary>
                        /// Both range bounds come from a single column written as "min,max".
                        /// </summary>
                        protected double m_dRangeMinInYears;
                        public double dRangeMinInYears
                        {
                            get {
                                return m_dRangeMinInYears;
                            }

                            set {
                                m_dRangeMinInYears = value;
                            }
                        }

                        protected double m_dRangeMaxInYears;
                        public double dRangeMaxInYears
                        {
                            get {
                                return m_dRangeMaxInYears;
                            }

                            set {
                                m_dRangeMaxInYears = value;
                            }
                        }

                        protected double m_dPlannedOccur;
                        public double dPlannedOccur
                        {
                            get {
                                return m_dPlannedOccur;
                            }

                            set {
                                m_dPlannedOccur = value;
                            }
                        }

                        protected double m_dNrMasks;
                        public double dNrMasks
                        {
                            get {
                                return m_dNrMasks;
                            }

                            set {
                                m_dNrMasks = value;
                            }
                        }

                        protected double m_dActualOccur;
                        public double dActualOccur
                        {
                            get {
                                return m_dActualOccur;
                            }

                            set {
                                m_dActualOccur = value;
                            }
                        }

                        /// <summary>
                        /// The only numeric field merged by keeping the larger value instead of
                        /// going through MeanCalculation.
                        /// </summary>
                        protected double m_dMaxDelayHours;
                        public double dMaxDelayHours
                        {
                            get {
                                return m_dMaxDelayHours;
                            }

                            set {
                                m_dMaxDelayHours = value;
                            }
                        }

                        protected double m_dAverageDelayHours;
                        public double dAverageDelayHours
                        {
                            get {
                                return m_dAverageDelayHours;
                            }

                            set {
                                m_dAverageDelayHours = value;
                            }
                        }

                        protected double m_dNrAligns;
                        public double dNrAligns
                        {
                            get {
                                return m_dNrAligns;
                            }

                            set {
                                m_dNrAligns = value;
                            }
                        }

                        #endregion

                        #region Constructor

                        /// <summary>
                        /// The numeric fields start at 0 and the description at an empty string.
                        /// </summary>
                        public ResultsScheduledEventSummaryItem()
                        {
                        }
                        #endregion
                    }

                    public class ResultsScheduledEventSummary : BaseStream
                    {
                        #region Member Variables

                        /// <summary>
                        /// Rows keyed by the first column's text as tokenized. Files must use the
                        /// same key text for their rows to merge.
                        /// </summary>
                        protected Dictionary<string, ResultsScheduledEventSummaryItem> m_dictScheduledEventSummaryItem;

                        /// <summary>
                        /// Header and blank lines from the initial file, in order, written back
                        /// unchanged by Export.
                        /// </summary>
                        protected List<string> m_strListHeaders;

                        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eScheduledEvents;

                        /// <summary>
                        /// Key of the row being parsed, set from column 0 before any other column
                        /// is handled.
                        /// </summary>
                        protected string m_strSubnetIdKey = "";

                        #endregion

                        #region Constructor

                        /// <summary>
                        /// Errors during setup are only traced, not rethrown.
                        /// </summary>
                        public ResultsScheduledEventSummary()
                        {
                            try
                            {
                                m_dictScheduledEventSummaryItem = new Dictionary<string, ResultsScheduledEventSummaryItem>();
                                m_strListHeaders = new List<string>();
                            }
                            catch (Exception ex)
                            {
                                if (MainForm.GetTraceSwitch()
                                            .TraceError)
                                {
                                    Trace.WriteLine(ex.Message + ex.StackTrace);
                                }
                            }
                        }

                        #endregion

                        #region Overriden Methods

                        public override void Dispose()
                        {
                            base.Dispose();
                        }

                        /// <summary>
                        /// Returns false when parsing throws (after tracing it), true otherwise. In
                        /// merge mode fields are updated as the columns are read, so columns before
                        /// a failing one are already merged when false is returned.
                        /// </summary>
                        public override bool ProcessLine(string strLine, Mode mode)
                        {
                            bool bReturnValue = true;
                            ResultsScheduledEventSummaryItem Item = null;
                            List<string> strTokens = null;
                            List<string> strRangeTokens = null;
                            string strToken = "";

                            // Run counts handed to MeanCalculation. Example: 30 merged simulations
                            // and a 10-run file give nCurrentPull 20 and nTotalPulls 10.
                            int nCurrentPull = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
                            int nTotalPulls = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

                            try
                            {
                                // Header lines and empty lines are only kept from the initial file
                                if (strLine.IndexOf("Id   |") != -1 || strLine == "")
                                {
                                    // Only an exactly empty line counts as blank; a line of spaces
                                    // is parsed as a data row. In merge mode these lines are
                                    // dropped, so the header comes from the initial file alone.
                                    if (mode == Mode.eLoadingIntialFile)
                                    {
                                        m_strListHeaders.Add(strLine);
                                    }
                                }
                                else
                                {
                                    // Columns are: 0 key, 1 description, 2 "min,max" range, 3
                                    // planned, 4 masks, 5 actual, 6 max delay hours, 7 average
                                    // delay hours, 8 aligns. Missing trailing columns leave the
                                    // item's defaults.
                                    strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                                    if (mode == Mode.eLoadingIntialFile)
                                    {
                                        // Item is created only on initial load. In merge mode it
                                        // stays null and each case writes straight into the stored
                                        // row.
                                        Item = new ResultsScheduledEventSummaryItem();
                                    }

                                    for (int n = 0; n < strTokens.Count; n++)
                                    {
                                        strToken = strTokens[n];

                                        // Column 0 comes first in the loop, so the key is set
                                        // before cases 2 to 8 use it.
                                        if (n == 0)
                                        {
                                            m_strSubnetIdKey = strToken;
                                        }

                                        switch (n)
                                        {
                                            case 1:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.strDescriptionAndActivityCode = strToken;
                                                }
                                                break;

                                            case 2:
                                                // The range column must split into at least two
                                                // parts, or indexing [1] throws and the line fails.
                                                strRangeTokens = Utils.ExtractDelimitedStrings(strToken, ',', true, true);

                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dRangeMinInYears = Utils.FastParseDouble(strRangeTokens[0]);
                                                    Item.dRangeMaxInYears = Utils.FastParseDouble(strRangeTokens[1]);
                                                }
                                                else // We are now merging file(s) into the original data
                                                {
                                                    // The key must already exist. A row not in the
                                                    // initial file throws KeyNotFoundException and the
                                                    // line returns false, so merged files cannot add
                                                    // rows.
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dRangeMinInYears = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dRangeMinInYears, Utils.FastParseDouble(strRangeTokens[0]), nCurrentPull, nTotalPulls);
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dRangeMaxInYears = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dRangeMaxInYears, Utils.FastParseDouble(strRangeTokens[1]), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            case 3:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dPlannedOccur = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dPlannedOccur = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dPlannedOccur, Utils.FastParseDouble(strToken), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            case 4:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dNrMasks = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dNrMasks = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dNrMasks, Utils.FastParseDouble(strToken), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            case 5:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dActualOccur = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dActualOccur = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dActualOccur, Utils.FastParseDouble(strToken), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            // Example: in merge mode a stored 12.0 with an
                                            // incoming 8.5 stays 12.0, while an incoming 15.0
                                            // replaces it.
                                            case 6:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dMaxDelayHours = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    // The maximum delay is kept, not averaged
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dMaxDelayHours = Math.Max(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dMaxDelayHours, Utils.FastParseDouble(strToken));
                                                }
                                                break;

                                            case 7:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dAverageDelayHours = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dAverageDelayHours = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dAverageDelayHours, Utils.FastParseDouble(strToken), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            case 8:
                                                if (mode == Mode.eLoadingIntialFile)
                                                {
                                                    Item.dNrAligns = Utils.FastParseDouble(strToken);
                                                }
                                                else
                                                {
                                                    m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dNrAligns = MergeMethods.MeanCalculation(m_dictScheduledEventSummaryItem[m_strSubnetIdKey].dNrAligns, Utils.FastParseDouble(strToken), nCurrentPull, nTotalPulls);
                                                }
                                                break;

                                            // Column 0 and any column past 8 fall through here.
                                            default:
                                                break;
                                        }
                                    }

                                    // The row is stored only after every column has parsed, so a
                                    // failing initial line adds nothing.
                                    if (mode == Mode.eLoadingIntialFile)
                                    {
                                        // A key already loaded from the initial file makes the
                                        // line fail and leaves the first row in place.
                                        if (m_dictScheduledEventSummaryItem.ContainsKey(m_strSubnetIdKey))
                                        {
                                            throw new Exception(String.Format("Error in ScheduledEventSummary::InterpretTheLine - Received duplicate key '{0}' when Loading initial file!",
                                                                              m_strSubnetIdKey));
                                        }

                                        // The placeholder is replaced on the next line, so the key
                                        // ends up mapped to the parsed Item.
                                        m_dictScheduledEventSummaryItem.Add(m_strSubnetIdKey, new ResultsScheduledEventSummaryItem());
                                        m_dictScheduledEventSummaryItem[m_strSubnetIdKey] = Item;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                if (MainForm.GetTraceSwitch()
                                            .TraceError)
                                {
                                    Trace.WriteLine(ex.Message + ex.StackTrace);
                                }

                                bReturnValue = false;
                            }

                            return bReturnValue;
                        }

                        /// <summary>
                        /// Writes every saved header line, then one line per stored row in
                        /// dictionary enumeration order, each with the " 115:" prefix. The first
                        /// exception is traced and stops the output; lines already written stay.
                        /// </summary>
                        public override void Export(StreamWriter swOutfile)
                        {
                            string strHeaderLine = "";
                            string strRangeMin = "";
                            string strRangeMax = "";
                            string strPlannedOccur = "";
                            string strNrMasks = "";
                            string strActualOccur = "";
                            string strMaxDelayHours = "";
                            string strAverageDelayHours = "";
                            string strNrAligns = "";

                            try
                            {
                                foreach (string strHeader in m_strListHeaders)
                                {
                                    strHeaderLine = " 115:" + strHeader;
                                    swOutfile.WriteLine(strHeaderLine);
                                }

                                foreach (string strKey in m_dictScheduledEventSummaryItem.Keys)
                                {
                                    // Each value goes through Utils.SafeString with a width and a
                                    // numeric format: "F1" for the range bounds and both delay
                                    // columns, "F0" for the counts. Width 6 is used only for the
                                    // maximum delay.
                                    strRangeMin = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dRangeMinInYears, 3, "F1");
                                    strRangeMax = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dRangeMaxInYears, 3, "F1");
                                    strPlannedOccur = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dPlannedOccur, 3, "F0");
                                    strNrMasks = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dNrMasks, 3, "F0");
                                    strActualOccur = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dActualOccur, 3, "F0");
                                    strMaxDelayHours = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dMaxDelayHours, 6, "F1");
                                    strAverageDelayHours = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dAverageDelayHours, 3, "F1");
                                    strNrAligns = Utils.SafeString(m_dictScheduledEventSummaryItem[strKey].dNrAligns, 3, "F0");

                                    // Column layout: key right-aligned in 9, description
                                    // left-aligned in 46, and the range as two 5-wide fields
                                    // joined by a comma. The counts and delays follow,
                                    // right-aligned in the widths given and separated by "|".
                                    swOutfile.WriteLine(" 115: {0,9} | {1,-46}|{2,5},{3,5}|{4,5}  |{5,5}  |{6,5}  |{7,7} |{8, 7} |{9, 5}",
                                                        strKey,
                                                        m_dictScheduledEventSummaryItem[strKey].strDescriptionAndActivityCode,
                                                        strRangeMin,
                                                        strRangeMax,
                                                        strPlannedOccur,
                                                        strNrMasks,
                                                        strActualOccur,
                                                        strMaxDelayHours,
                                                        strAverageDelayHours,
                                                        strNrAligns);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (MainForm.GetTraceSwitch()
                                            .TraceError)
                                {
                                    Trace.WriteLine(ex.Message + ex.StackTrace);
                                }
                            }
                        }

                        #endregion
                    }
                }
