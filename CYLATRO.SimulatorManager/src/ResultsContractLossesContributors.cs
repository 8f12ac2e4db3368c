/*
 * Counts how often each contributor ID appears in the contributor stream and writes one row per ID
 * at the end. Once a line with "------" has arrived, each following line's '|' field 3 is split on
 * commas. Zero IDs are skipped and the rest are tallied in m_eventTable. SimulatorFinishedCleanUp
 * then resolves each ID to a tag and description and inserts the tag, ID, description and count
 * into ResultsContractLossesContributors, the same table and columns ResultsContractLosses fills
 * from its own counts.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    // Data
    // <header>
    // NodeID|Date|Element|Contributor IDs

    public class ResultsContractLossesContributors : ResultsBase
    {
        /// <summary>
        /// Flipped by the first line containing "------"; that line and every line before it are
        /// ignored.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsContractLossesContributors()
        {
            m_nStreamNum = SimStreams.Nums.eContractLossesContributors;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText =
                "INSERT INTO ResultsContractLossesContributors ([Tag], [ID], [Description], [Count]) " +
                "VALUES (@Tag, @ID, @Description, @Count)";
            // Values are assigned by index at clean-up, so this order must match the VALUES list.
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Count", OleDbType.Integer);
            m_dbCommand.Prepare();
        }

        // keep track of which events occurred
        protected Hashtable m_eventTable = new Hashtable();


        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;
            StringArrayList nContributorIDArrayList;
            int nGUID;
            IntWrapper iw;

            try
            {
                // not already done so
                if (m_dbCommand == null)
                {
                    // Prepared on the first line received; clean-up relies on m_dbCommand still
                    // being null when no line ever arrived.
                    PrepareDBCommand();
                }
                if (!m_bDataStarted)
                {
                    // look out for the start of the main data
                    m_bDataStarted = !(strLine.IndexOf("------") == -1);
                }
                else
                {
                    // split up the contributor list.
                    // we look for items only, because we're only counting contract losses;
                    nContributorIDArrayList = Utils.ExtractDelimitedStrings(Utils.ExtractDelimitedString(strLine,'|',3), ',');

                    // No field count is checked here. Each occurrence of an ID adds one, so
                    // "3,3,0" raises ID 3's count by 2 and ignores the zero.
                    for (int nContributorIndex = 0; nContributorIndex < nContributorIDArrayList.Count; nContributorIndex++)
                    {
                        // get the value
                        nGUID = Utils.FastParseInt(nContributorIDArrayList[nContributorIndex]);
                        
                        // not interested if it's zero (unspecified Uptimer/FMOD/Event etc)
                        if (nGUID != 0)
                        {
                            // store the guid
                            iw = (IntWrapper) m_eventTable[nGUID];
                            // iw is a reference held in the table, so incrementing it updates the
                            // stored count in place.
                            if (iw != null)
                            {
                                iw.Value++;
                            }
                            else
                            {
                                m_eventTable.Add(nGUID, new IntWrapper(1));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                // A failed line is logged if tracing is on and reported as false; counts added
                // before the failure remain.
                bRet = false;
            }
            return bRet;
        }

        public override void SimulatorFinishedCleanUp()
        {
            System.Collections.IEnumerator myEnumerator;
            DictionaryEntry de;
            int nKey;
            int nValue;

            int nTypeTag = 0;
            string strDescription = "";

            // With no data line there is no command, so no rows are written.
            if (m_dbCommand == null)
            {
                return;
            }
            try
            {
                ArrayList tagsToSearchIn = new ArrayList();
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                tagsToSearchIn.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);

                // Hashtable order is not defined, so rows are inserted in no particular ID order.
                myEnumerator = m_eventTable.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    if (myEnumerator.Current != null)
                    {
                        de = (DictionaryEntry) myEnumerator.Current;
                        // get the key
                        nKey = (int) de.Key;
                        // get the value
                        nValue = ((IntWrapper) de.Value).Value;

                        // try and find the unit id first
                        RetrieveTagFromReference(nKey, tagsToSearchIn, ref nTypeTag);
                        // The description is looked up from the resolved tag, and the row pairs it
                        // with the ID and its total count.
                        GetItemDescription(nTypeTag, ref strDescription);

                        m_dbCommand.Parameters[0].Value = nTypeTag;
                        m_dbCommand.Parameters[1].Value = nKey;
                        m_dbCommand.Parameters[2].Value = strDescription;
                        m_dbCommand.Parameters[3].Value = nValue;
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures are only logged; rows already inserted stay.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }
}
