/*
 * Loads per-group life-cost figures from a simulator stream into the
 * ResultsGroupLifeCostCriticalityData table. Only lines containing '|' are treated as data, and
 * each must split into four fields. The first field is a group reference: it is reduced to a bare
 * name through ':', ';' and '.' cuts, resolved to a group tag, and replaced by the stored
 * description when one is found. Lost revenue, maintenance costs and total costs are parsed as
 * floats, and one row is inserted per line through a command prepared on the first call.
 */
using System;

using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsGroupLifeCostCriticalityData:ResultsBase
    {

        public ResultsGroupLifeCostCriticalityData()
        {
            m_nStreamNum = SimStreams.Nums.eGroupLifeCost;
        }


        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// Parameters are added in the order of the VALUES list because OleDb binds them by
        /// position; InterpretSimulatorDataLine fills them by index 0 to 4.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsGroupLifeCostCriticalityData " +
                "\t([GroupTag],[Description],[LostRevenue], [MaintenanceCosts], [TotalCosts]) " +
                "VALUES (@GroupTag,@Description,@LostRevenue,@MaintenanceCosts, @TotalCosts)";
            m_dbCommand.Parameters.Add("@GroupTag", OleDbType.Integer); //0
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR); //1
            m_dbCommand.Parameters.Add("@LostRevenue", OleDbType.Single); //2
            m_dbCommand.Parameters.Add("@MaintenanceCosts", OleDbType.Single); //3
            m_dbCommand.Parameters.Add("@TotalCosts", OleDbType.Single); //4
            m_dbCommand.Prepare();

        }
        /// <summary>
        /// Lines without '|' return true and write nothing. An exception anywhere in splitting,
        /// parsing, lookup or inserting is traced and gives false, with no row written.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool ret = true;
            String strValue = "";
            StringArrayList values = null;
            int ntag = 0;
            string strDescription = "";
            float fLostRevenue = 0.0f;
            float fMaintenanceCosts = 0.0f;
            float fTotalCosts = 0.0f;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Lines without the '|' delimiter are skipped, so no separate start-of-data state
                // is kept.
                if (-1 != strLine.IndexOf('|'))
                {
                    values = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (values.Count != 4)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(4, (int)m_nStreamNum, strLine);
                    }

                    //Loop round all the fields in the line
                    //Convert the text data to the correct type and set values accordingly
                    for (int i = 0; i < values.Count; i++)
                    {
                        strValue = values[i];
                        if (i == 0)
                        {
                            // Worked example: for 'Site;Line.Group', no ':' is found and the ';'
                            // cut gives 'Site'. 'Site' has no ';' and no '.', so the whole field
                            // 'Site;Line.Group' becomes the name passed to the lookup.
                            int nDelimPos = 0;
                            String strGroupNameFull = strValue;
                            String strGroupName = "";

                            nDelimPos = strValue.LastIndexOf(':');
                            if (nDelimPos != -1)
                            {
                                // strValue.Length - strValue.Substring(nDelimPos).Length equals
                                // nDelimPos, so this keeps the text before the last ':'.
                                strGroupNameFull = strValue.Substring(0, strValue.Length - strValue.Substring(nDelimPos).Length);
                            }
                            nDelimPos = strValue.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                // This is cut from strValue again, so a ';' cut replaces any
                                // earlier ':' cut.
                                strGroupNameFull = strValue.Substring(0, strValue.Length - strValue.Substring(nDelimPos).Length);
                            }

                            // A ';' remaining in the prefix means the name is the text after that
                            // ';'.
                            nDelimPos = strGroupNameFull.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                strGroupName = strGroupNameFull.Substring(nDelimPos + 1);
                            }
                            else
                            {
                                // The name is the text after the last '.' in strGroupNameFull.
                                nDelimPos = strGroupNameFull.LastIndexOf('.');
                                if (nDelimPos != -1)
                                {
                                    strGroupName = strGroupNameFull.Substring(nDelimPos + 1);
                                }
                                else
                                {
                                    strGroupName = strValue;
                                }
                            }
                                // The name is passed to the lookup untrimmed. If the lookup fails,
                                // tag 0 and the raw field are stored. If it succeeds but no stored
                                // description is found, the raw field is stored as the
                                // description.
                                if (RetrieveTagFromReference(strGroupName, Syvenor.HierTypeConstants.kHIERTYPE_GROUP, ref ntag, true))
                                {
                                    if (!(GetItemDescription( ntag, ref strDescription)))
                                    {
                                        strDescription = strValue;
                                    }

                                }
                                else
                                {
                                    ntag = 0;
                                    strDescription = strValue;


                                }


                        }
                        else if (i == 1)
                        {
                            // The three cost fields are stored exactly as read; TotalCosts is
                            // taken from the line, not computed from the other two.
                            fLostRevenue = Utils.FastParseFloat(strValue);
                        }
                        else if (i == 2)
                        {
                            fMaintenanceCosts = Utils.FastParseFloat(strValue);
                        }
                        else if (i == 3)
                        {
                            fTotalCosts = Utils.FastParseFloat(strValue);
                        }
                    }

                    //Now store all the data in the database
                    m_dbCommand.Parameters[0].Value = ntag;
                    m_dbCommand.Parameters[1].Value = strDescription;
                    m_dbCommand.Parameters[2].Value = fLostRevenue;
                    m_dbCommand.Parameters[3].Value = fMaintenanceCosts;
                    m_dbCommand.Parameters[4].Value = fTotalCosts;

                    // One row is inserted per line that contains '|' and parses fully.
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The trace is written only when error-level tracing is enabled; the false return
                // is set either way.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                ret = false;
            }

            return ret;
        }



    }
}
