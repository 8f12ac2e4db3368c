/*
 * Merges the "Key Simulation Results" block of several simulation output files and writes the
 * merged block back out. ProcessLine is fed one line at a time: heading lines switch the section
 * held in m_strKeyIndicator, and data lines are split at colons and stored as
 * ResultsSimulationSummaryItem entries keyed by section and label. The mode passed with each line
 * decides whether a value is stored as read or combined with what is already stored. Weights come
 * from run counts in MainForm and ResultsSpreadSheet globals. Export writes whatever has been
 * merged so far, choosing a fixed column layout per label. Several MainForm globals are read or
 * changed along the way, and two static outage rates pass data between two lines of the same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// Holds the "Key Simulation Results" section while several output files are merged into one.
    /// The first file (Mode.eFromFile1) seeds every value; each later file is folded in, weighted
    /// by run counts, or combined as a max, min, sum or latest time. Values are keyed by section
    /// heading, then by the label left of the first colon.
    /// </summary>
    class ResultsSimulationSummary : BaseStream
    {
        /// <summary>
        /// Outer key is the section heading taken from a heading line. Inner key is the item label.
        /// Items are created on first sight and never removed, so a label met in any file stays in
        /// the merged output.
        /// </summary>
        private Dictionary<string, Dictionary<string, ResultsSimulationSummaryItem>> m_dictSimulationResultsSummary;
        /// <summary>
        /// The section of the most recent heading line. Every following data line is routed by this
        /// value until the next heading replaces it.
        /// </summary>
        private string m_strKeyIndicator = "";

        /// <summary>
        /// Every instance starts with the eKPI stream number. The field is protected, so derived
        /// classes can see it, and nothing in this class changes it after initialisation.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eKPI;

        /// <summary>
        /// These are static, so they are shared by all instances. They carry the outages/annum
        /// figures of the merged-so-far data and of the current file to the "average  duration of
        /// outages" line, which is weighted by them.
        /// </summary>
        static double m_File1AverageOutagesPerAnnum;
        /// <summary>
        /// Only the merge branch of the "average nr. outages/annum" line writes these rates, and
        /// only the merge branch of the duration line reads them. First-file processing leaves
        /// whatever values an earlier instance or file left behind.
        /// </summary>
        static double m_File2AverageOutagesPerAnnum;
        /// <summary>
        /// Creates the empty section map. Sections and items appear in it only as ProcessLine meets
        /// them, so a new instance exports just the title lines.
        /// </summary>
        public ResultsSimulationSummary()
        {
            // A failure is traced and swallowed, so construction never throws. The map then keeps
            // its default null, and any later ProcessLine call that reaches it fails inside its
            // own try and returns false.
            try
            {
                m_dictSimulationResultsSummary = new Dictionary<string, Dictionary<string, ResultsSimulationSummaryItem>>();
            }
            catch (Exception exc)
            {
                // Tracing depends on the TraceError setting of the switch returned by
                // MainForm.GetTraceSwitch. With it off, the exception leaves no record at all.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
        /// <summary>
        /// Only forwards to BaseStream.Dispose. The merged map and the static outage rates are left
        /// as they are.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// Handles one line of the section and returns false if parsing threw. Updates already made
        /// to the dictionary before the throw are kept. In eFromFile1 mode values are stored as
        /// read; in any other mode they are merged into what is stored.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            // Stays true on every path except the catch block, so skipped, ignored and
            // unrecognised lines all report success.
            bool bRet = true;
            // The three split results stay null unless a case fills them. tempList1 holds the
            // colon split of the whole line, while tempList2 and tempList3 hold finer splits of
            // its value piece.
            List<string> tempList1 = null;
            List<string> tempList2 = null;
            List<string> tempList3 = null;
            // Stays empty unless the line is accepted as an item label. No inner case label is
            // empty, and the substring tests in the default branches find nothing in an empty
            // string, so the line is then dropped.
            string strKeyDataPiece = "";

            // This assumes Global_nCurrentMergedSimulations already includes this file's runs, so
            // subtracting gives the runs merged before it. Example: 300 merged in total with 100
            // in this file gives 200 past and 100 current.
            int nTimePassed_Past = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            // This file's run count is the weight for the value just read. The same pair of counts
            // is passed to every weighted merge below.
            int nTimePassed_Current = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            // Scratch text for the joined QA status and for the rebuilt start and finish times.
            string strTempStatus = "";

            // Everything from the first split to the last store sits in one try, so a malformed
            // line never stops the merge. A null strLine throws at the first IndexOf and is
            // reported as false.
            try
            {
                // The title, the ===== underline, blank lines and the bare " 150:" prefix carry no
                // data. They only flag that the section was met, and Export writes its own title
                // and underline.
                if (strLine.IndexOf("Key Simulation Results") != -1 ||
                    strLine.IndexOf("==========") != -1 ||
                    strLine == "" ||
                    strLine == " 150:")
                {
                    // Only these skipped lines set the flag. Data lines never do, so it records
                    // that a title, underline, blank or bare prefix line was met.
                    MainForm.Global_Stream150 = true;
                    // Returning before the split leaves m_strKeyIndicator unchanged, so a blank
                    // line between items does not end the current section.
                    return bRet;
                }
                // Splitting at every colon puts the text before the first colon in piece 0, the
                // label in piece 1 and the value text in piece 2. Labels with a sub-name and
                // values holding clock times produce further pieces. A line with no colon has no
                // piece 1, so the index below throws and the line reports false.
                tempList1 = Utils.ExtractDelimitedStrings(strLine, ':');
                // A heading line splits into exactly two pieces with no '-' after the colon. It
                // switches the current section and creates its dictionary once, so a heading
                // repeated in a later file reuses the same entries.
                if (tempList1.Count == 2 && tempList1[1].IndexOf('-') == -1)
                {
                    // With exactly two pieces the last piece is piece 1, the heading text itself.
                    // It replaces the section for all following lines. Lines under a heading that
                    // no case below handles match nothing and are dropped, but the heading still
                    // gets its own empty dictionary.
                    m_strKeyIndicator = tempList1[tempList1.Count - 1];
                    if (!m_dictSimulationResultsSummary.ContainsKey(m_strKeyIndicator))
                        m_dictSimulationResultsSummary[m_strKeyIndicator] = new Dictionary<string, ResultsSimulationSummaryItem>();
                }
                // A heading line also reaches this switch. Its piece 1 is the section name just
                // added as an outer key, so each section's ContainsKey test on the outer map turns
                // it away before it can become an item. A data line met before any heading has an
                // empty section and matches no case.
                switch (m_strKeyIndicator)
                {
                    // Export writes only the four labels below for this section. Any other label
                    // still gets an empty item from the step that follows, but that item is never
                    // written.
                    case "Revenue Statistics":
                        // This tests the outer section dictionary, not the items. If a label
                        // matches a section name, strKeyDataPiece stays empty and no case below
                        // matches. The same check recurs in every section.
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            strKeyDataPiece = tempList1[1];
                            // Because items are created on first sight, a label that first appears
                            // in a later file starts from the item's defaults and then goes
                            // through the merge branch, not the first-file branch.
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        switch (strKeyDataPiece)
                        {
                            case "Annual Feed Cost":
                            case "Annual Sales revenue":
                            case "Annual Net Revenue":
                            case "Total Net Revenue":
                                // The text after the colon is expected as "value units". Units are
                                // kept only from the first file, and later files just merge the
                                // number.
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                // The unit token tempList2[1] must exist in the first file. If it
                                // is missing, the index throws after dValue is already stored, and
                                // the line reports false.
                                if (mode == Mode.eFromFile1)
                                {
                                    // Example: a value text of "1.50E+06 units" stores 1.5E+06 as
                                    // dValue and "units" as strUnits.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strUnits = tempList2[1];
                                }
                                else
                                {
                                    // Only the number is merged. strUnits keeps the first file's
                                    // text even if a later file prints another unit.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                         MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                      Utils.FastParseDouble(tempList2[0]),
                                                                      nTimePassed_Past, nTimePassed_Current);
                                }
                                // These Clear calls only empty lists that are local to this call.
                                // The next call builds new lists, so nothing is carried from line
                                // to line.
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                        }
                        break;
                    // Labels are registered the same way as in the revenue section. Labels outside
                    // the cases below and outside the default's substrings get an item that Export
                    // never writes.
                    case "Production Statistics":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            strKeyDataPiece = tempList1[1];
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        switch (strKeyDataPiece)
                        {
                            case "vol swell delta feeds & sales":
                                // The part before '%' is the percentage. The part after it starts
                                // with a second number followed by free text, which is kept as
                                // information from the first file.
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], '%');
                                tempList3 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList2[1], false);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    // AdditionalValue holds the number after the '%'. Export
                                    // prints it in scientific notation after the percentage.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue = Utils.FastParseDouble(tempList3[0]);
                                    string temp = "";
                                    // The tokens after that number are appended with nothing
                                    // inserted between them. The joined text is set only in the
                                    // first file.
                                    foreach (string item in tempList3.Skip(1)) temp += item;
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = temp;
                                }
                                else
                                {
                                    // The percentage and the second number are each merged on
                                    // their own with the same run weights. The description text
                                    // stays as the first file left it.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList2[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue,
                                                                     Utils.FastParseDouble(tempList3[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                tempList3.Clear();
                                break;
                            // The layout is the same as the line above. The description tokens,
                            // however, are rejoined one at a time with a space before each.
                            case "potential sales efficiency":
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], '%');
                                tempList3 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList2[1]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue = Utils.FastParseDouble(tempList3[0]);
                                    // Each token after the number is appended with a leading
                                    // space, so the stored text begins with a space. This happens
                                    // only for the first file, so the text is not duplicated by
                                    // later files.
                                    for (int nIndex = 1; nIndex < tempList3.Count; nIndex++)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation =
                                            m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation + " " + tempList3[nIndex];
                                }
                                else
                                {
                                    // Later files merge both numbers by run weight and leave the
                                    // description text untouched.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList2[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue,
                                                                     Utils.FastParseDouble(tempList3[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                tempList3.Clear();
                                break;
                            case "total shutdown time":
                            case "average efficiency":
                            case "average/required":
                            case "Average/Plant Capacity":
                                // The layout is "value % +/- sigma": tempList2[0] is the mean and
                                // tempList3[1] is the sigma. Both literal markers are stored so
                                // Export can rebuild the same line.
                                double d1 = 0, sigma1 = 0;
                                // Example: for "95.000 % +/- 1.234 %", the mean 95.000 comes from
                                // tempList2[0], the text before the first '%'. The sigma 1.234
                                // comes from tempList3[1], the piece after "+/-" in the text that
                                // follows that '%'.
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], '%');
                                tempList3 = Utils.ExtractDelimitedStrings(tempList2[1], "+/-");
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue = Utils.FastParseDouble(tempList3[1]);
                                    // These fixed markers are what Export prints around the mean
                                    // and sigma. Later files never reset them.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = " %";
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strAdditionalInformation = " +/-";
                                }
                                else
                                {
                                    d1 = Utils.FastParseDouble(tempList2[0]);
                                    // Despite its name, sigma1 holds the previous mean. It must be
                                    // captured before dValue is overwritten, because
                                    // SigmaCalculation needs both the old mean and the new one.
                                    sigma1 = m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue;
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                         MergeMethods.MeanCalculation(sigma1, d1, nTimePassed_Past, nTimePassed_Current);
                                    // The combined sigma uses the old and new means and sigmas
                                    // with the same run weights as the mean.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue =
                                         MergeMethods.SigmaCalculation(sigma1, d1,
                                         m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].AdditionalValue,
                                         Utils.FastParseDouble(tempList3[1]),
                                         nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                tempList3.Clear();
                                break;
                            case "actual volume produced":
                            case "total production losses":
                            case "average loss/annum":
                                // Only the first token is the number. The remaining tokens are
                                // joined without spaces and kept as the unit text from the first
                                // file.
                                tempList2 = Utils.ExtractDelimitedStringsFromFirstWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    string temp = "";
                                    foreach (string item in tempList2.Skip(1)) temp += item;
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = temp;
                                }
                                else
                                {
                                    // Later files merge only the number. The unit text joined from
                                    // the first file stays as stored.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList2[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // Before the merge, the stored value is the run-weighted result of
                            // earlier files. The new file's figure joins it with that file's run
                            // count.
                            case "average nr. lost quotas/annum":
                                // The whole text after the colon is parsed as the number, so this
                                // line carries no unit.
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                }
                                else
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList1[2]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                tempList1.Clear();
                                break;
                            // Parsed and merged exactly like the lost-quota line above. Export
                            // passes the "F1" format for both lines.
                            case "freq. of quota losses/annum":
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                }
                                else
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList1[2]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                tempList1.Clear();
                                break;
                            // Only the first two tokens are used: the number and one unit token.
                            // Any further tokens on the line are dropped.
                            case "Potential Volume":
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList2[1];
                                }
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                     Utils.FastParseDouble(tempList2[0]),
                                                                     nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // This case label has two spaces between "average" and "duration", as
                            // does the longest-duration label. The input must match exactly for
                            // the case to be taken.
                            case "average  duration of outages":
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    // In the first file the duration is stored as read. The static
                                    // rates are neither read nor set here.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList2[1];
                                }
                                else
                                {
                                    // The mean duration is weighted by how many outages each side
                                    // contributed, which is outages/annum times runs, not by runs
                                    // alone. Example: 4 h at 2/annum over 200 runs and 10 h at
                                    // 5/annum over 100 runs gives (4·400 + 10·500) / 900 ≈ 7.33 h.
                                    // The static rates are set by "average nr. outages/annum", so
                                    // that line must come earlier in the same file.
                                    double dTotalOutages = m_File1AverageOutagesPerAnnum * nTimePassed_Past + m_File2AverageOutagesPerAnnum * nTimePassed_Current;

                                    // With no outages on either side, the weight total is zero.
                                    // The average is then set to 0 rather than dividing by zero.
                                    if (dTotalOutages > 0)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            (m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue * m_File1AverageOutagesPerAnnum * nTimePassed_Past
                                             + Utils.FastParseDouble(tempList2[0]) * m_File2AverageOutagesPerAnnum * nTimePassed_Current) / dTotalOutages;
                                    else
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = 0;
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // The maximum keeps the first file's unit text. Only the number is
                            // compared, so a later file printed in other units would be compared
                            // as if the units were the same.
                            case "longest  duration of outages":
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList2[1];
                                }
                                else
                                {
                                    // The longest outage over all files is simply the maximum.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        Math.Max(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                 Utils.FastParseDouble(tempList2[0]));
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // This label has a single space before "duration", unlike the two
                            // duration labels above.
                            case "shortest duration of outages":
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList2[1];
                                }
                                else
                                {
                                    // Zero is treated as "no outage recorded" and never wins the
                                    // minimum. A positive value replaces a stored zero. A zero in
                                    // the new file leaves the stored value unchanged.
                                    if (m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue > 0
                                        && Utils.FastParseDouble(tempList2[0]) > 0)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            Math.Min(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                            Utils.FastParseDouble(tempList2[0]));
                                    else if (Utils.FastParseDouble(tempList2[0]) > 0)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            Utils.FastParseDouble(tempList2[0]);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            case "average nr. outages/annum":
                                // In the first file only the rate is stored. The statics are not
                                // set, because the first file's duration line does not read them.
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                else
                                {
                                    // The rates are saved before dValue is overwritten so the
                                    // duration line can weight by them. The merged rate is the
                                    // run-weighted mean. Example: 2.0 over 200 runs and 5.0 over
                                    // 100 runs gives (400 + 500) / 300 = 3.0. If both run counts
                                    // are zero, the division is 0/0 and gives NaN.
                                    m_File1AverageOutagesPerAnnum = m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue;
                                    m_File2AverageOutagesPerAnnum = Utils.FastParseDouble(tempList1[2]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        (m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue * nTimePassed_Past
                                         + Utils.FastParseDouble(tempList1[2]) * nTimePassed_Current) / (nTimePassed_Past + nTimePassed_Current);
                                }
                                tempList1.Clear();
                                break;
                            case "nr. ocs ramping occurred":
                                // This counts, in every mode, how many times this line was seen
                                // across all files.
                                MainForm.Global_nNumstr150++;
                                // The count is read from the first token of the value text. Any
                                // trailing text is ignored.
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        Utils.FastParseDouble(tempList2[0]);
                                }
                                else
                                {
                                    // The status is raised only when the file being merged is the
                                    // last of the set.
                                    if (MainForm.Global_nTotNumFiles == MainForm.Global_nFileNum)
                                        MainForm.Global_nStatus = 150;

                                    // Although the line is a count, it is merged as a run-weighted
                                    // mean, so the merged value need not be whole.
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = MergeMethods.MeanCalculation(
                                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                Utils.FastParseDouble(tempList2[0]),
                                                nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // A label that contains neither volume phrase is stored as an empty
                            // item but is neither merged nor written. The spacing inside the
                            // search strings, including the three spaces in "Flared   Volume",
                            // must match the input exactly.
                            default:
                                // These labels vary, so they are matched by substring rather than
                                // by an exact case.
                                if (strKeyDataPiece.IndexOf("Produced Volume") != -1 || strKeyDataPiece.IndexOf("Flared   Volume") != -1)
                                {
                                    // A fourth piece means the label carries a sub-name after a
                                    // second colon. The number then moves to piece 3. Only the
                                    // first sub-name seen is kept globally, for Export to append.
                                    if (tempList1.Count == 4) // the parameter with name ie " Produced Volume : Steam "
                                    {
                                        // In this layout piece 2 is the sub-name and piece 3 the
                                        // value text.
                                        tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[3]);
                                        // The test is on the global, so another sub-name on a
                                        // later volume line or file is recorded only after Export
                                        // has cleared the earlier one.
                                        if (String.IsNullOrEmpty(MainForm.Global_ExtraLabel))
                                            MainForm.Global_ExtraLabel = tempList1[2].ToString();
                                    }
                                    else
                                        tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);

                                    if (mode == Mode.eFromFile1)
                                    {
                                        // The number and a single unit token come from the first
                                        // file. The unit is not updated later.
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            Utils.FastParseDouble(tempList2[0]);
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation =
                                            tempList2[1];
                                    }
                                    else
                                    {
                                        // Later files merge only the number, with the same run
                                        // weights as the other production items.
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                                                         Utils.FastParseDouble(tempList2[0]),
                                                                         nTimePassed_Past, nTimePassed_Current);
                                    }
                                    tempList1.Clear();
                                    tempList2.Clear();
                                }
                                break;
                        }
                        break;
                    // Labels are registered as in the sections above. Only the two repair labels,
                    // the manhours label and labels containing "max nr. level" are filled and
                    // written.
                    case "Maintenance Statistics":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        switch (strKeyDataPiece)
                        {
                            // Both repair lines carry a number and one unit token, and Export
                            // writes them with the same "F2" layout.
                            case "Repair delay indicator":
                            case "repair delays from shift stops":
                                tempList2 = Utils.ExtractDelimitedStringsFromWhiteSpace(tempList1[2]);
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList2[1];
                                }
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue, Utils.FastParseDouble(tempList2[0]),
                                            nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // The whole value piece is parsed, so this line carries no unit. The
                            // figure is averaged by runs, not summed over files.
                            case "Total manhours expended":
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue, Utils.FastParseDouble(tempList1[2]),
                                            nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                break;
                            default:
                                // Level labels vary, so they are matched by substring. The merged
                                // value is the maximum over files.
                                if (strKeyDataPiece.IndexOf("max nr. level") != -1)
                                {
                                    // Export casts this value to int, so any fraction is dropped
                                    // on output.
                                    if (mode == Mode.eFromFile1)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                    else
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                            Math.Max(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue, Utils.FastParseDouble(tempList1[2]));
                                }
                                break;
                        }

                        break;
                    case "Miscellaneous":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        // Every label in this section already has an item from the step above. The
                        // switch only adds text for the one known message, and the others stay
                        // empty but are still written.
                        switch (strKeyDataPiece)
                        {
                            case "A ~NORMAL~ steady-state has not been found, using utilisations at start-up as Norms":
                                // This message has no value. Only its presence is recorded, and
                                // Export writes every Miscellaneous label as it stands.
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = strKeyDataPiece;
                                tempList1.Clear();
                                break;
                        }
                        break;
                    // Items are keyed by the full label, so each phase variant has its own entry
                    // and its own merge history.
                    case "QA Checks":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        // A "(Phase ...)" suffix is cut off only to select the case. The item
                        // stays stored under the full label, so each phase is merged separately.
                        string strTempKeyData = strKeyDataPiece.Contains("(Phase") ? Utils.ExtractDelimitedString(strKeyDataPiece, '(') : strKeyDataPiece;
                        switch (strTempKeyData)
                        {
                            case "Delta Material Balance":
                                // The number comes first and the rest is joined without spaces as
                                // status text. The text is kept from the first file only.
                                tempList2 = Utils.ExtractDelimitedStringsFromFirstWhiteSpace(tempList1[2]);
                                // strTempStatus is emptied before the tokens are appended, so text
                                // from an earlier line cannot leak in.
                                if (mode == Mode.eFromFile1)
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                    strTempStatus = "";
                                    foreach (string item in tempList2.Skip(1)) strTempStatus += item;
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = strTempStatus;
                                }
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                            Utils.FastParseDouble(tempList2[0]),
                                            nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // Only the part before '%' is used. Export prints the '%' sign itself.
                            case "Delta Material Balance %":
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], '%');
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                            Utils.FastParseDouble(tempList2[0]),
                                            nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            case "Max Material Balance per Life":
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], '%');
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                else
                                {
                                    // The merged value is the largest across files, not an
                                    // average.
                                    if (Utils.FastParseDouble(tempList2[0]) > m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue)
                                        m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList2[0]);
                                }
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            // The count of instabilities is merged as a run-weighted mean, so it
                            // can become fractional.
                            case "Nr. Blending Instabilities":
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                else
                                {
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue =
                                        MergeMethods.MeanCalculation(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue,
                                            Utils.FastParseDouble(tempList1[2]),
                                            nTimePassed_Past, nTimePassed_Current);
                                }
                                tempList1.Clear();
                                break;
                        }
                        break;
                    case "Model Contents":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            // Model contents are taken from the first file only. Later files leave
                            // the stored counts as they are.
                            if (mode == Mode.eFromFile1)
                            {
                                strKeyDataPiece = tempList1[1];
                                // The indexer creates or replaces the item. A label repeated
                                // within the first file keeps its last value.
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue = Utils.FastParseDouble(tempList1[2]);
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = "";
                            }
                        }
                        // This Clear runs for every line of this section, including later-file
                        // lines that stored nothing.
                        tempList1.Clear();
                        break;
                    case "Process Characteristics":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            // A fresh item replaces any stored one each time, so the last file's
                            // text wins. A label with no text after the colon gets no information,
                            // and Export then writes it as a sub-line.
                            strKeyDataPiece = tempList1[1];
                            m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                            // Only a line that splits into exactly three pieces carries text. A
                            // line with more pieces, such as text holding a colon, is stored with
                            // no information and is written as a sub-line.
                            if (tempList1.Count == 3)
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = tempList1[2];
                        }
                        break;
                    // Items are registered as in the other sections. The four labels below are
                    // combined by sum or time comparison, not by run weight.
                    case "General":
                        if (!m_dictSimulationResultsSummary.ContainsKey(tempList1[1]))
                        {
                            strKeyDataPiece = tempList1[1];
                            if (!m_dictSimulationResultsSummary[m_strKeyIndicator].ContainsKey(strKeyDataPiece))
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece] = new ResultsSimulationSummaryItem();
                        }
                        switch (strKeyDataPiece)
                        {
                            case "Total nr. of events":
                                // Event counts are summed over files in every mode, not averaged,
                                // so the total reflects all merged runs.
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue += Utils.FastParseDouble(tempList1[2]);
                                break;
                            case "Computer usage":
                                // CPU time is summed across files. The unit text is set once from
                                // the first file.
                                tempList2 = Utils.ExtractDelimitedStrings(tempList1[2], "CPU seconds");
                                // The unit text is fixed rather than read from the line. The
                                // number is the piece before "CPU seconds".
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = " CPU seconds";
                                // Unlike the weighted items, this += also runs for the first file,
                                // so the first value is added to the new item's starting dValue.
                                m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].dValue += Utils.FastParseDouble(tempList2[0]);
                                tempList1.Clear();
                                tempList2.Clear();
                                break;
                            case "Run started at":
                                // The time itself holds colons, so the split broke it apart.
                                // Pieces 2 to 4 are joined back, which requires at least five
                                // pieces on the line.
                                strTempStatus = tempList1[2] + ":" + tempList1[3] + ":" + tempList1[4];

                                // In later files the stored text is replaced by whatever
                                // Utils.LatestTimeAndDateComparison returns for the stored and new
                                // rebuilt times.
                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = strTempStatus;
                                else
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation =
                                        Utils.LatestTimeAndDateComparison(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation, strTempStatus);
                                tempList1.Clear();
                                break;
                            // Rebuilt from pieces 2 to 4 and merged the same way as the start
                            // time.
                            case "Run finished at":
                                strTempStatus = tempList1[2] + ":" + tempList1[3] + ":" + tempList1[4];

                                if (mode == Mode.eFromFile1)
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation = strTempStatus;
                                else
                                    m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation =
                                        Utils.LatestTimeAndDateComparison(m_dictSimulationResultsSummary[m_strKeyIndicator][strKeyDataPiece].strInformation, strTempStatus);
                                tempList1.Clear();
                                break;
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // The trace is gated as in the constructor. bRet becomes false, which is the only
                // failure signal the caller gets.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bRet = false;
            }
            // A false result leaves the stores already made by this line in place, and any section
            // switch it made stays active for the following lines.
            return bRet;
        }

        /// <summary>
        /// Writes the merged section in the same fixed-column layout, with the " 150:" prefix on
        /// every line. Sections and items come out in the dictionaries' key enumeration order. A
        /// format error ends the export after tracing, with whatever lines were already written
        /// left in the file.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            // Holds each QA label with any phase suffix removed. It is reused across items only to
            // choose a layout.
            string strTemp = "";

            // The title is written here because ProcessLine skips the title and underline lines
            // when reading.
            swOutfile.WriteLine(" 150: Key Simulation Results");
            swOutfile.WriteLine(" 150: ======================");
            // The blank prefix line separates the underline from the first section's heading.
            swOutfile.WriteLine(" 150:");

            try
            {
                foreach (string mainKey in m_dictSimulationResultsSummary.Keys)
                {
                    // Every section, including one that no case below handles or that has no
                    // items, still gets a blank line and its heading.
                    swOutfile.WriteLine(" 150:");
                    swOutfile.WriteLine(" 150: {0}", mainKey);
                    // Each section case writes only the labels it recognises. Other stored labels
                    // are passed over silently.
                    switch (mainKey)
                    {
                        case "Revenue Statistics":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                switch (subKey)
                                {
                                    case "Annual Feed Cost":
                                    case "Annual Sales revenue":
                                    case "Annual Net Revenue":
                                    case "Total Net Revenue":
                                        // The label is left-aligned in 32 columns and the value
                                        // right-aligned in 14, followed by the first file's units.
                                        swOutfile.WriteLine(" 150:     {0, -32}:{1,14} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strUnits);
                                        break;
                                }
                            }
                            break;
                        case "Production Statistics":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                switch (subKey)
                                {
                                    case "vol swell delta feeds & sales":
                                        // The percentage is formatted with "F3" and the second
                                        // number in scientific notation, followed by the first
                                        // file's description.
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8}  % {2, 9} {3}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 4, "F3"),
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].AdditionalValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "total shutdown time":
                                    case "average efficiency":
                                    case "average/required":
                                    case "Average/Plant Capacity":
                                        // A NaN sigma, for example from zero weights, is written
                                        // as 0.000 so the column stays numeric.
                                        string strFileNominal = Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].AdditionalValue, 4, "F3");
                                        // {2} appears twice: strInformation (" %") follows both
                                        // the mean and the sigma, recreating "value % +/- sigma
                                        // %".
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8} {2} {3}  {4, 5}{2}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 4, "F3"),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation,
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strAdditionalInformation,
                                                            strFileNominal == "NaN" ? "0.000" : strFileNominal);
                                        break;
                                    // These three labels share one layout: the label in 30
                                    // columns, the value right-aligned in 12, then the unit text
                                    // kept from the first file.
                                    case "actual volume produced":
                                        swOutfile.WriteLine(" 150:     {0, -30}  : {1,12}  {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "total production losses":
                                        swOutfile.WriteLine(" 150:     {0, -30}  : {1,12}  {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "average loss/annum":
                                        swOutfile.WriteLine(" 150:     {0, -30}  : {1,12}  {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    // Written with the "F1" format in an 8-column field and no
                                    // unit, matching how the value was read.
                                    case "average nr. lost quotas/annum":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1,8}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 2, "F1")));
                                        break;
                                    case "freq. of quota losses/annum":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1,8}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 2, "F1")));
                                        break;
                                    // The potential-volume and duration lines use a 22-column
                                    // label. The three duration lines pass "E4" rather than "E9".
                                    case "Potential Volume":
                                        swOutfile.WriteLine(" 150:     {0, -22}:  {1,11} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "average  duration of outages":
                                        swOutfile.WriteLine(" 150:     {0, -22}:  {1,11} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E4")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "longest  duration of outages":
                                        swOutfile.WriteLine(" 150:     {0, -22}:  {1,11} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E4")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "shortest duration of outages":
                                        swOutfile.WriteLine(" 150:     {0, -22}:  {1,11} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E4")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    // The merged rate is written with "E4" and no unit, since none
                                    // was read.
                                    case "average nr. outages/annum":
                                        swOutfile.WriteLine(" 150:     {0, -30}: {1, 11}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E4")));
                                        break;
                                    // The run-weighted mean of the ramping count is passed with
                                    // the "0" format.
                                    case "nr. ocs ramping occurred":
                                        swOutfile.WriteLine(" 150:     {0, -21}:{1, 11}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, "0"));
                                        break;
                                    // strInformation here was built with a space before each
                                    // token, so the format places {3} right after the number with
                                    // no gap of its own.
                                    case "potential sales efficiency":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8}  %  {2, 9}{3}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 4, "F3"),
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].AdditionalValue, 5, "E4")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    default:
                                        // Only labels containing a volume phrase are written. They
                                        // are the same labels that ProcessLine filled in its
                                        // default branch.
                                        if (subKey.IndexOf("Produced Volume") != -1 || subKey.IndexOf("Flared   Volume") != -1)
                                        {
                                            string strTemp1 = subKey;
                                            // The stored sub-name is appended to the first
                                            // matching volume line only. It is then cleared, so
                                            // later volume lines and later exports do not repeat
                                            // it.
                                            if (!String.IsNullOrEmpty(MainForm.Global_ExtraLabel))
                                            {
                                                strTemp1 = strTemp1 + " : " + MainForm.Global_ExtraLabel;
                                                MainForm.Global_ExtraLabel = String.Empty;
                                            }
                                            // strTemp1 is the label, with the sub-name added only
                                            // on the first volume line written since the sub-name
                                            // was last set.
                                            swOutfile.WriteLine(" 150:     {0, -30}  : {1, 9}  {2}", strTemp1,
                                                                Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")),
                                                                m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        }
                                        break;
                                }
                            }
                            break;
                        case "Maintenance Statistics":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                switch (subKey)
                                {
                                    // Both repair lines use "F2" in a 7-column field, followed by
                                    // the stored unit token.
                                    case "Repair delay indicator":
                                        swOutfile.WriteLine(" 150:     {0, -30}: {1, 7} {2}", subKey,
                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, "F2"),
                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "repair delays from shift stops":
                                        swOutfile.WriteLine(" 150:     {0, -30}: {1, 7} {2}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, "F2"),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    // The manhours total has no unit and is written in scientific
                                    // notation in an 11-column field.
                                    case "Total manhours expended":
                                        swOutfile.WriteLine(" 150:     {0, -30}: {1, 11}", subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 5, "E9")));
                                        break;
                                    default:
                                        // Labels are matched by the same substring used when
                                        // reading, and the merged maximum is written as an
                                        // integer.
                                        if (subKey.IndexOf("max nr. level") != -1)
                                            swOutfile.WriteLine(" 150:     {0, -30}:{1, 5}", subKey, (int)m_dictSimulationResultsSummary[mainKey][subKey].dValue);
                                        break;
                                }
                            }
                            break;
                        // Both branches write the bare label, so every stored label in this
                        // section is printed without a value.
                        case "Miscellaneous":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                switch (subKey)
                                {
                                    case "A ~NORMAL~ steady-state has not been found, using utilisations at start-up as Norms":
                                        swOutfile.WriteLine(" 150:     {0, -30}", subKey);
                                        break;
                                    default:
                                        swOutfile.WriteLine(" 150:     {0, -30}", subKey);
                                        break;
                                }
                            }
                            break;
                        case "QA Checks":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                // The phase suffix is stripped only to pick the format. The full
                                // label is still written.
                                if (subKey.Contains("(Phase"))
                                    strTemp = Utils.ExtractDelimitedString(subKey, '(');
                                else
                                    strTemp = subKey;
                                switch (strTemp)
                                {
                                    // The status text from the first file follows the merged
                                    // value.
                                    case "Delta Material Balance":
                                        swOutfile.WriteLine(" 150:     {0, -30}  : {1, 14} {2}",
                                                            subKey,
                                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 8, "E9")),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "Delta Material Balance %":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8}  %",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 4, "F3"));
                                        break;
                                    case "Max Material Balance per Life":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8}  %",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 4, "F3"));
                                        break;
                                    // The count is passed to Utils.SafeString with an empty format
                                    // string.
                                    case "Nr. Blending Instabilities":
                                        swOutfile.WriteLine(" 150:     {0, -30}  :{1, 8}",
                                                            subKey, Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, ""));
                                        break;
                                }
                            }
                            break;
                        // Every stored item is written as a plain number. Only labels read from
                        // the first file exist here.
                        case "Model Contents":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                swOutfile.WriteLine(" 150:     {0, -30}  :{1, 6}",
                                                    subKey,
                                                    Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, ""));
                            }
                            break;
                        case "Process Characteristics":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                // This label heads a following list, so it is written with a "-"
                                // and no value.
                                if (subKey == "Keywords used in model")
                                    swOutfile.WriteLine(" 150:     {0, -23}:-", subKey);
                                else
                                {
                                    // Items with text are written as label and text. Items without
                                    // text become indented sub-lines, mirroring how ProcessLine
                                    // stored them.
                                    if (m_dictSimulationResultsSummary[mainKey][subKey].strInformation != "")
                                        swOutfile.WriteLine(" 150:     {0, -32}:  {1}",
                                                            subKey,
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                    else
                                        swOutfile.WriteLine(" 150:          {0, -27}",
                                                            subKey);
                                }
                            }
                            break;
                        case "General":
                            foreach (string subKey in m_dictSimulationResultsSummary[mainKey].Keys)
                            {
                                switch (subKey)
                                {
                                    // The summed event total is written without a unit.
                                    case "Total nr. of events":
                                        swOutfile.WriteLine(" 150:     {0, -21}:{1, 11}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, ""));
                                        break;
                                    // The " CPU seconds" text is left-aligned in 11 columns right
                                    // after the summed number.
                                    case "Computer usage":
                                        swOutfile.WriteLine(" 150:     {0, -21}:{1, 11}{2, -11}",
                                                            subKey,
                                                            Utils.SafeString(m_dictSimulationResultsSummary[mainKey][subKey].dValue, 3, "F2"),
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    // The start and finish times are written exactly as stored,
                                    // with no reformatting.
                                    case "Run started at":
                                        swOutfile.WriteLine(" 150:     {0, -21}:   {1}",
                                                            subKey,
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                    case "Run finished at":
                                        swOutfile.WriteLine(" 150:     {0, -21}:   {1}",
                                                            subKey,
                                                            m_dictSimulationResultsSummary[mainKey][subKey].strInformation);
                                        break;
                                }
                            }
                            break;
                    }// switch (mainKey)
                }
            }
            catch (Exception exc)
            {
                // The trace is gated as above. Nothing is rethrown, so the caller learns that
                // output stopped early only from the trace.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }       
    }
}
