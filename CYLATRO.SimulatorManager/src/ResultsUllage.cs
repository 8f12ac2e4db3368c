/*
 * Reads ullage report lines one at a time, waits for a dashed separator line, and then turns each
 * pipe-delimited row into one insert into the ResultsUllage table. The insert command is prepared
 * on the first call and reused, with fresh parameter values for each row. Whether the separator
 * has been seen is the only state carried between calls, so lines must arrive in report order.
 * Exceptions, including those from a bad row, are traced and reported as a false return instead of
 * being thrown.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using Syvenor;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Parses the ullage report: seven fields per data line after the dashed separator, with the
    /// first field ignored.
    /// </summary>
    public class ResultsUllage : ResultsBase
    {
        /// <summary>
        /// Set once the separator has been seen and never cleared, so every later line is treated
        /// as possible data.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsUllage()
        {
            m_nStreamNum = SimStreams.Nums.eUllage;
            
        } // Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // OleDb fills parameters by position, so the order of the Add calls below must match
            // the order of the placeholders in VALUES.
            m_dbCommand.CommandText = 
              "INSERT INTO ResultsUllage " +
              "([NodeTag],[NodeRef],[SequenceNumber], [DesignCapacity]" +
              ",[Units], [NormalCapacity], [Ullage])" +
              "VALUES " +
              "(@NodeTag,@NodeRef,@SequenceNumber,@DesignCapacity, @Units, @NormalCapacity, @Ullage)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@DesignCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@NormalCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Ullage", OleDbType.Single);

            m_dbCommand.Prepare();
        }

        /// <summary>
        /// The nStreamNum argument is not read here.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, 
            int? nStreamNum = null)
        {
            bool bSuccess = true;
            string strField="";
            StringArrayList alFields = null;
            int nNodeRef = 0;
            int tagNode = 0;
            int nSequenceNum = 0;
            float fDesignCapacity = 0;
            string strUnits="";
            float fNormalCapacity = 0;
            float fUllage = 0;

            try
            {
                // The command is built lazily, so no database work happens until the first line
                // arrives.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // The separator line itself is consumed here and never inserted, and lines
                    // before it, the header included, are dropped. A null line throws here and the
                    // call returns false.
                    m_bDataStarted = (strLine.IndexOf("----------------")==-1) ? false : true;
                }
                else
                {
                    // After the separator, lines without a pipe, such as blank or footer lines,
                    // are skipped silently.
                    if (strLine.IndexOf('|')!=-1)
                    {
                        alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (alFields.Count != 7)
                        {
                            // If this call throws, the catch below traces it, no row is inserted
                            // and the call returns false.
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(7, 
                                (int)m_nStreamNum, strLine);
                        }

                        for (int i = 0; i < alFields.Count; i++)
                        {
                            strField = alFields[i];
                            if (i == 0)
                            {
                                // Don't Care- This column is the 'To Node'
                            }
                            else if (i == 1)
                            {
                                // The second field is the source node reference; the tag lookup
                                // leaves 0 when no match is found.
                                nNodeRef = Utils.FastParseInt(strField);

                                tagNode = 0;
                                RetrieveSubnetTagFromReference(nNodeRef,
                                    ref tagNode);
                            }
                            else if (i == 2)
                            {
                                nSequenceNum = Utils.FastParseInt(strField);
                            }
                            else if (i == 3)
                            {
                                fDesignCapacity = Utils.FastParseFloat(strField);
                            }
                            else if (i == 4)
                            {
                                // Units are kept as the raw field text and bound as a string
                                // parameter.
                                strUnits = strField;
                            }
                            else if (i == 5)
                            {
                                fNormalCapacity = Utils.FastParseFloat(strField);
                            }
                            else if (i == 6)
                            {
                                fUllage = Utils.FastParseFloat(strField);
                            }
                        }

                        // All seven fields have been read by now, so each insert carries one
                        // complete row; the tag stays 0 when the reference matched no node.
                        m_dbCommand.Parameters[0].Value = tagNode;
                        m_dbCommand.Parameters[1].Value = nNodeRef;
                        m_dbCommand.Parameters[2].Value = nSequenceNum;
                        m_dbCommand.Parameters[3].Value = fDesignCapacity;
                        m_dbCommand.Parameters[4].Value = strUnits;
                        m_dbCommand.Parameters[5].Value = fNormalCapacity;
                        m_dbCommand.Parameters[6].Value = fUllage;

                        m_dbCommand.ExecuteNonQuery();
                    }

                }

            }
            catch (Exception exc)
            {
                // With error tracing switched off, a failure shows only as the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }

                bSuccess = false;
            }

            return bSuccess;

        } 

    } // ResultsUllage
}
