/*
 * Merges a scanner report by keeping one finish time and every other line. ResultsScannerItem is
 * the store: the time string plus a list of lines. ResultsScanner.ProcessLine sends a "Run
 * Finished At" line to the time (Interpret sets it, other modes combine it with the stored value
 * through Utils.LatestTimeAndDateComparison) and appends any other line to the list in every mode.
 * Export writes one rebuilt finish-time line followed by all stored lines, so the input files' own
 * finish lines never reach the output.
 */
namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    class ResultsScannerItem
    {
        #region "Properties"
        protected string m_strTimeAndDate;

        public string strTimeAndDate
        {
            get { return m_strTimeAndDate; }
            set { m_strTimeAndDate = value; }
        }

        /// <summary>
        /// Left null by the item itself; ResultsScanner's constructor assigns the list, and an item
        /// created elsewhere needs one before lines are added.
        /// </summary>
        public List<string> m_strListLineStore;
        #endregion
    }

    class ResultsScanner : BaseStream
    {
        #region "Properties"
        ResultsScannerItem m_scannerItemListStreamStore;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eScanner;
        #endregion

        #region "Construction & Destruction"
        public ResultsScanner()
            : base()
        {
            m_scannerItemListStreamStore = new ResultsScannerItem();
            m_scannerItemListStreamStore.m_strListLineStore = new List<string>();
        }

        public override
        void
        Dispose()
        {
            base.Dispose();
        }
        #endregion

        public override
        bool
        ProcessLine(string strLine, Mode mode)
        {
            Boolean bSuccess = true;
            List<string> strTempList = new List<string>();

            try
            {
                //First Logical action is to look at the formatted line
                //Run Finished At      : 10: 9:24
                if (-1 != strLine.IndexOf(@"Run Finished At      :"))
                {
                    //We need to store the information, but only when our mode tells us to
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "Run Finished At      :", true, true);
                    // Piece [1] is the text after the marker; before any Interpret line has been
                    // seen the stored time is null, and that null is what the comparison receives.
                    if (mode == Mode.Interpret)
                    {
                        m_scannerItemListStreamStore.strTimeAndDate = strTempList[1];
                    }
                    else
                    {
                        m_scannerItemListStreamStore.strTimeAndDate = Utils.LatestTimeAndDateComparison(m_scannerItemListStreamStore.strTimeAndDate, strTempList[1]);
                    }
                }
                else
                {
                    // Kept unchanged from every file with no duplicate removal, so a line repeated
                    // across inputs appears once per file.
                    m_scannerItemListStreamStore.m_strListLineStore.Add(strLine);
                }
            }
            catch (Exception eX)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }

        public override
        void
        Export(StreamWriter swOutfile)
        {
            try
            {
                if (null != swOutfile)
                {
                    //We need to display the merged time
                    swOutfile.WriteLine(@"  97:Run Finished At      :   {0}", m_scannerItemListStreamStore.strTimeAndDate);
                    foreach (string str in m_scannerItemListStreamStore.m_strListLineStore)
                    {
                        swOutfile.WriteLine(str);
                    }
                }
            }
            catch (Exception eX)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
            }
        }
    }
}
