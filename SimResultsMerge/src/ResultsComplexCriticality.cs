using System;
using System.IO;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// Subnet Items - can be Nodes
    /// </summary>
    public class ResultsSubnetItem
    {
        /// <summary>
        /// One subnet block of the 110 report, holding its TOTALS figures and its per-ID rows.
        /// </summary>
        protected string m_strSubnetName = null;
        protected double m_dMeanTotal = 0;
        protected double m_dSigmaTotal = 0;
        protected double m_dAbsoluteMeanTotal = 0;

        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }
        public double dMeanTotal
        {
            get { return m_dMeanTotal; }
            set { m_dMeanTotal = value; }
        }
        public double dSigmaTotal
        {
            get { return m_dSigmaTotal; }
            set { m_dSigmaTotal = value; }
        }
        public double dAbsoluteMeanTotal
        {
            get { return m_dAbsoluteMeanTotal; }
            set { m_dAbsoluteMeanTotal = value; }
        }

        /// <summary>
        /// Called as part of file loading if the subsystem/subnet item is encountered.
        /// </summary>
        public ResultsSubnetItem()
        {
            try
            {
                strSubnetName = "";
                dMeanTotal = 0.0;
                dSigmaTotal = 0.0;
                dAbsoluteMeanTotal = 0.0;
                // Per-ID results for one subnet, keyed by the report's integer ID. Add is used on
                // load, so a repeated ID within one subnet throws and that line reports failure.
                m_dNrIDResults = new SortedDictionary<short, ResultsComplexCriticalityItem>();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Created in the constructor, so it is never null for an item built here.
        /// </summary>
        public SortedDictionary<short, ResultsComplexCriticalityItem> m_dNrIDResults;
    }

    /// <summary>
    /// This class contains everything to do with Stream 110 - Complex Criticality.  This is broken down into four sequencial sections.
    /// Once interpreted and merged, it is essentially re-written as an export file.  The four sections are:
    ///     - Summary of Downtime 
    ///     - Subassembly Production Losses 
    ///     - Downtime Contribution by Subsystem 
    ///     - Manual and Sympotomatic Maintenance Costs
    /// </summary>
    public class ResultsComplexCriticality : BaseStream
    {
        protected bool m_bShowTotals;
        /// <summary>
        /// Keyed by the zero-based order in which subnet headers appear, not by name. The merge
        /// pass relies on every later file listing its subnets in the same order.
        /// </summary>
        protected Dictionary<int, ResultsSubnetItem> m_dictComplexCriticality;
        protected bool m_bLoaded;
        protected int m_nMaxIterationsRequired;
        protected int m_nIterationCounter;
        protected string m_strUniqueSubnetName = "";
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eComplexCriticality;
        /// <summary>
        /// Starts at -1 so that the first subnet header seen moves it to key 0. A data or TOTALS
        /// line before any header indexes key -1, which is absent, so that line fails.
        /// </summary>
        protected int m_nCount = -1;
        /// <summary>
        /// Written back unchanged after the " 110:" prefix on export, so the column header matches
        /// whatever the loaded file contained.
        /// </summary>
        public string m_strHeader = "";    // implementation detail - the AMIS header line - used so that we are independant of AMIS versions (when the hard coded header line may change) - write out what we read in.

        /// <summary>
        /// Called is part of file loading if this stream is loaded.
        /// </summary>
        public ResultsComplexCriticality()
        {
            try
            {
                m_dictComplexCriticality = new Dictionary<int, ResultsSubnetItem>();

            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Called as part of loading file - parses a line of text from Stream 110.
        /// </summary>
        /// <param name="strLine"></param>
        /// <returns></returns>
        public bool InterpretTheLine(string strLine)
        {
            bool bRetVal = true;
            ResultsComplexCriticalityItem CI_ITEM = null;
            List<string> listFields = null;
            List<string> listTotalsFields = null;
            string strValue = "";

            try
            {
                // This heading marks the start of a subnet. Its full text is kept and later
                // written back as the subnet name.
                if (strLine.IndexOf("CRITICALITY  DOWNTIME and FAILURE DATA for") != -1)
                {
                    // Held until the first data row of this subnet creates the item, so a subnet
                    // with no rows never gets an entry.
                    m_strUniqueSubnetName = strLine;

                    // new subnet - new count
                    m_nCount++;
                }
                else if (strLine.IndexOf("|sigma") != -1)
                {
                    // The last header line read wins, and one header is shared by every subnet on
                    // export.
                    m_strHeader = strLine;   // genuinely could be different from version to version of AMIS.
                }
                else if (strLine.IndexOf("TOTALS") != -1)
                {
                    // for complex criticality 110, split the line at the TOTALS string e.g. " TOTALS    0.993  2.072   29.3 | 0.059 | 1.160 | 0.000 |    0.000"

                    m_bShowTotals = true;
                    listFields = Utils.ExtractDelimitedStrings(strLine, "TOTALS", true, true);                              // split the totals record first..
                    listTotalsFields = Utils.ExtractDelimitedStrings(listFields[0], ' ', true, true);                       // split the first totals section into its integer components.
                    // Assumes a data row has already created this subnet's item. A TOTALS line
                    // that directly follows a header finds no key and fails.
                    m_dictComplexCriticality[m_nCount].dMeanTotal = Utils.FastParseDouble(listTotalsFields[0]);            // e.g.0.993
                    m_dictComplexCriticality[m_nCount].dSigmaTotal = Utils.FastParseDouble(listTotalsFields[1]);           // e.g.  2.072
                    m_dictComplexCriticality[m_nCount].dAbsoluteMeanTotal = Utils.FastParseDouble(listTotalsFields[2]);    // e.g. 29.3
                    listFields.Clear();
                    listTotalsFields.Clear();                // clean up for next line.
                }
                else
                {
                    // otherwise go on and treat as a subsystem.
                    listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);          // split the remaining record that contains individual results.

                    // Exactly nine pipe-separated fields are expected: ID, description, and seven
                    // numeric columns.
                    if (listFields.Count != 9)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);

                    CI_ITEM = new ResultsComplexCriticalityItem();

                    for (int nField = 0; nField < listFields.Count; nField++)
                    {

                        strValue = listFields[nField];

                        if (nField == 1)
                            CI_ITEM.strDescription = strValue.Trim();
                        else
                        {
                            switch (nField)
                            {
                                case 0:
                                    // The ID is truncated to a short, so values outside
                                    // -32768..32767 wrap around and can collide with other IDs.
                                    CI_ITEM.shortID = (short)Utils.FastParseInt(strValue);
                                    break;
                                case 2:
                                    CI_ITEM.dRelativeLosses = Utils.FastParseDouble(strValue);
                                    break;
                                case 3:
                                    CI_ITEM.dMeanFailures = Utils.FastParseDouble(strValue);
                                    break;
                                case 4:
                                    CI_ITEM.dSigmaFailures = Utils.FastParseDouble(strValue);
                                    break;
                                case 5:
                                    CI_ITEM.dMTTF = Utils.FastParseDouble(strValue);
                                    break;
                                case 6:
                                    CI_ITEM.dMTTR = Utils.FastParseDouble(strValue);
                                    break;
                                case 7:
                                    CI_ITEM.dAbsoluteLossMean = Utils.FastParseDouble(strValue);
                                    break;
                                case 8:
                                    CI_ITEM.dAbsoluteLossSigma = Utils.FastParseDouble(strValue);
                                    break;
                            }

                        }
                    }

                    // The subnet entry is created lazily on its first data row, named after the
                    // most recent header.
                    if (!m_dictComplexCriticality.ContainsKey(m_nCount))
                    {
                        m_dictComplexCriticality.Add(m_nCount, new ResultsSubnetItem());
                        m_dictComplexCriticality[m_nCount].strSubnetName = m_strUniqueSubnetName;
                    }

                    // DT 30006 Fix - Use Dictionary::Add instead of Dictionary[...] = .  Allows us to see if this dictionary contains duplicate keys, the Dictionary[...] = was just silently overwriting any duplicates.
                    m_dictComplexCriticality[m_nCount].m_dNrIDResults.Add(CI_ITEM.shortID, CI_ITEM);

                }
            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);

                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Called as part of merging file data - parses a line of text from Stream 110.  Divides fields, and returns whether the line was merged successfully.
        /// </summary>
        /// <param name="strLine"></param>
        /// <returns></returns>
        public bool MergeTheLine(string strLine)
        {
            bool bRetVal = true;
            List<string> listFields = null;                 // List used to contain split line, for performance, create once and re-use.
            List<string> listTotals = null;
            string strTempFieldValue = "";

            short nID = 0;
            int nTemp = 0;
            double dOldCount = 0, dValue = 0;
            double dOldAbsoluteMean = 0;

            // Runs already merged before this file. For example, 30 merged so far with 10 in this
            // file gives a weight of 20 for the old values and 10 for the new ones.
            int nPreviousSimulationValue = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nCurrentSimulationValue = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // This match text is shorter than the one used on load, so the two passes must
                // recognise the same lines. Otherwise m_nCount drifts and rows merge into the
                // wrong subnet.
                if (strLine.IndexOf("DOWNTIME and FAILURE DATA") != -1)
                {
                    // new subnet - new count - no previously loaded data
                    m_nCount++;
                }
                else if (strLine.IndexOf("|sigma") != -1)
                {
                    // header line - information already loaded!
                }
                else if (strLine.IndexOf("TOTALS") != -1)
                {
                    // for complex criticality 110, split the line at the TOTALS string e.g. " TOTALS    0.993  2.072   29.3 | 0.059 | 1.160 | 0.000 |    0.000"
                    listFields = Utils.ExtractDelimitedStrings(strLine, "TOTALS", true, true);          // split the totals record first..
                    listTotals = Utils.ExtractDelimitedStringsFromWhiteSpace(listFields[0], true, true);  // split the first totals section into its integer components.

                    // The sigma must be combined before dMeanTotal is updated below, because it
                    // needs the old mean. The weights are the run counts, as for the per-ID rows.
                    m_dictComplexCriticality[m_nCount].dSigmaTotal = MergeMethods.SigmaCalculation(
                           m_dictComplexCriticality[m_nCount].dMeanTotal,                  // original Mean Amount
                           Utils.FastParseDouble(listTotals[0]),                           // new Mean Amount
                           m_dictComplexCriticality[m_nCount].dSigmaTotal,                 // original Sigma Amount
                           Utils.FastParseDouble(listTotals[1]),                           // new Sigma Amount
                           (nPreviousSimulationValue),
                           (nCurrentSimulationValue));

                    // The totals means are averaged by run count.
                    m_dictComplexCriticality[m_nCount].dMeanTotal = MergeMethods.MeanCalculation(m_dictComplexCriticality[m_nCount].dMeanTotal, Utils.FastParseDouble(listTotals[0]), (nPreviousSimulationValue), (nCurrentSimulationValue));
                    m_dictComplexCriticality[m_nCount].dAbsoluteMeanTotal = MergeMethods.MeanCalculation(m_dictComplexCriticality[m_nCount].dAbsoluteMeanTotal, Utils.FastParseDouble(listTotals[2]), (nPreviousSimulationValue), (nCurrentSimulationValue));
                }
                else
                {
                    // otherwise go on and treat as a subsystem.
                    listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);          // split the remaining record that contains individual results.

                    if (listFields.Count != 9)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);

                    for (int nField = 0; nField < listFields.Count; nField++)
                    {

                        strTempFieldValue = listFields[nField];

                        if (nField == 0)
                        {
                            // If the ID does not parse, nID keeps its previous value, and the row
                            // would update the wrong record, or record 0.
                            if (int.TryParse(listFields[nField], out nTemp))
                                nID = (short)nTemp;
                        }
                        else
                        {

                            switch (nField)
                            {
                                // do not touch the ID and Description fields.

                                case 2:
                                    // Indexing with [] means an ID not present in the loaded file
                                    // throws, so the whole line is rejected rather than added.
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dRelativeLosses = MergeMethods.MeanCalculation(
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dRelativeLosses,  // original Mean Amount
                                    Utils.FastParseDouble(strTempFieldValue),    // new Mean Amount
                                    (nPreviousSimulationValue),
                                    (nCurrentSimulationValue));
                                    break;
                                case 3:
                                    // Save the old current Mean failures and then calc the new one 
                                    dOldCount = m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMeanFailures;
                                    dValue = Utils.FastParseDouble(strTempFieldValue);    // the new count
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMeanFailures = MergeMethods.MeanCalculation(
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMeanFailures,  // original Mean Amount
                                    Utils.FastParseDouble(strTempFieldValue),    // new Mean Amount
                                    (nPreviousSimulationValue),
                                    (nCurrentSimulationValue));
                                    break;
                                case 4:
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dSigmaFailures = MergeMethods.SigmaCalculation(
                                    dOldCount ,                              // the old count
                                    dValue ,                                 // the new count
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dSigmaFailures,    // original Sigma Amount
                                    Utils.FastParseDouble(strTempFieldValue),                                 // new Sigma Amount
                                    (nPreviousSimulationValue),
                                    (nCurrentSimulationValue));
                                    break;

                                case 5:
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMTTF = MergeMethods.MTCalculation(
                                        m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMTTF,      // original Mean amount
                                        Utils.FastParseDouble(strTempFieldValue),                                   // new Mean Amount
                                        dOldCount,                                                                  // the old count
                                        dValue,
                                        (nPreviousSimulationValue),
                                        (nCurrentSimulationValue));
                                    break;
                                case 6:
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMTTR = MergeMethods.MTCalculation(
                                        m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dMTTR,
                                        Utils.FastParseDouble(strTempFieldValue),
                                        dOldCount,                                                                   // the old count
                                        dValue,                                                                   // the new count
                                        (nPreviousSimulationValue),
                                        (nCurrentSimulationValue));
                                    break;
                                case 7:
                                    // Save the old absolute loss mean and then calc the new one 


                                    dOldAbsoluteMean = m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dAbsoluteLossMean;
                                    dValue = Utils.FastParseDouble(strTempFieldValue);    

                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dAbsoluteLossMean = MergeMethods.MeanCalculation(
                                    dOldAbsoluteMean,    // original Mean Amount
                                    dValue,    // new Mean Amount
                                    (nPreviousSimulationValue),
                                    (nCurrentSimulationValue));
                                    break;
                                case 8:
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dAbsoluteLossSigma = MergeMethods.SigmaCalculation(
                                    dOldAbsoluteMean,                                                         // original Mean Amount
                                    dValue,                                                                   // new Mean Amount
                                    m_dictComplexCriticality[m_nCount].m_dNrIDResults[nID].dAbsoluteLossSigma,                        // original Sigma Amount
                                    Utils.FastParseDouble(strTempFieldValue),                                 // new Sigma Amount
                                    (nPreviousSimulationValue),
                                    (nCurrentSimulationValue));
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);

                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Called as part of the file loading or file merging (completing) process - the main function to represent this class when interpreting or mergining a file.
        /// Switches on mode. Calls the respective loading or merging function.
        /// </summary>
        /// <param name="strLine"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool bRetVal = true;
            try
            {
                switch (mode)
                {
                    case BaseStream.Mode.Load:
                        {
                            bRetVal = InterpretTheLine(strLine);
                            // Counts every line of the loaded file. The merge pass uses this count
                            // to tell when one merged file has been fully consumed.
                            m_nMaxIterationsRequired++;
                            m_bLoaded = true;
                        }
                        break;
                    case BaseStream.Mode.Merge:
                        {
                            // On the first merge line after loading, the subnet index is reset so
                            // that the merged file's headers count from 0 again.
                            if (m_bLoaded)
                            {
                                m_nCount = -1;
                                m_bLoaded = false;
                            }
                            m_nIterationCounter++;
                            bRetVal = MergeTheLine(strLine);
                            // After as many merge lines as the loaded file had, the index resets
                            // for the next file. This only works if every merged file has exactly
                            // the same number of lines.
                            if (m_nMaxIterationsRequired == m_nIterationCounter)
                            {
                                m_nCount = -1;
                                m_nIterationCounter = 0;
                            }
                        }
                        break;
                    default:
                        bRetVal = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);

                bRetVal = false;
            }

            return bRetVal;

        }

        /// <summary>
        /// Simply Writes out the correct data and text to the correct position using Format statements.  Called toward the end of the whole merge process.
        /// </summary>
        /// <param name="swOutFile"></param>
        public override void Export(StreamWriter swOutfile)
        {
            double dComplexCritFailures = 0.0;
            double dComplexCritAbsoluteLossMean = 0.0;
            string strFormat = " 110:" + m_strHeader;
            string strRelativeLosses = "";
            string strMeanFailures = "";
            string strSigmaFailures = "";
            string strMTTF = "";
            string strMTTR = "";
            string strAbsoluteLossMean = "";
            string strAbsoluteLossSigma = "";

            try
            {
                foreach (int nNode in m_dictComplexCriticality.Keys)              // iterates through the subnets - any number - ~51 for amis6
                {
                    dComplexCritFailures = 0.0;
                    dComplexCritAbsoluteLossMean = 0.0;

                    // Subnets whose heading contains "Node" are written in scientific notation
                    // with the wider roll-up layout. Other subnets use fixed-point columns.
                    bool bIsSubNodeRollup = (m_dictComplexCriticality[nNode].strSubnetName.IndexOf("Node") != -1);

                    swOutfile.WriteLine(" 110:{0}", m_dictComplexCriticality[nNode].strSubnetName);
                    swOutfile.WriteLine(strFormat);

                    foreach (short nKey in m_dictComplexCriticality[nNode].m_dNrIDResults.Keys)     // iterates through the keys - 8 - doesn't matter for subnodes which have a single record.
                    {
                        strRelativeLosses = (bIsSubNodeRollup) ?
                            /*110:   0.000E+00 */  Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dRelativeLosses, 7, "E4")) :
                            /*110:  NaN        */  Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dRelativeLosses, 6, "F2");

                        strMeanFailures = (bIsSubNodeRollup) ?
                            /*110:   0.000E+00 */  Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMeanFailures, 7, "E4")) :
                            /*110:  NaN        */  Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMeanFailures, 6, "F2");

                        strSigmaFailures = (bIsSubNodeRollup) ?
                            /*110:   0.000E+00 */  Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dSigmaFailures, 7, "E4")) :
                            /*110:  NaN        */  Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dSigmaFailures, 6, "F1");

                        strMTTF = (bIsSubNodeRollup) ?
                            /*110:  0.000E+00  */  Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMTTF, 7, "E4")) :
                            /*110:  NaN        */  Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMTTF, 6, "F2");
                        
                        /*110:  0.000E+00  */
                        strMTTR = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMTTR, 7, "E4"));
                        /*110:  0.000E+00  */
                        strAbsoluteLossMean = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dAbsoluteLossMean, 7, "E4"));
                        /*110:   0.000E+00 */
                        strAbsoluteLossSigma = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dAbsoluteLossSigma, 7, "E4"));


                        // The exported TOTALS mean and absolute mean are sums of the merged per-ID
                        // values, not the merged dMeanTotal, which is never written.
                        dComplexCritFailures += m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dMeanFailures;
                        dComplexCritAbsoluteLossMean += m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].dAbsoluteLossMean;

                        /*110:  40|EXTERNAL FEED DOWNTIME                      |   0.000E+00 |   0.000E+00 |  0.000E+00 |  0.000E+00 |   0.000E+00 |   0.000E+00 |    0.000E+00*/
                        /*110:   7|WATER DRILLING                              |    0.00  |  0.000  |   0.0  |   0.0  |    0.000  |    0.000  |     0.0*/
                        swOutfile.WriteLine(
                            (bIsSubNodeRollup) ?
                                " 110:{0, 6}|{1, -45}| {2, -12} | {3, -11}|  {4, -12}| {5, -11}| {6, -11}| {7, -12}| {8}" :
                                " 110:{0, 4} |{1, -45}|{2, 6}  |{3, 6}|{4, 5} |{5, 6}|{6, 12}| {7, -12}| {8}",
                            m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].shortID,
                            m_dictComplexCriticality[nNode].m_dNrIDResults[nKey].strDescription,
                            strRelativeLosses, strMeanFailures, strSigmaFailures, strMTTF, strMTTR, strAbsoluteLossMean, strAbsoluteLossSigma);


                    }

                    string strComplexCritSigma = Utils.SafeString(m_dictComplexCriticality[nNode].dSigmaTotal, 3, "F1");

                    // Only the merged sigma total comes from the stored TOTALS data.
                    if (m_bShowTotals)
                    {
                        swOutfile.WriteLine(" 110:    TOTALS                                                    {0, 5} {1, 5}               {2,8}",
                                                            dComplexCritFailures.ToString("F1"),       // Mean
                                                            strComplexCritSigma,        // Sigma
                                                            dComplexCritAbsoluteLossMean.ToString("F3")       // Absolute loss mean
                                     );

                    }
                }
            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
    }
}
