namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Collects warning lines from all batches and writes each distinct line once, in the order it
    /// was first seen.
    /// </summary>
    class ResultsWarning : BaseStream
    {
        #region "Properties"
        protected List<string> ListOfResultsWarning;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eWarning;
        #endregion

        #region "Construction & Destruction"
        public ResultsWarning()
            : base()
        {
            ListOfResultsWarning = new List<string>();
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

            try
            {
                //No need to interpret this one, as it doesn't have any header information, so we just keep adding the reports as we go.
                //duplicate removal
                if (false == ListOfResultsWarning.Contains(strLine))
                {
                    //We are interested in anything to do with errors an warnings
                    //If they aren't there then don't care.  If they aren't in the initial merge report
                    //as being a unique store, we don't wish to use it this this time around.
                    ListOfResultsWarning.Add(strLine);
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
                    foreach (string strLine in ListOfResultsWarning)
                    {
                        swOutfile.WriteLine(strLine);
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
