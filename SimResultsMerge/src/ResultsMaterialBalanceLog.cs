using System;
using System.IO;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// Holds this section from the initial file only. Later files are ignored, and the lines are
    /// kept in a temporary file until Export.
    /// </summary>
    class ResultsMaterialBalanceLog : BaseStream
    {
        #region Fields

        protected string m_strTempStorageFileName = "";

        protected FileStream m_fileTempStream;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResMassBalanceLog;

        #endregion // Fields


        /// <summary>
        /// ResultsMaterialBalanceLog default constructor.
        /// </summary>
        public ResultsMaterialBalanceLog()
        {
        }

        // ---------------------------------------------------------------------------

        #region Public Interface

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Allows us to clean up resources before destruction.
        /// </summary>
        public override void Dispose()
        {
            if (null != m_fileTempStream)
            {
                m_fileTempStream.Dispose();
            }
            Utils.DeleteFile(m_strTempStorageFileName);
            base.Dispose();
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// This method processes one of the 481 ouput lines of an .ERF file and breaks down the data within into the corresponding values for validation.
        /// </summary>
        /// <param name="strLine">The line to be processed, should start with '481: '.</param>
        /// <param name="mode"></param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool lStatus = true;

            byte[] byBuffer = null;

            try
            {
                // Just copy all the lines of the initial file to a tempfile
                if (mode == Mode.Initial)
                {
                    // Create our temporary storage file on the first time through
                    if (m_fileTempStream == null)
                    {
                        m_strTempStorageFileName = Utils.CreateTempFileWithExtension(".tmp");

                        m_fileTempStream = new FileStream(m_strTempStorageFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    }

                    byBuffer = Utils.StrToByteArray(strLine + "\r\n");

                    // All we can do with the material balance log is simply save the lines
                    if (m_fileTempStream != null)
                    {
                        m_fileTempStream.Write(byBuffer, 0, byBuffer.GetLength(0));
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                lStatus = false;
            }

            return lStatus;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Writes the contents of the temporary storage file to the end of the .erf file.
        /// </summary>
        /// <param name="swOutfile">The StreamWriter on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            int nBytesRead = 0;
            string strCurrentLine = "";

            // Add the #switch before writing results
            // Fixes jira build 665 to 666
            MainForm.Global_Stream481 = true;

            try
            {
                if (swOutfile != null)
                {
                    // If no line ever arrived, the stream is null. The exception is then caught
                    // and only traced.
                    m_fileTempStream.Seek(0, SeekOrigin.Begin);

                    var byBuffer1 = new byte[10000];

                    // Copies in blocks of 10000 bytes, read as ASCII, so a line can be split
                    // across two blocks without any harm.
                    while ((nBytesRead = this.m_fileTempStream.Read(byBuffer1, 0, 10000)) > 0)
                    {
                        strCurrentLine = System.Text.Encoding.ASCII.GetString(byBuffer1, 0, nBytesRead);

                        swOutfile.Write(strCurrentLine);
                    }

                    m_fileTempStream.Close();
                    m_fileTempStream.Dispose();

                    Utils.DeleteFile(m_strTempStorageFileName);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Public Interface
    }

}
