using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    public class ResultsVariableRateSubnetDemand : BaseStream
    {
        #region Fields

        /// <summary>
        /// Lines of this section are copied unchanged, without averaging, and are held in memory
        /// until Export.
        /// </summary>
        protected MemoryStream m_memoryStreamVariableRateSubnetDemand;

        // Array for holding the 357 headers present in the .erf file
        protected List<string> m_strListHeaders;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eVariableRateSubnetDemand;

        #endregion // Fields

        // ---------------------------------------------------------------------------

        #region Constructors

        /// <summary>
        /// ResultsVariableRateSubnetDemand default constructor.
        /// </summary>
        public ResultsVariableRateSubnetDemand()
        {
            try
            {
                m_memoryStreamVariableRateSubnetDemand = new MemoryStream();
                m_strListHeaders = new List<string>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Constructors

        // ---------------------------------------------------------------------------

        #region Public Interface

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Allows us to clean up resources before destruction.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// This method processes one of the 357 ouput lines of an .ERF file and breaks down the data within into the corresponding values for validation.
        /// </summary>
        /// <param name="strLine">The line to be processed, should start with '357: '.</param>
        /// <param name="mode"></param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool lStatus = true;

            byte[] byBuffer = null;

            /*
    357:  Variable Rate SubNetwork Demand
    357:  ==============================
    357:  Time     |Date       |Variable      |Table  |BF |Demand                    |Value    |Units
    357:  ---------|-----------|--------------|-------|---|------------------------  |---------|----------------
    357: 1.0000E-02|07-Jan-2001|ORGWATER      |T4-CEE |BF |ORG.WATER removal% as %FD | 7.0820E+00|%FEED
    357: 1.8411E-02|15-Jan-2001|ORGWATER      |T4-CEE |BF |ORG.WATER removal% as %FD | 9.3066E+00|%FEED
    */
            try
            {
                // Skip the headers
                if ((strLine.IndexOf("Variable") != -1) ||
                    (strLine.IndexOf("Nr. Sim.") != -1) ||
                    (strLine.IndexOf("-------") != -1) ||
                    (strLine.IndexOf("=======") != -1) ||
                    (strLine == "") ||
                    (strLine == " 357:"))
                {
                    // Headers come from the initial file only. Note that the test for "Variable"
                    // also matches any data row whose text contains that word.
                    if (mode == Mode.Initial)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }
                // When merging, lines whose INITSC is not below the merged INITSC are duplicates and are skipped
                else if (mode == Mode.Initial || ResultsSpreadSheet.Global_nThisINITSCNumber < MainForm.Global_nCurrentMergedINITSC)
                {
                    // Convert input string to bytes
                    byBuffer = Utils.StrToByteArray(strLine + "\r\n");

                    // All we can do with variable rate results is simply save the lines
                    if (m_memoryStreamVariableRateSubnetDemand != null)
                    {
                        m_memoryStreamVariableRateSubnetDemand.Write(byBuffer, 0, byBuffer.GetLength(0));
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }

                lStatus = false;
            }

            return lStatus;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Exports the 357 lines to the merged output file.
        /// </summary>
        /// <param name="swOutfile">The stream writer on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            string strLine = "";

            // This reader is never disposed, so the memory stream stays open after Export.
            StreamReader srInMemory = new StreamReader(m_memoryStreamVariableRateSubnetDemand);

            try
            {
                // Write the headers out
                foreach (string strHeader in m_strListHeaders)
                {
                    // Unlike the other sections, headers here are written back without adding a
                    // prefix, as they were read.
                    swOutfile.WriteLine(strHeader);
                }

                // Simple string-level copying
                m_memoryStreamVariableRateSubnetDemand.Seek(0, SeekOrigin.Begin);

                while ((strLine = srInMemory.ReadLine()) != null)
                {
                    swOutfile.WriteLine(strLine);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Public Interface
    }

    /// <summary>
    /// Class holds a list of ResultsSubnetRateManagementActionItem objects that represent a 358 line of output
    /// </summary>
    class ResultsSubnetRateManagementOpsDiary : BaseStream
    {
        #region Fields

        /// <summary>
        /// Holds one temporary file per cycle. A sorted dictionary makes Export write the cycles in
        /// ascending order, whatever order the files arrived in.
        /// </summary>
        protected SortedDictionary<Int32, FileStream> m_dictCycleStreams;
        protected Dictionary<int, string> m_dictTempFilePath;

        /// <summary>
        /// The cycle that the current block of rows is written to. It is set from the first data
        /// row after a reset and kept for the rest of that block.
        /// </summary>
        protected int? m_nIndexSimNumberPlusINITSC;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResRateManOpsDiary;

        protected List<string> m_listHeaders = new List<string>();

        /// <summary>
        /// Only the first header block of each file is treated as headers. The flag turns off at
        /// the first dashed line and is set again after each file.
        /// </summary>
        protected bool lIsHeader = true;

        /// <summary>
        /// ResultsSubnetRateManagementOpsDiary constructor.
        /// </summary>
        public ResultsSubnetRateManagementOpsDiary()
        {
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
            m_listHeaders = new List<string>();
        }

        #endregion
        // ---------------------------------------------------------------------------

        #region Public Interface

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Allows us to clean up resources before destruction.
        /// </summary>
        public override void Dispose()
        {
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Each file starts with its own header block.
        /// </summary>
        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {
            lIsHeader = true;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Process a line from the .ERF file.
        /// </summary>
        /// <param name="strLine">The string containing the line from the .ERF file to process.</param>
        /// <param name="mode"></param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool lStatus = true;

            try
            {

                if (strLine.IndexOf("SubNetwork Rate Management") != -1)
                {
                    // This is a result of a bug in FSTGEN
                    // At the beginning of each result set, there is an abstract section the dumps unformatted numbers
                    // When this happens there is no 'header text'
                    // This confuses the merge utility.
                    // So, if there is no match to go with this we need to clear our m_nIndexSimNumberPlusINITSC so the merge fails gracefully
                    m_nIndexSimNumberPlusINITSC = null;
                }
              

                if (lIsHeader)
                {
                    if (mode == Mode.Initial)
                    {
                        m_listHeaders.Add(strLine);
                    }

                    lIsHeader = (strLine.IndexOf("-------") == -1);
                }
                else
                {
                    // Drops the section prefix up to the first colon, leaving the data that starts
                    // with the cycle number.
                    strLine = Utils.ExtractDelimitedString(strLine, ':', 1, true, true);

                    int originalCycle = int.Parse(Utils.ExtractDelimitedString(strLine, '|', 0, false, true));
                    // Moves cycles along by this file's INITSC minus 1. For example, cycle 3 with
                    // an INITSC of 11 becomes cycle 13, so batches do not collide.
                    int newCycle = originalCycle + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);

                    // Modify line if a new cycle assignment is needed
                    if (originalCycle != newCycle)
                    {
                        // Find first occurance of '|' in the line
                        // Replace everything before this with new cycle number
                        var index = strLine.IndexOf('|');
                        if (-1 != index)
                        {
                            strLine = string.Format("{0}{1}", newCycle.ToString(), strLine.Substring(index));
                        }
                    }

                    // determine if this is a new cycle.
                    if (!m_nIndexSimNumberPlusINITSC.HasValue)
                    {
                        m_nIndexSimNumberPlusINITSC = newCycle;
                        // If a cycle number is seen again, its rows are added to the file already
                        // open for that cycle.
                        if (!m_dictCycleStreams.ContainsKey(m_nIndexSimNumberPlusINITSC.Value))
                        {
                            var path = Utils.CreateTempFileWithExtension(".tmp");
                            m_dictCycleStreams.Add(m_nIndexSimNumberPlusINITSC.Value, new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite));
                            m_dictTempFilePath.Add(m_nIndexSimNumberPlusINITSC.Value, path);
                        }
                    }

                    // Convert the line to bytes
                    byte[] byBuffer = Utils.StrToByteArray(" 359:      " + strLine + "\r\n");

                    // Write to the appropriate stream
                    if (m_dictCycleStreams[m_nIndexSimNumberPlusINITSC.Value] != null)
                    {
                        m_dictCycleStreams[m_nIndexSimNumberPlusINITSC.Value].Write(byBuffer, 0, byBuffer.GetLength(0));
                    }
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                lStatus = false;
            }

            return lStatus;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Writes the contents of the dictionary containing the streams as byte arrays to the output file.
        /// </summary>
        /// <param name="swOutfile">The StreamWriter on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                if (swOutfile != null)
                {
                    foreach (var line in m_listHeaders)
                    {
                        swOutfile.WriteLine(line);
                    }

                    // Each temporary file is read in one call, so its length must fit in an int.
                    // The bytes are read back as ASCII.
                    foreach (var streamItem in m_dictCycleStreams.Keys)
                    {
                        m_dictCycleStreams[streamItem].Seek(0, SeekOrigin.Begin);
                        var data = new byte[m_dictCycleStreams[streamItem].Length];
                        m_dictCycleStreams[streamItem].Read(data, 0, (int)m_dictCycleStreams[streamItem].Length);
                        swOutfile.Write(System.Text.Encoding.ASCII.GetString(data));

                        m_dictCycleStreams[streamItem].Close();
                        m_dictCycleStreams[streamItem].Dispose();

                        if (m_dictTempFilePath.ContainsKey(streamItem))
                        {
                            Utils.DeleteFile(m_dictTempFilePath[streamItem]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion
    }







    // ***************************************************************************









    public class ResultsRateManagementSummaryItem
    {
        protected string m_strSubnetReference = "";
        protected string m_strAction = "";
        protected string m_strTriggerSymbol = "";
        protected string m_strTriggerUnits = "";
        protected double m_dTriggerValue = 0;
        protected double m_dNrOccasions = 0;
        protected double m_dPecentageDuration = 0;

        public string SubnetReference
        {
            get { return m_strSubnetReference; }
            set { m_strSubnetReference = value; }
        }

        public string strAction
        {
            get { return m_strAction; }
            set { m_strAction = value; }
        }

        public string strTriggerSymbol
        {
            get { return m_strTriggerSymbol; }
            set { m_strTriggerSymbol = value; }
        }

        public string strTriggerUnits
        {
            get { return m_strTriggerUnits; }
            set { m_strTriggerUnits = value; }
        }

        public double dTriggerValue
        {
            get { return m_dTriggerValue; }
            set { m_dTriggerValue = value; }
        }

        public double dNrOccasions
        {
            get { return m_dNrOccasions; }
            set { m_dNrOccasions = value; }
        }

        public double dPecentageDuration
        {
            get { return m_dPecentageDuration; }
            set { m_dPecentageDuration = value; }
        }
    }

    /// <summary>
    /// Aggregates individual rate management summary lines.
    /// </summary>
    public class ResultsRateManagementSummary : BaseStream
    {
        #region Fields

        protected List<ResultsRateManagementSummaryItem> m_listRecords;

        protected int m_nRecordIndex;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResRateManSummary;

        protected List<string> m_strListOfHeaders = new List<string>();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// ResultsRateManagementSummary default constructor.
        /// </summary>
        public ResultsRateManagementSummary()
        {
            try
            {
                m_listRecords = new List<ResultsRateManagementSummaryItem>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Constructors

        // ---------------------------------------------------------------------------

        #region Public Interface

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Allows us to clean up resources before destruction.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// This method processes one of the 360 ouput lines of an .ERF file and breaks down the data within into the corresponding values for validation.
        /// </summary>
        /// <param name="strLine">The line to be processed, should start with '360: '.</param>
        /// <param name="mode"></param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool lStatus = true;

            ResultsRateManagementSummaryItem RecordItem = null;

            List<string> strDataList = null;
            List<string> strLevel1DataList = null;

            // Weights as in the other sections: runs already merged, and runs in this file.
            int nFirstFileSimsIfMergeMode = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nSecondaryFileSimsIfMergeMode = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            /*
360:  RATE MANAGEMENT SUMMARY
360:  =======================
360:  SubNetwork Reference                | Action           |Trigger values   | Nr. Occasions | Residence 
360:         Stream feed rate (m3/day)    |                  |                 |               | Time (days)
360:  ---------------------------------- |------------------|-----------------|---------------|------------- 
360: SRUFEED -  sr.SRU reaction furnace  | increase feed.   |   > 131.012     |    1.3145D+00 |     80.00
360: SRUFEED -  sr.SRU reaction furnace  | decrease feed.   |   < 106.792     |    1.3187D+00 |     80.00

360: H2PLANT -  ht. Hydrogen Plant       | decrease feed.   |   > 91.4878%    |    1.0000D+00 |     84.00
360: H2PLANT -  fn.hydrogen furnace      | reduce compression capacity.|   >= 60.699C    |    1.0000D+00 |     84.00
             
360: INTERCO -  ip.Interconnector piping | refuse additional feed.|   < 1.2491D+03  |    5.0000D-02 |      8.33
*/
            try
            {
                // Removes the first five characters, taken to be the " 360:" prefix. Any line
                // shorter than that throws and is reported as failed.
                strLine = strLine.Substring(5);

                // Skip the headers
                if ((strLine.IndexOf("RATE MANAGEMENT SUMMARY") != -1) ||
                    (strLine.IndexOf("============") != -1) ||
                    (strLine.IndexOf("Action      |") != -1) ||
                    (strLine.IndexOf("------------") != -1) ||
                    (String.IsNullOrWhiteSpace(strLine)))
                {
                    if (mode == Mode.Initial)
                    {
                        m_strListOfHeaders.Add(strLine);
                    }

                    // Reset the record index if we detect a new header in the middle of a file;
                    // a blank line only separates groups of rows
                    if (!String.IsNullOrWhiteSpace(strLine))
                    {
                        m_nRecordIndex = 0;
                    }

                    return lStatus;
                }

                // Determine the number of lines of results data

                strDataList = Utils.ExtractDelimitedStrings(strLine, '|', false);

                // Check that there are the correct number of fields first
                if (strDataList.Count != 5)
                {
                    // Inform the user about the invalid number of fields on this line

                    CustomExceptions.ThrowInvalidNumberOfFieldsException(
                        5, (int)m_nStreamNum, strLine);
                }

                if (mode == Mode.Initial)
                {
                    // Generate a new record for this line of information
                    RecordItem = new ResultsRateManagementSummaryItem();

                    // Append the new record
                    m_listRecords.Add(RecordItem);
                }
                else
                {
                    // If we are merging then get the previous result
                    if (m_nRecordIndex >= m_listRecords.Count)
                    {
                        // A later file must have no more rows than the initial one. Any extra row
                        // fails here.
                        throw new System.Exception("Mismatched number of data lines between results groups for Rate Management results.");
                    }

                    RecordItem = m_listRecords[m_nRecordIndex];
                }

                if (RecordItem == null)
                {
                    throw new System.Exception("No record instance has been generated while processing Rate Management results.");
                }

                strDataList[0] = strDataList[0].Trim();
                strDataList[1] = strDataList[1].Trim();

                // Split out the trigger  / value combination
                strLevel1DataList = Utils.ExtractDelimitedStringsFromWhiteSpace(strDataList[2]);

                // Split out [2] so we have a list of the trigger symbol and trigger value
                var strLevel1DataList2 = Utils.ExtractDelimitedStrings(strLevel1DataList[1], '%');
                var strTriggerSymbolParsed = strLevel1DataList[0];
                var dTriggerValueParsed = Utils.FastParseDouble(strLevel1DataList2[0]);

                if (mode == Mode.Initial)
                {
                    RecordItem.SubnetReference = strDataList[0];
                    RecordItem.strTriggerSymbol = strTriggerSymbolParsed;
                    // What follows the number, such as '%', as the value is read by FastParseDouble.
                    RecordItem.strTriggerUnits = strLevel1DataList[1].TrimStart("0123456789+-.eE".ToCharArray());
                    RecordItem.dTriggerValue = dTriggerValueParsed;
                }
                else
                {
                    // The trigger symbol, units and reference from the initial file are kept, and
                    // only the value is averaged.
                    RecordItem.dTriggerValue = MergeMethods.MeanCalculation(RecordItem.dTriggerValue, dTriggerValueParsed, nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                }

                // The action is taken from the newest file, unlike the other text fields.
                RecordItem.strAction = strDataList[1];

                // Split out the remaining fields
                for (Int32 i = 3; i < strDataList.Count; i++)
                {
                    switch (i)
                    {
                        case 3:
                            if (mode == Mode.Initial)
                            {
                                RecordItem.dNrOccasions = Utils.FastParseDouble(strDataList[3]);
                            }
                            else
                            {
                                RecordItem.dNrOccasions =
                                    MergeMethods.MeanCalculation(RecordItem.dNrOccasions,
                                        Utils.FastParseDouble(strDataList[3]), nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                            }
                            break;

                        case 4:
                            if (mode == Mode.Initial)
                            {
                                RecordItem.dPecentageDuration = Utils.FastParseDouble(strDataList[4]);
                            }
                            else
                            {
                                RecordItem.dPecentageDuration =
                                    MergeMethods.MeanCalculation(RecordItem.dPecentageDuration,
                                        Utils.FastParseDouble(strDataList[4]), nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                            }
                            break;
                    }
                }

                // Increment result index for subsequent merge calculations
                m_nRecordIndex++;
            }

            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                lStatus = false;
            }

            return lStatus;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Exports the 360 lines to the merged output file.
        /// </summary>
        /// <param name="swOutfile">The stream writer on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            string strLine = "";
            string strTriggerValue = "";
            string strOccasions = "";
            string strPercentage = "";

            try
            {
                // Spit out the headers
                foreach (string strHeader in m_strListOfHeaders)
                {
                    strLine = " 360:" + strHeader;
                    swOutfile.WriteLine(strLine);
                }

                foreach (var item in m_listRecords)
                {
                    strTriggerValue = Utils.SafeString(item.dTriggerValue, 4) + item.strTriggerUnits;
                    strOccasions = Utils.FormatWithScientificNotation(Utils.SafeString(item.dNrOccasions, 5, "F2"));
                    strPercentage = Utils.SafeString(item.dPecentageDuration, 5, "F2");

                    // The trigger value is written to four decimal places at most, followed by the
                    // units text of the initial file, such as '%'.
                    swOutfile.WriteLine(" 360: {0,-40}|    {1,-14}| {2,-1} {3}  |{4,10}  |{5,8}",
                                         item.SubnetReference,
                                         item.strAction,
                                         item.strTriggerSymbol,
                                         strTriggerValue,
                                         strOccasions,
                                         strPercentage);
                }

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Public Interface
    }
}
