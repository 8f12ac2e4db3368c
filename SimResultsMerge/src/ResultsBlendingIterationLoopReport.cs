/*
 * Collects the raw lines of stream 343 and writes them back without parsing any fields. During the
 * first file's pass (MERGE_NO_ACCUMULATOR), every line is kept, repeats included. In later passes
 * a line is appended only if identical text is not already stored. Export writes the stored lines
 * in the order they were kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SimStreams;

namespace SimResultsMerge
{
	/// <summary>
	/// Stats for stream 343.
	/// </summary>
	class ResultsBlendingIterationLoopReport : BaseStream
    {
        #region Data Members
        protected List<string> m_strListTheStreamLines;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBlendingIterationLoopReport;

        #endregion

        ///<summary>
        /// Actual constructor, used during runtime.
        ///</summary>
		public ResultsBlendingIterationLoopReport()
		{
            try
            {
                m_strListTheStreamLines = new List<string>();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }

		}
		
        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bReturn = true;

            try
            {
                // Contains compares whole lines exactly and scans the entire list, so the cost of
                // each call grows with the number of lines held. A line that differs from a stored
                // one by even one character is appended.
                if (!(m_strListTheStreamLines.Contains(strLine)) || (mode == Mode.MERGE_NO_ACCUMULATOR))
                {
                    m_strListTheStreamLines.Add(strLine);
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                bReturn = false;
            }
            return bReturn;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strLine in m_strListTheStreamLines)
                {
                    // Lines are written as stored, with no stream prefix added here.
                    swOutfile.WriteLine(strLine);
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
	}
}
