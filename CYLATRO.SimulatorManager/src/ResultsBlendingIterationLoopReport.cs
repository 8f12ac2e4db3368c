/*
 * Turns the blending iteration loop report from the simulator into
 * ResultsBlendingIterationLoopReport rows, one per data line, and keeps any trailing note text.
 * InterpretSimulatorDataLine is called once per line. It builds the insert command on first use
 * and skips everything up to the dashed separator. After that, it resolves each pipe-delimited
 * line's node references and feed-stream fields into tag/reference pairs and executes the insert.
 * A blank line after the data switches on footer mode, and StoreFooter then gathers lines into
 * m_strFooter. SimulatorFinishedCleanUp saves that footer as a summary note, so the footer must be
 * complete before it is called.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsBlendingIterationLoopReport : ResultsBase
    {
        /// <summary>
        /// Becomes true at the dashed separator line and is never reset here, so one instance
        /// parses one report.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Set by the first whitespace-only line seen after the data started; from then on every
        /// line, that blank one included, is passed to StoreFooter.
        /// </summary>
        protected bool m_bFooterStarted;
        /// <summary>
        /// Accumulated note text with lines joined by CRLF; SimulatorFinishedCleanUp saves it only
        /// when it holds non-whitespace text.
        /// </summary>
        protected string m_strFooter = "";

        public ResultsBlendingIterationLoopReport()
        {
            m_nStreamNum = SimStreams.Nums.eBlendingIterationLoopReport;
        } // Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // OleDb binds parameters by position, not by name, so the Parameters.Add calls below
            // must stay in the same order as the VALUES placeholders, and
            // InterpretSimulatorDataLine fills them by index 0 to 9 in that order.
            m_dbCommand.CommandText = 
              "INSERT INTO ResultsBlendingIterationLoopReport " +
              "([TankNodeTag],[TankNodeRef],[FeedNodeTag],[FeedNodeRef]" +
              ", [DistributionNodeTag],[DistributionNodeRef]" + 
              ", [FeedStreamToTankTag], [FeedStreamToTankRef]" +
              ", [FeedStreamToDistributionTag], [FeedStreamToDistributionRef])" +
              "VALUES " +
              "(@TankNodeTag,@TankNodeRef,@FeedNodeTag,@FeedNodeRef" +
              ", @DistributionNodeTag, @DistributionNodeRef" +
              ", @FeedStreamToTankTag, @FeedStreamToTankRef" +
              ", @FeedStreamToDistributionTag, @FeedStreamToDistributionRef)";

            m_dbCommand.Parameters.Add("@TankNodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@TankNodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedNodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedNodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@DistributionNodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@DistributionNodeRef", OleDbType.Integer);

            m_dbCommand.Parameters.Add("@FeedStreamToTankTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedStreamToTankRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedStreamToDistributionTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedStreamToDistributionRef", OleDbType.Integer);

            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bSuccess = true;
            StringArrayList alFields = null;
            int tagTankNode = 0;
            int nTankNodeRef = 0;
            int tagFeedNode = 0;
            int nFeedNodeRef = 0;
            int tagDistributionNode = 0;
            int nDistributionNodeRef = 0;
            int tagFeedStreamToTank = 0;
            int nFeedStreamToTankRef = 0;
            int tagFeedStreamToDistribution = 0;
            int nFeedStreamToDistributionRef = 0;

            try
            {
                // The command is built lazily on the first line received, whatever that line
                // holds, rather than in the constructor.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // Lines up to and including the first one containing sixteen dashes are
                    // headers; the separator itself only turns on data mode and is not parsed.
                    m_bDataStarted = (strLine.IndexOf("----------------") == -1) ? false : true;
                }
                else if (strLine.IndexOf('|') != -1)
                { // We have begun to read data and we have an actual data line
                    alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // A data line must split into exactly eight fields; a different count goes to
                    // the field-count exception helper, and anything thrown lands in the catch
                    // below, making the method return false.
                    if (alFields.Count != 8)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);
                    }

                    // Only fields 1, 3 and 5 are read, as the tank, feed and distribution node
                    // references; fields 0, 2 and 4 are not used. Each tag is reset to 0 before
                    // its lookup, so a reference the lookup does not resolve is stored with tag 0.
                    nTankNodeRef = Utils.FastParseInt(alFields[1]);
                    tagTankNode = 0;
                    RetrieveSubnetTagFromReference(nTankNodeRef, ref tagTankNode);

                    nFeedNodeRef = Utils.FastParseInt(alFields[3]);
                    tagFeedNode = 0;
                    RetrieveSubnetTagFromReference(nFeedNodeRef, ref tagFeedNode);

                    nDistributionNodeRef = Utils.FastParseInt(alFields[5]);
                    tagDistributionNode = 0;
                    RetrieveSubnetTagFromReference(nDistributionNodeRef, ref tagDistributionNode);

                    // Field 6 is tried first as a bracketed tag-and-reference. If that fails, the
                    // text is matched as a full branch description, then as a partial one over its
                    // whole length. A reference is looked up only when one of those produced a
                    // non-zero tag.
                    if (!ExtractBracketedStreamTagAndRef(alFields[6], out tagFeedStreamToTank, out nFeedStreamToTankRef))
                    {
                        if (!RetrieveTagFromDescription(HierTypeConstants.kHIERTYPE_BRANCH, alFields[6],
                            ref tagFeedStreamToTank))
                        {
                            RetrieveTagFromPartialDescription(HierTypeConstants.kHIERTYPE_BRANCH, alFields[6],
                                alFields[6].Length, ref tagFeedStreamToTank);
                        }

                        if (tagFeedStreamToTank != 0)
                        {
                            GetReferenceFromTag(tagFeedStreamToTank,
                                HierTypeConstants.kHIERTYPE_BRANCH, ref nFeedStreamToTankRef);
                        }

                    }

                    // Same three-step resolution as field 6, applied to the stream feeding
                    // distribution.
                    if (!ExtractBracketedStreamTagAndRef(alFields[7], out tagFeedStreamToDistribution, out nFeedStreamToDistributionRef))
                    {
                        if (!RetrieveTagFromDescription(HierTypeConstants.kHIERTYPE_BRANCH, alFields[7],
                            ref tagFeedStreamToDistribution))
                        {
                            RetrieveTagFromPartialDescription(HierTypeConstants.kHIERTYPE_BRANCH, alFields[7],
                                alFields[7].Length, ref tagFeedStreamToDistribution);
                        }

                        if (tagFeedStreamToDistribution != 0)
                        {
                            GetReferenceFromTag(tagFeedStreamToDistribution,
                                HierTypeConstants.kHIERTYPE_BRANCH, ref nFeedStreamToDistributionRef);
                        }
                    }

                    m_dbCommand.Parameters[0].Value = tagTankNode;
                    m_dbCommand.Parameters[1].Value = nTankNodeRef;
                    m_dbCommand.Parameters[2].Value = tagFeedNode;
                    m_dbCommand.Parameters[3].Value = nFeedNodeRef;
                    m_dbCommand.Parameters[4].Value = tagDistributionNode;
                    m_dbCommand.Parameters[5].Value = nDistributionNodeRef;
                    m_dbCommand.Parameters[6].Value = tagFeedStreamToTank;
                    m_dbCommand.Parameters[7].Value = nFeedStreamToTankRef;
                    m_dbCommand.Parameters[8].Value = tagFeedStreamToDistribution;
                    m_dbCommand.Parameters[9].Value = nFeedStreamToDistributionRef;

                    m_dbCommand.ExecuteNonQuery();
                }
                else if (String.IsNullOrWhiteSpace(strLine))
                {
                    m_bFooterStarted = true;
                }

                // Checked after the branches above so the blank line that starts the footer also
                // goes to StoreFooter, where it adds nothing.
                if (m_bFooterStarted)
                {
                    StoreFooter(strLine);
                }
            } // Try
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }

                bSuccess = false;
            }

            return bSuccess;

        } // InterpretSimulatorDataLine

        /// <summary>
        /// The CRLF separator is added only once the footer already has text, so leading blank
        /// lines vanish. For the lines "", "Note A", "Note B" the footer goes from empty to "Note
        /// A" to "Note A", CRLF, "Note B". A blank line after text still appends a separator.
        /// </summary>
        public void StoreFooter(string strNote)
        {
            if (!String.IsNullOrWhiteSpace(m_strFooter))
            {
                m_strFooter += "\r\n";
            }
            m_strFooter += strNote.Trim();
        }

        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                // A footer that is empty or only whitespace is not saved. Errors from the insert
                // are traced and swallowed, since this method has no return value to report them.
                if (!String.IsNullOrWhiteSpace(m_strFooter))
                {
                    // save the note to the database
                    m_Manager.SummaryDataTable.InsertRecord(
                        ResultsSummaryData.Key.eBlendingIterationLoopReportNote, m_strFooter);
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }

        } // SimulatorFinishedCleanUp

    } // ResultsBlendingIterationLoopReport

}
