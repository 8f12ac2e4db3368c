/*
 * Collects production profile lines from every input file, in every mode, and renumbers each "Life
 * Cycle Nr." header with one counter shared across files, so the merged output counts life cycles
 * continuously; Export writes the lines back in arrival order.
 */
namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    class ResultsProductionProfile : BaseStream
    {
        protected List<string> m_strLines = new List<string>();

        protected int m_iCurrentSim;

        public override
        bool
        ProcessLine(string strLine, Mode mode)
        {
            try
            {
                if (strLine.IndexOf("Life Cycle Nr.") != -1)
                {
                    // The file's own number is discarded; pre-increment makes the first header 1,
                    // and {0,4} right-aligns it in four characters, e.g. the third header from any
                    // file becomes " 108: Life Cycle Nr. :   3".
                    strLine = String.Format(" 108: Life Cycle Nr. :{0, 4}", ++m_iCurrentSim);
                }
                m_strLines.Add(strLine);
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
