/*
 * Reads the bulk transport load section of the simulator results file one line at a time and
 * stores each data row in the ResultsBulkTransportLoadStatistics table. Lines are skipped until
 * one containing a dashed separator appears. Each later line is split on '|' into twelve fields,
 * its two reference numbers are turned into tag indexes, and the values are bound to a prepared
 * insert command that runs once per line. The command is built on the first call and the separator
 * flag lives on the instance, so one instance reads one section from top to bottom.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    ///  class to read / record the information in the results-file regarding bulk transport loads
    /// </summary>
    public class ResultsBulkTransportLoadStatistics : ResultsBase
    {
        /// <summary>
        /// Becomes true once the separator line has been read and is never cleared here, so every
        /// later line, blank or not, is parsed as a data row.
        /// </summary>
        protected bool m_bDataStarted;

        /// <summary>
        /// constructor
        /// </summary>
        public ResultsBulkTransportLoadStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eBulkTransportLoad;
        }

        /// <summary> 
        /// Dispose the object
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// prepare the ADO.NET database command
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            // InterpretSimulatorDataLine sets the values by position (Parameters[0] to [11]), so
            // the order of the Add calls below must follow this column list; adding or moving a
            // column means changing all three places together.
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportLoadStatistics ([BTTag],[BTRef],[OutputTag],[OutPutRef], " +
                "[Mode],[TankLoads], [NrPartLoads], [AccVolume], [Units], [NrOnTime], [NrDelayed], [AveDelay])" +
                "VALUES (@BTTag,@BTRef,@OutputTag,@OutPutRef, @Mode, @TankLoads, @NrPartLoads, @AccVolume, @Units, @NrOnTime," +
                "@NrDelayed, @AveDelay)";

            m_dbCommand.Parameters.Add("@BTTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BTRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@OutputTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@OutPutRef", OleDbType.Integer);
            // Mode and Units go in as text, while the load counts, volume and delay all go in as
            // single-precision floats.
            m_dbCommand.Parameters.Add("@Mode", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@TankLoads", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NrPartLoads", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AccVolume", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@NrOnTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NrDelayed", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AveDelay", OleDbType.Single);

            // Prepared once, after every parameter exists, so each data line only swaps the values
            // and re-runs the same command.
            m_dbCommand.Prepare();

        }  // end PrepareDBCommand

        /// <summary>
        /// interprets a line of data form the simulator results file
        /// </summary>
        /// <param name="strLine">line that contains the next data from the simulator data file</param>
        /// <param name="nStreamNum">the current stream</param>
        override public bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bSuccess = true;
            StringArrayList strParsedFields = null;

            string strVal = "";
            int nIndexBTTag = 0;
            int nIndexOutputTag = 0;
            int nBTRef = 0;
            int nOutPutRef = 0;

            string strMode = "";
            float flTankLoads = 0;
            float flNrPartLoads = 0;
            float flAccVolume = 0.0f;
            string strUnits = "";
            float flNrOnTime = 0;
            float flNrDelayed = 0;
            float flAveDelay = 0;

            
            try
            {
                // Built on demand, so the first line passed in, even a header line, is what opens
                // the command.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }


                if (!m_bDataStarted)
                {
                    // The separator line itself is not inserted; the line after it is the first
                    // data row, and header lines before it just return true.
                    m_bDataStarted = strLine.IndexOf("----------------") != -1;
    
                }
                else
                {
                    // break out the parsed fields of the line 
                    strParsedFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    // The throw is caught below, so a line with, say, eleven fields writes nothing
                    // and the method returns false, while the next line is still handled normally.
                    if (strParsedFields.Count != 12)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(12, (int)m_nStreamNum, strLine);
                    }

                    for (int i = 0; i < strParsedFields.Count; i++)
                    {
                        strVal = strParsedFields[i];
                        // Fields 0 and 2 are not read; the tag columns come from the lookups on
                        // fields 1 and 3 instead.
                        if (i == 0)
                        {
                            
                        }
                        else if (i == 1) // BT Ref
                        {
                            nBTRef = Utils.FastParseInt(strVal);
                            // The tag index comes back through the ref argument and starts at 0,
                            // which is what gets inserted if the lookup leaves it unchanged; the
                            // BT reference is looked up as a subnet.
                            RetrieveTagFromReference(nBTRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nIndexBTTag, false);
                        }
                        else if (i == 2)
                        {

                        }
                        else if (i == 3) // output Ref
                        {
                            nOutPutRef = Utils.FastParseInt(strVal);
                            // The output reference is looked up as a branch rather than a subnet.
                            RetrieveTagFromReference(nOutPutRef, HierTypeConstants.kHIERTYPE_BRANCH, ref nIndexOutputTag, false);
                        }
                        else if (i == 4) // mode
                        {
                            strMode = strVal;
                        }
                        else if (i == 5) // TankLoads
                        {
                            flTankLoads = Utils.FastParseFloat(strVal);
                        }
                        else if (i == 6) // NrPartLoads
                        {
                            flNrPartLoads = Utils.FastParseFloat(strVal);
                        }
                        else if (i == 7) // AccVolume
                        {
                            flAccVolume = Utils.FastParseFloat(strVal);
                        }
                        else if (i == 8) // Units
                        {
                            strUnits = strVal;
                        }
                        else if (i == 9) // NrOnTime
                        {
                            flNrOnTime = Utils.FastParseFloat(strVal);
                        }
                        else if (i == 10) // NrDelayed
                        {
                            flNrDelayed = Utils.FastParseFloat(strVal);
                        }
                        else if (i == 11) // AveDelay
                        {
                            flAveDelay = Utils.FastParseFloat(strVal);
                        }
                    }

                    // fill the parameters for the DB command
                    m_dbCommand.Parameters[0].Value = nIndexBTTag;
                    m_dbCommand.Parameters[1].Value = nBTRef;
                    m_dbCommand.Parameters[2].Value = nIndexOutputTag;
                    m_dbCommand.Parameters[3].Value = nOutPutRef;
                    m_dbCommand.Parameters[4].Value = strMode;
                    m_dbCommand.Parameters[5].Value = flTankLoads;
                    m_dbCommand.Parameters[6].Value = flNrPartLoads; 
                    m_dbCommand.Parameters[7].Value = flAccVolume; 
                    m_dbCommand.Parameters[8].Value = strUnits; 
                    m_dbCommand.Parameters[9].Value = flNrOnTime; 
                    m_dbCommand.Parameters[10].Value = flNrDelayed;
                    m_dbCommand.Parameters[11].Value = flAveDelay;

                    // One row per data line; a database error lands in the same catch as a parse
                    // error.
                    m_dbCommand.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                // The error is traced only when the trace switch allows errors, but false is
                // returned either way; the command and the started flag are untouched, so later
                // lines are still inserted.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        } // end InterpretSimulatorDataLine
    }
}
