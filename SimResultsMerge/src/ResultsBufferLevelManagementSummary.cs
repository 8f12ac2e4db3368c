/*
 * Reads the buffer level management summary section of simulation results one line at a time,
 * keeping its header lines and one record per tank row, and writes the merged section back out.
 * ProcessLine works in two modes. In Process mode each data row appends a new record and header
 * lines are saved. In any other mode each data row is matched by position to the record at the
 * same index, and its numbers are combined with the stored ones through
 * MergeMethods.MeanCalculation. Header, separator and blank lines reset that position, so each
 * later result set must list its rows in the same order and number as the first. Export writes the
 * saved headers and then one formatted line per record.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// One tank row of the summary. The numeric fields are filled on the first pass and combined
    /// with each later result set in merge mode.
    /// </summary>
    public class ResultsBufferLevelManagementSummaryItem
    {
        public string           TankReference           { get; set; } = "";
        public string           strAction               { get; set; } = "";
        /// <summary>
        /// The leading non-digit character of the trigger field, such as "&lt;". It is empty when
        /// the field starts with a digit or is empty.
        /// </summary>
        public string           strTriggerSymbol        { get; set; } = "";
        /// <summary>
        /// Trigger number left after any trailing percent sign and the leading symbol are removed
        /// from the trigger field.
        /// </summary>
        public double           dTriggerValue           { get; set; }
        public double           dNrOccasions            { get; set; }
        public double           dPecentageDuration      { get; set; }

    }

    /// <summary>
    /// Keeps the parsed summary state between ProcessLine calls so that Export can write the merged
    /// result afterwards.
    /// </summary>
    public class ResultsBufferLevelManagementSummary : BaseStream
    {
        /// <summary>
        /// Records in the order their rows were first read. Merge passes reach them only by that
        /// position, never by tank name.
        /// </summary>
        protected List<ResultsBufferLevelManagementSummaryItem> m_listRecords              = null;
        /// <summary>
        /// Position of the next data row within the current block. Every header line resets it, and
        /// each row that parses without error advances it.
        /// </summary>
        protected int                                           m_nRecordIndex             = 0;
        /// <summary>
        /// Stream number passed along when a data row has the wrong field count.
        /// </summary>
        protected SimStreams.Nums                               m_nStreamNum               = SimStreams.Nums.eBufferLevelSummary;
        /// <summary>
        /// Header lines captured only in Process mode and written back unchanged by Export.
        /// </summary>
        protected List<string>                                  m_strListOfHeaders         = new List<string>();


        public ResultsBufferLevelManagementSummary()
        {
            try
            {
                // Allocated here so that ProcessLine can append from the first data row.
                m_listRecords = new List<ResultsBufferLevelManagementSummaryItem>();
            }
            catch(System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Returns false when any step of a data row throws, after tracing the error if error
        /// tracing is enabled. Header lines return true without building a record.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool                                    bReturn                                     = true;
            string                                  strTankReference                            = "";
            ResultsBufferLevelManagementSummaryItem ThisRecord                                  = null;
            List<string>                            Entries                                     = null;
            // Runs merged before this chunk. If the global merged count is 30 and this chunk holds
            // 10 runs, this gives 20, which is passed to MeanCalculation alongside the chunk's 10.
            int                                     nThisSetOfResultsAlreadyMergedSimulationRuns    = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int                                     nNrSimulationResultsInCurrentDatafileChunkReady = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            string                                  strActionName                                   = "";
            string                                  strVariableData                                 = "";
            string                                  strTriggerSymbol                                = "";
            double                                  dTriggerValue                                   = 0;
            try
            {
//                 ********************************************* BUFFER LEVEL MANAGEMENT SUMMARY *************************************
//                 -------------------------------------------------------------------------------------------------------------------
//                 BUFFER LEVEL                          |          |     TRIGGER      | NR OCCASIONS | PERCENTAGE DURATION
//                 ======================================|==========|==================|==============|====================
//                 Tank_disposal_water_draw              | STARTED  |  <   5 bbl       |     0.500 FOR|    0.500 %


                if((strLine . IndexOf("BUFFER LEVEL"))          != -1 ||
                    (strLine . IndexOf("============"))          != -1 ||
                    (strLine . IndexOf("Action  |"))             != -1 ||
                    (strLine . IndexOf("------------"))          != -1 ||
                    (strLine == ""))
                {
                    // Headers are stored only on the first pass so that Export writes a single
                    // copy.
                    if(mode == Mode.Process)
                    {
                        m_strListOfHeaders . Add(strLine);
                    }
                    m_nRecordIndex = 0;        // We are at the top of a new block, reset
                    return bReturn;
                }

                // A data row must split on '|' into exactly five fields: tank, action, trigger,
                // occasions and percentage duration.
                Entries = Utils . ExtractDelimitedStrings(strLine, '|', false, true);
                if(Entries.Count != 5)
                {
                    // A wrong count goes to CustomExceptions with the expected count, this
                    // stream's number and the offending line.
                    CustomExceptions . ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
                }

                if(mode == Mode.Process)
                {
                    ThisRecord = new ResultsBufferLevelManagementSummaryItem();
                    m_listRecords . Add(ThisRecord);
                }
                else
                {
                    // A row beyond the records read in the first pass means the result sets differ
                    // in length. The thrown exception makes ProcessLine return false.
                    if (m_nRecordIndex >= m_listRecords.Count)
                    {
                        throw new Exception("Mismatched number of data lines between results groups for Buffer Level Management results.");
                    }
                    ThisRecord = m_listRecords[m_nRecordIndex];
                }

                if (ThisRecord == null)
                {
                    throw new Exception("No record instance has been generated while processing Buffer Level Management results.");
                }

                strTankReference = Entries[0] . Trim();
                strActionName = Entries[1] . Trim();
                strVariableData = Entries[2] . Trim();
                // The trailing percent sign is dropped before the symbol test so that it does not
                // reach the number parser.
                if(strVariableData . EndsWith("%"))
                {
                    strVariableData = strVariableData.Substring(0, strVariableData.Length - 1);
                }

                strTriggerSymbol = "";
                dTriggerValue = 0;
                if(strVariableData . Length > 0)
                {
                    // Any first character that is not a digit is split off as the symbol. For "<5"
                    // the symbol is "<" and "5" is parsed. An empty field leaves the symbol empty
                    // and the value 0.
                    if(!char.IsNumber(strVariableData[0]))
                    {
                        strTriggerSymbol = strVariableData . Substring(0, 1);
                        strVariableData = strVariableData . Substring(1);
                    }
                    dTriggerValue = Utils . FastParseDouble(strVariableData);
                }

                // The tank name and symbol come only from the first pass. Later passes change only
                // the trigger value.
                if(mode == Mode.Process)
                {
                    ThisRecord.TankReference      = strTankReference;
                    ThisRecord.strTriggerSymbol   = strTriggerSymbol;
                    ThisRecord.dTriggerValue      = dTriggerValue;                  // 5.0
                }
                else
                {
                    ThisRecord.dTriggerValue = MergeMethods . MeanCalculation(ThisRecord.dTriggerValue, dTriggerValue,
                                                                              nThisSetOfResultsAlreadyMergedSimulationRuns, 
                                                                              nNrSimulationResultsInCurrentDatafileChunkReady);
                }
                // The action text is overwritten on every pass, so Export shows the wording of the
                // last result set read.
                ThisRecord.strAction            = strActionName;

                // The field count check above guarantees that this loop visits exactly fields 3
                // and 4.
                for(int i = 3; i < Entries.Count; i++)
                {
                    strVariableData = Entries[i];
                    switch(i)
                    {
                    case 3:
                        if(mode == Mode.Process)
                        {
                            ThisRecord.dNrOccasions             = Utils.FastParseDouble(Entries[3]);         // 0.364 OCCASIONS
                        }
                        else
                        {
                            ThisRecord.dNrOccasions             = MergeMethods.MeanCalculation(ThisRecord.dNrOccasions,
                                                                                               Utils.FastParseDouble(Entries[3]),
                                                                                               nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                               nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                        break;

                    case 4:
                        if(mode == Mode.Process)
                        {
                            ThisRecord.dPecentageDuration       = Utils.FastParseDouble(Entries[4]);         // 4.638 %
                        }
                        else
                        {
                            ThisRecord.dPecentageDuration       = MergeMethods.MeanCalculation(ThisRecord.dPecentageDuration,
                                                                                               Utils.FastParseDouble(Entries[4]),
                                                                                               nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                               nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                        break;
                    }
                }
                // Moves on to the next record for the following row of this block.
                m_nRecordIndex++;
            }
            catch (System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Writes the headers and then the records, each line prefixed with " 265:". An exception
        /// is traced and stops the rest of this section's output.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            String                      strExportLine           = "";
            String                      strTriggerValue         = "";
            String                      strDuration             = "";
            String                      strOccasions            = "";

            try
            {
                foreach (String strLine in m_strListOfHeaders)
                {
                    strExportLine = " 265:" + strLine;
                    swOutfile.WriteLine(strExportLine);
                }

                foreach(ResultsBufferLevelManagementSummaryItem ThisRecord in m_listRecords)
                {
                    // Roughly centres the action in 10 characters. "STARTED" has 7 characters, so
                    // (10+14)/3 = 8; that pads it to " STARTED" and then right to " STARTED  ".
                    // Text of 10 or more characters is left unpadded.
                    string     strAction       = ThisRecord.strAction.PadLeft((10 + (2 * ThisRecord.strAction.Length)) / 3).PadRight(10);
                    strTriggerValue            = Utils . SafeString( ThisRecord.dTriggerValue, 3, "F2" );
                    strOccasions               = Utils . SafeString( ThisRecord.dNrOccasions, 5, "F2");
                    strDuration                = Utils . SafeString( ThisRecord.dPecentageDuration, 5, "F2");
                    // The tank is left-aligned in 36 characters, the symbol sits just before the
                    // right-aligned trigger value, and occasions and duration are right-aligned in
                    // 15 and 8 characters.
                    swOutfile.WriteLine(" 265: {0,-36}|{1,-10}| {2,-1}{3,8}% |{4,15}  |{5,8}",
                                        ThisRecord.TankReference, strAction, ThisRecord.strTriggerSymbol, strTriggerValue, strOccasions, strDuration);
                }
            }
            catch (System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }
}
