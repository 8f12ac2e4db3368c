/*
 * Turns each line of the simulator's error, warning, run-time and scanner output into a row of the
 * ResultsErrorsWarnings table and an error line sent to Simulator.WriteErrorLine.
 * InterpretSimulatorDataLine reads an optional stream-number prefix to pick the entry type. It
 * then hands the text to ParseErrorWarningString, which replaces each angle-bracket reference such
 * as "<EV 12>" with the quoted description of the model item it resolves to and collects the
 * resolved tags. GetRecognizedIDs supplies the reference prefixes, and GetSeekTypesForID gives the
 * hierarchy types searched for each. The insert command is built on first use and then reused, and
 * m_nCount numbers the rows in arrival order.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsErrorsWarnings : ResultsBase
    {
        /// <summary>
        /// Stored as a SmallInt in the Type column; InterpretSimulatorDataLine maps each of the
        /// four stream numbers it recognises to the entry of the same kind.
        /// </summary>
        public enum EntryType
        {
            eError = 0,
            eWarning = 1,
            eRunTimeErrorWarning = 2,
            eScanner = 3
        }

        /// <summary>
        /// Running row counter written to OrderIndex. It is incremented before each insert, so the
        /// first row gets 1 and later rows keep the order in which the lines arrived.
        /// </summary>
        protected int m_nCount = 0;

        protected string m_strErrorFilePath = "";

        public ResultsErrorsWarnings() : base()
        {
            // Default stream for this result type; InterpretSimulatorDataLine takes the stream of
            // each entry from the line's own prefix instead.
            m_nStreamNum = SimStreams.Nums.eError;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Parameters are added in the column order of the INSERT text, and
        /// InterpretSimulatorDataLine fills them by index 0 to 5. Adding, removing or reordering
        /// one here needs the same change there.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsErrorsWarnings (OrderIndex, Type, ID, RawString, FormattedString, Tags) VALUES (@OrderIndex, @Type, @ID, @RawString, @FormattedString, @Tags)";

            m_dbCommand.Parameters.Add("@OrderIndex", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Type", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@RawString", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@FormattedString", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Tags", OleDbType.BSTR);

            m_dbCommand.Prepare();
        }

        /// <summary>
        /// Returns false when any step throws; the exception is only traced, so the caller sees
        /// just the flag.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bResult = true;

            EntryType nType = EntryType.eError;
            short nID = 0;
            string strFormattedString = "";

            var formattedString = new StringBuilder();

            var tagArray = new List<int>();

            var nActualStreamNum = SimStreams.Nums.eError;

            var nIndex = 0;

            var bProcessFurther = false;

            try
            {
                // The command is built on the first call and reused for every later line of this
                // instance.
                if (null == m_dbCommand)
                {
                    PrepareDBCommand();
                }

                // A line of the form "N:text" is split at the first colon: N is cast to a stream
                // number, and only the text after it is stored and parsed. Without a colon the
                // whole line is kept and the type stays eError. A stream number that matches none
                // of the four branches also leaves eError.
                nIndex = strLine.IndexOf(":");
                if (-1 != nIndex)
                {
                    nActualStreamNum = (SimStreams.Nums)Utils.FastParseInt(strLine.Substring(0, nIndex));
                    strLine = strLine.Substring(nIndex + 1);

                    if (SimStreams.Nums.eWarning == nActualStreamNum)
                    {
                        nType = EntryType.eWarning;
                    }
                    else if (SimStreams.Nums.eScanner == nActualStreamNum)
                    {
                        nType = EntryType.eScanner;
                    }
                    else if (SimStreams.Nums.eError == nActualStreamNum)
                    {
                        nType = EntryType.eError;
                    }
                    else if (SimStreams.Nums.eRunTimeErrorWarning == nActualStreamNum)
                    {
                        nType = EntryType.eRunTimeErrorWarning;
                    }
                }
                
                // Exceptions inside the parse are caught there, so strFormattedString and tagArray
                // may hold only the replacements made before the failure.
                ParseErrorWarningString(strLine, out strFormattedString, out tagArray);
                
                // Joins the resolved tags with semicolons in the order the references were
                // replaced, e.g. tags 14, 0 and 27 give "14;0;27". A 0 marks a reference that did
                // not resolve.
                foreach (var tag in tagArray)
                {
                    if (0 < formattedString.Length)
                    {
                        formattedString.Append(";");
                    }

                    formattedString.Append(tag.ToString());
                }

                // Parameter indexes follow the order set in PrepareDBCommand. m_nCount is advanced
                // before the insert, so a failing insert still uses up its number.
                m_nCount++;
                m_dbCommand.Parameters[0].Value = m_nCount;
                m_dbCommand.Parameters[1].Value = (short)nType;
                m_dbCommand.Parameters[2].Value = nID;
                m_dbCommand.Parameters[3].Value = strLine;
                m_dbCommand.Parameters[4].Value = strFormattedString;
                m_dbCommand.Parameters[5].Value = formattedString.ToString();

                m_dbCommand.ExecuteNonQuery();

                // The message passed on is the formatted text and the tag list joined by '|', e.g.
                // "'X' failed|14".
                var strError = string.Format("{0}|{1}", strFormattedString, formattedString.ToString());

                // Only error and run-time entries are flagged true; warnings and scanner lines are
                // passed with false.
                bProcessFurther = (nType == EntryType.eError || nType == EntryType.eRunTimeErrorWarning);

                Simulator.WriteErrorLine(strError, bProcessFurther);
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Repeatedly finds a reference of the form "&lt;XX ...&gt;", using a prefix from
        /// GetRecognizedIDs. It resolves the text between the prefix and the next '&gt;' to a tag
        /// and description, then replaces the whole reference, brackets included, with that
        /// description in single quotes. After each replacement the scan restarts from the first
        /// prefix on the updated string. A line with no complete reference comes back unchanged
        /// with an empty tag list.
        /// </summary>
        protected void ParseErrorWarningString(string strLine, out string strFormatted, out List<int> tagArray)
        {
            StringArrayList arrayIdentifiers = null;

            var bFoundEntries = true;

            var strTemp = "";
            var nIndex = 0;
            var nIndex2 = 0;
            var nStartPos = 0;

            var tag = 0;

            var identifier = "";
            var strDescription = "";

            ArrayList arrSeekTypes = null;

            var nInfiniteLoopCounter = 0;

            strFormatted = "";
            tagArray = new List<int>();

            try
            {
                arrayIdentifiers = GetRecognizedIDs();

                strFormatted = strLine;

                bFoundEntries = true;
                // Each pass makes at most one replacement; the loop ends on the first pass that
                // finds none.
                while (bFoundEntries)
                {
                    bFoundEntries = false;

                    // The tenth pass stops before scanning, so at most nine references per line
                    // are replaced and any beyond stay as raw text.
                    nInfiniteLoopCounter++;
                    if (nInfiniteLoopCounter == 10)
                    {
                        if (MainForm.GetTraceSwitch().TraceError)
                        {
                            Trace.WriteLine("ResultsErrorsWarnings::ParseErrorWarningString() - SUSPECT INFINITE LOOP - breaking out!  Debug this model to find out how this method handles the errors and warnings!");
                        }
                        break;
                    }

                    foreach (string strIdentifier in arrayIdentifiers)
                    {
                        // Only the first occurrence of each prefix is checked. If no '>' follows
                        // it, that prefix is skipped for this pass and the next one is tried.
                        if (-1 != (nIndex = strFormatted.IndexOf(strIdentifier)))
                        {
                            if (-1 != (nIndex2 = strFormatted.IndexOf(">", nIndex + 1)))
                            {
                                bFoundEntries = true;

                                // Offset 3 skips the '<' and the two letters every recognised
                                // prefix has, so "<EV 12>" gives the reference text "12" after
                                // trimming; identifier keeps just the two letters.
                                nStartPos = nIndex + 3;
                                strTemp = strFormatted.Substring(nStartPos, nIndex2 - nStartPos);
                                strTemp = strTemp.Trim();

                                identifier = strFormatted.Substring(nIndex + 1, 2);
                                // PU references hold two comma-separated parts, the owning block
                                // and the unit name, and are resolved separately below; every
                                // other prefix is looked up by the hierarchy types from
                                // GetSeekTypesForID.
                                if (-1 == identifier.IndexOf("PU"))
                                {
                                    arrSeekTypes = GetSeekTypesForID(identifier);
                                    // If the reference is not found, the description is cleared
                                    // and the tag is 0.
                                    if (RetrieveTagFromReference(strTemp, arrSeekTypes, ref tag))
                                    {
                                        GetItemDescription(tag, ref strDescription);
                                    }
                                    else
                                    {
                                        tag = 0;
                                        strDescription = "";
                                    }
                                }
                                else
                                {
                                    // For "<PU A, B>", A is resolved as a block tag and B may
                                    // match several unit tags. The unit chosen is the first one
                                    // whose parent is that block. If any step fails, tag stays 0
                                    // and the description stays empty.
                                    var punitOwnerTag = Utils.ExtractDelimitedString(strTemp, ',', 0, false, true);
                                    var punitInstanceName = Utils.ExtractDelimitedString(strTemp, ',', 1, false, true);

                                    var tagParent = 0;
                                    ArrayList tagArr = new ArrayList();
                                    tag = 0;
                                    strDescription = "";

                                    if (RetrieveTagFromReference(punitOwnerTag, Syvenor.HierTypeConstants.kHIERTYPE_PBLOCK, ref tagParent))
                                    {
                                        if (RetrieveTagsFromReference(punitInstanceName, Syvenor.HierTypeConstants.kHIERTYPE_PUNIT, ref tagArr))
                                        {
                                            if (null != m_Manager.HierTypeCollection)
                                            {
                                                DocHierTypeCollectionItem item = null;
                                                foreach (int tagPunit in tagArr)
                                                {
                                                    if (m_Manager.HierTypeCollection.FindItem(tagPunit, ref item))
                                                    {
                                                        if (item.TagParent == tagParent)
                                                        {
                                                            tag = tagPunit;
                                                            strDescription = item.Description;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The positions come from the current string, so they stay valid
                                // for this splice. The tag is appended in replacement order, and
                                // the break restarts the outer loop on the new text.
                                strFormatted = strFormatted.Substring(0, nIndex) + "'" + strDescription + "'" + strFormatted.Substring(nIndex2 + 1);
                                tagArray.Add(tag);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Maps a two-letter reference code to the hierarchy types searched when resolving it. EV
        /// and SN search several types and the other codes one each; an unrecognised code gives an
        /// empty list. Matching uses IndexOf, so the first branch whose code appears in the string
        /// wins.
        /// </summary>
        protected ArrayList GetSeekTypesForID(string strIdentifier)
        {
            ArrayList arrayTypes = new ArrayList();

            if (-1 != strIdentifier.IndexOf("EV"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BLACKBOX);
            }
            else if (-1 != strIdentifier.IndexOf("BB"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BLACKBOX);
            }
            else if (-1 != strIdentifier.IndexOf("PU"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_PUNIT);
            }
            else if (-1 != strIdentifier.IndexOf("PB"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_PBLOCK);
            }
            else if (-1 != strIdentifier.IndexOf("BR"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BRANCH);
            }
            else if (-1 != strIdentifier.IndexOf("UT"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSPREADSHEETUTILITY);
            }
            else if (-1 != strIdentifier.IndexOf("GR"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_GROUP);
            }
            else if (-1 != strIdentifier.IndexOf("SN"))
            {
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SUBNET);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFBERTH);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFTRANSPORT);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFALTERNATEFEED);
                arrayTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET);
            }

            return arrayTypes;
        }

        /// <summary>
        /// Each prefix is '&lt;' plus exactly two letters, a length ParseErrorWarningString relies
        /// on when it cuts at offset 3. The list is rebuilt on every call.
        /// </summary>
        protected StringArrayList GetRecognizedIDs()
        {
            StringArrayList arrayIDs = new StringArrayList();

            arrayIDs.Add("<EV");
            arrayIDs.Add("<BB");
            arrayIDs.Add("<PU");
            arrayIDs.Add("<PB");
            arrayIDs.Add("<BR");
            arrayIDs.Add("<UT");
            arrayIDs.Add("<GR");
            arrayIDs.Add("<SN");

            return arrayIDs;
        }
    }
}
