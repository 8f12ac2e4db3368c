/*
 * Loads the plant performance profile, a table whose header names nodes and whose rows give, per
 * time, an availability and a utilization column for each node. The header line containing "Time"
 * inserts one ResultsPlantPerformanceProfile row per node. It also fills
 * m_dictColumnIndexToNodeTag, which maps each data column to its node's tag. After the dashed
 * separator, each data row is split, and every availability/utilization pair becomes one
 * ResultsPlantPerformanceProfileData row through the second command, m_dbDataCommand. The header
 * must therefore precede the separator; otherwise the map stays empty and only single-field rows
 * match.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsPlantPerformanceProfile : ResultsBase
    {
        protected bool m_bDataStarted;

        /// <summary>
        /// Second prepared insert, for the per-time values; it is created alongside the first
        /// command in PrepareDBCommand and disposed in Dispose.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Maps data column index to node tag. Each node fills two keys, one for its availability
        /// column and one for its utilization column, so Count is twice the node count.
        /// </summary>
        protected Dictionary<int, int> m_dictColumnIndexToNodeTag = new Dictionary<int, int>();

        public ResultsPlantPerformanceProfile()
        {
            m_nStreamNum = SimStreams.Nums.ePlantPerformanceProfile;
            
        } // Constructor

        public override void Dispose()
        {
            // This class owns m_dbDataCommand, so it is disposed before the base cleanup; the null
            // check covers an instance whose PrepareDBCommand never ran.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = 
              "INSERT INTO ResultsPlantPerformanceProfile " +
              "([NodeTag],[NodeRef])" +
              "VALUES " +
              "(@NodeTag, @NodeRef);";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);

            m_dbCommand.Prepare();

            //////////
            m_dbDataCommand = new OleDbCommand();
            // Uses the manager's connection and transaction so these inserts run in the same
            // transaction as the node rows.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            m_dbDataCommand.CommandText =
              "INSERT INTO ResultsPlantPerformanceProfileData " +
              "([NodeTag], [Time], [Availability], [Utilization]) " +
              "VALUES " +
              "(@NodeTag, @Time, @Availability, @Utilization);";

            m_dbDataCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Availability", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Utilization", OleDbType.Single);

            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bSuccess = true;
            StringArrayList alFields = null;
            int nNodeRef;
            int tagNode;
            int nFields;
            int colIndex;

            float fTime;
            float fAvail;
            float fUtil;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Blank lines are ignored in both phases.
                if (!String.IsNullOrWhiteSpace(strLine))
                {
                    if (!m_bDataStarted)
                    { // Haven't started yet
                        // Any line before the separator that contains "Time" is taken as the
                        // header; field 0 is the time column and fields 1 onward are node
                        // references.
                        if (strLine.Contains("Time"))
                        { // This is the column header line
                            alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            for (int i = 1; i < alFields.Count; i++)
                            {
                                nNodeRef = 0;
                                nNodeRef = Utils.FastParseInt(alFields[i]);
                                
                                tagNode = 0;
                                
                                RetrieveSubnetTagFromReference(nNodeRef, ref tagNode);

                                // Example: the header "Time | 101 | 205" gives keys 1 and 2 for
                                // node 101's tag and keys 3 and 4 for node 205's, matching data
                                // columns avail, util, avail, util. Dictionary.Add throws on a
                                // repeated key, so a second header line before the separator makes
                                // the method return false.
                                m_dictColumnIndexToNodeTag.Add((i * 2) - 1, tagNode);
                                m_dictColumnIndexToNodeTag.Add((i * 2), tagNode);


                                m_dbCommand.Parameters[0].Value = tagNode;
                                m_dbCommand.Parameters[1].Value = nNodeRef;

                                m_dbCommand.ExecuteNonQuery();
                            }
                        } // End if we have the column header line
                        else if (strLine.Contains("--------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    { // We've already reached the data
                        // With two nodes mapped, Count is 4, so a data row needs 5 fields.
                        nFields = (m_dictColumnIndexToNodeTag.Count) + 1; // Add one for the time column

                        alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // Rows with any other field count are skipped silently, with no error and
                        // no false return.
                        if (alFields.Count == nFields)
                        {
                            fTime = 0;
                            fTime = Utils.FastParseFloat(alFields[0]);

                            fAvail = 0;
                            fUtil = 0;

                            for (int i = 1; i < alFields.Count; i++)
                            {
                                tagNode = 0;
                                
                                colIndex = i;

                                if (m_dictColumnIndexToNodeTag.ContainsKey(colIndex))
                                {
                                    tagNode = m_dictColumnIndexToNodeTag[colIndex];
                                }

                                // Odd columns hold availability, which is only remembered; the
                                // following even column supplies utilization and triggers the
                                // insert, so one row is written per node per time. A column with
                                // no map entry is written with tag 0.
                                if (i % 2 != 0)
                                {
                                    fAvail = Utils.FastParseFloat(alFields[i]);
                                }
                                else
                                {
                                    fUtil = Utils.FastParseFloat(alFields[i]);

                                    m_dbDataCommand.Parameters[0].Value = tagNode;
                                    m_dbDataCommand.Parameters[1].Value = fTime;
                                    m_dbDataCommand.Parameters[2].Value = fAvail;
                                    m_dbDataCommand.Parameters[3].Value = fUtil;

                                    m_dbDataCommand.ExecuteNonQuery();
                                }
                            }
                        } // End if we have an array of the correct size
                    } // End if we have already reached the data
                } // End if we have a line with data in it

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

    } // ResultsPlantPerformanceProfile
}
