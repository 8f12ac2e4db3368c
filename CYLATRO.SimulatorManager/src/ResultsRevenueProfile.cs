/*
 * Turns the revenue profile stream into database rows and summary values. Before the first header
 * block, a "Reporting Interval" line is split into interval and period values for the summary
 * table. Header blocks build one ResultsRevenueProfileHeader per column across the "SubNet",
 * "Product", "Stream ref" and "Prod Units" lines, and the "Prod Units" line writes each completed
 * header to ResultsRevenueProfile. After the "|----|" line, each data row gives a mean, standard
 * deviation and loss per header column, written to ResultsRevenueProfileData. A long dashed line
 * returns the parser to header mode for a repeated block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Server;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// One output column of the profile, filled piecemeal by successive header lines before it is
    /// written.
    /// </summary>
    public class ResultsRevenueProfileHeader
    {
        private int m_nId = 0;
        private int m_nTagNode = 0;

        private string m_strProduct = "";

        private int m_nTagStream = 0;
        private int m_nStreamRef = 0;

        private string m_strUnits = "";

        public int ID
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

        public int NodeTag
        {
            get { return m_nTagNode; }
            set { m_nTagNode = value; }
        }

        public string ProductName
        {
            get { return m_strProduct; }
            set { m_strProduct = value; }
        }

        public int StreamTag
        {
            get { return m_nTagStream; }
            set { m_nTagStream = value; }
        }

        public int StreamRef
        {
            get { return m_nStreamRef; }
            set { m_nStreamRef = value; }
        }

        public string Units
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }
    }

    public class ResultsRevenueProfile : ResultsBase
    {
        /// <summary>
        /// These three flags drive the mode. Header lines are processed while m_bHeaderStarted is
        /// set, and data rows are read only while both m_bHeaderFinished and m_bDataStarted are
        /// set. The "|----|" line sets that pair, and a long dashed line in data mode clears it.
        /// </summary>
        protected bool m_bDataStarted = false;
        protected bool m_bHeaderStarted = false;
        protected bool m_bHeaderFinished = false;
        /// <summary>
        /// Last header ID handed out. It is not reset here, so a repeated header block gets fresh
        /// IDs; e.g. a 3-column block after another 3-column block uses IDs 4 to 6.
        /// </summary>
        protected int m_nLastAllocatedID = 0;

        /// <summary>
        /// Writes the per-interval rows, using the same connection and transaction as the header
        /// command.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;

        /// <summary>
        /// Headers of the current block in column order. The list is replaced on each "SubNet"
        /// line, and data groups map to it by position.
        /// </summary>
        protected List<ResultsRevenueProfileHeader> m_listHeaders = new List<ResultsRevenueProfileHeader>();


        public ResultsRevenueProfile() : base()
        {
            m_nStreamNum = SimStreams.Nums.eRevenueProf;
        }

        public override void Dispose()
        {
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            // OleDb binds parameters by position, so the Add calls keep the order of the VALUES
            // list; AddBranchHeaderToTable relies on these positions too.
            m_dbCommand.CommandText = "INSERT INTO ResultsRevenueProfile ([Id],[NodeTag],[Product],[StreamTag],[StreamRef],[Units])" +
                                                "VALUES (@Id, @NodeTag, @Product, @StreamTag, @StreamRef, @Units);";

            m_dbCommand.Parameters.Add("@Id", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Product", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@StreamTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StreamRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);

            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsRevenueProfileData " +
                                                "([ParentId], [Interval], [Mean], [StdDev], [Loss])  " +
                                         "VALUES (@ParentId, @Interval, @Mean, @StdDev, @Loss);";
            m_dbDataCommand.Parameters.Add("@ParentId", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Interval", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Mean", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@StdDev", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Loss", OleDbType.Single);

            m_dbDataCommand.Prepare();
        }

        /// <summary>
        /// Reads the number after "Stream ref" up to ':' as the branch reference and looks up the
        /// branch tag for it. A cell without that number throws, and the caller's catch turns this
        /// into a false return for the whole line, leaving later columns unfilled.
        /// </summary>
        protected void ExtractBranchNumberAndTag(string strField, ref int nBranchNum, ref int tagBranch)
        {
            nBranchNum = 0;
            tagBranch = 0;

            if (!Utils.ExtractData(strField, "Stream ref", ":", ref nBranchNum))
            {
                throw new Exception("Failed to obtain Branch nr.");
            }

            RetrieveTagFromReference(nBranchNum, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref tagBranch, false); // false: no error generated if associated Tag not found
        }

        /// <summary>
        /// Writes one header row; parameter positions 0 to 5 match the column list set in
        /// PrepareDBCommand.
        /// </summary>
        protected static void AddBranchHeaderToTable(OleDbCommand dbHeaderCommand, ResultsRevenueProfileHeader header)
        {
            dbHeaderCommand.Parameters[0].Value = header.ID;
            dbHeaderCommand.Parameters[1].Value = header.NodeTag;
            dbHeaderCommand.Parameters[2].Value = header.ProductName;
            dbHeaderCommand.Parameters[3].Value = header.StreamTag;
            dbHeaderCommand.Parameters[4].Value = header.StreamRef;
            dbHeaderCommand.Parameters[5].Value = header.Units;

            dbHeaderCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Parse the Reporting Interval line.
        /// Input string like:  1440 minutes over period: 84.634 hours
        /// Returns float: 1440, and string "minutes"
        /// Returns float: 84.634, and string "hours"
        /// </summary>
        protected bool ObtainReportingIntervalValues(string strLine, ref float fReportingFrom, ref string strReportingFromUnits,
            ref float fReportingTo, ref string strReportingToUnits)
        {
            // The first space-delimited token is the interval value, and the text between it and
            // "over" is its units, e.g. 1440 and "minutes". The value after "over" is taken with
            // ExtractData and split into a number and units. The result is true only when that
            // last split succeeds; the first value may already be set on a false return.
            bool blnResult = false;
            int index;
            string strValue = "";

            // A line with no space returns false and leaves every output as it was.
            index = strLine.IndexOf(' ');
            if (index != -1)
            {
                strValue = strLine.Substring(0, index);
                strLine = strLine.Substring(index + 1);
                fReportingFrom = Utils.FastParseFloat(strValue);

                strLine = strLine.Trim();
                index = strLine.IndexOf("over");
                if (index != -1)
                {
                    strReportingFromUnits = strLine.Substring(0, index).Trim();

                    // Now the 'over' part...
                    // Extract the value between the 'over' and ':', which is called the reporting interval
                    if (Utils.ExtractData(strLine, "over", ":", false, ref strValue))
                    {
                        // the value may have units on the end, so strip them off
                        blnResult = Utils.ExtractValueAndUnits(strValue, ref fReportingTo, ref strReportingToUnits);
                    }
                }
            }

            return blnResult;
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool blnResult = true;
            StringArrayList slData = null;
            string strValue = "";
            float fMean = 0f;
            float fStdDev = 0f;
            float fLoss = 0f;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!(String.IsNullOrWhiteSpace(strLine)))
                {
                    if (!m_bDataStarted)
                    {
                        // Has the header started
                        if (strLine.IndexOf("------------------") == 1)
                        {
                            m_bHeaderStarted = true;
                            m_bHeaderFinished = false;
                        }

                        // If not the header block, extract the summary details - reporting period over [n] hours etc.
                        if (!(m_bHeaderStarted))
                        {
                            // Now, if the reporting period is given, pull this out for the SummaryData table
                            string strValString = "";
                            float reportingInterval2 = 0f;
                            float reportingFrom = 0f;
                            string keyUnits2 = "";
                            string keyFromUnits = "";
                            // The last character of the extracted text is dropped before parsing.
                            // The first number goes to the interval key and the number after
                            // "over" to the "Over" key, each with its own units.
                            if (Utils.ExtractData(strLine, "Reporting Interval", ":", false, ref strValString) &&
                              ObtainReportingIntervalValues(strValString.Substring(0, (strValString.Length - 1)), ref reportingInterval2, ref keyUnits2, ref reportingFrom, ref keyFromUnits))
                            {
                                // Put into the eRevenueProfileReportingInterval and eRevenueProfileReportingIntervalUnits fields.
                                m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eRevenueProfileReportingInterval, reportingInterval2);
                                m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eRevenueProfileReportingIntervalUnits, keyUnits2);

                                m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eRevenueProfileReportingIntervalOver, reportingFrom);
                                m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eRevenueProfileReportingIntervalOverUnits, keyFromUnits);
                            }

                        } // Field extraction
                        else
                        {
                            // This is a header line for the table 

                            // Is this the nodel names line
                            if (strLine.IndexOf("| SubNet") != -1)
                            {
                                // left to right string array, with NODE numbers

                                // same process for table columns as for other tables.
                                m_listHeaders = new List<ResultsRevenueProfileHeader>();

                                slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                                // Cells from position 2 hold one output column each. Each
                                // non-blank cell gets the next ID and a node tag looked up from
                                // the SubNet description extracted from the cell.
                                for (int index = 2; index < slData.Count; index++) // Skip over the Subnet and node
                                {
                                    strValue = slData[index];
                                    if (!(String.IsNullOrWhiteSpace(strValue)))
                                    {
                                        ResultsRevenueProfileHeader tempobject = new ResultsRevenueProfileHeader();

                                        tempobject.ID = ++m_nLastAllocatedID;

                                        // extract the node number
                                        string strReference = "";
                                        Utils.ExtractData(strValue, "SubNet", ":", false, ref strReference);
                                        int tagNode = 0;
                                        RetrieveSubnetTagFromDescription(strReference, ref tagNode);

                                        tempobject.NodeTag = tagNode;

                                        m_listHeaders.Add(tempobject);
                                    }
                                }
                            }
                            // Is this the product line
                            else if (strLine.IndexOf("| Product") != -1)
                            {
                                // left to right string array, with NAMES

                                slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                                // The cell at position index fills the header at list position
                                // index - 2. Blank SubNet cells are not in the list, so this
                                // pairing holds only when the SubNet line had no blank cells among
                                // its columns.
                                for (int index = 2; index < slData.Count && index - 2 < m_listHeaders.Count; index++) // Skip over the Header
                                {
                                    // Columns beyond those given a header on the SubNet line are
                                    // skipped.
                                    ResultsRevenueProfileHeader header = m_listHeaders[index - 2];
                                    if (header != null)
                                    {

                                        strValue = slData[index];
                                        string product = "";
                                        Utils.ExtractData(strValue, "Product", ":", false, ref product);

                                        header.ProductName = product;
                                    }
                                }
                            }
                            // Is this the stream ref? - pull out the branch numbers.
                            else if (strLine.IndexOf("Stream ref") != -1)
                            {
                                // left to right string array, with NAMES

                                slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                                // Fills each header's branch reference and tag; one unreadable
                                // cell ends the whole line through the exception in
                                // ExtractBranchNumberAndTag.
                                for (int index = 2; index < slData.Count && index - 2 < m_listHeaders.Count; index++) // Skip over the Header
                                {
                                    ResultsRevenueProfileHeader header = m_listHeaders[index - 2];
                                    if (header != null)
                                    {
                                        strValue = (slData[index]);

                                        int branchNum = 0;
                                        int tagBranch = 0;

                                        ExtractBranchNumberAndTag(strValue, ref branchNum, ref tagBranch);

                                        header.StreamRef = branchNum;
                                        header.StreamTag = tagBranch;
                                    }
                                }
                            }
                            // Is this the pod units line?
                            else if (strLine.Contains("Prod Units"))
                            {
                                // left to right string array, with UNITS - much the same as the others.
                                slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                                for (int index = 2; index < slData.Count && index - 2 < m_listHeaders.Count; index++) // Skip over the Header
                                {
                                    ResultsRevenueProfileHeader header = m_listHeaders[index - 2];
                                    if (header != null)
                                    {

                                        strValue = slData[index];
                                        // Units are the text after the first ':', trimmed, or the
                                        // whole cell when there is no colon; e.g. "Units: m3/d"
                                        // gives "m3/d".
                                        int indexColon = strValue.IndexOf(":");
                                        if (-1 != indexColon)
                                        {
                                            strValue = strValue.Substring(indexColon + 1).Trim();
                                        }
                                        header.Units = strValue;


                                        // Headers are written here, so the "Prod Units" line must
                                        // come after the SubNet, Product and Stream ref lines. A
                                        // header whose other lines come later is written without
                                        // their values.
                                        AddBranchHeaderToTable(m_dbCommand, header);
                                    }
                                }
                            }
                            // Look for termination of the header block
                            else if (strLine.Contains("|----|"))
                            {
                                // The "|----|" line closes the block, and the next line is read as
                                // data.
                                m_bHeaderStarted = false;
                                m_bHeaderFinished = true;
                                m_bDataStarted = true;
                            }
                        }
                    }
                    else
                    {
                        // Ignore the repeating header block
                        if (strLine.Contains("-----------------"))
                        {
                            // In data mode, any line with 17 dashes reopens header mode for a
                            // repeated block; its "SubNet" line will replace m_listHeaders.
                            m_bHeaderFinished = false;
                            m_bHeaderStarted = true;
                            m_bDataStarted = false;
                        }
                        else if (m_bHeaderFinished && m_bDataStarted) // and data extraction
                        {
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                            //position time [mm] Oil Recvd [m3/d] Std Dev Oil Recvd [m3/d] Loss [CO2e T/d] etc

                            int nPeramenter1 = Utils.FastParseInt(slData[1]); // time or position

                            // Field 1 is the interval (time or position), parsed as an integer.
                            // From field 2 on, the fields come in groups of three (mean, std dev,
                            // loss), and the k-th group goes to the k-th header. A lone field left
                            // at the end stops the loop: with 9 fields, the groups start at 2 and
                            // 5 and index 8 breaks, giving two data rows with the same interval.
                            int col = 0;
                            for (int index = 2; index < slData.Count; index += 3)
                            {
                                if (index == slData.Count - 1)
                                {
                                    break;
                                }

                                fMean = Utils.FastParseFloat(slData[index]);
                                fStdDev = Utils.FastParseFloat(slData[index + 1]);
                                fLoss = Utils.FastParseFloat(slData[index + 2]);

                                // More groups than headers makes this index throw, so the line
                                // returns false after its earlier groups have been written.
                                ResultsRevenueProfileHeader header = m_listHeaders[col++];

                                if (header != null)
                                {
                                    // Add the data rows

                                    m_dbDataCommand.Parameters[0].Value = header.ID;
                                    m_dbDataCommand.Parameters[1].Value = nPeramenter1;
                                    m_dbDataCommand.Parameters[2].Value = fMean;
                                    m_dbDataCommand.Parameters[3].Value = fStdDev;
                                    m_dbDataCommand.Parameters[4].Value = fLoss;


                                    m_dbDataCommand.ExecuteNonQuery();

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is traced when error tracing is on and becomes a false return; the
                // mode flags keep whatever values they had before the failure.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                blnResult = false;
            }

            return blnResult;
        }
    }
}
