namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Collects ordered warnings and errors from all batches and writes each distinct line once, in
    /// the order it was first seen, which keeps the first batch's order.
    /// </summary>
    class ResultsOrderedWarningsErrors : BaseStream
    {
        #region "Properties"
        protected List<string> ListOfResultsOrderedWarningsErrors;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eOrderedWarningsErrors;
        #endregion

        #region "Construction & Destruction"
        public ResultsOrderedWarningsErrors()
            : base()
        {
            ListOfResultsOrderedWarningsErrors = new List<string>();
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
                if (false == ListOfResultsOrderedWarningsErrors.Contains(strLine))
                {
                    //We are interested in anything to do with errors an warnings
                    //If they aren't there then don't care.  If they aren't in the initial merge report
                    //as being a unique store, we don't wish to use it this this time around.
                    ListOfResultsOrderedWarningsErrors.Add(strLine);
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
                    foreach (string strLine in ListOfResultsOrderedWarningsErrors)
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
