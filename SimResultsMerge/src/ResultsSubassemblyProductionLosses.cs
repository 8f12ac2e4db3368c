/*
 * Parses, merges and writes stream 112 subsystem criticality rows, keyed by subsystem name.
 * ProcessLine splits each five-field, pipe-delimited line. In Load mode it builds a fresh
 * ResultsSubsystemCriticalityItem and stores it under the name. In Merge mode it blends each
 * numeric field into the item already stored under that name through MergeMethods.MeanCalculation.
 * A Load pass must therefore run before any Merge pass that uses the same names. Export later
 * writes one " 112:" line per stored subsystem.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// Holds the four numeric columns of one stream 112 row; the subsystem name lives only as the
    /// dictionary key in ResultsSubsystemCriticality.
    /// </summary>
    public class ResultsSubsystemCriticalityItem
    {
        protected double m_dRelativeLosses = 0.0;
        protected double m_dNrFailuresMean = 0.0;
        protected double m_dProductionDowntimePercentage = 0.0;   // emitted as Availability.
        protected double m_dMTBF = 0.0;

        public double dRelativeLosses
        {
            get { return m_dRelativeLosses; }
            set { m_dRelativeLosses = value; }
        }
        public double dNrFailuresMean
        {
            get { return m_dNrFailuresMean; }
            set { m_dNrFailuresMean = value; }
        }
        public double dProductionDowntimePercentage
        {
            get { return m_dProductionDowntimePercentage; }
            set { m_dProductionDowntimePercentage = value; }
        }
        public double dMTBF
        {
            get { return m_dMTBF; }
            set { m_dMTBF = value; }
        }

        public ResultsSubsystemCriticalityItem()
        {
            ;
        }
    }

    /// <summary>
    /// Reponsible for loading etc Stream 112 - Subsystem and Subassembly Criticality.
    /// </summary>
    public class ResultsSubsystemCriticality : BaseStream
    {
        /// <summary>
        /// The key is the trimmed first field of each line, and Export writes rows in this
        /// dictionary's enumeration order.
        /// </summary>
        protected Dictionary<string, ResultsSubsystemCriticalityItem> m_dictSubSystemCriticality;
        /// <summary>
        /// Passed as an int to the field-count exception so the message can name the stream.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eSubsystemCrit;

        /// <summary>
        /// Called is part of file loading if this stream is loaded.
        /// </summary>
        public ResultsSubsystemCriticality()
        {
            // A failure here is only traced, so the dictionary can stay null, and every later call
            // would then fail inside its own try block and return false or write nothing.
            try
            {
                m_dictSubSystemCriticality = new Dictionary<string, ResultsSubsystemCriticalityItem>();
            }
            catch (Exception ex)
            {
                // DT 1.1.1 Change - If an exception was thrown during anything in this class, Trace the message then handle the error locally, otherwise the program will exit.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Called as part of file loading or file merging (completing) process - the main function to represent this class when interpreting or mergining a file.
        /// Switches on mode. Calls the respective loading or merging function.
        /// </summary>
        /// <param name="strLine"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            // Load and Merge share one parse loop; the mode decides whether each value goes into a
            // new item or is blended into the stored one.
            bool bRetVal = true;
            string strSubSystem = "";
            List<string> listFields = null;
            string strValue = "";
            ResultsSubsystemCriticalityItem MC_ITEM = null;


            // The global merged total minus this file's run count gives the runs the stored values
            // already stand for. With a merged total of 30 and 10 runs in this file, stored values
            // count for 20 runs and the new line for 10.
            int nPreviousSimulationValue = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nCurrentSimulationValue = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {

                // Splits the line on '|' into the name followed by the four numeric columns.
                listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // The loop below reads fields by position: 0 name, 1 relative losses, 2 mean
                // failures, 3 downtime percentage, 4 MTBF, so any other field count would shift or
                // drop values.
                if (listFields.Count != 5)
                    CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);

                switch (mode)
                {
                    case BaseStream.Mode.Load:
                        {
                            // Each loaded line gets its own item, filled by the loop and stored
                            // after it; in Merge mode MC_ITEM stays null, and only Load branches
                            // touch it.
                            MC_ITEM = new ResultsSubsystemCriticalityItem();  // if the first field can't be converted, nothing is added in the switch below...
                        }
                        break;

                    case BaseStream.Mode.Merge:
                        {
                            // nothing to do - when merging, you need to have performed a load first anyway outside of this class, so this item will already exist - no need to load.
                        }
                        break;

                    default:
                        break;
                }

                // Field 0 comes first, so strSubSystem is set before fields 1 to 4 use it as the
                // lookup key in Merge mode.
                for (int nField = 0; nField < listFields.Count; nField++)
                {

                    strValue = listFields[nField];
                    if (nField == 0)
                    {
                        // just extract the subsystem name, ignore the rest of the shared properties.
                        strSubSystem = strValue.Trim();
                    }
                    else
                    {
                        switch (nField)
                        {
                            case 1:
                                switch (mode)
                                {
                                    case BaseStream.Mode.Load:
                                        {
                                            MC_ITEM.dRelativeLosses = Utils.FastParseDouble(strValue);
                                        }
                                        break;

                                    // Any mode other than Load takes this merge path, even though
                                    // the outer switches do nothing for such modes.
                                    case BaseStream.Mode.Merge:
                                    default:
                                        {
                                            // The name must already exist from loading; an unknown
                                            // name throws at this first lookup, before any field
                                            // on the line is changed, and the catch turns it into
                                            // a false result.
                                            m_dictSubSystemCriticality[strSubSystem].dRelativeLosses = MergeMethods.MeanCalculation(m_dictSubSystemCriticality[strSubSystem].dRelativeLosses, Utils.FastParseDouble(strValue), (nPreviousSimulationValue), (nCurrentSimulationValue));
                                        }
                                        break;
                                }
                                break;
                            case 2:
                                switch (mode)
                                {
                                    case BaseStream.Mode.Load:
                                        {
                                            MC_ITEM.dNrFailuresMean = Utils.FastParseDouble(strValue);
                                        }
                                        break;

                                    case BaseStream.Mode.Merge:
                                    default:
                                        {
                                            m_dictSubSystemCriticality[strSubSystem].dNrFailuresMean = MergeMethods.MeanCalculation(m_dictSubSystemCriticality[strSubSystem].dNrFailuresMean, Utils.FastParseDouble(strValue), (nPreviousSimulationValue), (nCurrentSimulationValue));
                                        }
                                        break;
                                }
                                break;

                            case 3:
                                switch (mode)
                                {
                                    case BaseStream.Mode.Load:
                                        {
                                            MC_ITEM.dProductionDowntimePercentage = Utils.FastParseDouble(strValue);
                                        }
                                        break;

                                    case BaseStream.Mode.Merge:
                                    default:
                                        {
                                            // The downtime percentage is averaged the same way as
                                            // the plain means, with no separate sigma kept for it.
                                            m_dictSubSystemCriticality[strSubSystem].dProductionDowntimePercentage = MergeMethods.MeanCalculation(m_dictSubSystemCriticality[strSubSystem].dProductionDowntimePercentage, Utils.FastParseDouble(strValue), (nPreviousSimulationValue), (nCurrentSimulationValue));
                                        }
                                        break;
                                }
                                break;

                            case 4:
                                switch (mode)
                                {
                                    case BaseStream.Mode.Load:
                                        {
                                            MC_ITEM.dMTBF = Utils.FastParseDouble(strValue);
                                        }
                                        break;

                                    case BaseStream.Mode.Merge:
                                    default:
                                        {
                                            // MTBF is blended by the same run-count mean as the
                                            // other fields, without using the failure counts.
                                            m_dictSubSystemCriticality[strSubSystem].dMTBF = MergeMethods.MeanCalculation(m_dictSubSystemCriticality[strSubSystem].dMTBF, Utils.FastParseDouble(strValue), (nPreviousSimulationValue), (nCurrentSimulationValue));
                                        }
                                        break;
                                }
                                break;

                            default:
                                break;
                        }
                    }

                }

                // Storing happens only after every field parsed, so a bad value in Load mode
                // leaves no partial entry.
                switch (mode)
                {
                    case BaseStream.Mode.Load:
                        {
                            // Do not attempt to merge down the inner ID's item struct.  There is only one stored, not many, the set/mean is enough.
                            if (m_dictSubSystemCriticality.ContainsKey(strSubSystem))
                                throw new System.Exception(String.Format("Error in SubsystemCriticality::InterpretTheLine - Received duplicate key '{0}' when Loading initial file!", strSubSystem));
                            else
                            {
                                // record not found, add it.
                                m_dictSubSystemCriticality.Add(strSubSystem, new ResultsSubsystemCriticalityItem());
                                // This assignment replaces the empty placeholder from Add, so the
                                // stored item holds the values parsed from this line.
                                m_dictSubSystemCriticality[strSubSystem] = MC_ITEM;
                            }
                        }
                        break;

                    case BaseStream.Mode.Merge:
                        {
                            // nothing to do - when merging, you need to have performed a load first anyway outside of this class, so this item will already exist - no need to load.
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is traced only when the trace switch allows errors; the caller learns
                // of it solely through the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes every stored subsystem as one fixed-width line, with no header or totals row for
        /// this stream.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            string strRelativeLosses = "";
            string strMeanFailures = "";
            string strProductionDowntimePercentage = "";
            string strMTBF = "";


            try
            {
                foreach (string strKey in m_dictSubSystemCriticality.Keys)
                {
                    // Relative losses use four decimals in a width of 6 before the column padding.
                    strRelativeLosses = Utils.SafeString(m_dictSubSystemCriticality[strKey].dRelativeLosses, 6, "F4");
                    // Mean failures are formatted to five decimals, then cut to five significant
                    // figures.
                    strMeanFailures = Utils.FormatToNumSigFigs(Utils.SafeString(m_dictSubSystemCriticality[strKey].dNrFailuresMean, 5, "F5"), 5);
                    // The downtime percentage uses three decimals in a width of 6.
                    strProductionDowntimePercentage = Utils.SafeString(m_dictSubSystemCriticality[strKey].dProductionDowntimePercentage, 6, "F3");
                    // MTBF goes through scientific notation at four digits; the outer helpers then
                    // reshape the exponent text.
                    strMTBF = Utils.ConvertPositiveEs(Utils.GetRidOfUnnecessaryEs(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSubSystemCriticality[strKey].dMTBF, 6, "E4"))));
                    // The name is left-aligned in 26 characters and the four values right-aligned
                    // in widths 11, 9, 11 and 7, in stored column order.
                    swOutfile.WriteLine(" 112: {0,-26}|{1,11}  |{2,9}    |{3,11} | {4,7}", strKey, strRelativeLosses, strMeanFailures, strProductionDowntimePercentage, strMTBF);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so rows already written stay in the writer and the
                // rest of this stream is missing from the output.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);

            }

        }
    }
}
