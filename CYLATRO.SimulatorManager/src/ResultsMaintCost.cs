/*
 * Turns the maintenance cost profile stream into database rows. A "Reporting Interval" line before
 * the header goes to the summary table. Each SubNet header line writes one header row per node,
 * and each data line writes one row per node holding the interval, mean cost and standard
 * deviation. InterpretSimulatorDataLine is called once per line and steps through a state machine
 * held in m_bDataStarted, m_bHeaderStarted and m_bHeaderFinished, so lines must arrive in stream
 * order. The header objects kept in m_listHeaders tie the value pairs of later data lines, by
 * position, to the header IDs written earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvenor;
using System.Diagnostics;

/// <summary>
/// The results classes correspond to CT's results database.  Results classes are populated by
/// simulator results and they actually insert data into the respective CT tables.  
/// </summary>
namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// ResultsMaintenanceCostProfileHeader is a class that is used for the ResultsMaintenanceCostProfile but it is
    /// not really a CT results class itself.
    /// The simulator results output columns in each data line, but there is no count of said columns.
    /// So previously when ingesting simulation results, we would use a separate temporary table to get the
    /// count of columns (used in the count of resultsmaintenancecostprofiledata.MeanCost, StdDev fields).
    /// With this change, we need to get the count of columns/nodes BEFORE we read any of the data.  The heading
    /// data has ALL of the nodenames, which we simply read before any data is available.  Therefore, we need
    /// to record each of the node names in order and this class simply provides a data structure for that process.
    /// Th *only* reason this is standalone structure is simply to make the code cleaner--it could be part
    /// of the ResultsMaintenanceCostProfile class.
    /// </summary>
    public class ResultsMaintenanceCostProfileHeader
    {
        /// <summary>
        /// Allocated from the owning reader's m_nLastAllocatedID, so it is unique within one reader
        /// and becomes the ParentId of every data row for this node.
        /// </summary>
        private int m_nId;
        /// <summary>
        /// The primary key for the form
        /// </summary>
        public int ID
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

        /// <summary>
        /// Filled from RetrieveSubnetTagFromDescription, starting from 0, so it stays 0 if that
        /// call leaves its ref argument untouched.
        /// </summary>
        private int m_nTagNode;
        /// <summary>
        /// TagNode is the ID of the node that contains the CMP item
        /// </summary>
        public int NodeTag
        {
            get { return m_nTagNode; }
            set { m_nTagNode = value; }
        }
    }

    /// <summary>
    /// This class inherits ResultsBase and handles the reading of the maintenance cost stream
    /// </summary>
    public class ResultsMaintenanceCostProfile : ResultsBase
    {
        /// <summary>
        /// List of header objects, which tie to each node
        /// </summary>
        protected List<ResultsMaintenanceCostProfileHeader> m_listHeaders = new List<ResultsMaintenanceCostProfileHeader>();
        /// <summary>
        /// The simulator is currently processing data
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// The simulator is currently processing the header
        /// </summary>
        protected bool m_bHeaderStarted;
        /// <summary>
        /// The simulator is finished processing the header
        /// </summary>
        protected bool m_bHeaderFinished;
        /// <summary>
        /// Internal operation field, used to create Header IDs
        /// </summary>
        protected int m_nLastAllocatedID;

        /// <summary>
        /// Second prepared insert, for the per-interval values; m_dbCommand itself writes the
        /// header rows whose IDs these rows carry as ParentId.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand;       //The command for inserting data objects

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultsMaintenanceCostProfile()
        {
            // Identifies which simulator stream this reader handles.
            m_nStreamNum = SimStreams.Nums.eMaintCost;
        }

        /// <summary>
        /// Disposal function
        /// </summary>
        public override void Dispose()
        {
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Prepare the database command
        /// </summary>
        protected override void PrepareDBCommand()
        {
            // m_dbCommand is filled in right after this call, so the base preparation has to leave
            // it created.
            base.PrepareDBCommand();

            this.m_dbCommand.CommandText = "INSERT INTO ResultsMaintenanceCostProfile ([Id],[NodeTag])" +
                     "VALUES (@Id, @NodeTag);";

            // OLE DB binds parameters by position rather than by name, so the order of these Add
            // calls must match the VALUES list and the indexes used in AddNodeHeaderToTable.
            m_dbCommand.Parameters.Add("@Id", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Prepare();
            
            this.m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            this.m_dbDataCommand.Connection = m_Manager.DBConnection;
            // Using the manager's connection and transaction puts the data rows in the same unit
            // of work as the header rows.
            this.m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            this.m_dbDataCommand.CommandText = "INSERT INTO ResultsMaintenanceCostProfileData ([ParentId], [Interval], [MeanCost], [StdDev]) " +
                " VALUES (@ParentId, @Interval, @MeanCost, @StdDev);";

            // The same positional rule applies: the indexes 0 to 3 set in the data branch of
            // InterpretSimulatorDataLine follow this order.
            m_dbDataCommand.Parameters.Add("@ParentId", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Interval", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@MeanCost", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@StdDev", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        /// <summary>
        /// Adds the header record (node) to the database
        /// This function is called inside 'InterpretSimulatorDataLine'--when the header line is read.
        /// </summary>
        /// <param name="dbHeaderCommand">The database command</param>
        /// <param name="header">The header object, holding the ID and the node tag of the subnet</param>
        protected static void AddNodeHeaderToTable(System.Data.OleDb.OleDbCommand dbHeaderCommand, ResultsMaintenanceCostProfileHeader header)
        {
            // Indexes 0 and 1 follow the Add order in PrepareDBCommand; one prepared command is
            // reused for every node, and only the values change.
            dbHeaderCommand.Parameters[0].Value = header.ID;//The ID
            dbHeaderCommand.Parameters[1].Value = header.NodeTag;//NodeTag
            dbHeaderCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Obtain the reporting internval values
        /// </summary>
        /// <param name="strLine">Line to be interpreted</param>
        /// <param name="fReportingFrom">Float value reporting from</param>
        /// <param name="strReportingFromUnits">Units, reporting from value</param>
        /// <param name="fReportingTo">Float value, reporting over</param>
        /// <param name="strReportingToUnits">Units, reporting over value</param>
        /// <returns>True if the values were extracted</returns>
        protected bool ObtainReportingIntervalValues(string strLine, ref float fReportingFrom, ref string strReportingFromUnits, ref float fReportingTo, ref string strReportingToUnits)
        {
            // Returns false unless a space, the word "over" and a value after it are all found;
            // the ref outputs may already be partly filled when it returns false.
            bool bRetVal = false;
            int iIndex = 0;
            string strVal = "";

            // The number before the first space is the start value. For "5 Years over 20 Years"
            // this gives 5, and the text before "over", trimmed, gives the units "Years".
            iIndex = strLine.IndexOf(' ');
            if (iIndex != -1)
            {
                strVal = strLine.Substring(0, iIndex);
                strLine = strLine.Substring(iIndex + 1);
                fReportingFrom = Utils.FastParseFloat(strVal);
                strLine = strLine.Trim();
                iIndex = strLine.IndexOf("over");
                if (iIndex != -1)
                {
                    strReportingFromUnits = strLine.Substring(0, iIndex).Trim();

                    // The end value and its units come from the text Utils.ExtractData takes after
                    // "over", with ":" as the end marker.
                    if (Utils.ExtractData(strLine, "over", ":", false, ref strVal))
                        bRetVal = Utils.ExtractValueAndUnits(strVal, ref fReportingTo, ref strReportingToUnits);
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// The main function for ingesting simulation results 'meta' data.
        /// </summary>
        /// <param name="strLine">The simulation results line to be interpreted/inserted</param>
        /// <param name="nStreamNum">The stream number, optional</param>
        /// <returns>True if the function was sucessful in interpreting the data/inserting into the database</returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Any exception below is caught and reported as false, and the state flags keep the
            // values they had reached, so later lines continue from that state.
            bool bRetVal = true;
            StringArrayList sal = null;
            string strCurrStr = "";
            float fMeanCost = 0;
            float fSTDEV = 0;

            try
            {
                //First line, prepare the statement
                if (m_dbCommand == null)
                {
                    // Preparation happens lazily on the first line, which relies on m_dbCommand
                    // staying null until then.
                    PrepareDBCommand();
                }
                // Blank or whitespace-only lines change no state and write nothing.
                if (!String.IsNullOrWhiteSpace(strLine))
                {
                    if (!m_bDataStarted)
                    {
                        // Only a run of dashes starting at the second character opens the header
                        // section; this test runs before the branches below, so the opening line
                        // itself is then checked as a header line.
                        if (strLine.IndexOf("------------------") == 1)  //Start of the 'header' section
                        {
                            m_bHeaderStarted = true;
                            m_bHeaderFinished = false;
                        }
                        //Read the lines prior to the Header line -- such as the reporting interval
                        if (!m_bHeaderStarted)
                        {
                            string strReportingIntervalPost = "";
                            float fReportingFrom = 0;
                            float fReportingTo = 0;
                            string strReportingFromUnits = "";
                            string strReportingToUnits = "";
                            if (Utils.ExtractData(strLine, "Reporting Interval", ":", false, ref strReportingIntervalPost))
                            {
                                // The last character of the text after the label is dropped before
                                // parsing. If that text is empty, Substring throws and the line
                                // returns false. The summary records are written only when all
                                // four parts parse.
                                if (ObtainReportingIntervalValues(strReportingIntervalPost.Substring(0, strReportingIntervalPost.Length - 1), ref fReportingFrom, ref strReportingFromUnits, ref fReportingTo, ref strReportingToUnits))
                                {
                                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMaintenanceCostProfileReportingInterval, fReportingFrom);
                                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMaintenanceCostProfileReportingIntervalUnits, strReportingFromUnits);
                                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMaintenanceCostProfileReportingIntervalOver, fReportingTo);
                                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMaintenanceCostProfileReportingIntervalOverUnits, strReportingToUnits);
                                }
                            }
                        }
                        else if (strLine.IndexOf("| SubNet") != -1)
                        {
                            //We are currently in the process of extracting headers (node names)
                            m_listHeaders = new List<ResultsMaintenanceCostProfileHeader>();
                            //Handle the header
                            sal = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            // Every nonempty field from index 2 onward is one node. It gets the
                            // next ID, a tag resolved from the text after "SubNet", and an
                            // immediate header row. The list was just replaced but
                            // m_nLastAllocatedID keeps counting, so a second header section gets
                            // fresh IDs, for example 1 to 3 and then 4 to 6.
                            for (int i = 2; i < sal.Count; i++)//The first two are ID, Interval
                            {
                                strCurrStr = sal[i];
                                if (!String.IsNullOrWhiteSpace(strCurrStr))
                                {
                                    string strTemp = "";
                                    int nNodeTag = 0;
                                    ResultsMaintenanceCostProfileHeader currHeader = new ResultsMaintenanceCostProfileHeader();
                                    currHeader.ID = ++m_nLastAllocatedID;
                                    Utils.ExtractData(strCurrStr, "SubNet", ":", false, ref strTemp);//i.e. HierIDNode:Name
                                    nNodeTag = 0;
                                    RetrieveSubnetTagFromDescription(strTemp, ref nNodeTag);
                                    currHeader.NodeTag = nNodeTag;
                                    m_listHeaders.Add(currHeader);
                                    AddNodeHeaderToTable(m_dbCommand, currHeader);
                                }
                            }
                        }
                        else if (strLine.Contains("|----|")) //End of the 'header' section
                        {
                            // The "|----|" line ends the header and sends every following line
                            // down the data path.
                            m_bHeaderStarted = false;
                            m_bHeaderFinished = true;
                            m_bDataStarted = true;
                        }
                    }
                    else if (strLine.Contains("-----------------"))//We've reached the end of data section
                    {
                        // A long dash line closes the data section and returns the reader to
                        // header mode rather than pre-header mode. A later "| SubNet" line can
                        // then start a new header list, but "Reporting Interval" lines are no
                        // longer read.
                        m_bHeaderFinished = false;
                        m_bHeaderStarted = true;
                        m_bDataStarted = false;
                    }
                    else if (m_bHeaderFinished && m_bDataStarted)//We are processing data lines
                    {
                        // Field 1 is the interval, and from field 2 onward the values come in mean
                        // and standard deviation pairs, one pair per header in header order. With
                        // field 1 = 3 and fields 2 to 5 = 10.5, 1.2, 8.0, 0.9, two rows are
                        // written: header 0 gets interval 3 with 10.5 and 1.2, and header 1 gets
                        // interval 3 with 8.0 and 0.9.
                        sal = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // The parsed interval is kept as a full int to match the Integer column.
                        int nInterval = Utils.FastParseInt(sal[1]);

                        int nNodeIndex = 0;
                        for (int i = 2; i < sal.Count; i += 2)
                        {
                            // When the fields from index 2 onward are odd in number, the unpaired
                            // last field is skipped instead of reading past the end.
                            if (i == (sal.Count - 1)) //The last one will be an empty string if there's a trailing ','
                                break;

                            fMeanCost = Utils.FastParseFloat(sal[i]);
                            fSTDEV = Utils.FastParseFloat(sal[i + 1]);

                            // More value pairs than headers runs the index past m_listHeaders,
                            // which throws and returns false after the earlier pairs of that line
                            // have already been written.
                            ResultsMaintenanceCostProfileHeader currHeader = m_listHeaders[nNodeIndex++];
                            if (currHeader != null)
                            {
                                m_dbDataCommand.Parameters[0].Value = currHeader.ID;
                                m_dbDataCommand.Parameters[1].Value = nInterval;
                                m_dbDataCommand.Parameters[2].Value = fMeanCost;
                                m_dbDataCommand.Parameters[3].Value = fSTDEV;
                                m_dbDataCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            // handle any errors within the stream "code" itself 
            catch (Exception except)
            {
                // Errors are traced only when the trace switch enables errors; otherwise the
                // caller learns of them only through the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(except.Message + except.StackTrace);
                }

                bRetVal = false;
            }
            return bRetVal;
        }
    }
}
