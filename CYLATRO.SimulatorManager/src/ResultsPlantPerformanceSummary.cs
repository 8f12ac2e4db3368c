/*
 * Parses the plant performance summary table from simulator output, one line per call, and inserts
 * one database row per data line. Lines are ignored until a line of dashes marks the end of the
 * header. After that, every line containing '|' must split into exactly 10 fields. Field 0 carries
 * a node reference after a comma, followed by sequence, capacities, units, availability,
 * utilizations and an optional open value. Optional numbers that parse to null are stored as
 * database nulls.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;

namespace CYLATRO.SimulatorManager
{
    using Boolean = System.Boolean;
    using Diagnostics = System.Diagnostics;
    using Double = System.Double;
    using Enumerable = System.Linq.Enumerable;
    using Exception = System.Exception;
    using Math = System.Math;
    using SimulatorManager;
    using StackTrace = System.Diagnostics.StackTrace;
    using String = System.String;
    using StringSplitOptions = System.StringSplitOptions;

    /// <summary>
    /// output stream each row data class    
    /// </summary>
    public class ResultsPlantPerformanceSummary : ResultsBase
    {

        /// <summary>
        /// Turns true at the first line containing 16 dashes and is never reset here, so later
        /// dashed lines without '|' are simply ignored.
        /// </summary>
        protected Boolean m_bDataStarted = false;


        /// <summary>
        /// constructor
        /// </summary>
        public ResultsPlantPerformanceSummary() : base()
        {
            m_nStreamNum = SimStreams.Nums.ePlantPerformanceSummary;
        }

        /// <summary>
        /// clean up resource
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }


        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // Eleven placeholders bound by position. The Add calls below follow the same order,
            // and the Parameters indexes 0 to 10 used later rely on it.
            m_dbCommand.CommandText = "INSERT INTO ResultsPlantPerformanceSummary " +
                "([NodeTag],[NodeRef],[SequenceNumber], [MaxCapacity],[NormalCapacity],[MinCapacity],[Units],[Availability],[NormalUtilization],[ActualUtilization],[Open]) " +
                "VALUES (@NodeTag,@NodeRef,@SequenceNumber,@MaxCapacity, @NormalCapacity, @MinCapacity, @Units, @Availability ,@NormalUtilization , @ActualUtilization ,@Open)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@MaxCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NormalCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MinCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Availability", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NormalUtilization", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ActualUtilization", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Open", OleDbType.Single);

            m_dbCommand.Prepare();
        }

        /// <summary>
        /// interpret simulator file
        /// </summary>
        /// <param name="strLine"></param>
        /// <returns></returns>
        public override Boolean InterpretSimulatorDataLine(String strLine, int? nStreamNum = null)
        {
            // False is returned only when an exception is caught, including the field count
            // exception thrown below.
            Boolean bRet = true;
            String strData = "";
            
            StringArrayList arr = null;

            // Locals are reset on each call, so no values carry over from one data line to the
            // next.
            int nSimRef_Node = 0;
            int nActualTagNode = 0;

            int nSequence = 0;
            Single fMaxCapacity = 0.0F;
            Single? fNormalCapacity = null;
            Single? fMinCapacity = null;
            String strUnits = "";
            Single fAvailability = 0.0F;
            Single fNormalUtlization = 0.0F;
            Single fActualUtlization = 0.0F;
            Single? fOpen_Closing = null;

            String nodeTypeTag = ""; 
            String nodeRef = "";

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                } // if

                if (m_bDataStarted == false)
                {
                    // Look for header line....
                    m_bDataStarted = ((strLine.IndexOf("----------------", 0) == -1) ? (false) : (true));

                } // if

                else if (strLine.IndexOf('|', 0) != -1) //column data
                {
                    // We have a data line...
                    arr = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // A wrong count throws. The catch below traces it and returns false, and no
                    // row is inserted for that line.
                    if (arr.Count != 10)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(10, (int)m_nStreamNum, strLine);
                    }//10

                    for (int i = 0; i < arr.Count; i++)
                    {

                        strData = arr[i];

                        if (i == 0)
                        {
                            // Field 0 is split at the comma, and the part after it is the
                            // simulator node reference, which is resolved to a tag. If the split
                            // fails, both ref and tag stay 0.
                            if (Utils.ExtractSeparatedValues(strData, ",", ref nodeTypeTag, ref nodeRef, true))
                            {
                                nSimRef_Node = Utils.FastParseInt(nodeRef);
                                nActualTagNode = 0;

                                // The continue only ends this field's iteration. The remaining
                                // fields are still read, and the row is still inserted with
                                // whatever tag the lookup left.
                                if (RetrieveSubnetTagFromReference(nSimRef_Node, ref nActualTagNode) == false)
                                {
                                    continue;
                                } // if
                            } // if
                        } // if

                        else if (i == 1)
                        {
                            nSequence = Utils.FastParseInt(strData);
                        } // else if

                        else if (i == 2)
                        {
                            fMaxCapacity = Utils.FastParseFloat(strData);
                        } // else if

                        else if (i == 3)
                        {
                            // Optional parse: a null result is written as a database null rather
                            // than 0.
                            fNormalCapacity = Utils.FastParseFloatOptional(strData);
                        } // else if

                        else if (i == 4)
                        {
                            fMinCapacity = Utils.FastParseFloatOptional(strData);
                        }// else if

                        else if (i == 5)
                        {
                            strUnits = strData;
                        } // else if

                        else if (i == 6)
                        {
                            fAvailability = Utils.FastParseFloat(strData);
                        }// else if

                        else if (i == 7)
                        {
                            // For an upstream model the normal utilization is stored as 0 and the
                            // field's text is not parsed.
                            fNormalUtlization = m_Manager.IsUpstreamModel ? 0.0F : Utils.FastParseFloat(strData);
                        }// else if

                        else if (i == 8)
                        {
                            fActualUtlization = Utils.FastParseFloat(strData);
                        }// else if

                        else if (i == 9)
                        {
                            fOpen_Closing = Utils.FastParseFloatOptional(strData);
                        }// else if
                    } // for

                    // Insert row in database....
                    m_dbCommand.Parameters[0].Value = nActualTagNode;
                    m_dbCommand.Parameters[1].Value = nSimRef_Node;
                    m_dbCommand.Parameters[2].Value = nSequence;
                    m_dbCommand.Parameters[3].Value = fMaxCapacity;
                    // The ?? turns a null optional value into DBNull. The cast to object is needed
                    // because Single? and DBNull have no common type.
                    m_dbCommand.Parameters[4].Value = fNormalCapacity ?? (object)DBNull.Value;
                    m_dbCommand.Parameters[5].Value = fMinCapacity ?? (object)DBNull.Value;
                    m_dbCommand.Parameters[6].Value = strUnits;
                    m_dbCommand.Parameters[7].Value = fAvailability;
                    m_dbCommand.Parameters[8].Value = fNormalUtlization;
                    m_dbCommand.Parameters[9].Value = fActualUtlization;
                    m_dbCommand.Parameters[10].Value = fOpen_Closing ?? (object)DBNull.Value;
                    m_dbCommand.ExecuteNonQuery();
                } // else if
            } // try
            catch (Exception Ex)
            {
                // Errors are traced only if the trace switch enables the error level.
                if (MainForm.GetTraceSwitch().TraceError) { Trace.WriteLine(Ex.Message + Ex.StackTrace); }
                bRet = false;
            } // catch

            return bRet;
        } // ResultsPlantPerformanceSummary::InterpretSimulatorDataLine()

    } // ResultsPlantPerformanceSummary
}
