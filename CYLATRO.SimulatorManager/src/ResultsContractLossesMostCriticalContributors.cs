/*
 * Reads the most-critical-contributors stream and inserts one row per data line into
 * ResultsContractLossesMostCriticalContributors. Lines up to and including the first "------"
 * separator are skipped, as are later lines containing "Notes". Each remaining line must split on
 * '|' into exactly five fields: an item ID, a text field holding a description and an optional
 * activity code, then occasions, relative impact and quota loss. The ID is resolved to a hierarchy
 * tag before each insert, so rows are written as lines arrive and nothing is left for clean-up.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    // Data
    // <header>
    //Item Code ID|Item Code|Description|ActivityCode;Node|NumOccasions|RelativeImpact|QuotaLoss
    // 2|SSC.13||FMOD|24|29.308%|90.945 ft3
    // 8|SSC.16.001||FMOD|1|0.202%|0.627 ft3


    public class ResultsContractLossesMostCriticalContributors : ResultsBase
    {
        /// <summary>
        /// Set by the first line containing "------"; lines up to and including it are not parsed.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsContractLossesMostCriticalContributors()
        {
            m_nStreamNum = SimStreams.Nums.eContractLossesMostCriticalContributors;
        }
        
        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText =
                "INSERT INTO ResultsContractLossesMostCriticalContributors (Tag, ID, Description, ActivityCode, NumOccasions, RelativeImpact, QuotaLoss) " +
                "VALUES (@Tag, @ID, @Description, @ActivityCode, @NumOccasions, @RelativeImpact, @QuotaLoss)";
            // Values are assigned by index below, so this order must match the VALUES list.
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@ActivityCode", OleDbType.BSTR);
            // The occasions count is stored as Single, matching the float it is parsed into.
            m_dbCommand.Parameters.Add("@NumOccasions", OleDbType.Single);
            m_dbCommand.Parameters.Add("@RelativeImpact", OleDbType.Single);
            m_dbCommand.Parameters.Add("@QuotaLoss", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;
            StringArrayList nDelimitedElements;
            string strField = "";
            int nTag=0;
            int nID = 0;
            string strDescription = "";
            string strActivityCode = "";
            float fNumOccasions = 0.0f;
            float fRelativeImpact = 0.0f;
            float fQuotaLoss = 0.0f;

            try
            {
                // not already done so
                if (m_dbCommand == null)
                {
                    // Prepared on the first line received, before any row is inserted.
                    PrepareDBCommand();
                }
                if (!m_bDataStarted)
                {
                    // look out for the start of the main data
                    m_bDataStarted = !(strLine.IndexOf("------") == -1);
                }
                else if (strLine.IndexOf("Notes") == -1)
                {
                    // split up the line into its fields
                    nDelimitedElements = Utils.ExtractDelimitedStrings(strLine, '|');

                    // Any other count throws, so the catch logs it and returns false with no row
                    // written.
                    if (nDelimitedElements.Count != 5)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
                    }

                    for (int nDelimIndex = 0; nDelimIndex < nDelimitedElements.Count; nDelimIndex++)
                    {
                        strField = nDelimitedElements[nDelimIndex];
                        switch (nDelimIndex)
                        {
                            case 0:
                                // item code id
                                nID = Utils.FastParseInt(strField);
                                break;
                            case 1:
                                // item code
                                int nDelimPos = strField.IndexOf(';');
                                // With no ';' the whole field becomes the description and the
                                // activity code stays empty. For "Compressor A ;FMOD" the
                                // description is "Compressor A" and the activity code is "FMOD".
                                if (nDelimPos == -1)
                                {
                                    strDescription = strField;
                                }
                                else
                                {
                                    // remove rubbish from the end of the description
                                    strDescription = strField.Substring(0, nDelimPos).TrimEnd();
                                    strActivityCode = strField.Substring(nDelimPos + 1).Trim();
                                }
                                break;
                            case 2:
                                // num occasions
                                fNumOccasions = Utils.FastParseFloat(strField);
                                break;
                            case 3:
                                // relative impact
                                fRelativeImpact= Utils.FastParseFloat(strField);
                                break;
                            case 4:
                                // quota loss
                                fQuotaLoss = Utils.FastParseFloat(strField);
                                break;
                        }
                    }

                    // try and find the item tag id first
                    ArrayList tagsToSearchIn = new ArrayList();
                    // The same six hierarchy types the contributor counters search; the list is
                    // rebuilt for each line.
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                    tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);
                    // nTag starts at 0 on each call; the tag found for the ID goes in the first
                    // column.
                    RetrieveTagFromReference(nID, tagsToSearchIn, ref nTag);

                    m_dbCommand.Parameters[0].Value = nTag;
                    m_dbCommand.Parameters[1].Value = nID;
                    m_dbCommand.Parameters[2].Value = strDescription;
                    m_dbCommand.Parameters[3].Value = strActivityCode;
                    m_dbCommand.Parameters[4].Value = fNumOccasions;
                    m_dbCommand.Parameters[5].Value = fRelativeImpact;
                    m_dbCommand.Parameters[6].Value = fQuotaLoss;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                // Failures are logged only when error tracing is on, and false reports the line as
                // not stored.
                if (MainForm.GetTraceSwitch().TraceError) { Trace.WriteLine(exc.Message + exc.StackTrace); }
                bRet = false;
            }
            return bRet;
        }
   }
}
