/*
 * Loads per-asset maintenance workload counts from a simulator stream into the
 * ResultsMaintenanceWorkloadSummaryPerAsset table. Only lines containing '|' are treated as data,
 * and each must split into five fields. The first field is a reference that is reduced to a bare
 * name and trimmed. It is then looked up as a group tag and replaced by its stored description
 * when one exists. The four remaining fields are parsed as integers and inserted as one row per
 * line through a command prepared on the first call.
 */
using System;

using System.Data.OleDb;
using System.Diagnostics;
using Syvenor.Core;


namespace CYLATRO.SimulatorManager
{
    public class ResultsMaintenanceWorkloadSummaryPerAsset : ResultsBase
    {
        protected bool m_bDataStarted;


        public ResultsMaintenanceWorkloadSummaryPerAsset()
        {
            m_nStreamNum = SimStreams.Nums.eMaintPerAsset;
        }

        public override void Dispose()
        {

            base.Dispose();
        }

        /// <summary>
        /// Parameters are added in the order of the VALUES list because OleDb binds them by
        /// position. The four counts are all Integer, matching the int values parsed in
        /// InterpretSimulatorDataLine.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsMaintenanceWorkloadSummaryPerAsset " +
                "\t([GroupTag],[Description],[CM], [IPM], [PMR], [Total]) " +
                "VALUES (@GroupTag,@Description,@CM,@IPM, @PMR, @Total)";
            m_dbCommand.Parameters.Add("@GroupTag", OleDbType.Integer); //0
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR); //1
            m_dbCommand.Parameters.Add("@CM", OleDbType.Integer); //2
            m_dbCommand.Parameters.Add("@IPM", OleDbType.Integer); //3
            m_dbCommand.Parameters.Add("@PMR", OleDbType.Integer); //4
            m_dbCommand.Parameters.Add("@Total", OleDbType.Integer); //5


            m_dbCommand.Prepare();

        }
        /// <summary>
        /// Lines without '|' return true and store nothing. Any exception in splitting, parsing,
        /// lookup or inserting is traced and gives false, and no row is written for that line.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool ret = true;
            String strValue = "";
            StringArrayList values = null;
            int ntag = 0;
            string strDescription = "";
            int nCM = 0;
            int nIPM = 0;
            int nPMR = 0;
            int nTotal = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Lines lacking the '|' delimiter are skipped rather than treated as errors.
                if (-1 != strLine.IndexOf('|'))
                {
                    values = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (values.Count != 5)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
                    }

                    //Loop round all the fields in the line
                    //Convert the text data to the correct type and set values accordingly
                    for (int i = 0; i < values.Count; i++)
                    {
                        strValue = values[i];
                        if (i == 0)
                        {
                            int nDelimPos = 0;
                            String strGroupNameFull = strValue;
                            String strGroupName = "";

                            nDelimPos = strValue.LastIndexOf(':');
                            if (nDelimPos != -1)
                            {
                                // The cut keeps the text before the last ':'. For
                                // 'Plant.Area.Asset7;3', no ':' is found and the ';' cut below
                                // gives 'Plant.Area.Asset7'. The '.' step then yields 'Asset7'.
                                strGroupNameFull = strValue.Substring(0, strValue.Length - strValue.Substring(nDelimPos).Length);
                            }
                            nDelimPos = strValue.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                // This cut works on strValue, not on the result of the ':' cut, so
                                // it replaces that result when a ';' is present.
                                strGroupNameFull = strValue.Substring(0, strValue.Length - strValue.Substring(nDelimPos).Length);
                            }

                            // When a ';' remains in the prefix, the name is taken after the last ';'.
                            nDelimPos = strGroupNameFull.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                strGroupName = strGroupNameFull.Substring(nDelimPos + 1);
                            }
                            else
                            {
                                // The '.' position is measured in strGroupNameFull, the string it
                                // is applied to.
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
                                // Trim removes surrounding whitespace from the name before the
                                // lookup, while the fallback description keeps the raw, untrimmed
                                // field. A failed lookup stores tag 0.
                                if (RetrieveTagFromReference(strGroupName.Trim(), Syvenor.HierTypeConstants.kHIERTYPE_GROUP, ref ntag, true))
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
                            nCM = Utils.FastParseInt(strValue);
                        }
                        else if (i == 2)
                        {
                            nIPM = Utils.FastParseInt(strValue);
                        }

                        else if (i == 3)
                        {
                            nPMR = Utils.FastParseInt(strValue);
                        }

                        else if (i == 4)
                        {
                            // Total is read from the line as written, not summed from CM, IPM and
                            // PMR.
                            nTotal = Utils.FastParseInt(strValue);
                        }

                    }

                    //Now store all the data in the database
                    m_dbCommand.Parameters[0].Value = ntag;
                    m_dbCommand.Parameters[1].Value = strDescription;
                    m_dbCommand.Parameters[2].Value = nCM;
                    m_dbCommand.Parameters[3].Value = nIPM;
                    m_dbCommand.Parameters[4].Value = nPMR;
                    m_dbCommand.Parameters[5].Value = nTotal;

                    // One row is inserted for each line that contains '|' and parses fully.
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The trace is written only when error-level tracing is enabled; the false return
                // is set regardless.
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
