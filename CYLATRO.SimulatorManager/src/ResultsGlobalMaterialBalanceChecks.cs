/*
 * Reads the global material balance section of simulator output one line at a time and writes one
 * row per Delta line to the ResultsGlobalMaterialBalanceChecks table. Lines are skipped until a
 * rule of equals signs appears. After that, PHASE lines set the phase number and clear the running
 * totals, and "label: value" lines fill those totals. A Delta line parses the delta and its
 * percentage and inserts a row built from the current phase, the totals gathered so far and the
 * delta. The insert command is prepared on the first line passed in and reused for every later
 * row.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;  // Used for the WriteLine method

namespace CYLATRO.SimulatorManager {
    //****************************************************************************
    //****************************************************************************
    public class ResultsGlobalMaterialBalanceChecks : ResultsBase {

        /// <summary>
        /// Stays false until a line containing the equals-sign rule is seen; nothing in this class
        /// sets it back, so one instance reads one section.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Set by the first blank line after the header or by a PHASE line; once set, further blank
        /// lines are ignored and no longer force phase 1.
        /// </summary>
        protected bool m_bIsPhaseSet;
        /// <summary>
        /// Phase written with each row; it is 0 until a blank line sets it to 1 or a PHASE line
        /// supplies a number.
        /// </summary>
        private int m_nPhase;
        /// <summary>
        /// Totals are nullable so that a label absent from the current phase block is written as
        /// DBNull rather than 0. They keep their values across Delta lines until the next PHASE
        /// line clears them.
        /// </summary>
        private double? m_fTotalImports;
        private double? m_fTotalExports;
        private double? m_fBufferVolChanges;
        private double? m_fUnallocatedStreams;
        private double? m_fDisposalVolumes;
        private double? m_fUtilityFeeds;
        /// <summary>
        /// Delta fields are not nullable: each Delta line parses both values, or it throws before
        /// any row is written.
        /// </summary>
        private double m_fDeltaValue;
        private double m_fDeltaPercentage;

        public ResultsGlobalMaterialBalanceChecks() {
            // The stream number is also passed to the field-count exception, which lets a failure
            // be traced to this section.
            m_nStreamNum = SimStreams.Nums.eGlobMaterialBalance; 
        }

        public override void Dispose()
        {
            // No extra commands are owned here, so only the base cleanup runs.
            base.Dispose();
        }

        //****************************************************************************
        //********
        //******** protected PrepareDBCommand 
        //******** 
        //****************************************************************************
        protected override void PrepareDBCommand()
        {
            // The command text and parameters are set after the base setup, which supplies
            // m_dbCommand.
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsGlobalMaterialBalanceChecks ([Phase],[TotalImports],[TotalExports], [BufferVolChanges],[UnallocatedStreams],[DisposalVolume],[UtilityFeeds],[DeltaValue],[DeltaPercentage]) VALUES (@Phase,@TotalImports,@TotalExports,@BufferVolChanges, @UnallocatedStreams, @DisposalVolume ,@UtilityFeeds ,@DeltaValue ,@DeltaPercentage)";
            // Parameters are filled by index in InterpretSimulatorDataLine (0 is Phase, 8 is
            // DeltaPercentage), so the Add order must stay in step with the column and VALUES
            // lists.
            m_dbCommand.Parameters.Add("@Phase", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@TotalImports", OleDbType.Double);
            m_dbCommand.Parameters.Add("@TotalExports", OleDbType.Double);
            m_dbCommand.Parameters.Add("@BufferVolChanges", OleDbType.Double);
            m_dbCommand.Parameters.Add("@UnallocatedStreams", OleDbType.Double);
            m_dbCommand.Parameters.Add("@DisposalVolume", OleDbType.Double);
            m_dbCommand.Parameters.Add("@UtilityFeeds", OleDbType.Double);
            m_dbCommand.Parameters.Add("@DeltaValue", OleDbType.Double);
            m_dbCommand.Parameters.Add("@DeltaPercentage", OleDbType.Double);
            // Prepared once; each later row only changes parameter values and executes.
            m_dbCommand.Prepare();
        }

        //****************************************************************************
        //********
        //******** public InterpreteSimulatorDataLine 
        //******** 
        //****************************************************************************
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Returns false only when an exception is caught; header, separator, blank and
            // unmatched lines all return true.
            bool bRetVal = true;
            const string kstrSeperator = ":";
            string strHeader = "";
            StringArrayList arr = null;
            string strRetVal = "";

            try
            {
                // The command is built on the first line passed in, so no database work happens
                // before data arrives.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }


                // Before the data starts, each line, blank ones included, is only tested for the
                // equals-sign rule; the rule line itself is not parsed further.
                if (!m_bDataStarted)
                {
                    //--Skip the header lines of section--//
                    m_bDataStarted = (strLine.IndexOf("==============") != -1);
                }

                //I'm at an empty line,END
                else if (string.IsNullOrWhiteSpace(strLine) && !m_bIsPhaseSet)
                {
                    // A blank line seen before any PHASE line puts the first block in phase 1; the
                    // totals are not cleared here.
                    m_nPhase = 1;//Phase 1
                    m_bIsPhaseSet = true;
                }
                else if (string.IsNullOrWhiteSpace(strLine) && m_bIsPhaseSet)
                {
                    //do nothing
                }

                //I'm at the end of data lines
                else if (strLine.IndexOf("-------------") != -1)
                {
                    
                }
                else if (strLine.IndexOf("================") != -1)
                {
                    //I'm at the end of data lines
                }
                else if (Utils.ExtractData(strLine, "PHASE", " ", false, ref strRetVal))
                {
                    // The phase number changes here and the totals are cleared. A total
                    // missing from the next phase block is written as DBNull.
                    m_nPhase = Utils.FastParseInt(strRetVal);
                    m_fTotalImports = null;
                    m_fTotalExports = null;
                    m_fBufferVolChanges = null;
                    m_fUnallocatedStreams = null;
                    m_fDisposalVolumes = null;
                    m_fUtilityFeeds = null;
                    m_bIsPhaseSet = true;  
                }
                else
                {
                    // Splits on ':'; a data line must yield exactly one label and one value.
                    arr = Utils.ExtractDelimitedStrings(strLine, kstrSeperator[0], false, true);

                    if (arr.Count != 2)
                    {
                        // Any other count raises the helper's exception, which the catch below
                        // turns into a false return with nothing written.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(2, (int)m_nStreamNum, strLine);
                    }
             

                    //--Extract data value(s) and assign it to local variable--//
                    const int knLabelIndex = 0;
                    // The label must match a case exactly, including spacing; unknown labels fall
                    // to default and are ignored.
                    strHeader = arr[knLabelIndex];
                    switch (strHeader)
                    {
                        case "Total Imports":
                            // A repeated label within a phase overwrites the earlier value.
                            m_fTotalImports = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        case "Total Exports":
                            m_fTotalExports = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        case "Buffer Vol Changes":
                            m_fBufferVolChanges = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        case "Unallocated Streams":
                            m_fUnallocatedStreams = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        case "Disposal Volumes":
                            m_fDisposalVolumes = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        case "Utility Feeds":
                            m_fUtilityFeeds = Utils.FastParseDoubleOptional(arr[knLabelIndex + 1]);
                            break;
                        // Delta must follow the totals of its block, because a total that appears
                        // after it is only written with the next Delta row.
                        case "Delta":
                            //The delta value string holds the value followed by the percentage

                            StringArrayList slDelta = null;
                            // For example "12.5  0.3%" splits into "12.5" and "0.3%", giving 12.5
                            // and 0.3. A value with fewer than two tokens throws on slDelta[1], so no
                            // row is written.
                            slDelta = Utils.ExtractDelimitedStrings(arr[knLabelIndex + 1], ' ', true, true);

                            m_fDeltaValue = Utils.FastParseDouble(slDelta[0]);

                            string strDeltaPer = slDelta[1].TrimEnd('%');
                            m_fDeltaPercentage = Utils.FastParseDouble(strDeltaPer);

                            m_dbCommand.Parameters[0].Value = m_nPhase;
                            // A null total is sent as DBNull; otherwise the boxed double? carries
                            // the parsed value.
                            m_dbCommand.Parameters[1].Value = (m_fTotalImports == null ? System.DBNull.Value : (object)m_fTotalImports);
                            m_dbCommand.Parameters[2].Value = (m_fTotalExports == null ? System.DBNull.Value : (object)m_fTotalExports);
                            m_dbCommand.Parameters[3].Value = (m_fBufferVolChanges == null ? System.DBNull.Value : (object)m_fBufferVolChanges);
                            m_dbCommand.Parameters[4].Value = (m_fUnallocatedStreams == null ? System.DBNull.Value : (object)m_fUnallocatedStreams);
                            m_dbCommand.Parameters[5].Value = (m_fDisposalVolumes == null ? System.DBNull.Value : (object)m_fDisposalVolumes);
                            m_dbCommand.Parameters[6].Value = (m_fUtilityFeeds == null ? System.DBNull.Value : (object)m_fUtilityFeeds);
                            m_dbCommand.Parameters[7].Value = (m_fDeltaValue);
                            m_dbCommand.Parameters[8].Value = (m_fDeltaPercentage);


                            // One row is written per Delta line. The totals are not cleared
                            // afterwards, so a second Delta in the same phase repeats them.
                            m_dbCommand.ExecuteNonQuery();
                            break;
                        default:
                            break;

                    }
                    
                }
                
            }
            catch (System.Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    // Errors reach the trace only when the error level is on; the caller learns of
                    // the failure only through the false return.
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bRetVal = false;
            }
            return (bRetVal);
        }

    }
}
