/*
 * Parses the contract-losses result stream line by line and stores it in the results database.
 * Lines are ignored until one containing "------" arrives. After that, each body line is sorted by
 * which '|' fields are filled into a per-node summary, an outage-on-contract record or a contract
 * record. A "Mean quota losses" line stores three summary values and ends parsing. Contract and
 * outage rows go either straight to prepared insert commands or, when
 * Settings.Default.WriteDataToBlob is positive, into two in-memory streams that
 * SimulatorFinishedCleanUp stores as chunked blobs. A per-node counter numbers contract and outage
 * rows in arrival order, and contributor IDs counted across all contract records are written at
 * clean-up as one row per ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using CYLATRO.SimulatorManager.Properties;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    // Data
    // <header>
    //Cycle Year | Year | Start of Contract Yr | Start of Contract Mth | Start of Contract Day | Sim Day | 
    //Contract Deficit | Contract Length | Rate of Demand at start of contract | Rate of Demand at end of contract | 
    //Start of Outage Yr | Start of Outage Mth | Start of Outage Day | Outage Quota Deficit Counter | Outage Length | 
    //Total Quota Deficit (contract plus outage) | No. of Contract Quota Deficits (Y /N) | Contributor IDs

    // Note: Up to SSM version 950, ContractDeficit is in plain (ft3, m3 etc).
    // From SSM version 951, ContractDeficit is in Unit*Days (MCf*Days, MCm*Days etc)

    public class ResultsContractLosses : ResultsBase
    {
        /// <summary>
        /// Set by the first line containing "------"; every line up to and including that one is
        /// ignored.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Set by the "Mean quota losses" line; every line after it is ignored.
        /// </summary>
        protected bool m_bDataFinished;

        /// <summary>
        /// Built in PrepareDBCommand next to m_dbCommand and released and nulled in Dispose.
        /// </summary>
        protected OleDbCommand m_dbOutageCommand;
        protected OleDbCommand m_dbSummaryCommand;
        protected OleDbCommand m_dbContributorsCommand;

        /// <summary>
        /// Created only when WriteDataToBlob is positive; otherwise they stay null and clean-up
        /// skips them.
        /// </summary>
        protected MemoryStream m_streamContractLosses;
        protected MemoryStream m_streamOutages;

        /// <summary>
        /// Cycle number of the last record written to each stream; a cycle marker is written
        /// whenever the incoming cycle differs. Both start at zero, so the first record of any
        /// nonzero cycle writes a marker.
        /// </summary>
        protected short m_nLastContractCycleNo;
        protected short m_nLastOutageCycleNo;

        /// <summary>
        /// Guards the blob write at clean-up: if no contract record was parsed, neither stream is
        /// stored, even if outage records were.
        /// </summary>
        protected bool m_bReceivedSomeContractLossData;

        // keep track of the number of outages and contract for each cycle no. for the current node
        protected Dictionary<short,int> m_dictFrequencyOfLossesID = new Dictionary<short,int>();

        // keep track of Ids of matching outages for the current cycle no
        protected List<int> m_nContributorIDArray = new List<int>();

        // keep track of which events occurred
        protected Hashtable m_eventTable = new Hashtable();

        public ResultsContractLosses()
        {
            // Ties this parser to the contract-losses stream; the number is also passed to
            // field-count errors.
            m_nStreamNum = SimStreams.Nums.eContractLosses;
        }

        public override void Dispose()
        {
            // The base is disposed first; each owned command and stream is then released and set
            // to null, so a second Dispose finds nothing left to release.
            base.Dispose();
            if (m_dbOutageCommand != null)
            {
                m_dbOutageCommand.Dispose();
                m_dbOutageCommand = null;
            }
            if (m_dbSummaryCommand != null)
            {
                m_dbSummaryCommand.Dispose();
                m_dbSummaryCommand = null;
            }
            if (m_dbContributorsCommand != null)
            {
                m_dbContributorsCommand.Dispose();
                m_dbContributorsCommand = null;
            }
            if (m_streamContractLosses != null)
            {
                m_streamContractLosses.Close();
                m_streamContractLosses = null;
            }
            if (m_streamOutages != null)
            {
                m_streamOutages.Close();
                m_streamOutages = null;
            }
        }
        protected override void PrepareDBCommand()
        {
            // m_dbCommand must exist after the base call, since it is used straight away as the
            // contract insert.
            base.PrepareDBCommand();

            m_dbCommand.CommandText =
                "INSERT INTO ResultsContractLosses ([Cycle], [FreqOfLossesID], [ContractDeficit], [StartOfContract], [DemandRate], [Contributors], [NodeID], [NumContractsMerged]) " +
                "VALUES (@Cycle, @FreqOfLossesID, @ContractDeficit, @StartOfContract, @DemandRate, @Contributors, @NodeID, @NumContractsMerged)";
            // Values are assigned by index in InterpretSimulatorDataLine, so the Add order must
            // stay in step with the VALUES list: index 0 is Cycle and index 7 is
            // NumContractsMerged.
            m_dbCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@FreqOfLossesID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ContractDeficit", OleDbType.Single);
            m_dbCommand.Parameters.Add("@StartOfContract", OleDbType.Single);
            m_dbCommand.Parameters.Add("@DemandRate", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Contributors", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@NodeID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@NumContractsMerged", OleDbType.SmallInt);
            m_dbCommand.Prepare();

            // The outage, summary and contributor commands are built here by hand and put on the
            // manager's connection and transaction, so their inserts are made within that same
            // transaction.
            m_dbOutageCommand = new OleDbCommand();
            m_dbOutageCommand.Connection = m_Manager.DBConnection;
            m_dbOutageCommand.Transaction = m_Manager.DBTransaction;
            m_dbOutageCommand.CommandText =
                "INSERT INTO ResultsContractLossesOutage ([Cycle], [FreqOfLossesID], [OutageDeficit], [DurationOfLoss], [StartOfOutage], [NodeID]) " +
                "VALUES (@Cycle, @FreqOfLossesID, @OutageDeficit, @DurationOfLoss, @StartOfOutage, @NodeID)";
            m_dbOutageCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbOutageCommand.Parameters.Add("@FreqOfLossesID", OleDbType.Integer);
            // Outage deficit and duration are sent as Double, matching the double locals they are
            // parsed into; the contract values use Single.
            m_dbOutageCommand.Parameters.Add("@OutageDeficit", OleDbType.Double);
            m_dbOutageCommand.Parameters.Add("@DurationOfLoss", OleDbType.Double);
            m_dbOutageCommand.Parameters.Add("@StartOfOutage", OleDbType.Single);
            m_dbOutageCommand.Parameters.Add("@NodeID", OleDbType.SmallInt);
            m_dbOutageCommand.Prepare();

            m_dbSummaryCommand = new OleDbCommand();
            m_dbSummaryCommand.Connection = m_Manager.DBConnection;
            m_dbSummaryCommand.Transaction = m_Manager.DBTransaction;
            m_dbSummaryCommand.CommandText =
                "INSERT INTO ResultsContractLossesSummary ([Cycle], [LifeLosses], [NodeID]) " +
                "VALUES (@Cycle, @LifeLosses, @NodeID)";
            m_dbSummaryCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbSummaryCommand.Parameters.Add("@LifeLosses", OleDbType.Single);
            m_dbSummaryCommand.Parameters.Add("@NodeID", OleDbType.SmallInt);
            m_dbSummaryCommand.Prepare();

            // contributor id command
            m_dbContributorsCommand = new OleDbCommand();
            // Used only at clean-up, where it writes one row per counted contributor ID.
            m_dbContributorsCommand.Connection = m_Manager.DBConnection;
            m_dbContributorsCommand.Transaction = m_Manager.DBTransaction;

            m_dbContributorsCommand.CommandText =
                "INSERT INTO ResultsContractLossesContributors ([Tag], [ID], [Description], [Count]) " +
                "VALUES (@Tag, @ID, @Description, @Count)";

            m_dbContributorsCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbContributorsCommand.Parameters.Add("@ID", OleDbType.Integer);
            m_dbContributorsCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbContributorsCommand.Parameters.Add("@Count", OleDbType.Integer);
            m_dbContributorsCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Stays true unless an exception is caught, in which case the line is dropped and
            // false is returned.
            bool bRet = true;
            string strField = "";
            short cycleNo = 1;
            float fContractDeficit = 0.0f;
            float fStartOfContract = 0.0f;
            float fDemandRate = 0.0f;
            string strContributors = "";
            double dOutageDeficit = 0.0;
            double dDurationOfLoss = 0.0;
            float fStartOfOutage = 0.0f;

            try
            {
                // not already done so
                if (m_dbCommand == null)
                {
                    // Commands and streams are set up on the first line received. Each blob stream
                    // opens with one short value, written once before any cycle marker or record.
                    PrepareDBCommand();
                    if ((Settings.Default.WriteDataToBlob > 0))
                    {
                        m_streamContractLosses = new MemoryStream();
                        Utils.WriteToStream(m_streamContractLosses, (short)3);
                        m_streamOutages = new MemoryStream();
                        Utils.WriteToStream(m_streamOutages, (short)2);
                    }
                }
                if (!m_bDataStarted)
                {
                    // look out for the start of the main data
                    if (strLine.IndexOf("------") != -1)
                    {
                        // The separator line itself is not parsed as data.
                        m_bDataStarted = true;
                    }
                }
                else 
                {
                    // now looking for the data (distinguish between outage data and contract data
                    // Each record represents a contract (this data will be followed by records representing each outage that caused the contract to be missed)
                    // or each record represents and outage (preceded by data representing the contract or contracts it affects, provided the contract wasn't 'saved')

                    // we've finished if we have started and looking for the mean quota losses.

                    if (!m_bDataFinished)
                    {
                        // This line ends the body; its values go to the summary table, not to the
                        // contract tables.
                        if (strLine.IndexOf("Mean quota losses") != -1)
                        {

                            string strRTPPercentage = "";
                            string strVolForYears = "";
                            string strUnits = "";

                            // The text after ':' is matched against the pattern "{0} % {1} {2}",
                            // giving a percentage, a volume and a units string; the first two are
                            // parsed as floats and the units are stored as text.
                            Utils.ExtractParametersFromData(strLine, ":", "{0} % {1} {2}", ref strRTPPercentage, ref strVolForYears, ref strUnits);
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eContractLossesMeanLossesRecordedPerLife, Utils.FastParseFloat(strRTPPercentage));
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eContractLossesMeanLossesRecordedPerLifeVol, Utils.FastParseFloat(strVolForYears));
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eContractLossesMeanLossesRecordedPerLifeUnits, strUnits);

                            m_bDataFinished = true;
                        }
                        else if (strLine.Length > 0 && strLine.IndexOf("-----") == -1)
                        {
                            // now processing the body data

                            if (Utils.ExtractDelimitedStrings(strLine, '|').Count < 8)
                            {
                                // A line with fewer than eight '|' fields throws here, so the
                                // catch below logs it and returns false without writing anything.
                                CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);
                            }

                            strField = Utils.ExtractDelimitedString(strLine, '|', 0);
                            // Field 0 is the cycle number and field 1 the node ID; both are
                            // narrowed to short to match the SmallInt parameters.
                            cycleNo = (short)Utils.FastParseInt(strField);
                            
                            strField = Utils.ExtractDelimitedString(strLine, '|', 1);
                            short nodeID = (short)Utils.FastParseInt(strField);

                            // look for an outage summary
                            if (Utils.EntryCheck(strLine, '|', 8, ref strField))
                            {
                                // we've found a summary record
                                fStartOfContract = Utils.FastParseFloat(strField);

                                // A filled field 8 marks a per-node summary. Its value is stored
                                // as LifeLosses, reusing the fStartOfContract local.
                                m_dbSummaryCommand.Parameters[0].Value = cycleNo;
                                m_dbSummaryCommand.Parameters[1].Value = fStartOfContract;
                                m_dbSummaryCommand.Parameters[2].Value = nodeID;

                                m_dbSummaryCommand.ExecuteNonQuery();

                                // Restarts the node's row numbering, so the next contract or
                                // outage for this node gets FreqOfLossesID 1.
                                m_dictFrequencyOfLossesID[nodeID] = 1;

                            }
                            // look for a match between an outage and a contract
                            else if (Utils.EntryCheck(strLine, '|', 6, ref strField))
                            {
                                // we've found a record of the outage effect on the contract

                                // store any outage data
                                dOutageDeficit = Utils.FastParseDouble(strField);
                                // get the duration of loss
                                strField = Utils.ExtractDelimitedString(strLine, '|', 7);
                                // Outage records are recognised by a filled field 6. They carry no
                                // contributor list, so m_eventTable is not touched on this path.
                                dDurationOfLoss = Utils.FastParseDouble(strField);
                                // get the start of the outage
                                strField = Utils.ExtractDelimitedString(strLine, '|', 10);
                                fStartOfOutage = Utils.FastParseFloat(strField);

                                // A node with no counter yet starts at 1, the same as just after a
                                // summary.
                                int nFreqOfLossesID = 1;
                                if (m_dictFrequencyOfLossesID.ContainsKey(nodeID))
                                {
                                    nFreqOfLossesID = m_dictFrequencyOfLossesID[nodeID];
                                }

                                // In blob mode nothing is inserted per line; the record is
                                // appended to the outage stream and reaches the database only at
                                // clean-up.
                                if ((Settings.Default.WriteDataToBlob > 0))
                                {
                                    if (m_nLastOutageCycleNo != cycleNo)
                                    {
                                        // A zero byte followed by the cycle number opens a new
                                        // cycle block, and each record starts with a one byte, so
                                        // a reader can tell markers from records.
                                        Utils.WriteToStream(m_streamOutages, (byte)0);
                                            // next cycle marker - outages and contracts
                                            Utils.WriteToStream(m_streamOutages, cycleNo);
                                        m_nLastOutageCycleNo = cycleNo;
                                    }
                                    Utils.WriteToStream(m_streamOutages, (byte) 1); // outage marker
                                    // This write order is the record layout a reader of the outage
                                    // blob must follow: ID, deficit, duration, start, node.
                                    Utils.WriteToStream(m_streamOutages, nFreqOfLossesID);
                                    Utils.WriteToStream(m_streamOutages, dOutageDeficit);
                                    Utils.WriteToStream(m_streamOutages, dDurationOfLoss);
                                    Utils.WriteToStream(m_streamOutages, fStartOfOutage);
                                    Utils.WriteToStream(m_streamOutages, nodeID);
                                }
                                else
                                {
                                    // Otherwise one row is inserted per outage, with parameters
                                    // filled in the order they were added.
                                    m_dbOutageCommand.Parameters[0].Value = cycleNo;
                                    m_dbOutageCommand.Parameters[1].Value = nFreqOfLossesID;
                                    m_dbOutageCommand.Parameters[2].Value = dOutageDeficit;
                                    m_dbOutageCommand.Parameters[3].Value = dDurationOfLoss;
                                    m_dbOutageCommand.Parameters[4].Value = fStartOfOutage;
                                    m_dbOutageCommand.Parameters[5].Value = nodeID;
                                    m_dbOutageCommand.ExecuteNonQuery();
                                }
                                // Trace for node 4: a summary sets the counter to 1; a contract
                                // row then takes ID 1 and leaves 2; the following outage row takes
                                // ID 2 and leaves 3.
                                ++nFreqOfLossesID;
                                m_dictFrequencyOfLossesID[nodeID] = nFreqOfLossesID;
                            }
                                // else we're processing a contract cost record
                            else
                            {

                                // A contract record has neither field 8 nor field 6 filled. This
                                // flag is what lets clean-up store both blob streams.
                                m_bReceivedSomeContractLossData = true;

                                // before SSM 5.15, field 5 hadn't been introduced. assume 1 then
                                strField = Utils.ExtractDelimitedString(strLine, '|', 5);
                                short numContractsMerged = 1;
                                if (!string.IsNullOrWhiteSpace(strField))
                                {
                                    // An empty or whitespace field 5 leaves the merge count at 1.
                                    numContractsMerged = (short)Utils.FastParseInt(strField);
                                }

                                // get the contract deficit
                                strField = Utils.ExtractDelimitedString(strLine, '|', 3);
                                fContractDeficit = Utils.FastParseFloat(strField);

                                // get the demand rate at the start of the contract.
                                strField = Utils.ExtractDelimitedString(strLine, '|', 4);
                                fDemandRate = Utils.FastParseFloat(strField);

                                // get the start of the contract
                                strField = Utils.ExtractDelimitedString(strLine, '|', 9);
                                // Field 9 holds the contract start and field 11 the
                                // comma-separated contributor list.
                                fStartOfContract = Utils.FastParseFloat(strField);

                                // get the contributors list
                                strField = Utils.ExtractDelimitedString(strLine, '|', 11);
                                strContributors = strField;

                                // Rebuilds m_nContributorIDArray for this record and adds its IDs
                                // to the run-wide counts in m_eventTable. The array is only read
                                // by the blob branch below.
                                InterpretContributorsData(strContributors);

                                int nFreqOfLossesID = 1;
                                if (m_dictFrequencyOfLossesID.ContainsKey(nodeID))
                                {
                                    nFreqOfLossesID = m_dictFrequencyOfLossesID[nodeID];
                                }

                                if ((Settings.Default.WriteDataToBlob > 0))
                                {
                                    if (m_nLastContractCycleNo != cycleNo)
                                    {
                                        Utils.WriteToStream(m_streamContractLosses, (byte)0);
                                            // next cycle marker - outages and contracts
                                            Utils.WriteToStream(m_streamContractLosses, cycleNo);
                                        m_nLastContractCycleNo = cycleNo;
                                    }
                                    Utils.WriteToStream(m_streamContractLosses, (byte) 1); // contract marker
                                    Utils.WriteToStream(m_streamContractLosses, nFreqOfLossesID);
                                    Utils.WriteToStream(m_streamContractLosses, fContractDeficit);
                                    Utils.WriteToStream(m_streamContractLosses, fStartOfContract);
                                    Utils.WriteToStream(m_streamContractLosses, fDemandRate);
                                    Utils.WriteToStream(m_streamContractLosses, nodeID);
                                    Utils.WriteToStream(m_streamContractLosses, numContractsMerged);
                                    // The contributor count is written as one byte, followed by
                                    // one int per nonzero ID. Zero IDs were already dropped, so
                                    // the list "5,0,7" writes a count of 2, then 5 and 7.
                                    Utils.WriteToStream(m_streamContractLosses, (byte) m_nContributorIDArray.Count);
                                    for (int nContributorIndex = 0; nContributorIndex < m_nContributorIDArray.Count; nContributorIndex++)
                                    {
                                        Utils.WriteToStream(m_streamContractLosses, m_nContributorIDArray[nContributorIndex]);
                                    }
                                }
                                else
                                {
                                    m_dbCommand.Parameters[0].Value = cycleNo;
                                    m_dbCommand.Parameters[1].Value = nFreqOfLossesID;
                                    m_dbCommand.Parameters[2].Value = fContractDeficit;
                                    m_dbCommand.Parameters[3].Value = fStartOfContract;
                                    m_dbCommand.Parameters[4].Value = fDemandRate;
                                    // In database mode the contributor list is stored as the raw
                                    // text field, zeros included, not as the parsed IDs.
                                    m_dbCommand.Parameters[5].Value = strContributors;
                                    m_dbCommand.Parameters[6].Value = nodeID;
                                    m_dbCommand.Parameters[7].Value = numContractsMerged;
                                    m_dbCommand.ExecuteNonQuery();
                                }
                                ++nFreqOfLossesID;
                                // Contract and outage records share this counter, so a node's IDs
                                // rise across both kinds of record in line order.
                                m_dictFrequencyOfLossesID[nodeID] = nFreqOfLossesID;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any parse or insert failure is logged only when error tracing is on; the line is
                // skipped and false tells the caller it failed.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Splits a comma list of contributor IDs, keeps the nonzero ones for the current record
        /// and adds one to each ID's run-wide count in m_eventTable. For "12,0,12" the list becomes
        /// [12, 12] and ID 12's count rises by 2.
        /// </summary>
        public void InterpretContributorsData(string strContributors)
        {
            StringArrayList nContributorIDArrayList;
            int nGUID;
            IntWrapper iw;

            try
            {
                // A fresh list on each call keeps one contract record's IDs out of the next.
                m_nContributorIDArray= new List<int>();
                // split up the contributor list.
                // we look for items only, because we're only counting contract losses;
                nContributorIDArrayList = Utils.ExtractDelimitedStrings(strContributors, ',');
                
                for (int nContributorIndex = 0; nContributorIndex < nContributorIDArrayList.Count; nContributorIndex++)
                {
                    // get the value
                    nGUID = Utils.FastParseInt(nContributorIDArrayList[nContributorIndex]);

                    // not interested if it's zero (unspecified Uptimer/FMOD/Event etc)
                    if (nGUID != 0)
                    {
                        m_nContributorIDArray.Add(nGUID);
                        // store the guid
                        iw = (IntWrapper)m_eventTable[nGUID];
                        // iw is compared with null, so it is a reference, and ++ updates the count
                        // held in the table without storing it back.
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
            catch (Exception exc)
            {
                // Errors are only logged; the caller carries on with whatever IDs were added
                // before the failure.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }

        /// <summary>
        /// Runs once parsing ends. It stores the blob streams if blob mode was used, then writes
        /// the contributor counts.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            IEnumerator myEnumerator;
            DictionaryEntry de;
            int nKey;
            int nValue;

            int nTypeTag = 0;
            string strDescription = "";

            try
            {
                if ((Settings.Default.WriteDataToBlob > 0) && m_bReceivedSomeContractLossData)
                {
                    // insert into table
                    bool bCompressInDatabase = true;
                    // bCompressInDatabase is fixed to true, so the blobs always go to the "Zip"
                    // tables with compression requested.
                    string strZip = (bCompressInDatabase) ? "Zip" : "";
                    string strTableName = "ResultsContractLossesBLOB" + strZip;
                    string strOutageTableName = "ResultsContractLossesOutageBLOB" + strZip;

                    if (m_streamContractLosses != null)
                    {
                        // GetBuffer returns the stream's whole backing array, which can be longer
                        // than the data, so Length is passed to bound what is stored.
                        DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction, strTableName, "Data", m_streamContractLosses.GetBuffer(), m_streamContractLosses.Length, Settings.Default.WriteDataBlobChunkSize, bCompressInDatabase);
                    }
                    if (m_streamOutages != null)
                    {
                        DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction, strOutageTableName, "Data", m_streamOutages.GetBuffer(), m_streamOutages.Length, Settings.Default.WriteDataBlobChunkSize, bCompressInDatabase);
                    }
                }

                // Contributor rows are written in both modes whenever PrepareDBCommand has run; if
                // no line ever arrived, the command is null and this is skipped.
                if (m_dbContributorsCommand != null)
                {
                    // The six hierarchy types searched when resolving each contributor ID to its
                    // tag.
                    ArrayList tagsToSearchIn = new ArrayList();
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_UFMOD);
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_SFMOD);
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_SFACT);
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_CELMT);
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                    tagsToSearchIn.Add(HierTypeConstants.kHIERTYPE_BYPASSOP);

                    // Hashtable enumeration order is not defined, so rows are inserted in no
                    // particular ID order.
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
                            // The tag found for the ID selects the stored description. Each row
                            // holds the tag, the ID, the description and how many times the ID
                            // appeared across contract records.
                            GetItemDescription(nTypeTag, ref strDescription);

                            m_dbContributorsCommand.Parameters[0].Value = nTypeTag;
                            m_dbContributorsCommand.Parameters[1].Value = nKey;
                            m_dbContributorsCommand.Parameters[2].Value = strDescription;
                            m_dbContributorsCommand.Parameters[3].Value = nValue;
                            m_dbContributorsCommand.ExecuteNonQuery();
                        }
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
