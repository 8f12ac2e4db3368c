/*
 * Parses the subnetwork outage summary from simulator output, writing node rows and outage data
 * rows. After a dashed header line, each '|' line must have 10 fields. A line with a node
 * reference resolves its tag and keeps it in m_tagParentNode, and a line with a sequence number
 * also inserts a row into ResultsNodeOutageSummary. Every data line then inserts a row into
 * ResultsNodeOutageSummaryData under m_tagParentNode. Lines with blank reference and sequence
 * fields therefore attach their data to the last node seen, so line order in the file decides the
 * grouping.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    using Boolean = System.Boolean;
    using Diagnostics = System.Diagnostics;
    using Exception = System.Exception;

    /// <summary>
    /// output stream each row data class    
    /// </summary>
    public class ResultsSubnetworkOutageSummary : ResultsBase
    {
        /// <summary>
        /// Set by the first 16-dash line and never reset here.
        /// </summary>
        protected Boolean m_bDataStarted = false;

        /// <summary>
        /// Inserts the per-line outage figures into the Data table.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Tag of the last node whose reference field was filled. It is kept across calls so
        /// continuation lines with a blank reference use it, and it stays 0 until the first such
        /// line.
        /// </summary>
        protected Int32 m_tagParentNode = 0;

        /// <summary>
        /// constructor
        /// </summary>
        public ResultsSubnetworkOutageSummary() : base()
        {
            m_nStreamNum = SimStreams.Nums.eSubnetworkOutageSummary;
        }

        /// <summary>
        /// clean up resource
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first; the extra command is then released and nulled so a
            // repeated Dispose skips it.
            base.Dispose();

            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }


        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // Node rows carry tag, ref and sequence. The Add order below matches the placeholders
            // because OleDb binds parameters by position.
            m_dbCommand.CommandText = "INSERT INTO ResultsNodeOutageSummary " +
                "([NodeTag], [NodeRef],[SequenceNumber]) " +
                "VALUES (@NodeTag, @NodeRef, @SequenceNumber)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", OleDbType.Integer);
            m_dbCommand.Prepare();

            // The data command shares the manager's connection and transaction.
            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsNodeOutageSummaryData " +
                "([NodeTag], [DataType], [AvailabilityOfMaxCap], [TotalShutdown], [AverageNumberOfOutages], [AverageDurationOfOutages], [MaxDurationOfOutages], [MinDurationOfOutages]) " +
                "VALUES (@NodeTag, @DataType, @AvailabilityOfMaxCap, @TotalShutdown, @AverageNumberOfOutages, @AverageDurationOfOutages, @MaxDurationOfOutages, @MinDurationOfOutages)";
            m_dbDataCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@DataType", OleDbType.BSTR);
            m_dbDataCommand.Parameters.Add("@AvailabilityOfMaxCap", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@TotalShutdown", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@AverageNumberOfOutages", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@AverageDurationOfOutages", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@MaxDurationOfOutages", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@MinDurationOfOutages", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        /// <summary>
        /// interpret simulator file
        /// </summary>
        /// <param name="strLine"></param>
        /// <returns></returns>
        public override Boolean InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // False is returned only when an exception is caught, including the field count
            // exception.
            Boolean bRet = true;
            StringArrayList rowValue = null;    
            String strData = "";
            // Locals start fresh on each call, so a node row's ref, tag and sequence come only
            // from this line.
            int nActualTagNode = 0;
            int nSimRef_Node = 0;
            int nSequence = 0;
            
            
            // database ResultsNodeOutageDataTable column
            String strDataType = "";
            Single fMaxCapacity = 0.0F;
            Single fTotalShutOutAvailability = 0.0F;
            Single fAverageNum = 0.0F;
            Single? fAverageDuration = null;
            Single? fMaxDuration = null;
            Single? fMinDuration = null;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                } // if

                if (m_bDataStarted == false)
                {
                    // Look for header line....
                    m_bDataStarted = (strLine.IndexOf("----------------", 0) == -1) ? (false) : (true);
                } // if
                else if (strLine.IndexOf('|', 0) != -1) //column data
                {
                    // We have a data line...
                    rowValue = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Any other count throws and is traced in the catch, and no rows are inserted
                    // for the line.
                    if (rowValue.Count != 10)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(10, (int)m_nStreamNum, strLine);
                    }

                    // Field 0 is skipped; the switch maps fields 1 to 9.
                    for (int i = 1; i < rowValue.Count; i++)
                    {
                        strData = rowValue[i];
                        switch (i)
                        {
                            case 1: 
                            {
                                // A blank reference leaves m_tagParentNode at the previous node's
                                // tag. The lookup's result is not checked, so the tag stored is
                                // whatever it leaves in nActualTagNode.
                                if (rowValue[i]!="")
                                {
                                    nSimRef_Node = Utils.FastParseInt(strData); 
                                    nActualTagNode = 0;
                                    RetrieveSubnetTagFromReference(nSimRef_Node, ref nActualTagNode);
                                    m_tagParentNode = nActualTagNode;
                                } // if
                                break;
                            } // case 1

                            case 2:
                                {
                                    // With a blank sequence, continue moves on to field 3 without
                                    // inserting a node row; the data row is still written after
                                    // the loop.
                                    if (String.IsNullOrWhiteSpace(rowValue[i]))//empty space
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // The node row is inserted as soon as the sequence is
                                        // read, using this line's tag and ref. If the reference
                                        // field was blank, these are still 0.
                                        nSequence = Utils.FastParseInt(strData);

                                        m_dbCommand.Parameters[0].Value = nActualTagNode;
                                        m_dbCommand.Parameters[1].Value = nSimRef_Node;
                                        m_dbCommand.Parameters[2].Value = nSequence;
                                        m_dbCommand.ExecuteNonQuery();
                                    }
                                    break;

                                } // case 2
                            case 3: { strDataType = strData; break; }// case 3
                            case 4: { fMaxCapacity = Utils.FastParseFloat(strData); break; }// case 4
                            case 5: { fTotalShutOutAvailability = Utils.FastParseFloat(strData); break; }//case 5
                            case 6: { fAverageNum = Utils.FastParseFloat(strData); break; }//case 6
                            // Optional durations stay null when the parse yields null and are
                            // written as database nulls.
                            case 7: { fAverageDuration = Utils.FastParseFloatOptional(strData); break; }// case 7
                            case 8: { fMaxDuration = Utils.FastParseFloatOptional(strData); break; }// case 8 
                            case 9: { fMinDuration = Utils.FastParseFloatOptional(strData); break; } //case 9
                            default: break;
                        } // switch
                    } // for
                    // Insert row in database....
                    m_dbDataCommand.Parameters[0].Value = m_tagParentNode;
                    // The data row is written for every valid line. It is keyed by m_tagParentNode
                    // rather than this line's own tag, which groups continuation lines under the
                    // last node.
                    m_dbDataCommand.Parameters[1].Value = strDataType;
                    m_dbDataCommand.Parameters[2].Value = fMaxCapacity;
                    m_dbDataCommand.Parameters[3].Value = fTotalShutOutAvailability;
                    m_dbDataCommand.Parameters[4].Value = fAverageNum;
                    m_dbDataCommand.Parameters[5].Value = fAverageDuration ?? (object)DBNull.Value;
                    m_dbDataCommand.Parameters[6].Value = fMaxDuration??(object)DBNull.Value;
                    m_dbDataCommand.Parameters[7].Value = fMinDuration ?? (object)DBNull.Value;
                    m_dbDataCommand.ExecuteNonQuery();
                } // else if
            } // try
            catch (Exception Ex)
            {
                // Errors are traced only if the trace switch enables the error level.
                if (MainForm.GetTraceSwitch().TraceError) 
                { Trace.WriteLine(Ex.Message + Ex.StackTrace); }
                bRet = false;
            } // catch

            return bRet;
        } // ResultsSubnetworkOutageSummary::InterpretSimulatorDataLine()

    } // ResultsSubnetworkOutageSummary
}
