/*
 * Parses the start-up tank activity report into ResultsStartUpTankActivityReport rows, one per
 * pipe-delimited data line after the dashed separator. InterpretSimulatorDataLine prepares the
 * insert on its first call and waits for the separator. It then walks the twelve fields by
 * position: node number and reference (resolved to a tag), type, capacity, units, level and flow
 * figures, and an optional time to fill. The optional field becomes a flag-plus-value pair, so a
 * blank cell can be told apart from a real zero. Lines without '|' after the separator are
 * ignored.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsStartUpTankActivityReport : ResultsBase
    {
        /// <summary>
        /// True from the separator line onward and never reset, so an instance parses one report.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsStartUpTankActivityReport()
        {
            m_nStreamNum = SimStreams.Nums.eStartUpTankActivityReport;
            
        } // Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // OleDb binds the thirteen parameters by position, so the Add order below must match
            // this VALUES list and the index-based assignments in InterpretSimulatorDataLine.
            m_dbCommand.CommandText = 
                "INSERT INTO ResultsStartUpTankActivityReport " + 
                "([NodeTag],[NodeNum],[NodeRef],[Type], [Capacity]" + 
                ",[Units], [InitialLevel], [Inflow], [Outflow], [Drawdown]" +
                ",[NormalUtilization],[HaveTimeToFill],[TimeToFill])" + 
                "VALUES " + 
                "(@NodeTag,@NodeNum,@NodeRef,@Type,@Capacity, @Units, @InitialLevel, @Inflow, @Outflow, @Drawdown, @NormalUtilization , @HaveTimeToFill , @TimeToFill)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeNum", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Type", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Capacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@InitialLevel", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Inflow", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Outflow", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Drawdown", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NormalUtilization", OleDbType.Single);
            // This TinyInt parameter receives a byte 1 or 0, not a bool, when the parameters are
            // filled.
            m_dbCommand.Parameters.Add("@HaveTimeToFill", OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@TimeToFill", OleDbType.Single);

            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, 
            int? nStreamNum = null)
        {
            bool bSuccess = true;
            string strField="";
            StringArrayList alFields = null;

            int nNodeNum = 0;
            int nNodeRef = 0;
            int tagNode = 0;
            string strType="";
            float fCapacity = 0;
            string strUnits="";
            float fInitialLevel = 0;
            float fInflow = 0;
            float fOutflow = 0;
            float fDrawdown = 0;
            float fNormalUtilization = 0;
            bool bHaveTimeToFill = false;
            float fTimeToFill = 0;


            try
            {
                // The command is created on the first line received, whatever its content.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // Lines up to the sixteen-dash separator are headers; the separator itself is
                    // not parsed.
                    m_bDataStarted = (strLine.IndexOf("----------------")==-1) ? false : true;
                }
                else
                {
                    if (strLine.IndexOf('|')!=-1)
                    {
                        alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // Exactly twelve fields are needed; a different count goes to the
                        // field-count exception helper, and anything thrown makes the method
                        // return false through the catch.
                        if (alFields.Count != 12)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(12, 
                                (int)m_nStreamNum, strLine);
                        }

                        // The loop dispatches on column position, so adding or reordering a report
                        // column means shifting every branch below and the parameter indexes after
                        // the loop.
                        for (int i = 0; i < alFields.Count; i++)
                        {
                            strField = alFields[i];
                            if (i == 0)
                            {
                                // Don't Care- This column is "To Node"
                            }
                            else if (i == 1)
                            {
                                nNodeNum = Utils.FastParseInt(strField);
                            }
                            else if (i == 2)
                            {
                                // The tag is cleared first so that an unresolved reference is
                                // stored with tag 0.
                                nNodeRef = Utils.FastParseInt(strField);

                                tagNode = 0;
                                RetrieveSubnetTagFromReference(nNodeRef,
                                    ref tagNode);
                            }
                            else if (i == 3)
                            {
                                // Type and units are kept as the extracted field text, without
                                // parsing.
                                strType = strField;
                            }
                            else if (i == 4)
                            {
                                fCapacity = Utils.FastParseFloat(strField);
                            }
                            else if (i == 5)
                            {
                                strUnits = strField;
                            }
                            else if (i == 6)
                            {
                                fInitialLevel = Utils.FastParseFloat(strField);
                            }
                            else if (i == 7)
                            {
                                fInflow = Utils.FastParseFloat(strField);
                            }
                            else if (i == 8)
                            {
                                fOutflow = Utils.FastParseFloat(strField);
                            }
                            else if (i == 9)
                            {
                                fDrawdown = Utils.FastParseFloat(strField);
                            }
                            else if (i == 10)
                            {
                                fNormalUtilization = Utils.FastParseFloat(strField);
                            }
                            else if (i == 11)
                            {
                                // A blank time-to-fill cell gives flag 0 and value 0. Any other
                                // text sets flag 1 and is parsed, so "0" yields flag 1 with value
                                // 0, which the flag separates from a missing value.
                                if (String.IsNullOrWhiteSpace(strField))
                                {
                                    bHaveTimeToFill = false;
                                    fTimeToFill = 0; // So mgr knows not to show it
                                }
                                else
                                {
                                    bHaveTimeToFill = true;
                                    fTimeToFill = Utils.FastParseFloat(strField);
                                }
                            }
                        }

                        m_dbCommand.Parameters[0].Value = tagNode;
                        m_dbCommand.Parameters[1].Value = nNodeNum;
                        m_dbCommand.Parameters[2].Value = nNodeRef;
                        m_dbCommand.Parameters[3].Value = strType;
                        m_dbCommand.Parameters[4].Value = fCapacity;
                        m_dbCommand.Parameters[5].Value = strUnits;
                        m_dbCommand.Parameters[6].Value = fInitialLevel;
                        m_dbCommand.Parameters[7].Value = fInflow;
                        m_dbCommand.Parameters[8].Value = fOutflow;
                        m_dbCommand.Parameters[9].Value = fDrawdown;
                        m_dbCommand.Parameters[10].Value = fNormalUtilization;
                        // The flag is converted to a byte to suit the TinyInt parameter.
                        m_dbCommand.Parameters[11].Value = (bHaveTimeToFill) ? (byte)1 : (byte)0;
                        m_dbCommand.Parameters[12].Value = fTimeToFill;

                        m_dbCommand.ExecuteNonQuery();
                    }

                }

            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }

                bSuccess = false;
            }

            return bSuccess;

        } 

    } // ResultsStartUpTankActivityReport
}
