/*
 * Merges the multi-product revenue summary from several simulation streams into one averaged
 * table. ProcessLine sorts each line into one of these: column titles, the dashed separator, four
 * labelled annual totals, a two-field totals row, or a per-product row keyed by trimmed stream
 * reference. The Create pass sets every value and stores the text columns. Merge passes only
 * update the numbers, each through MergeMethods.MeanCalculation. The standard deviation instead
 * goes through MergeMethods.SigmaCalculation, using the volume mean from before that row's update.
 * Export writes headers, separator, product rows, separator, the totals row and the four annual
 * lines, each prefixed with ' 334:'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// One product row. Text fields come only from the Create stream; numeric fields are averaged
    /// across streams.
    /// </summary>
    public class ResultsMultiProductRevenueSummaryItem
    {

        // destination members

        public string strProductName
        {
            get { return m_strProductName; }
            set { m_strProductName = value; }
        }


        protected double m_dVolumeProducedMean;
        public double dVolumeProducedMean
        {
            get { return m_dVolumeProducedMean; }
            set { m_dVolumeProducedMean = value; }
        }


        /// <summary>
        /// Merged by SigmaCalculation, which also receives the volume mean before the update and
        /// this stream's volume for the same row.
        /// </summary>
        protected double m_dStandardDeviation;
        public double dStandardDeviation
        {
            get { return m_dStandardDeviation; }
            set { m_dStandardDeviation = value; }
        }


        /// <summary>
        /// Per-row units text from the fifth column. It is separate from the class-level m_strUnits
        /// used for the annual lines.
        /// </summary>
        public string strUnits
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }


        /// <summary>
        /// Zero stands for an empty feed cost column on input, and Export writes zero back as a
        /// blank column.
        /// </summary>
        protected double m_dFeedCost;
        public double dFeedCost
        {
            get { return m_dFeedCost; }
            set { m_dFeedCost = value; }
        }


        protected double m_dRevenue;
        public double dRevenue
        {
            get { return m_dRevenue; }
            set { m_dRevenue = value; }
        }


        protected string m_strProductName = "";
        protected string m_strUnits = "";

    }


    public class ResultsMultiProductRevenueSummary : BaseStream
    {

        /////////////////////////////////////////////////////////////////////////////////////////////////

        // members

        // the DICTIONARY for ALL the data is:
        protected Dictionary<string, ResultsMultiProductRevenueSummaryItem> m_dictMultiProductRevenueSummary;

        /// <summary>
        /// The two column title lines, kept from the Create stream only.
        /// </summary>
        protected List<string> m_strListHeaders;

        // here are some others
        protected double m_dAnnualFeedCost;
        /// <summary>
        /// These fields, together with m_dAnnualFeedCost, are single report-wide totals. Each is
        /// set on Create and averaged on Merge in the same way as the per-product numbers.
        /// </summary>
        protected double m_dAnnualSalesRevenue;
        protected double m_dNetRevenue;
        protected double m_dTotalNetRevenue;
        protected double m_dTotalFeedCost;
        protected double m_dTotalRevenue;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eMultiProductRevenueSummary;

        // some string constants
        protected string m_strSeparator = "";
        /// <summary>
        /// One units string shared by all four annual lines. Each annual line that carries units
        /// overwrites it during Create, so the last such line decides what Export appends.
        /// </summary>
        protected string m_strUnits = "";


        /////////////////////////////////////////////////////////////////////////////////////////////////

        // methods

        public ResultsMultiProductRevenueSummary()
        {
            try
            {

                m_dictMultiProductRevenueSummary = new Dictionary<string, ResultsMultiProductRevenueSummaryItem>();
                m_strListHeaders = new List<string>();

            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }


        public override void Dispose()
        {
            base.Dispose();
        }


        /// <summary>
        /// Returns false after tracing when anything throws, including a Merge row whose stream
        /// reference was not seen in Create; the exception is not rethrown. The order of tests
        /// matters: column titles first, then dashes, then empty lines, then the labelled totals,
        /// and only then pipe-separated rows.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool ret_val = true;
            string strThisRef;

            ResultsMultiProductRevenueSummaryItem destination_item = null;

            List<string> strListFields1 = new List<string>();
            List<string> strListFields2 = new List<string>();
            string strVal = "";

            // The feed cost after an empty column has been mapped to zero.
            double dCostVal = 0.0;

            // These carry the volume mean before the update and this stream's volume from field 2
            // to field 3 of the same row, where SigmaCalculation needs both.
            double dOldMean = 0.0;
            double dCurrentIterationVal = 0.0;

            // Both counts come from global merge state and are passed unchanged to every mean and
            // sigma calculation. With 10 simulations merged and 4 in this stream they are 6 and 4.
            int nRemainder = MainForm.Global_nCurrentMergedSimulations
                              - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nNumerator = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Only the two title lines are matched here. An empty line matches nothing in
                // these tests and is dropped by the empty check further down.
                if (strLine.IndexOf("|Stream Ref.") != -1
                    || strLine.IndexOf("|Volume Produced") != -1)
                {
                    // the header  - if headers - these can ONLY come from the MASTER stream
                    if (mode == Mode.Create)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }
                else if (strLine.IndexOf("-------") != -1)
                {
                    // - if headers - these can ONLY come from the MASTER stream
                    if (mode == Mode.Create)
                    {
                        // Any line containing seven dashes is the separator. Only the last one
                        // seen in Create is kept, already prefixed, and Export writes it both
                        // above and below the product rows.
                        m_strSeparator = " 334:";
                        m_strSeparator += strLine; ;
                    }
                }
                else if (strLine != "")
                {
                    #region Unit_Processing

                    // Annual lines are split on ':' and the value part is tested for a space. A
                    // bare number is parsed directly; otherwise the part is split on whitespace
                    // into number and units. For the sample line shown, the value part is split
                    // into 0 and '(Mbarrel)'.
                    if (strLine.IndexOf("Annual Feed Cost") != -1)
                    {
                        strListFields1 = Utils.ExtractDelimitedStrings(strLine, ':', true, true);
                        // Annual Feed Cost                   :            0 (Mbarrel)
                        if (strListFields1[1].IndexOf(' ') == -1)
                        {
                            // normal cost
                            if (mode == Mode.Create)
                            {
                                m_dAnnualFeedCost = Utils.FastParseDouble(strListFields1[1]);
                            }
                            else
                            {
                                m_dAnnualFeedCost = MergeMethods.MeanCalculation(m_dAnnualFeedCost, Utils.FastParseDouble(strListFields1[1]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        else
                        {
                            // value followed by units
                            strListFields2 = Utils.ExtractDelimitedStringsFromWhiteSpace(strListFields1[1], true, true);
                            if (mode == Mode.Create)
                            {
                                // Units are taken during Create only and are shared by all four
                                // annual lines.
                                m_strUnits = strListFields2[1];
                                m_dAnnualFeedCost = Utils.FastParseDouble(strListFields2[0]);
                            }
                            else
                            {
                                // Merge ignores the units text and averages only the number.
                                m_dAnnualFeedCost = MergeMethods.MeanCalculation(m_dAnnualFeedCost, Utils.FastParseDouble(strListFields2[0]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        strListFields1.Clear();
                    }
                    else if (strLine.IndexOf("Annual Sales revenue") != -1)
                    {
                        // Parsed the same way as the feed cost line. The match is case-sensitive,
                        // so the label must read 'Annual Sales revenue' exactly.
                        strListFields1 = Utils.ExtractDelimitedStrings(strLine, ':', true, true);
                        // Annual Sales revenue               :  94082030 (US$)
                        if (strListFields1[1].IndexOf(' ') == -1)
                        {
                            // normal cost
                            if (mode == Mode.Create)
                            {
                                m_dAnnualSalesRevenue = Utils.FastParseDouble(strListFields1[1]);
                            }
                            else
                            {
                                m_dAnnualSalesRevenue = MergeMethods.MeanCalculation(m_dAnnualSalesRevenue, Utils.FastParseDouble(strListFields1[1]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        else
                        {
                            // value followed by units
                            strListFields2 = Utils.ExtractDelimitedStringsFromWhiteSpace(strListFields1[1], true, true);
                            if (mode == Mode.Create)
                            {
                                m_strUnits = strListFields2[1];
                                m_dAnnualSalesRevenue = Utils.FastParseDouble(strListFields2[0]);
                            }
                            else
                            {
                                m_dAnnualSalesRevenue = MergeMethods.MeanCalculation(m_dAnnualSalesRevenue, Utils.FastParseDouble(strListFields2[0]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        strListFields1.Clear();
                    }
                    else if (strLine.IndexOf("Annual Net Revenue") != -1)
                    {
                        // 'Annual Net Revenue' and 'Total Net Revenue' are distinct substrings, so
                        // each of those lines lands in only one branch.
                        strListFields1 = Utils.ExtractDelimitedStrings(strLine, ':', true, true);
                        // Annual Net Revenue                 :  94082030 (US$)
                        if (strListFields1[1].IndexOf(' ') == -1)
                        {
                            // normal cost
                            if (mode == Mode.Create)
                            {
                                m_dNetRevenue = Utils.FastParseDouble(strListFields1[1]);
                            }
                            else
                            {
                                m_dNetRevenue = MergeMethods.MeanCalculation(m_dNetRevenue, Utils.FastParseDouble(strListFields1[1]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        else
                        {
                            // value followed by units
                            strListFields2 = Utils.ExtractDelimitedStringsFromWhiteSpace(strListFields1[1], true, true);
                            if (mode == Mode.Create)
                            {
                                m_strUnits = strListFields2[1];
                                m_dNetRevenue = Utils.FastParseDouble(strListFields2[0]);
                            }
                            else
                            {
                                m_dNetRevenue = MergeMethods.MeanCalculation(m_dNetRevenue, Utils.FastParseDouble(strListFields2[0]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        strListFields1.Clear();
                    }
                    else if (strLine.IndexOf("Total Net Revenue") != -1)
                    {
                        strListFields1 = Utils.ExtractDelimitedStrings(strLine, ':', true, true);
                        // Total Net Revenue                  :  94082030 (US$)
                        if (strListFields1[1].IndexOf(' ') == -1)
                        {
                            // normal cost
                            if (mode == Mode.Create)
                            {
                                m_dTotalNetRevenue = Utils.FastParseDouble(strListFields1[1]);
                            }
                            else
                            {
                                m_dTotalNetRevenue = MergeMethods.MeanCalculation(m_dTotalNetRevenue, Utils.FastParseDouble(strListFields1[1]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        else
                        {
                            // value followed by units
                            strListFields2 = Utils.ExtractDelimitedStringsFromWhiteSpace(strListFields1[1], true, true);
                            if (mode == Mode.Create)
                            {
                                m_strUnits = strListFields2[1];
                                m_dTotalNetRevenue = Utils.FastParseDouble(strListFields2[0]);
                            }
                            else
                            {
                                m_dTotalNetRevenue = MergeMethods.MeanCalculation(m_dTotalNetRevenue, Utils.FastParseDouble(strListFields2[0]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        strListFields1.Clear();
                    }
                    #endregion
                    else
                    {

                        // All remaining lines are split on '|'. Exactly two fields means the
                        // totals row of feed cost and revenue beneath the product table.
                        strListFields1 = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListFields1.Count == 2)
                        {
                            // feed cost and total revenue
                            if (mode == Mode.Create)
                            {
                                // Both totals are parsed directly; unlike the per-product feed
                                // cost, an empty column is not mapped to zero here.
                                m_dTotalFeedCost = Utils.FastParseDouble(strListFields1[0]);
                                m_dTotalRevenue = Utils.FastParseDouble(strListFields1[1]);
                            }
                            else
                            {
                                m_dTotalFeedCost = MergeMethods.MeanCalculation(m_dTotalFeedCost, Utils.FastParseDouble(strListFields1[0]),
                                                    nRemainder, nNumerator);
                                m_dTotalRevenue = MergeMethods.MeanCalculation(m_dTotalRevenue, Utils.FastParseDouble(strListFields1[1]),
                                                    nRemainder, nNumerator);
                            }
                        }
                        else
                        {

                            // Any other field count is treated as a product row, and the line is
                            // split again the same way. There is no count check, so missing
                            // trailing columns are simply skipped by the loop.
                            strListFields2 = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                            if (mode == Mode.Create)
                            {
                                // Only Create needs a new item. Merge writes to the stored item
                                // found by stream reference.
                                destination_item = new ResultsMultiProductRevenueSummaryItem();
                            }

                            strThisRef = "";
                            for (int nFieldCoutner = 0; nFieldCoutner < strListFields2.Count; ++nFieldCoutner)
                            {
                                strVal = strListFields2[nFieldCoutner];
                                // Field 1 is the stream reference. It is trimmed and set before
                                // the switch, so it is ready for fields 2 onward. It has no case
                                // of its own and falls to the default branch.
                                if (nFieldCoutner == 1)
                                {
                                    strThisRef = strVal.Trim();
                                }
                                switch (nFieldCoutner)
                                {
                                    case 0:     // strProductName
                                        if (mode != Mode.Create)
                                        {
                                            continue;
                                        }
                                        destination_item.strProductName = strVal;
                                        break;
                                    case 2:     // dVolumeProducedMean
                                        if (mode == Mode.Create)
                                        {
                                            destination_item.dVolumeProducedMean = Utils.FastParseDouble(strVal);
                                        }
                                        else
                                        {
                                            // The mean from before this stream is saved first. The
                                            // standard deviation case that follows needs it after
                                            // the mean has already been overwritten.
                                            dOldMean = m_dictMultiProductRevenueSummary[strThisRef].dVolumeProducedMean;
                                            dCurrentIterationVal = Utils.FastParseDouble(strVal);
                                            m_dictMultiProductRevenueSummary[strThisRef].dVolumeProducedMean =
                                                    MergeMethods.MeanCalculation(dOldMean, dCurrentIterationVal,
                                                                        nRemainder, nNumerator);
                                        }
                                        break;
                                    case 3:     // dStandardDeviation
                                        if (mode == Mode.Create)
                                        {
                                            destination_item.dStandardDeviation = Utils.FastParseDouble(strVal);
                                        }
                                        else
                                        {
                                            // Relies on case 2 having run earlier in this loop for
                                            // the same row. If the row has no volume column,
                                            // dOldMean and dCurrentIterationVal keep their initial
                                            // zero.
                                            m_dictMultiProductRevenueSummary[strThisRef].dStandardDeviation =
                                                    MergeMethods.SigmaCalculation(dOldMean, dCurrentIterationVal, m_dictMultiProductRevenueSummary[strThisRef].dStandardDeviation,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                        }
                                        break;
                                    case 4:     // strUnits
                                        if (mode != Mode.Create)
                                        {
                                            continue;
                                        }
                                        destination_item.strUnits = strVal;
                                        break;
                                    case 5:     // dFeedCost 
                                        // An empty feed cost column counts as zero in both modes,
                                        // so in Merge a zero is averaged in.
                                        if (strVal == "")
                                        {
                                            dCostVal = 0.0;
                                        }
                                        else
                                        {
                                            dCostVal = Utils.FastParseDouble(strVal);
                                        }
                                        if (mode == Mode.Create)
                                        {
                                            destination_item.dFeedCost = dCostVal;
                                        }
                                        else
                                        {
                                            m_dictMultiProductRevenueSummary[strThisRef].dFeedCost =
                                                    MergeMethods.MeanCalculation(m_dictMultiProductRevenueSummary[strThisRef].dFeedCost, dCostVal,
                                                                        nRemainder, nNumerator);
                                        }
                                        break;
                                    case 6:     // dRevenue
                                        if (mode == Mode.Create)
                                        {
                                            destination_item.dRevenue = Utils.FastParseDouble(strVal);
                                        }
                                        else
                                        {
                                            m_dictMultiProductRevenueSummary[strThisRef].dRevenue =
                                                    MergeMethods.MeanCalculation(m_dictMultiProductRevenueSummary[strThisRef].dRevenue,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                        }
                                        break;
                                    default:
                                        // no default actions
                                        continue;
                                }
                            }
                            // finally add this processed item to the all important dictionary
                            if (mode == Mode.Create)
                            {
                                // add this stream ref if not there already
                                if (!m_dictMultiProductRevenueSummary.ContainsKey(strThisRef))
                                {
                                    // A repeated stream reference in Create replaces the earlier
                                    // row, and the placeholder added here is overwritten straight
                                    // away.
                                    m_dictMultiProductRevenueSummary.Add(strThisRef, new ResultsMultiProductRevenueSummaryItem());
                                }
                                // and update it
                                m_dictMultiProductRevenueSummary[strThisRef] = destination_item;
                            }

                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                ret_val = false;
            }

            return ret_val;
        }



        public override void Export(StreamWriter swOutfile)
        {
            string strLine = "";
            string strVolProd = "";
            string strSD = "";
            string strFeedCost = "";
            string strRev = "";

            try
            {
                // write out headers
                foreach (string strThisHeader in m_strListHeaders)
                {
                    // All saved title lines are written first, each with the ' 334:' prefix.
                    strLine = " 334:" + strThisHeader;
                    swOutfile.WriteLine(strLine);
                }

                // the boring out dashes
                swOutfile.WriteLine(m_strSeparator);
                // Product rows follow the first separator. If Create saw no dashed line,
                // m_strSeparator is still empty and a blank line is written instead.
                foreach (string strThisKey in m_dictMultiProductRevenueSummary.Keys)
                {
                    // Volume is formatted with E5 and standard deviation with E3, then both pass
                    // through Utils.FormatWithScientificNotation.
                    strVolProd = Utils.SafeString(m_dictMultiProductRevenueSummary[strThisKey].dVolumeProducedMean, 6, "E5");
                    strSD = Utils.SafeString(m_dictMultiProductRevenueSummary[strThisKey].dStandardDeviation, 4, "E3");
                    strVolProd = Utils.FormatWithScientificNotation(strVolProd);
                    strSD = Utils.FormatWithScientificNotation(strSD);
                    // A feed cost of exactly zero is printed as a single space, so rows read with
                    // an empty feed cost column come out blank again.
                    if (m_dictMultiProductRevenueSummary[strThisKey].dFeedCost == 0)
                    {
                        strFeedCost = " ";
                    }
                    else
                    {
                        strFeedCost = Utils.SafeString(m_dictMultiProductRevenueSummary[strThisKey].dFeedCost, 6, "E6");
                        strFeedCost = Utils.FormatWithScientificNotation(strFeedCost);
                    }
                    strRev = Utils.SafeString(m_dictMultiProductRevenueSummary[strThisKey].dRevenue, 6, "E5");
                    strRev = Utils.FormatWithScientificNotation(strRev);
                    swOutfile.WriteLine(" 334: {0,-40}|{1,8}   |{2,14}  |{3,12}  | {4,-6}|{5,13} |{6,14}",
                                                m_dictMultiProductRevenueSummary[strThisKey].strProductName,
                                                strThisKey,
                                                strVolProd,
                                                strSD,
                                                m_dictMultiProductRevenueSummary[strThisKey].strUnits,
                                                strFeedCost,
                                                strRev);
                }
                swOutfile.WriteLine(m_strSeparator);
                // Writes the two values parsed from the two-field totals row, after the closing
                // separator.
                swOutfile.WriteLine(" 334:                                                                                            {0,13} |{1,14}",
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dTotalFeedCost, 6, "E5")),
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dTotalRevenue, 6, "E5")));
                // A leading space separates the units from the number. TrimEnd removes that space
                // again when no units were read, which leaves an empty suffix.
                m_strUnits = " " + m_strUnits;
                m_strUnits = m_strUnits.TrimEnd();
                swOutfile.WriteLine(" 334:");
                // Each annual total is right-aligned in 14 characters and followed by the shared
                // units text.
                swOutfile.WriteLine(" 334:                    Annual Feed Cost      :{0,14}{1}",
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dAnnualFeedCost, 6, "E5")), m_strUnits);
                swOutfile.WriteLine(" 334:                    Annual Sales revenue  :{0,14}{1}",
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dAnnualSalesRevenue, 6, "E5")), m_strUnits);
                swOutfile.WriteLine(" 334:                    Annual Net Revenue    :{0,14}{1}",
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dNetRevenue, 6, "E5")), m_strUnits);
                swOutfile.WriteLine(" 334:                    Total Net Revenue     :{0,14}{1}",
                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dTotalNetRevenue, 6, "E5")), m_strUnits);


            }
            catch (Exception exc)
            {
                // Errors are traced and swallowed. Lines already written stay in the file.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }    
}
