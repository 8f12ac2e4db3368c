/*
 * Merges the spreadsheet header of several result files into one. ProcessLine sends the first
 * file's lines to InterpretTheLine, which records settings in static and MainForm globals, splits
 * the START YEAR, INITSC and NUMBER of SIMULATIONS lines into surrounding text, and copies each
 * line into a memory stream. Later files go to MergeTheLine, which stores nothing but keeps the
 * earliest start year and lowest INITSC, sums simulation counts and flags overlaps or a different
 * Document ID. Export replays the stored lines with those three lines rebuilt from the merged
 * values. Within each file the NUMBER of SIMULATIONS line must come before the INITSC line,
 * because the INITSC handlers size the simulation range from the count just read.
 */
namespace SimResultsMerge
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class ResultsSpreadSheet : BaseStream
    {

        #region "Properties"

        /// <summary>
        /// Set from SBNLOG= in the interpreted file only; ResultsLogSubNetProdRateDiary.Export uses
        /// it to pick streams: negative exports just the key equal to its absolute value, positive
        /// exports while the merged count is at most it (2 lets through the first three keys), zero
        /// exports all.
        /// </summary>
        public static Int32 Global_nSubnetLog = 0;
        public static Int32 Global_nTNKLEV = 0;
        public static Int32 Global_nBTRLOG = 0;
        /// <summary>
        /// Simulation count of the file being read, overwritten by each NUMBER of SIMULATIONS line;
        /// if a file's INITSC line came first, the previous file's count would size its range.
        /// </summary>
        public static Int32 Global_nThisNumberOfSimulationRuns = 0;
        /// <summary>
        /// Starts at 1 so the sub-net diary's key nINITSC_SimNumber + (this - 1) equals the raw sim
        /// number until an INITSC line is read; e.g. INITSC 101 maps sim 3 to key 103.
        /// </summary>
        public static Int32 Global_nThisINITSCNumber = 1;

        /// <summary>
        /// Holds the interpreted file's lines as bytes, each ending in CRLF; only InterpretTheLine
        /// writes to it, and Export reads it back from the start.
        /// </summary>
        protected MemoryStream m_memStreamStore;
        /// <summary>
        /// Set by the interpreted file, then lowered by MergeTheLine to the earliest year across
        /// files.
        /// </summary>
        protected Int32 m_nStartYear;
        /// <summary>
        /// Appended to on each INITSC line in the interpreted file, so a second such line would
        /// extend rather than replace it; Export wraps the merged number with the preceding and
        /// following text.
        /// </summary>
        protected string m_strINITSCPrecedingData = "";
        protected string m_strINITSCFollowingData = "";

        /// <summary>
        /// The same preceding/following split for the NUMBER of SIMULATIONS line, rebuilt in Export
        /// around the summed count.
        /// </summary>
        protected string m_strSysLifePrecedingData = "";
        protected string m_strSysLifeFollowingData = "";

        protected string m_strStartYearPrecedingData = "";
        protected string m_strStartYearFollowingData = "";

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eSpreadsheet;

        /// <summary>
        /// Text before the first '|' of the latest FILE line; used as the owner of each registered
        /// simulation index and in merge error messages.
        /// </summary>
        protected string m_strCurrentFileName = "";
        #endregion

        #region "Construction & Destruction"
        /// <summary>
        /// If creating the memory stream fails, the error is only traced and m_memStreamStore stays
        /// null, which InterpretTheLine checks before writing.
        /// </summary>
        public ResultsSpreadSheet() : base()
        {
            try
            {
                m_memStreamStore = new MemoryStream();
            }
            catch (Exception eX)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
            }
        }

        public override
        void
        Dispose()
        {
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Every marker test below is independent, so one line can feed several branches;
        /// afterwards the raw line is stored. Any exception, such as a missing piece or an
        /// unparsable number, skips the storing step, so that line is absent from Export, and false
        /// is returned.
        /// </summary>
        public
        bool
        InterpretTheLine(string strLine)
        {
            List<string> strTempList = null;
            List<string> strHolder = null;
            Boolean bSuccess = true;
            Boolean bOutputSeenSpace = false;
            byte[] tempWrite = null;
            Int32 nINITSCNumber = 0;
            string strINITSCNumber = "";
            string strStreamNum = "";
            Int32 nStreamNumber = 0;
            float fSystemLife = 0;

            StringBuilder sbTemp = new StringBuilder();

            try
            {
                //--Batch file started by Simulation Run Control V9.2 on 7-Oct-2011 09:52:36
                if (-1 != strLine.IndexOf(@"FILE    : "))
                {
                    //Split the incoming data
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "FILE    : ", false, false);
                    strHolder = Utils.ExtractDelimitedStrings(strTempList[1], '|', true, true);
                    m_strCurrentFileName = strHolder[0];
                }


                //START YEAR      : 2020     PWR-PP EOL         Y~ 1985 PWR-UP EOL         Y~ 1985
                if (-1 != strLine.IndexOf(@"START YEAR      : "))
                {
                    //Split the incoming data
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "START YEAR      : ", false, false);
                    strHolder = Utils.ExtractDelimitedStringsFromWhiteSpace(strTempList[1], false, false);
                    m_nStartYear = Utils.FastParseInt(strHolder[0]);
                    // Text before the marker; Export rebuilds the line as this text, the marker,
                    // the earliest year and the following text.
                    m_strStartYearPrecedingData = strTempList[0];

                    // Token 0 is the year; later tokens rebuild the trailing text with single
                    // spaces, and each empty token adds one space, e.g. tokens [2020, "", A, B]
                    // give "  A B".
                    for (Int32 nTokenIndex = 0; nTokenIndex < strHolder.Count; nTokenIndex++)
                    {
                        string str = strHolder[nTokenIndex];
                        // Only the first token (the year itself) is skipped, so later tokens with
                        // the same text as the year are kept in the rebuilt text.
                        if (nTokenIndex != 0 && str != "")
                        {
                            sbTemp.Append(" ");
                            sbTemp.Append(str);
                        }

                        if (str == "")
                        {
                            sbTemp.Append(" ");
                        }
                    }

                    m_strStartYearFollowingData = sbTemp.ToString();

                    strTempList.Clear();
                    strHolder.Clear();
                }




                // One line may carry several of these keys, so each is looked for separately
                // below; a line holding only some of them skips the rest.
                if (-1 != strLine.IndexOf(@"INITSC=") ||
                    -1 != strLine.IndexOf(@"SBNLOG=") ||
                    -1 != strLine.IndexOf(@"BTRLOG=") ||
                    -1 != strLine.IndexOf(@"TNKLEV="))
                {
                    //Check in case INITSC, SBNLOG AND BTRLOG are there at the same time
                    if (-1 != strLine.IndexOf(@"BTRLOG="))
                    {
                        strTempList = Utils.ExtractDelimitedStrings(strLine, @"BTRLOG=", false, false);
                        //Split the incoming data
                        strHolder = Utils.ExtractDelimitedStrings(strTempList[1], ',', false, true);

                        List<string> strListBTRLOGParts = Utils.ExtractDelimitedStrings(strHolder[0], ';', false, true);

                        // Only the text before the first comma is read; its second ';' piece
                        // becomes the value, e.g. "5;20,..." gives 20, and with no ';' the value
                        // is 10000000.
                        if (strListBTRLOGParts.Count > 1)
                        {
                            //Lossy method to extract the value safely
                            Global_nBTRLOG = Utils.FastParseInt(strListBTRLOGParts[1]);
                        }
                        else
                        {
                            Global_nBTRLOG = 10000000;
                        }
                    }


                    if (-1 != strLine.IndexOf(@"TNKLEV="))
                    {
                        //There is a potential for BTRLOG to be part of TNKLEV, in which case the parser fails to extract the correct data and causes a program to fail.
                        //We need to adjust for this
                        strTempList = Utils.ExtractDelimitedStrings(strLine, @"TNKLEV=", false, false);

                        // True when no '|' follows TNKLEV=; then the value is the first comma
                        // field, otherwise the text is cut at the first '|' and, if a comma
                        // remains, at that comma too, so "3,X|..." and "3|..." both give 3.
                        Boolean bResult = (-1 == strTempList[1].IndexOf("|") ? true : false);

                        if (bResult == false)
                        {
                            //Split the incoming data
                            strHolder = Utils.ExtractDelimitedStrings(strTempList[1], '|', false, true);
                            if (-1 != strHolder[0].IndexOf(","))
                            {
                                strHolder = Utils.ExtractDelimitedStrings(strHolder[0], ',', false, true);
                            }
                        }
                        else
                        {
                            //Split the incoming data
                            strHolder = Utils.ExtractDelimitedStrings(strTempList[1], ',', false, true);
                        }

                        //Lossy method to extract the value safely
                        Global_nTNKLEV = Utils.FastParseInt(strHolder[0]);
                    }

                    //Continue processing anyway
                    if (-1 != strLine.IndexOf(@"SBNLOG="))
                    {
                        // The value is the first comma field after SBNLOG=, e.g. "-4, ..." sets
                        // Global_nSubnetLog to -4.
                        strTempList = Utils.ExtractDelimitedStrings(strLine, @"SBNLOG=", false, false);
                        //Split the incoming data
                        strHolder = Utils.ExtractDelimitedStrings(strTempList[1], ',', false, true);

                        //Lossy method to extract the value safely
                        Global_nSubnetLog = Utils.FastParseInt(strHolder[0]);
                    }

                    if (-1 != strLine.IndexOf(@"INITSC="))
                    {
                        // The second-to-last piece is the text before the last INITSC=, kept as
                        // the preceding part of the rebuilt line.
                        strTempList = Utils.ExtractDelimitedStrings(strLine, @"INITSC=", false, false);

                        //We need to store our RNDSEE and MLTSIM
                        m_strINITSCPrecedingData += strTempList[strTempList.Count - 2];
                        m_strINITSCPrecedingData += @"INITSC=";


                        strStreamNum = strTempList[strTempList.Count - 1];
                        strTempList = Utils.ExtractDelimitedStrings(strStreamNum, ',', false, true);
                        // A single comma field means the number sits before the first '|', and
                        // m_strINITSCFollowingData is left as it was.
                        if (1 == strTempList.Count)
                        {
                            strTempList = Utils.ExtractDelimitedStrings(strStreamNum, '|', true, true);
                            strINITSCNumber = strTempList[0];
                        }
                        else
                        {
                            m_strINITSCFollowingData += ",";

                            //We need to reconstitute string until this point

                            foreach (string strTempitem in strTempList)
                            {
                                // The first comma field is the number itself, so it is skipped;
                                // each later field is added as " field,", e.g. "101, A, B|x"
                                // builds ", A, B|x," and the '|' cut below leaves ", A, B".
                                if (true == bOutputSeenSpace)
                                {
                                    m_strINITSCFollowingData += " ";
                                    m_strINITSCFollowingData += strTempitem;
                                    m_strINITSCFollowingData += ",";
                                }
                                else
                                {
                                    bOutputSeenSpace = true;
                                }
                            }

                            strINITSCNumber = strTempList[0];
                            strTempList.RemoveAt(0);

                            strTempList = Utils.ExtractDelimitedStrings(m_strINITSCFollowingData, '|', true, true);
                            m_strINITSCFollowingData = strTempList[0];
                        }

                        strTempList.Clear();

                        // A non-numeric INITSC stops the line here: the exception is caught below,
                        // the line is not stored and false is returned.
                        if (false == Int32.TryParse(strINITSCNumber, out nINITSCNumber))
                        {
                            throw new Exception(string.Format("GetStreamNum failed as it was unable to obtian an int from the INITSC information from line '{0}'.", strLine));
                        }
                        // Both start from the interpreted file; MergeTheLine may lower the
                        // MainForm value and overwrites Global_nThisINITSCNumber with each later
                        // file's own number.
                        MainForm.Global_nCurrentMergedINITSC = nINITSCNumber;
                        Global_nThisINITSCNumber = nINITSCNumber;


                        // Claims indices INITSC to INITSC + count - 1 for this file, e.g. INITSC
                        // 101 with 50 simulations claims 101..150; this pass adds without checking
                        // for existing keys.
                        for (Int32 nIndex = Global_nThisINITSCNumber; nIndex < Global_nThisINITSCNumber + Global_nThisNumberOfSimulationRuns; nIndex++)
                        {
                            MainForm.Global_sDictStoredSimulations.Add(nIndex, m_strCurrentFileName);
                        }
                    }
                }

                if (-1 != strLine.IndexOf(@"Document ID      : "))
                {
                    // The ID is the field just before the final '|' of the text after the last
                    // ':'; MergeTheLine compares each later file's ID with it.
                    strTempList = Utils.ExtractDelimitedStrings(strLine, ':', false, true);
                    strStreamNum = strTempList[strTempList.Count - 1];
                    strTempList = Utils.ExtractDelimitedStrings(strStreamNum, '|', false, true);
                    MainForm.Global_strCurrentDocumentID = strTempList[strTempList.Count - 2];

                    strTempList.Clear();
                }
                if (-1 != strLine.IndexOf(@"SYSTEM LIFE     :"))
                {
                    //Line MUST contain this text, length is variable from the start of system to the end of system life, however will always be there
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "SYSTEM LIFE     :", false, true);
                    strStreamNum = strTempList[1];
                    strTempList = Utils.ExtractDelimitedStrings(strStreamNum, "years", false, true);

                    // The value is parsed with the invariant culture to match the file's
                    // decimal separator.
                    if (false == float.TryParse(strTempList[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fSystemLife))
                    {
                        throw new Exception(string.Format("GetStreamNum failed as it was unable to obtian an int from the SystemLife information from line '{0}'.", strLine));
                    }
                    // Stored only from the interpreted file; MergeTheLine does not read SYSTEM
                    // LIFE lines.
                    MainForm.Global_nSystemLife = fSystemLife;
                }

                if (-1 != strLine.IndexOf(@"NUMBER of SIMULATIONS  :"))
                {
                    //Line MUST contain this text, length is variable from the start of system to the end of system life, however will always be there
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "NUMBER of SIMULATIONS  :", false, false);
                    //We need to store our RNDSEE and MLTSIM
                    m_strSysLifePrecedingData += strTempList[strTempList.Count - 2];
                    // The marker is re-added with a trailing space, so Export only has to insert
                    // the count between the two stored parts.
                    m_strSysLifePrecedingData += @"NUMBER of SIMULATIONS  : ";

                    strStreamNum = strTempList[strTempList.Count - 1];
                    strTempList = Utils.ExtractDelimitedStrings(strStreamNum, '|', false, true);

                    strStreamNum = strTempList[0].Trim();
                    //Need to extract the remainder of the text field and store it
                    strTempList.RemoveAt(0);

                    // Every '|' piece after the count is concatenated into the following text,
                    // which Export passes to Utils.PadTheLine with 137 and '|'.
                    foreach (string strTemp in strTempList)
                    {
                        m_strSysLifeFollowingData += strTemp;
                    }

                    if (false == Int32.TryParse(strStreamNum, out nStreamNumber))
                    {
                        throw new Exception(string.Format("GetStreamNum failed as it was unable to extract the stream number from the line '{0}'.", strLine));
                    }
                    // The MainForm total starts with this file's count and MergeTheLine adds each
                    // later count to it, e.g. 100 then 50 exports 150.
                    MainForm.Global_nCurrentMergedSimulations = nStreamNumber;
                    Global_nThisNumberOfSimulationRuns = nStreamNumber;

                    strTempList.Clear();
                }

                //Now store the line away, only interpret is a custom action as it only stores our initial header (which is fine)
                tempWrite = Utils.StrToByteArray(strLine + "\r\n");

                //Stream the last value into a memory stream
                if (null != m_memStreamStore)
                {
                    // Lines are stored whether or not any marker matched, which is what lets
                    // Export replay the whole header.
                    m_memStreamStore.Write(tempWrite, 0, tempWrite.GetLength(0));
                }
            }
            catch (Exception eX)
            {
                bSuccess = false;
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Nothing from later files is stored; each line only updates merged values or raises
        /// flags, and a parse failure returns false after tracing.
        /// </summary>
        public
        bool
        MergeTheLine(string strLine)
        {
            List<string> strTempList = null;
            Boolean bSuccess = true;
            string strINITSCNumber = "";
            string strStreamNum = "";

            string strMergedDocumentID = "";
            Int32 nMergINITSCNumber = 0;
            Int32 nMergStreamNum = 0;

            try
            {
                //--Batch file started by Simulation Run Control V9.2 on 7-Oct-2011 09:52:36
                if (-1 != strLine.IndexOf(@"FILE    : "))
                {
                    //Split the incoming data
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "FILE    : ", false, false);
                    List<string> strHolder = Utils.ExtractDelimitedStrings(strTempList[1], '|', true, true);
                    m_strCurrentFileName = strHolder[0];
                }

                if (-1 != strLine.IndexOf(@"START YEAR      : "))
                {
                    //Split the incoming data
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "START YEAR      : ", false, false);
                    List<string> strHolder = Utils.ExtractDelimitedStringsFromWhiteSpace(strTempList[1], false, false);

                    // Keeps the earliest year, e.g. 2020 then 2015 gives 2015; a later year leaves
                    // it unchanged.
                    if (m_nStartYear > Utils.FastParseInt(strHolder[0]))
                    {
                        m_nStartYear = Utils.FastParseInt(strHolder[0]);
                    }
                }


                if (-1 != strLine.IndexOf(@"INITSC="))
                {
                    strTempList = Utils.ExtractDelimitedStrings(strLine, @"INITSC=", false, true);
                    strStreamNum = strTempList[strTempList.Count - 1];
                    List<string> strHolder = Utils.ExtractDelimitedStrings(strStreamNum, ',', false, true);
                    strINITSCNumber = strHolder[0];
                    //This causes it to fail, needs to pop-up seemlessly.
                    Int32 nResult = strINITSCNumber.IndexOf(" ");
                    // The first comma field may carry trailing text after a space, e.g. "101 X";
                    // only the part before the first space is parsed.
                    if (-1 != nResult)
                    {
                        strINITSCNumber = strINITSCNumber.Substring(0, nResult);
                    }
                    strHolder.Clear();

                    if (false == Int32.TryParse(strINITSCNumber, out nMergINITSCNumber))
                    {
                        throw new Exception(string.Format("GetStreamNum failed as it was unable to extract the stream number from the line '{0}'.", strLine));
                    }
                    // Export prints the lowest INITSC across all files, while
                    // Global_nThisINITSCNumber tracks the current file's.
                    if (nMergINITSCNumber < MainForm.Global_nCurrentMergedINITSC)
                    {
                        MainForm.Global_nCurrentMergedINITSC = nMergINITSCNumber;
                    }
                    Global_nThisINITSCNumber = nMergINITSCNumber;

                    // Each index already claimed sets Global_bErroneousMerge and traces an error,
                    // yet the loop goes on, e.g. files at 1 and 51 with 100 runs each overlap on
                    // 51..100 while 101..150 are still registered.
                    for (Int32 nIndex = Global_nThisINITSCNumber; nIndex < Global_nThisINITSCNumber + Global_nThisNumberOfSimulationRuns; nIndex++)
                    {
                        if (false == MainForm.Global_sDictStoredSimulations.ContainsKey(nIndex))
                        {
                            MainForm.Global_sDictStoredSimulations.Add(nIndex, m_strCurrentFileName);
                        }
                        else
                        {
                            MainForm.Global_bErroneousMerge = true;

                            Trace.TraceError("WARNING: THE RESULTS OVERLAP:(File Not Merged) File '{0}' overlaps on Simulation seed number '{1}'.",
                                m_strCurrentFileName, nIndex);

                        }
                    }
                }

                if (-1 != strLine.IndexOf(@"Document ID      : "))
                {
                    strTempList = Utils.ExtractDelimitedStrings(strLine, ':', false, true);
                    strStreamNum = strTempList[strTempList.Count - 1];
                    List<string> strHolder = Utils.ExtractDelimitedStrings(strStreamNum, '|', false, true);
                    strMergedDocumentID = strHolder[strHolder.Count - 2];
                    strHolder.Clear();

                    // A Document ID different from the interpreted file's sets the same flag as an
                    // overlap; the line is otherwise ignored.
                    if (strMergedDocumentID != MainForm.Global_strCurrentDocumentID)
                    {
                        MainForm.Global_bErroneousMerge = true;

                        Trace.TraceError("INVALID MERGE:(File Not Merged) The Document ID for the File '{0}' doesn't match Initially Loaded ID.", m_strCurrentFileName);
                    }
                }


                if (-1 != strLine.IndexOf(@"NUMBER of SIMULATIONS  :"))
                {
                    strTempList = Utils.ExtractDelimitedStrings(strLine, "NUMBER of SIMULATIONS  :", false, true);
                    strStreamNum = strTempList[strTempList.Count - 1];
                    List<string> strHolder = Utils.ExtractDelimitedStrings(strStreamNum, '|', false, true);
                    strMergedDocumentID = strHolder[0].Trim();
                    strHolder.Clear();

                    if (false == Int32.TryParse(strMergedDocumentID, out nMergStreamNum))
                    {
                        throw new Exception(string.Format("GetStreamNum failed as it was unable to extract the stream number from the line '{0}'.", strLine));
                    }
                    MainForm.Global_nCurrentMergedSimulations += nMergStreamNum;
                    Global_nThisNumberOfSimulationRuns = nMergStreamNum;
                }
            }
            catch (Exception eX)
            {
                bSuccess = false;
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(eX.Message + eX.StackTrace);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Interpret and Merge map to the two handlers; any other mode returns false without
        /// touching state.
        /// </summary>
        public override
        bool
        ProcessLine(string strLine, Mode mode)
        {
            Boolean bSuccess = true;
            try
            {
                if (mode == Mode.Interpret)
                {
                    bSuccess = InterpretTheLine(strLine);
                }
                else
                {
                    if (mode == Mode.Merge)
                    {
                        bSuccess = MergeTheLine(strLine);
                    }
                    else
                    {
                        bSuccess = false;
                    }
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
            StreamReader swReader = new StreamReader(m_memStreamStore);
            string strLine = "";
            string strRebuiltLine = "";

            try
            {
                // m_strSysLifeFollowingData and m_strINITSCFollowingData are reused to hold whole
                // rebuilt lines, e.g. preceding "...NUMBER of SIMULATIONS  : " + 150 + following
                // text, before the stored lines are read.
                strRebuiltLine = m_strSysLifePrecedingData + MainForm.Global_nCurrentMergedSimulations.ToString() + m_strSysLifeFollowingData;
                m_strSysLifeFollowingData = Utils.PadTheLine(strRebuiltLine, 137, '|');

                strRebuiltLine = m_strINITSCPrecedingData + MainForm.Global_nCurrentMergedINITSC.ToString() + m_strINITSCFollowingData;
                m_strINITSCFollowingData = Utils.PadTheLine(strRebuiltLine, 137, '|');

                //We can be sure this will always return a value, empty or otherwise
                m_memStreamStore.Seek(0, SeekOrigin.Begin);

                // Stored lines are replayed in order; ReadLine drops the CRLF and WriteLine adds
                // the writer's own line end. The tests are ordered, so a line holding both NUMBER
                // of SIMULATIONS and INITSC= gets only the simulation line.
                while ((strLine = swReader.ReadLine()) != null)
                {
                    if (-1 != strLine.IndexOf(@"NUMBER of SIMULATIONS  :"))
                    {
                        strLine = m_strSysLifeFollowingData;
                    }
                    else if (-1 != strLine.IndexOf(@"INITSC="))
                    {
                        strLine = m_strINITSCFollowingData;
                    }
                    else if (-1 != strLine.IndexOf(@"START YEAR      :"))
                    {
                        // Rebuilt from the preceding text, the earliest merged year and the
                        // following text.
                        strLine = string.Format("{0}START YEAR      : {1}{2}", m_strStartYearPrecedingData,
                            m_nStartYear, m_strStartYearFollowingData);
                    }

                    swOutfile.WriteLine(strLine);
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
