/*
 * Merges several simulation-result streams, one class per text layout: each input line goes to
 * ProcessLine, and Export then writes the combined result. ProcessLine switches between header
 * mode and row mode on marker text. It keeps header lines only from the Mode.FIRST input and
 * stores data rows under their run number shifted by ResultsSpreadSheet.Global_nThisINITSCNumber -
 * 1. Average rows are folded into a running mean through MergeMethods.MeanCalculation, weighted by
 * the earlier and current run counts. Export reads only this accumulated state: it writes the
 * headers, the rows in ascending key order, the merged average and a standard deviation recomputed
 * per column from the stored rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimResultsMerge
{
    /// <summary>
    /// Merges the " 40:" stream, whose headers are framed by "===========" lines and whose rows are
    /// tab-separated; on export it also writes Upper and Lower rows set 1.96 standard deviations
    /// either side of the merged mean.
    /// </summary>
    class ResultsStreamPRDUMP : BaseStream
    {
        protected int m_nIndexSimNumberPlusINITSC;
        /// <summary>
        /// Counts "===========" lines seen in the current header; a separator after the rows
        /// starts the next batch's header again.
        /// </summary>
        protected int m_nCounter;
        /// <summary>
        /// Identifies which stream this merger handles.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStreamprdump;
        /// <summary>
        /// Header lines copied verbatim from the Mode.FIRST input only, so later inputs with the
        /// same header do not repeat it in the output.
        /// </summary>
        protected List<String> m_strListHeaders = new List<string>();
        /// <summary>
        /// Raw data rows keyed by their shifted run number; the sorted keys make Export write rows
        /// in ascending run order whatever order the inputs arrived in.
        /// </summary>
        protected SortedDictionary<int, string> m_dictData = new SortedDictionary<int, string>();
        /// <summary>
        /// Running merged mean per column, replaced by the first mean row and then combined with
        /// each later mean row.
        /// </summary>
        protected List<Double> m_listAverageRowVals = new List<Double>();
        /// <summary>
        /// Filled during Export by re-parsing the formatted st.dev line, then read back to build
        /// the Upper and Lower rows.
        /// </summary>
        protected List<Double> m_listStDevRowVals = new List<Double>();
        /// <summary>
        /// True while header lines are being read; false while data rows, the mean row and the
        /// closing separator are expected.
        /// </summary>
        protected bool m_bNextLineWillBeHeader = true;

        public ResultsStreamPRDUMP() : base()
        {

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Classifies one input line by the current mode: header lines are counted and kept, mean
        /// rows are merged, and lines carrying an integer run number are stored. Returns false if
        /// any step throws, for example on a duplicate run number or a mean row longer than the
        /// stored one.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            // Number of runs already merged before this input; for example 30 merged so far
            // including 10 in this input gives nNumSims = 20, the weight of the stored mean.
            int nNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;//nCurrentMergedSimulations = nNumberOfMergedSimulations - nThisNumberOfSimulationRuns
            int nThisNumberOfSimulacionRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Header lines from inputs other than the first are still scanned here so the
                // separator count advances and row mode starts at the right line.
                if(m_bNextLineWillBeHeader)
                {
                    if(Mode.FIRST == mode)
                    {
                        this.m_strListHeaders.Add(strLine);
                    }
                    // The header holds two separator lines; the first makes the counter 1, the
                    // second makes it 2 and ends the header.
                    if (strLine.Contains("==========="))
                    {
                        m_nCounter++;
                    }
                    if (2 == m_nCounter)
                    {
                        m_bNextLineWillBeHeader = false;
                    }
                }
                else if (strLine.Contains("==========="))
                {
                    // A separator after the rows is the first one of the next batch's header.
                    m_nCounter = 1;
                    m_bNextLineWillBeHeader = true;
                }
                else
                {
                    // The mean row is recognised anywhere in the line by the text "mean" and is
                    // never stored as a data row.
                    if(strLine.Contains("mean"))
                    {
                        // Splits on tabs and drops the first field, which holds the row label,
                        // leaving only the numeric column values.
                        List<Double> halfBinWidthListCurrent = Utils.ExtractDelimitedStrings(strLine, '\t', false, true).Skip(1).Select(x => Utils.FastParseDouble(x)).ToList<Double>();
                        // A fresh list is taken as-is for the first input or when nothing has been
                        // merged yet, so there is no earlier mean to weight.
                        if (Mode.FIRST==mode || 0 == m_listAverageRowVals.Count)
                        {
                            m_listAverageRowVals = halfBinWidthListCurrent;
                        }
                        else
                        {
                            // Merges column by column using this row's length, so every index must
                            // already exist in the stored list.
                            for (int i = 0; i < halfBinWidthListCurrent.Count; i++)
                            {
                                m_listAverageRowVals[i] = MergeMethods.MeanCalculation(m_listAverageRowVals[i], halfBinWidthListCurrent[i], nNumSims, nThisNumberOfSimulacionRuns);
                            }
                        }
                    }
                    else
                    {
                        // The run number is taken from the space-delimited field at index 1; lines
                        // where it does not parse as an integer are skipped silently.
                        String strINITSC = Utils.ExtractDelimitedString(strLine, ' ', 1, true, true);

                        int nINITSC = 0;
                        if (int.TryParse(strINITSC, out nINITSC))
                        {
                            //find the previous count of initial simulations
                            nINITSC += ResultsSpreadSheet.Global_nThisINITSCNumber - 1;
                            // Dictionary.Add throws on a key that is already present; the catch
                            // below then makes this call return false.
                            m_dictData.Add(nINITSC, strLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                // Signals the caller that this line was not merged; state changed before the
                // exception is kept.
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes the merged stream: headers, renumbered rows, a dash rule, the merged mean, a
        /// population standard deviation recomputed from the stored rows, and Upper and Lower bound
        /// rows derived from mean and deviation.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            string strFormattedLine = String.Empty;

            // The padding line is written before the null check below, so it relies on swOutfile
            // being set whenever this flag is on.
            if (MainForm.Global_Stream481)
            {
                swOutfile.WriteLine(strFormattedLine);//blank line padding
            }

            try
            {
                if (null != swOutfile)
                {
                    foreach (string strLine in m_strListHeaders)
                    {
                        swOutfile.WriteLine(strLine);
                    }

                    // Keys come out in ascending order, giving the merged rows one continuous run
                    // numbering.
                    foreach (int key in m_dictData.Keys)
                    {
                      strFormattedLine = m_dictData[key];
                        // Everything up to the first tab is the old label and run number; it is
                        // replaced by the merged key while the values after the tab are kept.
                        int nCharIndex = Utils.GetIndexOfNthOccurence(strFormattedLine, "\t", 1);
                        if (-1 != nCharIndex)
                        {
                            // The key is right-aligned in seven characters; for key 103 the line
                            // starts " 40:      103" followed by the original values.
                            strFormattedLine = String.Format(" 40:  {0,7}  {1} {2}", key, '\t', strFormattedLine.Substring(nCharIndex + 1));//+1 to remove the tab
                        }
                        else
                        {
                            // A row without a tab keeps only its new label and key.
                            strFormattedLine = String.Format(" 40:  {0,7}", key);
                        }
                        swOutfile.WriteLine(strFormattedLine);
                    }

                    strFormattedLine = " 40 :";
                    // Nine dashes per written column, and the last mean value is not written; with
                    // 11 stored means the rule holds 90 dashes.
                    for (int i = 0; i < (this.m_listAverageRowVals.Count - 1) * 9; i++)
                    {
                        strFormattedLine += "-";
                    }
                    swOutfile.WriteLine(strFormattedLine);

                    strFormattedLine = " 40:  mean :\t";
                    // Stops one short of the list so the last mean column is left out of the row,
                    // matching the width of the dash rule.
                    for (int i = 0; i < this.m_listAverageRowVals.Count - 1; i++)
                    {
                        // Scientific format with five decimals, e.g. 0.0123 becomes 1.23000E-02;
                        // the width of 1 in the format item adds no padding.
                        strFormattedLine += String.Format("  {0,1}", this.m_listAverageRowVals[i].ToString("0.00000E+00") + '\t');
                       
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());

                    //now , build a List<List<Double>> so that we hold all the times for each bin value
                    List<List<Double>> listStdDevColumns = new List<List<Double>>();
                    // Regroups the stored rows into columns so each column's spread can be
                    // measured across all merged runs.
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key]; ;
                        // Drops the label field before the first tab, as when parsing the mean
                        // row.
                        List<Double> dListRowValues = Utils.ExtractDelimitedStrings(strFormattedLine, '\t', false, true).Skip(1).Select(x => Utils.FastParseDouble(x)).ToList<Double>();

                        // The last value of each row is skipped so the deviation columns line up
                        // with the written mean columns.
                        for (int i = 0; i < dListRowValues.Count - 1; i++)
                        {
                            if (i >= listStdDevColumns.Count)
                            {
                                listStdDevColumns.Add(new List<double>());
                            }
                            listStdDevColumns[i].Add(dListRowValues[i]);
                        }
                    }

                    strFormattedLine = " 40: st.dev:\t";

                    for (int i = 0; i < listStdDevColumns.Count ; i++)
                    {
                        // Population standard deviation: the squared distances from the column
                        // mean are divided by the count, not count minus one; values 2 and 4 give
                        // mean 3, (1 + 1) / 2 = 1 and a result of 1.
                        Double STDDEV = Math.Sqrt(listStdDevColumns[i].Sum(d => Math.Pow(d - listStdDevColumns[i].Average(), 2)) / listStdDevColumns[i].Count());
                        strFormattedLine += String.Format("  {0,1}", STDDEV.ToString("0.00000E+00") + "\t");
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());

                    // Reads the deviations back from the line just built, after dropping the label
                    // field, so the bounds use exactly the rounded values that were written.
                    m_listStDevRowVals = Utils.ExtractDelimitedStrings(strFormattedLine, '\t', false, true).Skip(1).Select(x => Utils.FastParseDouble(x)).ToList<Double>();

                    // Each Upper entry pairs mean i with deviation i, so the deviation list needs
                    // at least as many entries as the written mean columns.
                    strFormattedLine = " 40: Upper :\t";
                    for (int i = 0; i < this.m_listAverageRowVals.Count - 1; i++)
                    {
                        Double dMean = this.m_listAverageRowVals[i];
                        Double dStdDev = m_listStDevRowVals[i];
                        // Upper bound is mean plus 1.96 deviations, capped at 100; mean 2.0 and
                        // deviation 0.5 give 2.98, while mean 99 and deviation 1 give 100.96,
                        // written as 100.
                        Double dValue = dMean + (1.96 * dStdDev);
                        if (dValue > 100.0)
                        {
                            dValue = 100.0;
                        }
                        strFormattedLine += String.Format("  {0,1}", dValue.ToString("0.00000E+00") + '\t');
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());

                    strFormattedLine = " 40: Lower :\t";
                    for (int i = 0; i < this.m_listAverageRowVals.Count - 1; i++)
                    {
                        Double dMean = this.m_listAverageRowVals[i];
                        Double dStdDev = m_listStDevRowVals[i];
                        // Lower bound is mean minus 1.96 deviations, floored at 0; mean 2.0 and
                        // deviation 0.5 give 1.02, while mean 0.5 and deviation 0.5 give -0.48,
                        // written as 0.
                        Double dValue = dMean - (1.96 * dStdDev);
                        if (dValue < 0.0)
                        {
                            dValue = 0.0;
                        }
                        strFormattedLine += String.Format("  {0,1}", dValue.ToString("0.00000E+00") + '\t');
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());
                }

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    // Export failures are only traced, and only when the trace switch reports
                    // errors; the output already written stays in the file.
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Merges the " 482:" pipe-separated lifecycle log, whose header ends at the "| Life Cycle"
    /// line and whose block ends at the Std Deviation row.
    /// </summary>
    class ResultsSubnetworkLifecycleLog : BaseStream
    {
        protected int m_nIndexSimNumberPlusINITSC; 
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResSubnetworkLifecycleLog;
        /// <summary>
        /// Header lines kept from the Mode.FIRST input only.
        /// </summary>
        protected List<String> m_strListHeaders = new List<string>();
        /// <summary>
        /// Raw rows keyed by shifted run number, written in ascending key order on export.
        /// </summary>
        protected SortedDictionary<int, string> m_dictData = new SortedDictionary<int, string>();
        /// <summary>
        /// Running merged mean per column from the Average rows.
        /// </summary>
        protected List<Double> m_listAverageRowVals = new List<Double>();
        /// <summary>
        /// Filled from the Std Deviation row of the first input only; Export writes a deviation
        /// recomputed from the stored rows instead.
        /// </summary>
        protected List<Double> m_listStDevRowVals = new List<Double>();
        /// <summary>
        /// True until a "| Life Cycle" line is seen and set back after the Std Deviation row, so
        /// the next input's header is read in header mode.
        /// </summary>
        protected bool m_bNextLineWillBeHeader = true;

        public ResultsSubnetworkLifecycleLog() : base()
        {
            
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Sorts one lifecycle line into header, Average, Std Deviation or data row; returns false
        /// if parsing or storing throws.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            // Example: 30 runs merged counting the 10 in this input gives nNumSims = 20 as the
            // weight of the stored mean.
            int nNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;//nCurrentMergedSimulations = nNumberOfMergedSimulations - nThisNumberOfSimulationRuns
            int nThisNumberOfSimulacionRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // In later inputs header lines are read only to find the end marker and are not
                // stored.
                if(m_bNextLineWillBeHeader)
                {
                    if(Mode.FIRST == mode)
                    {
                        this.m_strListHeaders.Add(strLine);
                    }
                    if (strLine.Contains("| Life Cycle"))//end of header info
                    {
                        m_bNextLineWillBeHeader = false;
                    }
                }
                else
                {
                    // The padded label text must match exactly, so a change in column width in the
                    // input would make the Average row be treated as a data row.
                    if(strLine.Contains("| Average         |"))
                    {
                        // Splits on pipes and skips the two leading fields, the text before the
                        // first pipe and the label column, leaving only the numeric values.
                        List<Double> dListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true).Skip(2).Select(x => Utils.FastParseDouble(x)).ToList<Double>();
                        // The first Average row, or any row while nothing is stored, replaces the
                        // list; later rows are merged into it position by position.
                        if (Mode.FIRST==mode || 0 == m_listAverageRowVals.Count)
                        {
                            m_listAverageRowVals = dListValuesOnLine;
                        }
                        else
                        {
                            for (int i = 0; i < dListValuesOnLine.Count; i++)
                            {
                                // Weights the stored mean by the runs merged before and the new
                                // value by this input's run count, through
                                // MergeMethods.MeanCalculation.
                                m_listAverageRowVals[i] =  MergeMethods.MeanCalculation(m_listAverageRowVals[i], dListValuesOnLine[i], nNumSims, nThisNumberOfSimulacionRuns);
                            }
                        }
                    }
                    else if (strLine.Contains("| Std Deviation   |"))//last line of headers / first row to parse
                    {
                        // Drops the same two leading fields as the Average row before parsing the
                        // values.
                        List<String> strListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }

                        int index = 0;
                        foreach (String strValue in strListValuesOnLine)//CollAvgs.Count HAS TO EQUAL CollData.Count
                        {
                            Double dValue = Utils.FastParseDouble(strValue);
                            // Only the first input's deviation values are recorded; later ones are
                            // parsed but not kept.
                            if (Mode.FIRST == mode)
                            {
                                m_listStDevRowVals.Add(dValue);
                            }
                            index++;
                        }
                        // The Std Deviation row closes a block, so the lines that follow are read
                        // as the next input's header until "| Life Cycle".
                        m_bNextLineWillBeHeader = true;
                    }
                    else
                    {
                        // The run number is the pipe-delimited field at index 1; separator or
                        // label lines that do not parse as integers are dropped.
                        String strINITSC = Utils.ExtractDelimitedString(strLine, '|', 1, false, false);

                        int nINITSC = 0;
                        if (int.TryParse(strINITSC, out nINITSC))
                        {
                            //find the previous count of initial simulations
                            nINITSC += ResultsSpreadSheet.Global_nThisINITSCNumber - 1;
                            // A repeated key throws from Dictionary.Add, and the catch turns that
                            // into a false return.
                            m_dictData.Add(nINITSC, strLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes headers, renumbered rows, the merged Average row and a Std Deviation row
        /// recomputed as a population deviation over the stored rows.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            string strFormattedLine = String.Empty;

            // Written before the null check on swOutfile.
            if (MainForm.Global_Stream481)
            {
                swOutfile.WriteLine(strFormattedLine);//blank line padding
            }

            try
            {
                if (null != swOutfile)
                {
                    foreach (string strLine in m_strListHeaders)
                    {
                        swOutfile.WriteLine(strLine);
                    }
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // The second pipe closes the run-number column; everything after it is
                        // kept as the row's values.
                        int nCharIndex = Utils.GetIndexOfNthOccurence(strFormattedLine, "|", 2);
                        if (-1 != nCharIndex)
                        {
                            // Rewrites the prefix and run-number column with the merged key
                            // right-aligned in seven characters, then appends the untouched
                            // remainder of the row.
                            strFormattedLine = String.Format(" 482: |  {0,7}        |{1}", key, strFormattedLine.Substring(nCharIndex + 1));//+1 to remove the pipe
                        }
                        else
                        {
                            strFormattedLine = String.Format(" 482: |  {0,7}", key);
                        }
                        swOutfile.WriteLine(strFormattedLine);
                    }

                    // The label text is padded to the same width as in the input so the merged row
                    // lines up with the header columns.
                    strFormattedLine = " 482: | Average         ";
                    foreach (Double dValue in m_listAverageRowVals)
                    {
                        // Each merged mean is written with five decimals, right-aligned in 19
                        // characters after a pipe; 1.5 becomes "1.50000".
                        strFormattedLine += String.Format("|    {0,19}", dValue.ToString("0.00000"));
                    }
                    strFormattedLine = strFormattedLine.TrimEnd() ;
                    
                    swOutfile.WriteLine(strFormattedLine);//each column header value accounted for in first line    

                    //now , build a List<List<Double>> so that we hold all the times for each bin value
                    List<List<Double>> listStdDevColumns = new List<List<Double>>();
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // Skips the same two leading fields as the Average row so column i here
                        // matches mean column i.
                        List<Double> dListRowValues = Utils.ExtractDelimitedStrings(strFormattedLine, '|', false, true).Skip(2).Select(x => Utils.FastParseDouble(x)).ToList<Double>();

                        // Rows with more values than earlier ones open new columns; shorter rows
                        // leave their missing columns with fewer samples.
                        for (int i = 0; i < dListRowValues.Count; i++)
                        {
                            if (i >= listStdDevColumns.Count)
                            {
                                listStdDevColumns.Add(new List<double>());
                            }
                            listStdDevColumns[i].Add(dListRowValues[i]);
                        }
                    }

                    strFormattedLine = " 482: | Std Deviation   ";

                    for(int i =0 ; i<listStdDevColumns.Count;i++)
                    {
                        // Population deviation over every stored value in the column, dividing by
                        // the count; 2 and 4 give 1.00000.
                        Double STDDEV = Math.Sqrt(listStdDevColumns[i].Sum(d => Math.Pow(d - listStdDevColumns[i].Average(), 2)) / listStdDevColumns[i].Count());
                        strFormattedLine += String.Format("|    {0,19}", STDDEV.ToString("0.00000"));
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }      
    }

    /// <summary>
    /// Merges the " 483:" pipe-separated lifecycle log with the same header, Average, Std Deviation
    /// and row layout as the " 482:" stream.
    /// </summary>
    class ResultsBulkTransportLifecycleLog : BaseStream
    {
        protected int m_nIndexSimNumberPlusINITSC; 
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBulkTransportLifecycleLog;
        /// <summary>
        /// Header lines kept from the Mode.FIRST input only.
        /// </summary>
        protected List<String> m_strListHeaders = new List<string>();
        /// <summary>
        /// Raw rows keyed by shifted run number, written in ascending key order.
        /// </summary>
        protected SortedDictionary<int, string> m_dictData = new SortedDictionary<int, string>();
        /// <summary>
        /// Running merged mean per column; built by appending during the first input and updated by
        /// position afterwards.
        /// </summary>
        protected List<Double> m_listAverageRowVals = new List<Double>();
        protected List<Double> m_listStDevRowVals = new List<Double>();
        /// <summary>
        /// True until "| Life Cycle" is seen; set back after the Std Deviation row.
        /// </summary>
        protected bool m_bNextLineWillBeHeader = true;

        public ResultsBulkTransportLifecycleLog() : base()
        {

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Sorts one line into header, Average, Std Deviation or data row; returns false if any
        /// step throws.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            // Example: 30 merged runs counting the 10 here gives nNumSims = 20.
            int nNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;//nCurrentMergedSimulations = nNumberOfMergedSimulations - nThisNumberOfSimulationRuns
            int nThisNumberOfSimulacionRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                if(m_bNextLineWillBeHeader)
                {
                    if(Mode.FIRST==mode)//add strLine only once
                    {
                        this.m_strListHeaders.Add(strLine);
                    }
                    if (strLine.Contains("| Life Cycle"))//end of header info
                    {
                        m_bNextLineWillBeHeader = false;
                    }
                }
                else
                {
                    if(strLine.Contains("| Average         |"))
                    {
                        // Removes the leading prefix and label fields, guarding each removal so a
                        // short line leaves an empty list rather than throwing.
                        List<String> strListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }

                        int index = 0;
                        foreach (String strValue in strListValuesOnLine)//CollAvgs.Count HAS TO EQUAL CollData.Count
                        {
                            Double dValue = Utils.FastParseDouble(strValue);
                            // In the first input the values are appended, so a second Average row
                            // there would lengthen the list instead of replacing it.
                            if (Mode.FIRST == mode)
                            {
                                m_listAverageRowVals.Add(dValue);
                            }
                            else
                            {
                                // Later inputs must have at least as many columns as the first,
                                // otherwise the index runs past the list and the catch returns
                                // false.
                                m_listAverageRowVals[index] = MergeMethods.MeanCalculation(m_listAverageRowVals[index], dValue, nNumSims, nThisNumberOfSimulacionRuns);
                            }
                            index++;
                        }
                    }
                    else if (strLine.Contains("| Std Deviation   |"))//second / last line of headers / first row to parse
                    {
                        // Drops the two leading fields as for the Average row.
                        List<String> strListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }

                        int index = 0;
                        foreach (String strValue in strListValuesOnLine)//CollAvgs.Count HAS TO EQUAL CollData.Count
                        {
                            Double dValue = Utils.FastParseDouble(strValue);
                            // Only the first input's deviations are kept; Export recomputes its
                            // own.
                            if (Mode.FIRST == mode)
                            {
                                m_listStDevRowVals.Add(dValue);
                            }
                            index++;
                        }
                        // Ends the block so the next input's header is read in header mode.
                        m_bNextLineWillBeHeader = true;
                    }
                    else
                    {
                        // The run number is the pipe-delimited field at index 1; non-integer lines
                        // are dropped.
                        String strINITSC = Utils.ExtractDelimitedString(strLine, '|', 1, false, false);

                        int nINITSC = 0;
                        if (int.TryParse(strINITSC, out nINITSC))
                        {
                            //find the previous count of initial simulations
                            nINITSC += ResultsSpreadSheet.Global_nThisINITSCNumber - 1;
                            // A duplicate key throws and makes this call return false.
                            m_dictData.Add(nINITSC, strLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes headers, renumbered rows, the merged Average row and a recomputed population Std
        /// Deviation row; unlike the " 40:" and " 482:" exports it writes no leading blank line.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            string strFormattedLine = String.Empty;

            try
            {
                if (null != swOutfile)
                {
                    foreach (string strLine in m_strListHeaders)
                    {
                        swOutfile.WriteLine(strLine);
                    }
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // The text after the second pipe is the row's values; the prefix and
                        // run-number column before it are rebuilt.
                        int nCharIndex = Utils.GetIndexOfNthOccurence(strFormattedLine, "|", 2);
                        if (-1 != nCharIndex)
                        {
                            // The key is right-aligned in seven characters, e.g. 103 as "    103".
                            strFormattedLine = String.Format(" 483: |  {0,7}        |{1}", key, strFormattedLine.Substring(nCharIndex + 1));//+1 to remove the pipe
                        }
                        else
                        {
                            strFormattedLine = String.Format(" 483: |  {0,7}", key);
                        }
                        swOutfile.WriteLine(strFormattedLine);
                    }

                    // The label is padded as in the input so the columns stay aligned.
                    strFormattedLine = " 483: | Average         ";
                    foreach (Double dValue in m_listAverageRowVals)
                    {
                        // Five decimals, right-aligned in 19 characters after each pipe.
                        strFormattedLine += String.Format("|    {0,19}", dValue.ToString("0.00000"));
                    }
                    strFormattedLine = strFormattedLine.TrimEnd();
                    
                    swOutfile.WriteLine(strFormattedLine);//each column header value accounted for in first line   

                    //now , build a List<List<Double>> so that we hold all the times for each bin value
                    List<List<Double>> listStdDevColumns = new List<List<Double>>();
                    // Regroups the stored rows into per-column lists for the deviation.
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // Skips the prefix and run-number fields, as when merging the Average row.
                        List<Double> dListRowValues = Utils.ExtractDelimitedStrings(strFormattedLine, '|', false, true).Skip(2).Select(x => Utils.FastParseDouble(x)).ToList<Double>();

                        for (int i = 0; i < dListRowValues.Count; i++)
                        {
                            if (i >= listStdDevColumns.Count)
                            {
                                listStdDevColumns.Add(new List<double>());
                            }
                            listStdDevColumns[i].Add(dListRowValues[i]);
                        }
                    }

                    strFormattedLine = " 483: | Std Deviation   ";

                    for (int i = 0; i < listStdDevColumns.Count; i++)
                    {
                        // Divides by the count, giving the population deviation; 2 and 4 give
                        // 1.00000.
                        Double STDDEV = Math.Sqrt(listStdDevColumns[i].Sum(d => Math.Pow(d - listStdDevColumns[i].Average(), 2)) / listStdDevColumns[i].Count());
                        strFormattedLine += String.Format("|    {0,19}", STDDEV.ToString("0.00000"));
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());

                }

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Merges the " 484:" pipe-separated lifecycle log, with the same layout and merge rules as the
    /// " 483:" stream.
    /// </summary>
    class ResultsBufferLevelManagementLifecycleLog : BaseStream
    {
        protected int m_nIndexSimNumberPlusINITSC; 
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBufferLevelManagementLifecycleLog;
        /// <summary>
        /// Header lines kept from the Mode.FIRST input only.
        /// </summary>
        protected List<String> m_strListHeaders = new List<string>();
        /// <summary>
        /// Raw rows keyed by shifted run number, exported in ascending order.
        /// </summary>
        protected SortedDictionary<int, string> m_dictData = new SortedDictionary<int, string>();
        /// <summary>
        /// Running merged mean per column, appended in the first input and updated by position
        /// afterwards.
        /// </summary>
        protected List<Double> m_listAverageRowVals = new List<Double>();
        protected List<Double> m_listStDevRowVals = new List<Double>();
        /// <summary>
        /// True until "| Life Cycle" is seen and again after each Std Deviation row.
        /// </summary>
        protected bool m_bNextLineWillBeHeader = true;

        public ResultsBufferLevelManagementLifecycleLog() : base()
        {

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Routes one line to header handling, mean merging, deviation capture or row storage;
        /// returns false if any step throws.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            // Example: 30 merged runs counting the 10 here leaves 20 as the weight of the stored
            // mean.
            int nNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;//nCurrentMergedSimulations = nNumberOfMergedSimulations - nThisNumberOfSimulationRuns
            int nThisNumberOfSimulacionRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                if(m_bNextLineWillBeHeader)
                {
                    if(Mode.FIRST == mode)
                    {
                        this.m_strListHeaders.Add(strLine);
                    }
                    if (strLine.Contains("| Life Cycle"))//end of header info
                    {
                        m_bNextLineWillBeHeader = false;
                    }
                }
                else
                {
                    // The padded label must match exactly for the row to be merged as an average.
                    if(strLine.Contains("| Average         |"))
                    {
                        List<String> strListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }

                        int index = 0;
                        foreach (String strValue in strListValuesOnLine)//CollAvgs.Count HAS TO EQUAL CollData.Count
                        {
                            Double dValue = Utils.FastParseDouble(strValue);
                            // First-input values are appended; later inputs overwrite each
                            // position with the weighted mean.
                            if (Mode.FIRST == mode)
                            {
                                m_listAverageRowVals.Add(dValue);
                            }
                            else
                            {
                                // A later input with more columns than the first runs past the
                                // list, and the catch returns false.
                                m_listAverageRowVals[index] = MergeMethods.MeanCalculation(m_listAverageRowVals[index], dValue, nNumSims, nThisNumberOfSimulacionRuns);
                            }
                            index++;
                        }

                    }
                    else if (strLine.Contains("| Std Deviation   |"))//second / last line of headers / first row to parse
                    {
                        // Drops the two leading fields before parsing the deviations.
                        List<String> strListValuesOnLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }
                        if (strListValuesOnLine.Count > 0)
                        {
                            strListValuesOnLine.RemoveAt(0);
                        }

                        int index = 0;
                        foreach (String strValue in strListValuesOnLine)//CollAvgs.Count HAS TO EQUAL CollData.Count
                        {
                            Double dValue = Utils.FastParseDouble(strValue);
                            if (Mode.FIRST == mode)
                            {
                                // Only the first input's deviations are kept; Export recomputes
                                // its own.
                                m_listStDevRowVals.Add(dValue);
                            }
                            index++;
                        }
                        // Returns to header mode so the next input's header lines are not taken as
                        // rows.
                        m_bNextLineWillBeHeader = true;
                    }
                    else
                    {
                        // The run number is the pipe-delimited field at index 1; non-integer lines
                        // are dropped.
                        String strINITSC = Utils.ExtractDelimitedString(strLine, '|', 1, false, false);

                        int nINITSC = 0;
                        if (int.TryParse(strINITSC, out nINITSC))
                        {
                            //find the previous count of initial simulations
                            nINITSC += ResultsSpreadSheet.Global_nThisINITSCNumber - 1;
                            // A duplicate key throws and makes this call return false.
                            m_dictData.Add(nINITSC, strLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes headers, renumbered rows, the merged Average row and a recomputed population Std
        /// Deviation row, with no leading blank line.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            string strFormattedLine = String.Empty;

            try
            {
                if (null != swOutfile)
                {
                    foreach (string strLine in m_strListHeaders)
                    {
                        swOutfile.WriteLine(strLine);
                    }
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // The values after the second pipe are kept and the part before it is
                        // rebuilt with the merged key.
                        int nCharIndex = Utils.GetIndexOfNthOccurence(strFormattedLine, "|", 2);
                        if (-1 != nCharIndex)
                        {
                            strFormattedLine = String.Format(" 484: |  {0,7}        |{1}", key, strFormattedLine.Substring(nCharIndex + 1));//+1 to remove the pipe
                        }
                        else
                        {
                            strFormattedLine = String.Format(" 484: |  {0,7}", key);
                        }
                        swOutfile.WriteLine(strFormattedLine);
                    }

                    // The label is padded to match the input's column width.
                    strFormattedLine = " 484: | Average         ";
                    foreach (Double dValue in m_listAverageRowVals)
                    {
                        strFormattedLine += String.Format("|    {0,19}", dValue.ToString("0.00000"));
                    }
                    strFormattedLine = strFormattedLine.TrimEnd();
                    swOutfile.WriteLine(strFormattedLine);//each column header value accounted for in first line    

                    //now , build a List<List<Double>> so that we hold all the times for each bin value
                    List<List<Double>> listStdDevColumns = new List<List<Double>>();
                    // Collects each column's values across all stored rows.
                    foreach (int key in m_dictData.Keys)
                    {
                        strFormattedLine = m_dictData[key];
                        // Skips the prefix and run-number fields so column indexes match the
                        // Average row.
                        List<Double> dListRowValues = Utils.ExtractDelimitedStrings(strFormattedLine, '|', false, true).Skip(2).Select(x => Utils.FastParseDouble(x)).ToList<Double>();

                        for (int i = 0; i < dListRowValues.Count; i++)
                        {
                            if (i >= listStdDevColumns.Count)
                            {
                                listStdDevColumns.Add(new List<double>());
                            }
                            listStdDevColumns[i].Add(dListRowValues[i]);
                        }
                    }

                    strFormattedLine = " 484: | Std Deviation   ";

                    for (int i = 0; i < listStdDevColumns.Count; i++)
                    {
                        // Population deviation over the column; values 2 and 4 give 1.00000.
                        Double STDDEV = Math.Sqrt(listStdDevColumns[i].Sum(d => Math.Pow(d - listStdDevColumns[i].Average(), 2)) / listStdDevColumns[i].Count());
                        strFormattedLine += String.Format("|    {0,19}", STDDEV.ToString("0.00000"));
                    }
                    swOutfile.WriteLine(strFormattedLine.TrimEnd());

                }

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }
}
