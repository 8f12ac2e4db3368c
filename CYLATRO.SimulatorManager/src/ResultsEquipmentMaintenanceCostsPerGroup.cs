/*
 * Loads per-group mean annual equipment maintenance costs from a simulator stream into the
 * ResultsEquipmentMaintenanceCostsPerGroup table. Only lines containing '|' are treated as data,
 * and each must split into three fields. The first field is a group reference: it is cut down to a
 * bare name, looked up as a group tag and, where possible, replaced by the stored description. The
 * cost and the count of uncosted items follow, and one row is inserted per line through a command
 * prepared on first use.
 */
using System;

using System.Data.OleDb;
using System.Diagnostics;
using Syvenor.Core;


namespace CYLATRO.SimulatorManager
{
    public class ResultsEquipmentMaintenanceCostsPerGroup : ResultsBase
    {
        public ResultsEquipmentMaintenanceCostsPerGroup()
        {
            m_nStreamNum = SimStreams.Nums.eGroupMaintCost;
        }


        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// Parameters are added in the order of the VALUES list because OleDb binds them by
        /// position, matching the index-based assignments in InterpretSimulatorDataLine.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsEquipmentMaintenanceCostsPerGroup " +
                "\t([GroupTag],[Description],[MeanAnnualCost], [NumItemsNotCosted]) " +
                "VALUES (@GroupTag,@Description,@MeanAnnualCost,@NumItemsNotCosted)";
            m_dbCommand.Parameters.Add("@GroupTag", OleDbType.Integer); //0
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR); //1
            m_dbCommand.Parameters.Add("@MeanAnnualCost", OleDbType.Single); //2
            // SmallInt matches the short that InterpretSimulatorDataLine casts the uncosted-item
            // count to.
            m_dbCommand.Parameters.Add("@NumItemsNotCosted", OleDbType.SmallInt); //3
            m_dbCommand.Prepare();

        }
        /// <summary>
        /// Lines without '|' return true and store nothing. Any exception in splitting, parsing,
        /// lookup or inserting is traced and gives false, with no row written for that line.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool ret = true;
            String strValue = "";
            StringArrayList values = null;
            int ntag = 0;
            string strDescription = "";
            float fMeanCost = 0.0f;
            short nNumItemsNotCosted = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Any line without a '|' is skipped, so no start marker is tracked in this class.
                if (-1 != strLine.IndexOf('|'))
                {
                    values = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (values.Count != 3)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(3, (int)m_nStreamNum, strLine);
                    }

                    //Loop round all the fields in the line
                    //Convert the text data to the correct type and set values accordingly
                    for (int i = 0; i < values.Count; i++)
                    {
                        strValue = values[i];
                        if (i == 0)
                        {
                            // The name is cut from the reference in steps. First the part after a
                            // trailing ':' is dropped, then everything from the last ';' in the
                            // whole field, then a '.' split is applied. For 'Plant.Area.Pumps:2',
                            // the ':' cut gives 'Plant.Area.Pumps', no ';' is found, and the '.'
                            // step below gives 'Pumps'.
                            int nDelimPos = 0;
                            String strGroupNameFull = strValue;
                            String strGroupName = "";

                            nDelimPos = strValue.LastIndexOf(':');
                            if (nDelimPos != -1)
                            {
                                strGroupNameFull = strValue.Substring(0, nDelimPos);
                            }
                            // This search runs on the original field, so when both ':' and ';' are
                            // present, this cut replaces the result of the ':' cut.
                            nDelimPos = strValue.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                strGroupNameFull = strValue.Substring(0, nDelimPos);
                            }
                            // If the trimmed name still holds a ';', the name is the text after
                            // that ';' and the tag lookup below still runs.
                            nDelimPos = strGroupNameFull.LastIndexOf(';');
                            if (nDelimPos != -1)
                            {
                                strGroupName = strGroupNameFull.Substring(nDelimPos + 1);
                            }
                            else
                            {
                                // The '.' position is taken from strGroupNameFull, which holds the
                                // whole field when it has no ':' or ';'.
                                nDelimPos = strGroupNameFull.LastIndexOf('.');
                                if (nDelimPos != -1)
                                {
                                    strGroupName = strGroupNameFull.Substring(nDelimPos + 1);
                                }
                                else
                                {
                                    // This takes strValue rather than strGroupNameFull, so a field
                                    // like 'Pumps:2' with no '.' is looked up as 'Pumps:2'.
                                    strGroupName = strValue;
                                }
                            }
                                // When the tag is found, its stored description replaces the raw
                                // text if one exists. Otherwise the untrimmed field is stored as
                                // the description. When no tag is found, tag 0 is stored alongside
                                // the raw field.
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
                            fMeanCost = Utils.FastParseFloat(strValue);
                        }
                        else if (i == 2)
                        {
                            // The parsed int is narrowed to short to fit the SmallInt column.
                            // Values outside -32768 to 32767 wrap unless overflow checking is
                            // enabled.
                            nNumItemsNotCosted = (short)Utils.FastParseInt(strValue);
                        }
                    }

                    //Now store all the data in the database
                    m_dbCommand.Parameters[0].Value = ntag;
                    m_dbCommand.Parameters[1].Value = strDescription;
                    m_dbCommand.Parameters[2].Value = fMeanCost;
                    m_dbCommand.Parameters[3].Value = nNumItemsNotCosted;

                    // One row is inserted per line that contains '|' and parses fully.
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The error is traced only when the switch enables error level; the false return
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
