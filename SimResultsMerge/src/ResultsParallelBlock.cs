/*
 * Keeps a block of result lines verbatim from the first, interpreted file only: ProcessLine stores
 * lines in Interpret mode and ignores them in every other mode, and Export writes the stored lines
 * back in arrival order.
 */
namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    class ResultsParallelBlock : BaseStream
    {
        protected List<string> m_strLines = new List<string>();

        public override
        bool
        ProcessLine(string strLine, Mode mode)
        {
            try
            {
                // Lines seen in Merge or any other mode are dropped but still reported as success,
                // so later files add nothing to this block.
                if (mode == Mode.Interpret)       
                {
                    m_strLines.Add(strLine);
                }
            }
            catch (Exception eX)
            {
                MainForm.WriteBatchManagerLogMessage(eX);
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
                return false;
            }

            return true;
        }

        public override
        void
        Export(StreamWriter swOutfile)
        {
            try
            {
                // With no stored lines nothing is written; otherwise a null writer throws here and
                // the exception is only logged.
                foreach (string str in m_strLines)
                {
                    swOutfile.WriteLine(str);
                }
            }
            catch (Exception eX)
            {
                MainForm.WriteBatchManagerLogMessage(eX);
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
            }
        }
    }
}
