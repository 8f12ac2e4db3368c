/*
 * Parses the system-performance stream of simulator output one line at a time and writes each data
 * row into the ResultsSystemPerformance table. InterpretSimulatorDataLine is called with
 * successive lines. Until a line containing "=====" arrives, it reads header lines and picks one
 * of eight column layouts from the words in the line containing "Time". After that, each line that
 * is not a separator is read as a pipe-delimited data row. The chosen layout, the header/data flag
 * and the last written time persist between calls, so one instance must see a single stream's
 * lines in order. The insert command is prepared on the first call, and its parameters are filled
 * by position for each row.
 */
using CYLATRO.SimulatorManager.Exceptions;
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsSystemPerformance : ResultsBase
    {
        /// <summary>
        /// False while header lines are being read. Set once a "=====" line is seen and not cleared
        /// anywhere in this class, so any later line is treated as a data row unless it contains
        /// "------".
        /// </summary>
        protected bool m_bInData;
        /// <summary>
        /// Layout code 1 to 8, chosen from the header line containing "Time". It decides how many
        /// fields a data row must have and which value each field index feeds. Stays 0 if no such
        /// header line was seen.
        /// </summary>
        protected int m_nDataFormat;
        /// <summary>
        /// Time of the last row accepted for writing. Starting at -10 means the first row is only
        /// taken as a duplicate if its time is exactly -10.
        /// </summary>
        protected float m_fLastTime = -10f;

        /// <summary>
        /// The stream number set here is also reported when a data row has the wrong field count.
        /// </summary>
        public ResultsSystemPerformance()
        {
            m_nStreamNum = SimStreams.Nums.eSystemPerformance;
        }

        /// <summary>
        /// This class has no disposable fields of its own; the insert command is handled by the
        /// base class.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Adds the insert text and parameters to the command set up by the base class. OleDb binds
        /// parameters by position, so the Add order here must match both the VALUES list and the
        /// Parameters[0] to Parameters[13] indices written for each row. All fourteen columns are
        /// single-precision floats.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsSystemPerformance ([Time], PotentialEfficiency, RequiredEfficiency, ActualEfficiency, Losses, Normalised, ActualProductionPercentage, ActualProductionVolume, BufferedEfficiencyPercentage, BufferedEfficiencyVolume, BufferedEfficiencyGain, BoostedEfficiencyPercentage, BoostedEfficiencyVolume, BoostedEfficiencyGain) VALUES (@Time, @PotentialEfficiency, @RequiredEfficiency, @ActualEfficiency, @Losses, @Normalised, @ActualProductionPercentage, @ActualProductionVolume, @BufferedEfficiencyPercentage, @BufferedEfficiencyVolume, @BufferedEfficiencyGain, @BoostedEfficiencyPercentage, @BoostedEfficiencyVolume, @BoostedEfficiencyGain)";
            m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbCommand.Parameters.Add("@PotentialEfficiency", OleDbType.Single);
            m_dbCommand.Parameters.Add("@RequiredEfficiency", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ActualEfficiency", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Losses", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Normalised", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ActualProductionPercentage", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ActualProductionVolume", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BufferedEfficiencyPercentage", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BufferedEfficiencyVolume", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BufferedEfficiencyGain", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BoostedEfficiencyPercentage", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BoostedEfficiencyVolume", OleDbType.Single);
            m_dbCommand.Parameters.Add("@BoostedEfficiencyGain", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        /// <summary>
        /// Handles one line and returns false only if an exception occurred while parsing or
        /// inserting. Header and separator lines write nothing and return true. The switch to data
        /// mode happens on the "=====" line itself, so that line is never parsed as data.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            int nNumFieldsMax;
            StringArrayList strFields = null;
            string strField = "";
            // Set when the row's time equals the previous accepted time; the field loop then stops
            // early and no insert is made.
            bool bDuplicateLastEntry = false;
            // Every row value starts at -1 and is written as -1 when the chosen layout has no
            // column for it. For example, layout 1 leaves Required Efficiency, the production
            // volume and all Buffered and Boosted values at -1.
            float fTime = -1;
            float fYear = -1;
            float fPotentialEfficiency = -1;
            float fRequiredEfficiency = -1;
            float fLosses = -1;
            float fNormalised = -1;
            float fActualProductionPercentage = -1;
            float fActualProductionVolume = -1;
            float fBufferedEfficiencyPercentage = -1;
            float fBufferedEfficiencyVolume = -1;
            float fBufferedEfficiencyGain = -1;
            float fBoostedEfficiencyPercentage = -1;
            float fBoostedEfficiencyVolume = -1;
            float fBoostedEfficiencyGain = -1;

            try
            {
                // Prepared on the first call only; later calls reuse the same prepared command and
                // its parameter collection.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bInData)
                {
                    int nIndex = strLine.IndexOf("Nominal Design Capacity");
                    // Only the column-heading line, the one containing "Time", sets the layout;
                    // other header lines leave m_nDataFormat unchanged. The tests are plain
                    // substring matches anywhere in the line, and a later header line containing
                    // "Time" would replace the layout.
                    if (strLine.IndexOf("Time") != -1)
                    {
                        // Make sure "Boosted" comes before "Buffered"
                        if (strLine.IndexOf("Boosted") != -1)
                        {
                            // With Boosted present: Production plus Normalised gives 6, and
                            // Production alone gives 4. Required without Production gives 8, and
                            // anything else gives 5. For example, a heading naming Time, Boosted,
                            // Production and Normalised maps to 6.
                            if (strLine.IndexOf("Production") != -1)
                            {
                                if (strLine.IndexOf("Normalised") != -1)
                                {
                                    m_nDataFormat = 6;
                                }
                                else
                                {
                                    m_nDataFormat = 4;
                                }
                            }
                            else if (strLine.IndexOf("Required") != -1)
                            {
                                m_nDataFormat = 8;
                            }
                            else
                            {
                                m_nDataFormat = 5;
                            }
                        }
                        else if (strLine.IndexOf("Buffered") != -1)
                        {
                            // Buffered without Boosted gives 3 with Production or 7 without. With
                            // neither word, Production gives 2, and the remaining case is 1.
                            if (strLine.IndexOf("Production") != -1)
                            {
                                m_nDataFormat = 3;
                            }
                            else
                            {
                                m_nDataFormat = 7;
                            }
                        }
                        else if (strLine.IndexOf("Production") != -1)
                        {
                            m_nDataFormat = 2;
                        }
                        else
                        {
                            m_nDataFormat = 1;
                        }
                    }

                    // Checked after the layout test, so a single line holding both "Time" and
                    // "=====" would set the layout and also switch to data mode.
                    if (strLine.IndexOf("=====") != -1)
                    {
                        m_bInData = true;
                    }
                }
                else
                {
                    // Lines containing "------" are separators inside the data section and are
                    // skipped without writing.
                    if (strLine.IndexOf("------") == -1)
                    {
                        // Data row
                        // Extract fields
                        strFields = Utils.ExtractDelimitedStrings(strLine, '|');

                        // Layouts 5, 7 and 8 have seven pipe-delimited fields and the rest have
                        // six. With m_nDataFormat still 0, a row needs six fields and only Time is
                        // stored, with every other column -1.
                        nNumFieldsMax = 6;
                        if ((m_nDataFormat == 5) || (m_nDataFormat == 7) || (m_nDataFormat == 8))
                        {
                            nNumFieldsMax = 7;
                        }
                        // The count is checked before any field is parsed. The expected count, the
                        // stream number and the raw line are passed along for the report.
                        if (strFields.Count != nNumFieldsMax)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(nNumFieldsMax, (int)m_nStreamNum, strLine);
                        }

                        // Field 0 is Time and field 1 is Year in every layout. Fields from 2 on
                        // are read by the layout-specific switches below.
                        for (int nFieldNum = 0; nFieldNum < strFields.Count; nFieldNum++)
                        {
                            strField = strFields[nFieldNum];

                            if (nFieldNum == 0)
                            {
                                // Time
                                // ====
                                fTime = Utils.FastParseFloat(strField);

                                // Remove duplicated next entry, if any
                                if (fTime == m_fLastTime)
                                {
                                    // Exact float comparison with the previous accepted time. For
                                    // example, two consecutive rows with time 12.5 give one
                                    // insert, and the second row's other fields are not even
                                    // parsed.
                                    bDuplicateLastEntry = true;
                                    break;
                                }

                                // Updated only for rows that will be written, so a run of
                                // identical times collapses to its first row.
                                m_fLastTime = fTime;
                            }
                            else if (nFieldNum == 1)
                            {
                                // Year
                                // ====
                                fYear = Utils.FastParseFloat(strField);
                            }
                            else
                            {
                                // ----------------------
                                // Interpret the data row
                                // ----------------------

                                if (m_nDataFormat == 1)
                                {
                                    // Layout 1 has no Required, Buffered or Boosted columns, so
                                    // those stay -1, as does the production volume.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Normalised
                                            // ==========
                                            fNormalised = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 2)
                                {
                                    // Layout 2 differs from layout 1 only in field 3. That field
                                    // holds two space-separated values, split into the percentage
                                    // first and then the volume.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            SplitTwoValues(strField, ref fActualProductionPercentage, ref fActualProductionVolume);
                                            break;
                                        case 4:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Normalised
                                            // ==========
                                            fNormalised = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 3)
                                {
                                    // Layout 3 has no Normalised column. Field 4 holds three
                                    // space-separated Buffered values, taken in order as
                                    // percentage, volume and gain.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Buffered Efficiency
                                            // ====================
                                            SplitThreeValues(strField, ref fBufferedEfficiencyPercentage, ref fBufferedEfficiencyVolume, ref fBufferedEfficiencyGain);
                                            break;
                                        case 5:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 4)
                                {
                                    // Layout 4 mirrors layout 3, with the Boosted triple in field
                                    // 4 instead of the Buffered one.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Boosted Efficiency
                                            // ====================
                                            SplitThreeValues(strField, ref fBoostedEfficiencyPercentage, ref fBoostedEfficiencyVolume, ref fBoostedEfficiencyGain);
                                            break;
                                        case 5:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 5)
                                {
                                    // Layout 5 has no Potential Efficiency column, so it stays -1.
                                    // Boosted percentage and gain come as separate fields, so
                                    // Boosted volume also stays -1.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Boosted Efficiency
                                            // ====================
                                            fBoostedEfficiencyPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Boosted Gain
                                            // ============
                                            fBoostedEfficiencyGain = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                        case 6:
                                            // Normalised
                                            // ====================
                                            fNormalised = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 6)
                                {
                                    // Layout 6 also lacks Potential Efficiency; the Boosted triple
                                    // sits in one field and Normalised comes last.
                                    switch (nFieldNum)
                                    {
                                        case 2:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Boosted Efficiency
                                            // ====================
                                            SplitThreeValues(strField, ref fBoostedEfficiencyPercentage, ref fBoostedEfficiencyVolume, ref fBoostedEfficiencyGain);
                                            break;
                                        case 4:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Normalised
                                            // ====================
                                            fNormalised = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 7)
                                {
                                    // Layout 7: the value at field 5 goes into the Required
                                    // Efficiency column.
                                    switch (nFieldNum)
                                    {
                                        // Here Buffered is a single percentage, leaving Buffered
                                        // volume and gain at -1. Losses moves to field 6, and
                                        // Normalised stays -1.
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Buffered Efficiency
                                            // ====================
                                            fBufferedEfficiencyPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Required Efficiency
                                            // ====================
                                            fRequiredEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 6:
                                            // Losses
                                            // ======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                                else if (m_nDataFormat == 8)
                                {
                                    // Layout 8: the value at field 5 goes into the Required
                                    // Efficiency column.
                                    switch (nFieldNum)
                                    {
                                        // Same shape as layout 7, with a single Boosted percentage
                                        // at field 4 in place of Buffered. Boosted volume, Boosted
                                        // gain and Normalised stay -1.
                                        case 2:
                                            // Potential Efficiency
                                            // ====================
                                            fPotentialEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 3:
                                            // Actual Production
                                            // =================
                                            fActualProductionPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 4:
                                            // Boosted Efficiency
                                            // ====================
                                            fBoostedEfficiencyPercentage = Utils.FastParseFloat(strField);
                                            break;
                                        case 5:
                                            // Required Efficiency
                                            // ====================
                                            fRequiredEfficiency = Utils.FastParseFloat(strField);
                                            break;
                                        case 6:
                                            // Losses
                                            // =======
                                            fLosses = Utils.FastParseFloat(strField);
                                            break;
                                    }
                                }
                            }
                        }

                        // Every written row sets all fourteen parameters, so no value carries over
                        // from an earlier row into this insert.
                        if (!bDuplicateLastEntry)
                        {
                            // Write data record to the database
                            m_dbCommand.Parameters[0].Value = fTime;
                            m_dbCommand.Parameters[1].Value = fPotentialEfficiency;
                            m_dbCommand.Parameters[2].Value = fRequiredEfficiency;
                            m_dbCommand.Parameters[3].Value = fActualProductionPercentage;
                            m_dbCommand.Parameters[4].Value = fLosses;
                            m_dbCommand.Parameters[5].Value = fNormalised;
                            m_dbCommand.Parameters[6].Value = fActualProductionPercentage;
                            m_dbCommand.Parameters[7].Value = fActualProductionVolume;
                            m_dbCommand.Parameters[8].Value = fBufferedEfficiencyPercentage;
                            m_dbCommand.Parameters[9].Value = fBufferedEfficiencyVolume;
                            m_dbCommand.Parameters[10].Value = fBufferedEfficiencyGain;
                            m_dbCommand.Parameters[11].Value = fBoostedEfficiencyPercentage;
                            m_dbCommand.Parameters[12].Value = fBoostedEfficiencyVolume;
                            m_dbCommand.Parameters[13].Value = fBoostedEfficiencyGain;
                            m_dbCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // No access to StreamManager.TraceSwitch, so form's trace switch is used instead
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                // The error is only traced, and the caller learns of it solely through the false
                // return. State already changed by this line is kept. For instance, if the insert
                // fails after m_fLastTime was updated, a following line with the same time is
                // still skipped as a duplicate.
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Splits the field on spaces and parses the first two pieces into fValue1 and fValue2.
        /// Pieces beyond the second are ignored. With fewer pieces, the missing ref arguments keep
        /// the caller's values, which in this class are -1. For "100 (100)", the piece "100" feeds
        /// fValue1 and "(100)" feeds fValue2.
        /// </summary>
        public void SplitTwoValues(string strField, ref float fValue1, ref float fValue2)
        {
            // e.g. interpret "100 (100)" or "5000000 (100)"
            StringArrayList strValues = null;

            strValues = Utils.ExtractDelimitedStrings(strField, ' ', true);

            if (strValues.Count > 0)
            {
                fValue1 = Utils.FastParseFloat(strValues[0]);
            }

            if (strValues.Count > 1)
            {
                fValue2 = Utils.FastParseFloat(strValues[1]);
            }
        }

        /// <summary>
        /// Same scheme with three pieces. For "95 (26) 0.93546", the pieces go to fValue1, fValue2
        /// and fValue3 in that order, and any piece not present leaves its ref argument unchanged.
        /// </summary>
        public void SplitThreeValues(string strField, ref float fValue1, ref float fValue2, ref float fValue3)
        {
            // e.g. interpret "95 (26) 0.93546"
            StringArrayList strValues = null;

            strValues = Utils.ExtractDelimitedStrings(strField, ' ', true);

            if (strValues.Count > 0)
            {
                fValue1 = Utils.FastParseFloat(strValues[0]);
            }

            if (strValues.Count > 1)
            {
                fValue2 = Utils.FastParseFloat(strValues[1]);
            }

            if (strValues.Count > 2)
            {
                fValue3 = Utils.FastParseFloat(strValues[2]);
            }
        }
    }
}
