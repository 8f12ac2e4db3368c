/*
 * Two stream handlers keep a stream's text as-is across merged batches. ProcessLine is called once
 * per input line and appends it to a list owned by the instance, and Export later writes that list
 * line by line to the output writer. The list is never cleared, so Export belongs after every
 * batch has been fed in, and a second Export call writes the same content again. Neither class
 * reads the mode argument, so the first batch and later ones are handled alike.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace SimResultsMerge
{
    /// <summary>
    /// Passes the stream through unchanged. Every line from every batch is kept in arrival order,
    /// headers included, with no renumbering or merging.
    /// </summary>
    class ResultsSubnetAvailabilityLog : BaseStream
    {
        /// <summary>
        /// Created in the constructor, so ProcessLine and Export can use it without a null check.
        /// </summary>
        protected List<String> strListStreamContent;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResSubnetAvailabilityLog;

        public ResultsSubnetAvailabilityLog() : base()
        {
            strListStreamContent = new List<String>();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Returns false only if appending throws, and the error is traced when the trace switch
        /// allows it.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            try
            {
                // Each line is added as-is, whatever the mode, so repeated batch headers appear in
                // the output once per batch.
                strListStreamContent.Add(strLine);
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
        /// A null writer produces no output, and a failure partway through is traced and swallowed,
        /// leaving any lines already written in place.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                if (null != swOutfile)
                {
                    foreach (String strLine in strListStreamContent)
                    {
                        swOutfile.WriteLine(strLine);
                    }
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
    /// Passes the stream through unchanged. Lines from all batches are appended in arrival order
    /// and are neither deduplicated nor renumbered.
    /// </summary>
    class ResultsBufferLevelManagementOperationsLog : BaseStream
    {
        /// <summary>
        /// Grows by one entry per ProcessLine call and holds every batch's lines for the life of
        /// the instance.
        /// </summary>
        protected List<String> strListStreamContent;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBLMOperationsLog;

        public ResultsBufferLevelManagementOperationsLog() : base()
        {
            strListStreamContent = new List<String>();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            try
            {
                // Mode is ignored here too, so each batch's header lines appear again in the
                // output.
                strListStreamContent.Add(strLine);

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

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                if (null != swOutfile)
                {
                    foreach (String strLine in strListStreamContent)
                    {
                        swOutfile.WriteLine(strLine);
                    }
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
