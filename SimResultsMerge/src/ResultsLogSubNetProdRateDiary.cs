namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Gathers one report section from every batch, keyed by renumbered simulation number, and
    /// writes each simulation's block from its own temp file so overlapping batches keep separate
    /// blocks.
    /// </summary>
    class ResultsLogSubNetProdRateDiary : BaseStream
    {

        #region "Properties"
        /// <summary>
        /// Header lines are kept only from the first file read in Interpret mode and are printed
        /// once on export.
        /// </summary>
        protected List<string> m_strListHeaders = new List<string>();
        /// <summary>
        /// SortedDictionary makes Export write the blocks in ascending simulation order, whatever
        /// order the batches arrived in.
        /// </summary>
        protected SortedDictionary<Int32, FileStream> m_dictCycleStreams;
        /// <summary>
        /// Temp file paths are kept apart from the streams so the files can still be deleted after
        /// their streams are closed.
        /// </summary>
        protected Dictionary<Int32, string> m_dictTempFilePath;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eLogSubNetProdRateDiary;

        protected bool m_bPassedTheHeader = false;
        protected Int32 m_nSimNumCount = 0;
        /// <summary>
        /// The simulation number of the current block after offsetting by the batch's INITSC; every
        /// body line goes to the stream under this key.
        /// </summary>
        protected Int32 m_nIndexSimNumberPlusINITSC;

        protected bool m_bInHeader = false;
        protected string m_strTimeAndDate = "";
        #endregion

        #region "Construction & Destruction"
        public ResultsLogSubNetProdRateDiary()
            : base()
        {
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
        }

        public override
        void
        Dispose()
        {
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }
        #endregion

        public override
        bool
        ProcessLine(string strLine, Mode mode)
        {
            Boolean bSuccess        = true;
            List<string> strTimePieces = new List<string>();
            Int32 nINITSC_SimNumber = 0;
            byte[] tempWrite        = null;
            string strTempStreamPath = "";
            try
            {
                //The problem with the detail streams file is that the SimNumber may overlap with a preceding simulation batch.
                //In these cases we need to apply the preceding run's simulation number.
                if (-1 != strLine.IndexOf("Filename :"))
                {
                    //We are in the middle of the header
                    m_bInHeader   = true;
                }
                //This is a hack, but apparently these log sub net files don't work in the normal way
                if (false == m_bPassedTheHeader && strLine.IndexOf("94:  Sim Nr ,") == -1)
                {
                    // On the first file the run time is taken as it is; on later files only a
                    // later time replaces it, so the export shows the latest run.
                    if (strLine.IndexOf("Time : ") != -1)
                    {
                        strTimePieces = Utils.ExtractDelimitedStrings(strLine, "Time : ", true, true);                       
                        if (mode == Mode.Interpret)
                        {
                            m_strTimeAndDate = strTimePieces[1];
                        }
                        else
                        {
                            m_strTimeAndDate = Utils.LatestTimeAndDateComparison(m_strTimeAndDate, strTimePieces[1]);
                        }
                    }

                    if (mode == Mode.Interpret)
                    {
                        //Just store this line away, we only need to print it once when exporting
                        m_strListHeaders.Add(strLine);
                    }
                }
                else
                {
                    Boolean bNewBlock = (-1 != strLine.IndexOf("94:  Sim Nr ,") ? true : false);
                    if (true == bNewBlock)
                    {
                        //We have passed the header now
                        m_bPassedTheHeader = true;

                        // Counts the simulation blocks seen, including repeats of a number already
                        // present.
                        m_nSimNumCount++;

                        //Line MUST contain the simulation number
                        nINITSC_SimNumber     = Utils.FastParseInt(Utils.ExtractDelimitedStrings(strLine, "94:  Sim Nr ,", true, true)[0]);
                        // Moves the local number onto the global scale; for example local Sim Nr 3
                        // in a batch with INITSC 101 becomes 3 + (101 - 1) = 103.
                        m_nIndexSimNumberPlusINITSC = (nINITSC_SimNumber + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1));

                        // The line is rewritten with the offset number so the exported block shows
                        // its global simulation number.
                        strLine     = String.Format("  94:  Sim Nr ,{0,4}", m_nIndexSimNumberPlusINITSC);

                        //Ok, we need to store all of our values in appropriate cycle boxes
                        if (false == m_dictCycleStreams.ContainsKey(m_nIndexSimNumberPlusINITSC))
                        {
                            // Each simulation number gets one temp file; a block that repeats a
                            // number appends to the file that number already has.
                            strTempStreamPath   = Utils.CreateTempFileWithExtension(".tmp");
                            m_dictCycleStreams.Add(m_nIndexSimNumberPlusINITSC, new FileStream(strTempStreamPath,
                                FileMode.OpenOrCreate, FileAccess.ReadWrite));
                            m_dictTempFilePath.Add(m_nIndexSimNumberPlusINITSC, strTempStreamPath);
                        }
                    }

                    tempWrite   = Utils.StrToByteArray(strLine + "\r\n");
                    //Unless we are in the header we should stream this into its appropriate file
                    if ((false == m_bInHeader || (true == bNewBlock)) &&
                        null != m_dictCycleStreams[m_nIndexSimNumberPlusINITSC])
                    {
                        m_dictCycleStreams[m_nIndexSimNumberPlusINITSC].Write(tempWrite, 0, tempWrite.GetLength(0));

                    }

                    if (true == bNewBlock)
                    {
                        // Clears the header flag only after the heading line has been written, so
                        // the header lines before it never reach a stream.
                        m_bInHeader = false;
                    }
                }
            }
            catch (Exception eX)
            {
                MainForm.WriteBatchManagerLogMessage(eX);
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
            int     nCurrentNumberMerged    = 0;
            string  strMemResult            = "";
            string strTimeReplacementString = "";
            List<string> strTimeList        = new List<string>();
            string strTempFilePath          = "";

            try
            {
                if (null != swOutfile)
                {
                    //Ok, run round the list of headers
                    //Print them all first and don't take any notice of multiple merges.

                    //Need to adjust the time header
                    foreach (string strHeader in m_strListHeaders)
                    {
                        if (-1 != strHeader.IndexOf("Time :   "))
                        {
                            // The stored time line is replaced by the latest run time found across
                            // all batches.
                            strTimeReplacementString = String.Format("  94:     Time :               {0}", m_strTimeAndDate);
                            swOutfile.WriteLine(strTimeReplacementString);
                        }
                        else if (-1 != strHeader.IndexOf("Nr. Simulations"))
                        {
                            // The simulation count line is replaced by the total summed across
                            // batches in MainForm.
                            strTimeReplacementString = String.Format("  94:     Nr. Simulations : {0,6}", MainForm.Global_nCurrentMergedSimulations.ToString());
                            swOutfile.WriteLine(strTimeReplacementString);
                        }
                        else
                        {
                            swOutfile.WriteLine(strHeader);
                        }
                    }

                    //Now make sure we print each section and close up each section
                    foreach (Int32 nINITSCNumber in m_dictCycleStreams.Keys)
                    {
                        //Should we export this particular log sub net stream
                        bool bExportLogSubNetStream = false;
                        // A negative SBNLOG means export only the simulation whose number equals
                        // its absolute value; for example -7 exports simulation 7 alone.
                        if (ResultsSpreadSheet.Global_nSubnetLog < 0)
                        {
                            if (nINITSCNumber == Math.Abs(ResultsSpreadSheet.Global_nSubnetLog))
                            {
                                bExportLogSubNetStream = true;
                            }
                        }
                        else if (ResultsSpreadSheet.Global_nSubnetLog > 0)
                        {
                            // A positive SBNLOG caps the number of blocks; since the check is <=
                            // before the increment, a value of 2 exports three blocks (0, 1, 2).
                            if (nCurrentNumberMerged <= ResultsSpreadSheet.Global_nSubnetLog)
                            {
                                bExportLogSubNetStream = true;
                            }
                        }
                        else
                        {
                            // An SBNLOG of 0 exports every simulation.
                            bExportLogSubNetStream = true;
                        }

                        if (false == bExportLogSubNetStream)
                        {
                            continue;
                        }

                        // The stream is rewound because the writes left its position at the end.
                        m_dictCycleStreams[nINITSCNumber].Seek(0, SeekOrigin.Begin);
                        byte[] strData  = new byte[m_dictCycleStreams[nINITSCNumber].Length];
                        // The cast to int limits one simulation block to 2 GB.
                        m_dictCycleStreams[nINITSCNumber].Read(strData, 0, (int)m_dictCycleStreams[nINITSCNumber].Length);

                        // ASCII decoding turns any non-ASCII byte in the temp file into '?' in the
                        // output.
                        strMemResult    = Encoding.ASCII.GetString(strData);

                        swOutfile.Write(strMemResult);

                        // Only exported streams are closed here; the ones SBNLOG skipped are
                        // closed in the loop below.
                        m_dictCycleStreams[nINITSCNumber].Close();
                        m_dictCycleStreams[nINITSCNumber].Dispose();

                        nCurrentNumberMerged++;
                    }

                    //Now lets just make sure all of our streams are all closed, even though we should thinks have been around the loop above and done this anyway
                    foreach (int nINITSCNumberKey in m_dictTempFilePath.Keys)
                    {
                        if (m_dictCycleStreams.ContainsKey(nINITSCNumberKey))
                        {
                            // Close and Dispose can be called again on a stream the first loop
                            // already closed without error.
                            m_dictCycleStreams[nINITSCNumberKey].Close();
                            m_dictCycleStreams[nINITSCNumberKey].Dispose();
                        }

                        //Close and delete all our temp files
                        strTempFilePath = m_dictTempFilePath[nINITSCNumberKey];
                        if (System.IO.File.Exists(strTempFilePath))
                        {
                            Utils.DeleteFile(strTempFilePath);
                        }
                    }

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
