/*
 * Reads the bulk transport operations section of the simulator results file and stores one row per
 * data line in the ResultsBulkTransportOperationsStatistics table. As in the load reader, lines
 * are ignored until a dashed separator line appears, and the insert command is prepared on the
 * first call and reused for every row. Each data line must split on '|' into fourteen fields: a
 * reference that is resolved to a tag index, an index, ten fields that each carry two
 * comma-separated parts of which only the first is kept, and one plain number. A malformed or
 * failing line is logged and reported as false without stopping the reader.
 */
using System;
using System.Data.OleDb;
using Syvenor;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    ///  class to read / record the information in the results-file regarding bulk transport operations
    /// </summary>
    public class ResultsBulkTransportOperationsStatistics : ResultsBase
    {
        /// <summary>
        /// Set by the separator line and never cleared here, so the lines that follow are all
        /// parsed as data.
        /// </summary>
        protected bool m_bDataStarted;

        /// <summary>
        /// constructor
        /// </summary>
        public ResultsBulkTransportOperationsStatistics()
        {
            // The stream number is reported in the field-count error when a line is malformed.
            m_nStreamNum = SimStreams.Nums.eBulkTransportOperations;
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
            // Values are set by position in InterpretSimulatorDataLine (Parameters[0] to [13]), so
            // the Add calls below must stay in the same order as these columns.
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportOperationsStatistics ([Tag],[Ref], [Index], " +
                "[TravelToSupplier], [Berthing], [Loading], [Disembark], [TravelToCustomer], [Unloading], " +
                "[QueueToLoad], [QueueToUnLoad], [XferSuspended], [Idle], [CheckUse]) " +
                "VALUES (@Tag,@Ref, @Index, @TravelToSupplier, @Berthing, @Loading, @Disembark, @TravelToCustomer, @Unloading, @QueueToLoad, " +
                "@QueueToUnLoad, @XferSuspended, @Idle, @CheckUse)";

            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            // Ref and Index are bound as SmallInt even though they are parsed as int; the ten time
            // columns and CheckUse are single-precision floats.
            m_dbCommand.Parameters.Add("@Ref", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Index", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@TravelToSupplier", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Berthing", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Loading", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Disembark", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TravelToCustomer", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Unloading", OleDbType.Single);
            m_dbCommand.Parameters.Add("@QueueToLoad", OleDbType.Single);
            m_dbCommand.Parameters.Add("@QueueToUnLoad", OleDbType.Single);
            m_dbCommand.Parameters.Add("@XferSuspended", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Idle", OleDbType.Single);
            m_dbCommand.Parameters.Add("@CheckUse", OleDbType.Single);

            // Prepared once after all fourteen parameters exist; each data line only replaces the
            // values.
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
            int nBTRef = 0;
            int nBTIndex = 0;
 
            string strFrom = "";
            string strTo = "";
            float flTravelToSupplier = 0;
            float flBerthing = 0;
            float flLoading = 0;
            float flDisembark = 0;
            float flTraveltoCustomer = 0;
            float flUnloading = 0;
            float flQueueToLoad = 0;
            float flQueueToUnLoad = 0;
            float flXferSuspended = 0;
            float flIdle = 0;
            float flCheckUse = 0;

            
            try
            {
                // The command is built on the first line passed in, whether or not data has
                // started.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }


                if (!m_bDataStarted)
                {
                    // The separator line is not inserted itself; the line after it is the first
                    // data row.
                    m_bDataStarted = strLine.IndexOf("----------------") != -1;
    
                }
                else
                {
                    // break out the parsed fields of the line 
                    strParsedFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    // The throw is caught below, so a line with any other count, for example
                    // thirteen, inserts nothing and returns false.
                    if (strParsedFields.Count != 14)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(14, (int)m_nStreamNum, strLine);
                    }

                    for (int i = 0; i < strParsedFields.Count; i++)
                    {
                        strVal = strParsedFields[i];
                        // Field 0 is not read; the Tag column is filled from the lookup on field
                        // 1.
                        if (i == 0)
                        {
                            
                        }
                        else if (i == 1) // BT Ref
                        {
                            nBTRef = Utils.FastParseInt(strVal);
                            // The BT reference is looked up as a subnet; the index arrives through
                            // the ref argument and stays 0 if the lookup leaves it unchanged.
                            RetrieveTagFromReference(nBTRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nIndexBTTag, false);
                        }
                        else if (i == 2) // BT Index
                        {
                            // Stored as parsed, with no lookup.
                            nBTIndex = Utils.FastParseInt(strVal);
                        }
                        else if (i == 3)
                        {
                            // Fields 3 to 12 each hold two comma-separated parts; only the value
                            // returned in strFrom is parsed and strTo is discarded. When the split
                            // returns false the column keeps its initial 0. strFrom and strTo are
                            // shared across all ten fields but are read only after a successful
                            // split, so a failed split cannot pick up the previous field's value.
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flTravelToSupplier = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 4)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flBerthing = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 5)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flLoading = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 6)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flDisembark = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 7)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flTraveltoCustomer = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 8)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flUnloading = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 9)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flQueueToLoad = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 10)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flQueueToUnLoad = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 11)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flXferSuspended = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 12)
                        {
                            if (Utils.ExtractSeparatedValues(strVal, ",", ref strFrom, ref strTo, true))
                            {
                                flIdle = Utils.FastParseFloat(strFrom);
                            }
                        }
                        else if (i == 13)
                        {
                            // The last field is a single number with no comma pair, so it is
                            // parsed directly.
                            flCheckUse = Utils.FastParseFloat(strVal);
                        }
                    }

                    // fill the parameters for the DB command
                    m_dbCommand.Parameters[0].Value = nIndexBTTag;
                    // The indexes here must match the order of the Add calls in PrepareDBCommand.
                    m_dbCommand.Parameters[1].Value = nBTRef;
                    m_dbCommand.Parameters[2].Value = nBTIndex;
                    m_dbCommand.Parameters[3].Value = flTravelToSupplier;
                    m_dbCommand.Parameters[4].Value = flBerthing;
                    m_dbCommand.Parameters[5].Value = flLoading;
                    m_dbCommand.Parameters[6].Value = flDisembark; 
                    m_dbCommand.Parameters[7].Value = flTraveltoCustomer; 
                    m_dbCommand.Parameters[8].Value = flUnloading; 
                    m_dbCommand.Parameters[9].Value = flQueueToLoad; 
                    m_dbCommand.Parameters[10].Value = flQueueToUnLoad;
                    m_dbCommand.Parameters[11].Value = flXferSuspended;
                    m_dbCommand.Parameters[12].Value = flIdle;
                    m_dbCommand.Parameters[13].Value = flCheckUse;

                    // Inserts one row for this line; a database error is caught below along with
                    // parse errors.
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Tracing depends on the trace switch, but the line is reported as failed either
                // way, and the reader goes on with the next line.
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
