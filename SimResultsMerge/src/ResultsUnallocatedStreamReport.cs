/*
 * Carries the unallocated stream report through the merge as raw text rather than parsed fields.
 * In Create mode every line is kept, duplicates included. In the other mode a line is added only
 * when an identical line is not already held, so lines unique to later streams are appended after
 * the Create lines. Export writes the kept lines back exactly as read, with no prefix added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace SimResultsMerge
{
    internal class ResultsUnallocatedStreamReport : BaseStream
    {

        /////////////////////////////////////////////////////////////////////////////////////////////////

        // members

        protected List<string> m_strListTheStreamLines;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eUnallocatedStreamReport;


        /////////////////////////////////////////////////////////////////////////////////////////////////

        // methods

        public ResultsUnallocatedStreamReport()
        {
            try
            {
                m_strListTheStreamLines = new List<string>();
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


        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool ret_val = true;

            // this is a bit cack handed at the moment - but at least its very easy and fast

            try
            {
                // List.Contains compares whole strings and scans the list from the start, so each
                // Merge line costs time in proportion to the number of lines already stored.
                if (!m_strListTheStreamLines.Contains(strLine) || mode == Mode.Create)
                {
                    m_strListTheStreamLines.Add(strLine);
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
            try
            {

                // write out the "stream" complete
                foreach (string strThisLine in m_strListTheStreamLines)
                {
                    // Lines were stored untouched by ProcessLine, so they are written exactly as
                    // they were read.
                    swOutfile.WriteLine(strThisLine);
                }


            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }

    }    
}
