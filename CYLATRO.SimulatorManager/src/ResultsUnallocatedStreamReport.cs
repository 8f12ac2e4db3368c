/*
 * Loads the unallocated stream report into the ResultsUnallocatedStreamReport table. Lines are
 * ignored until a dashed separator appears. After that, every line containing '|' must split into
 * exactly eight fields and produces one insert. The node column is resolved to a subnet tag and
 * the get-from column to a branch tag, and both the tag and the raw number are stored for each.
 * The member stream name and branch type columns are not stored. Failures are traced and returned
 * as false.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Syvenor;


namespace CYLATRO.SimulatorManager
{
    public class ResultsUnallocatedStreamReport : ResultsBase
    {
        // private data

        protected bool m_bDataStarted; // set to true after discovering the header row


        /// <summary>
        /// default constructor
        /// </summary>
        public ResultsUnallocatedStreamReport()
        {
            // Identifies the stream handled here; it is also passed along when a line has the
            // wrong number of fields.
            m_nStreamNum = SimStreams.Nums.eUnallocatedStreamReport;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            // The base call must leave m_dbCommand non-null, because its text and parameters are
            // set right after it.
            base.PrepareDBCommand();

            // now upate it with our specific info
            m_dbCommand.CommandText = "INSERT INTO ResultsUnallocatedStreamReport " +
               "([NodeTag],[NodeRef],[SequenceNumber], " +
               "[StreamTag],[StreamRef],[Utilization], " +
               " [UnallocatedRate] , [Units])" +
               "VALUES (@NodeTag,@NodeRef,@SequenceNumber, " +
               "@StreamTag,@StreamRef, @Utilization, " +
               "@UnallocatedRate, @Units)";
            // OleDb binds by position, so these Add calls must match the INSERT column order and
            // the Parameters[0] to Parameters[7] assignments below.
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StreamTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StreamRef", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Utilization", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@UnallocatedRate", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", System.Data.OleDb.OleDbType.BSTR);


            // The command is prepared once; each data line only replaces parameter values and
            // executes it.
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;

            string strToken = "";
            StringArrayList fields = null;

            int nNodeTag = 0;
            int nStreamSeqNum = 0;
            int nGetFrom = 0;
            int nGetFromRef = 0;
            int nNode = 0;
            float fUtilization = 0.0f;
            float fRate = 0.0f;
            string strUnits = "";

            try
            {
                // Preparing on first use means construction alone does not touch the database.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // skip all lines until we see the header/separator line
                if (!m_bDataStarted)
                {
                    // The flag is never cleared in this class, so later separator lines are
                    // ignored because they have no '|'.
                    m_bDataStarted = (strLine.IndexOf("----------------") != -1);
                }
                else
                {
                    // read in line to database
                    if (-1 != strLine.IndexOf('|'))
                    {
                        // tokenize the line
                        fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);


                        // Any exception raised here, like any parse failure below, lands in the
                        // catch, so the line is not written and false is returned.
                        if (fields.Count != 8)
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);

                        // parse the relevant columns
                        for (int ii = 0; ii < fields.Count; ii++)
                        {
                            strToken = fields[ii];

                            if (ii == 0)
                            {
                                // Name of member stream -- skip it
                            }
                            else if (ii == 1)
                            {
                                // Node
                                nNode = Utils.FastParseInt(strToken);
                                // The node number is kept for the NodeRef column. A failed lookup
                                // is ignored, and NodeTag is written as 0 unless the lookup set
                                // it.
                                nNodeTag = 0;
                                if (!RetrieveSubnetTagFromReference(nNode, ref nNodeTag))
                                {
                                    // No record found
                                }
                            }
                            else if (ii == 2)
                            {
                                // Member stream sequence number
                                nStreamSeqNum = Utils.FastParseInt(strToken);
                            }
                            else if (ii == 3)
                            {
                                // Branch type -- skip it
                            }
                            else if (ii == 4)
                            {
                                // Get from
                                nGetFromRef = Utils.FastParseInt(strToken);
                                nGetFrom = 0;
                                // The get-from number is looked up as a branch. A miss still
                                // writes the row, with StreamTag 0 unless the lookup set it.
                                if (!RetrieveTagFromReference(nGetFromRef, HierTypeConstants.kHIERTYPE_BRANCH, ref nGetFrom, false))
                                {
                                    // No record found
                                }
                            }
                            else if (ii == 5)
                            {
                                // Utilization Pct
                                fUtilization = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 6)
                            {
                                // Rate
                                fRate = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 7)
                            {
                                // Units
                                strUnits = strToken;
                            }
                        }

                        // write what we collected to the database
                        m_dbCommand.Parameters[0].Value = nNodeTag;
                        m_dbCommand.Parameters[1].Value = nNode;
                        m_dbCommand.Parameters[2].Value = nStreamSeqNum;
                        // The StreamTag and StreamRef columns receive the get-from branch tag and
                        // its raw number, not the member stream of column 0.
                        m_dbCommand.Parameters[3].Value = nGetFrom;
                        m_dbCommand.Parameters[4].Value = nGetFromRef;
                        m_dbCommand.Parameters[5].Value = fUtilization;
                        m_dbCommand.Parameters[6].Value = fRate;
                        m_dbCommand.Parameters[7].Value = strUnits;

                        // execute it
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written to the trace only at error level; otherwise the failure shows
                // only as the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                bRet = false;
            }

            // True covers skipped and written lines alike; only an exception yields false.
            return bRet;
        } // end readout of the line
    };
};
