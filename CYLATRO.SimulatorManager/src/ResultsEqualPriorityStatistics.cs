/*
 * Writes one ResultsEqualPriorityStatistics row per data line of its stream. Lines up to and
 * including the first one that contains a run of dashes are skipped. After that, every line must
 * split on '|' into exactly seven fields: a subnet reference, a branch reference and five figures.
 * Both references are resolved to tags and descriptions through lookups inherited from
 * ResultsBase, and the row is inserted even when a lookup fails.
 */
using System;
using System.Linq;
using CYLATRO.SimulatorManager;
using System.Diagnostics;
using System.Data.OleDb;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// The only state kept across lines is m_bDataStarted; all parsed values are locals, so each
    /// data line starts from zeros and empty descriptions.
    /// </summary>
    public class ResultsEqualPriorityStatistics : ResultsBase
    {
        //Are we currently processing data
        protected bool m_bDataStarted;

        //Constructor
        public ResultsEqualPriorityStatistics()
        {
            // Identifies the stream routed to this reader.
            m_nStreamNum = SimStreams.Nums.eEqualPriorityStatistics;
        }

        //Destructor
        public override void Dispose()
        {
            base.Dispose();
        }

        //Prepare the database command
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsEqualPriorityStatistics ([NodeTag], [NodeID], [NodeDescription], " +
                "[BranchTag], [BranchID], [BranchDescription], [PreferredRate], [BelowNormPercent], [AboveNormPercent], " +
                "[TimeAtMinPercent], [TimeAtMaxPercent]) " +
                "VALUES (@NodeTag, @NodeID, @NodeDescription, @BranchTag, @BranchID, @BranchDescription, @PreferredRate, " +
                "@BelowNormPercent, @AboveNormPercent, @TimeAtMinPercent, @TimeAtMaxPercent)";

            // OLE DB binds parameters by position, so these Add calls must follow the column order
            // and the indexes 0 to 10 set before each insert.
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeID", OleDbType.Integer);            
            m_dbCommand.Parameters.Add("@NodeDescription", OleDbType.BSTR);
            
            m_dbCommand.Parameters.Add("@BranchTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BranchID", OleDbType.Integer);            
            m_dbCommand.Parameters.Add("@BranchDescription", OleDbType.BSTR);
           
            m_dbCommand.Parameters.Add("@PreferredRate", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BelowNormPercent", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AboveNormPercent", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TimeAtMinPercent", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TimeAtMaxPercent", OleDbType.Single);

            // Prepared once; each data line only changes the parameter values.
            m_dbCommand.Prepare();
        }

        /// <summary>
        /// The main function for reading simulator output stream data.  This function is called for each and every simulation output line for the 
        /// respective file stream, after it has been routed to this results file.
        /// </summary>
        /// <param name="strLine">The raw stream output line, which is interpreted and the simulation results are inserted into the 
        /// respective results database table.</param>
        /// <returns>Bool value.  True if the function succeeded.</returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList sal = null;
            string strCurrStr = "";
            int nNodeTag = 0;
            int nNodeID = 0;
            string strNodeDescription = "";
            int nBranchTag = 0;
            int nBranchID = 0;
            string strBranchDescription = "";
            float fPreferredRate = 0;
            float fBelowNormPercent = 0;
            float fAboveNormPercent = 0;
            float fTimeAtMinPercent = 0;
            float fTimeAtMaxPercent = 0;

            try
            {
                //First line, prepare the statement
                if (m_dbCommand == null)
                {
                    // Prepared lazily on the first line seen, even when that line is a header
                    // line.
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // The dash line only switches on data mode and is not parsed itself. The flag
                    // is not cleared afterwards, so every later line, including a dash or summary
                    // line, is treated as data.
                    m_bDataStarted = (strLine.IndexOf("---------") != -1);
                }
                else
                {
                    //Handle the header
                    sal = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Exactly seven fields are expected; any other count is passed to
                    // CustomExceptions.ThrowInvalidNumberOfFieldsException.
                    if (sal.Count != 7)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);

                    for (int i = 0; i < sal.Count; i++)
                    {
                        strCurrStr = sal[i];
                        switch (i)
                        {
                            case 0: //Subnet Reference
                                strNodeDescription = "";
                                nNodeID = Utils.FastParseInt(strCurrStr);
                                nNodeTag = 0;
                                // When the lookup fails, continue moves on to the next field and
                                // skips GetItemDescription, so the row is still written with an
                                // empty node description and a tag that started from 0.
                                if (!RetrieveSubnetTagFromReference(nNodeID, ref nNodeTag))
                                    continue;
                                GetItemDescription(nNodeTag, ref strNodeDescription);
                                break;
                            case 1://Branch Reference
                                strBranchDescription = "";
                                nBranchID = Utils.FastParseInt(strCurrStr);
                                nBranchTag = 0;
                                // Branch tags come from the general lookup restricted to the
                                // branch hierarchy type; a miss skips the description in the same
                                // way as for the subnet.
                                if (!RetrieveTagFromReference(nBranchID, HierTypeConstants.kHIERTYPE_BRANCH, ref nBranchTag, false))
                                    continue;
                                GetItemDescription(nBranchTag, ref strBranchDescription);
                                break;
                            case 2: //Preferred Rate
                                fPreferredRate = Utils.FastParseFloat(strCurrStr);
                                break;
                            case 3: //Below norm percent
                                fBelowNormPercent = Utils.FastParseFloat(strCurrStr);
                                break;
                            case 4: //Above norm percent
                                fAboveNormPercent = Utils.FastParseFloat(strCurrStr);
                                break;
                            case 5: //time at min percent
                                fTimeAtMinPercent = Utils.FastParseFloat(strCurrStr);
                                break;
                            case 6://Time at max percent
                                fTimeAtMaxPercent = Utils.FastParseFloat(strCurrStr);
                                break;

                        }
                    }

                    //Insert into the database
                    m_dbCommand.Parameters[0].Value = nNodeTag;
                    // Values are set by position, following the Add order in PrepareDBCommand, and
                    // one row is inserted per data line.
                    m_dbCommand.Parameters[1].Value = nNodeID;
                    m_dbCommand.Parameters[2].Value = strNodeDescription;
                    m_dbCommand.Parameters[3].Value = nBranchTag;
                    m_dbCommand.Parameters[4].Value = nBranchID;
                    m_dbCommand.Parameters[5].Value = strBranchDescription;
                    m_dbCommand.Parameters[6].Value = fPreferredRate;
                    m_dbCommand.Parameters[7].Value = fBelowNormPercent;
                    m_dbCommand.Parameters[8].Value = fAboveNormPercent;
                    m_dbCommand.Parameters[9].Value = fTimeAtMinPercent;
                    m_dbCommand.Parameters[10].Value = fTimeAtMaxPercent;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception except)
            {
                // A malformed line is traced when error tracing is on and returns false; data mode
                // stays on, so the next line is still parsed.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(except.Message + except.StackTrace);
                }
                bRetVal = false;
            }

            return bRetVal;
        }

    }
}
