/*
 * Converts the bulk transport logistics status log from the simulator output into two tables.
 * Before the data begins, the header line containing 'Rec' describes one transport per column from
 * column 5 on. Each of those columns is resolved to a tag, kept in m_dictColumnIndexToBTInfo under
 * its column index and written to ResultsBulkTransportLogisticsStatusLog. A dashed line then
 * switches to data mode, where each row becomes one ResultsBulkTransportLogisticsStatusLogData
 * record. That record's status code, transport tag and ship come from the first non-empty column
 * after the description. GetDescBasedOnCode and its two text helpers rewrite the description
 * according to that code.
 */
using Syvenor;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
    public class ResultsBulkTransportLogisticsStatusLog : ResultsBase
    {

        /// <summary>
        /// False while header lines are read; set by the dashed line and never cleared, so every
        /// later line is parsed as a data row.
        /// </summary>
        protected bool m_bDataStarted = false;
        /// <summary>
        /// Second prepared command, used for the per-column transport rows. It is created in
        /// PrepareDBCommand, which is why Dispose releases it after the base.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Keys are the column indices of the header line (5 and up). Data rows look up the column
        /// in which their status code appears.
        /// </summary>
        protected Dictionary<int, ResultsBulkTransportLogisticsStatusLogNodeInfo> m_dictColumnIndexToBTInfo = new Dictionary<int, ResultsBulkTransportLogisticsStatusLogNodeInfo>();
        #region constructor, destructor and properties
        public ResultsBulkTransportLogisticsStatusLog()
        {
            m_nStreamNum = SimStreams.Nums.eBulkTransportLogisticsStatusLog;
        }
        public override void Dispose()
        {
            base.Dispose();
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Prepares both inserts at once. OleDb binds by position, so the Parameters indices used
        /// later follow the Add order of each command.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportLogisticsStatusLogData " +
                "([RecordNr],[Time],[Event],[EventStatus],[Description],[BTTag],[StatusCode],[ShipIndex])" +
                "VALUES (@RecordNr,@Time, " +
                "@Event,@EventStatus,@Description,@BTTag,@StatusCode,@ShipIndex);";
            m_dbCommand.Parameters.Add("@RecordNr", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Event", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@EventStatus", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@BTTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StatusCode", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@ShipIndex", OleDbType.SmallInt);
            m_dbCommand.Prepare();
            m_dbDataCommand = new OleDbCommand();
            // Bound to the manager's connection and transaction, because OleDb refuses to execute
            // a command without one when its connection has a pending local transaction.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBulkTransportLogisticsStatusLog " +
                "([NodeTag], [ShipIndex]) " +
                "VALUES (@NodeTag, @ShipIndex);";
            m_dbDataCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@ShipIndex", OleDbType.SmallInt);
            m_dbDataCommand.Prepare();
        }    
        #endregion

        #region Inherited methods

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strData = null;
            int nBTGroupTag = 0;
            int nLogisticsRecord = 0;
            float fLogisticsTime = 0.0f;
            int nBTRef = 0;
            string strEvent = "";
            string description = "";
            string strCode = "";
            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                if (!m_bDataStarted)
                {
                    // Header lines are trimmed and lines of '=' are skipped. The 'Rec' test runs
                    // before the dash test, so a header line that also contains dashes is still
                    // read as the header.
                    strLine = strLine.Trim();
                    if (!strLine.Contains("========="))
                    {
                        if (strLine.Contains("Rec"))
                        {
                            strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            // start loop where first node data starts.
                            for (int i = 5; i < strData.Count; i++)
                            {
                                // Transport columns start at 5. Blank cells are skipped but still
                                // advance i, so each key matches the cell's real column.
                                if (!String.IsNullOrWhiteSpace(strData[i]))
                                {
                                    ResultsBulkTransportLogisticsStatusLogNodeInfo btInfo = new ResultsBulkTransportLogisticsStatusLogNodeInfo();
                                    // Each cell is a comma list of node reference, ship id and
                                    // ship name, e.g. '12,3,…' gives reference 12 and ship 3.
                                    StringArrayList nodeData = Utils.ExtractDelimitedStrings(strData[i].ToString(), ',', true, true);
                                    int nNodeRef = Utils.FastParseInt(nodeData[0]);
                                    short nShipId = (short)Utils.FastParseInt(nodeData[1]);
                                    string strShipName = nodeData[2];

                                   RetrieveTagFromReference(nNodeRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nBTGroupTag, false);
                                    btInfo.BTTag = nBTGroupTag;
                                    btInfo.ShipName = strShipName;
                                    btInfo.ShipId = nShipId;
                                    // Add throws on a repeated column, so a second 'Rec' line
                                    // before the data fails and returns false.
                                    m_dictColumnIndexToBTInfo.Add(i, btInfo);
                                    m_dbDataCommand.Parameters[0].Value = nBTGroupTag;
                                    m_dbDataCommand.Parameters[1].Value = nShipId;
                                    // One row per transport column is written as soon as the
                                    // header is read, separately from any data row.
                                    m_dbDataCommand.ExecuteNonQuery();
                                }
                            }
                        }
                        else if (strLine.Contains("-----"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                }
                else
                {
                    strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Reset for each row, so a row without a status code stores tag 0 and ship 0.
                    nBTGroupTag = 0;
                    int shipId = 0;
                    for (int i = 0; i < strData.Count; i++)
                    {
                        // Columns 0 to 3 hold the record number, time, transport reference and
                        // event text.
                        if(i==0 || i<4)
                        {
                            switch (i)
                            {
                                case 0:
                                    nLogisticsRecord = Utils.FastParseInt(strData[i]);
                                    break;
                                case 1:
                                    fLogisticsTime = Utils.FastParseFloat(strData[i]);
                                    break;
                                case 2:
                                    nBTRef = Utils.FastParseInt(strData[i]);
                                    break;
                                case 3:
                                    strEvent = strData[i];
                                    break;
                            }
                        }
                        else
                        {
                            if (i == 4)
                            {
                                description = strData[i];
                            }
                            else
                            {
                                // The first non-empty column after 4 supplies the code, and break
                                // stops the scan there, so only one transport is recorded per row.
                                // If none is found, strCode keeps the last cell scanned.
                                strCode = strData[i];
                                if (!String.IsNullOrEmpty(strCode))
                                {
                                    // set description based on code
                                    description = GetDescBasedOnCode(strCode, description);
                                   

                                    // A code in a column missing from the header map throws
                                    // KeyNotFoundException, which skips the insert and returns
                                    // false.
                                    nBTGroupTag = m_dictColumnIndexToBTInfo[i].BTTag;
                                   
                                    shipId = m_dictColumnIndexToBTInfo[i].ShipId;
                                    break;
                                }
                                
                            }
                            
                        }
                    }
                    m_dbCommand.Parameters[0].Value = nLogisticsRecord;
                    m_dbCommand.Parameters[1].Value = fLogisticsTime;
                    // The transport reference from column 2 fills the third parameter, which the
                    // INSERT maps to [Event]; the event text goes to [EventStatus].
                    m_dbCommand.Parameters[2].Value = nBTRef;
                    m_dbCommand.Parameters[3].Value = strEvent;
                    m_dbCommand.Parameters[4].Value = description;
                    m_dbCommand.Parameters[5].Value = nBTGroupTag;
                    m_dbCommand.Parameters[6].Value = strCode;
                    m_dbCommand.Parameters[7].Value = shipId;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Codes QL, LD, TC and UL take the text from the second-to-last '{' to the last '}', AS
        /// takes the last brace pair, and BR takes the text after '@'. FU, EM, RB and DD get fixed
        /// text, and any other code keeps the description unchanged.
        /// </summary>
        public string GetDescBasedOnCode(string strCode,string strDescription)
        {
            string description = "";
            switch(strCode)
            {
                case "QL":
                    description = GetDescriptionInsideTrailingBrackets(strDescription, 2);
                    break;
                case "LD":
                    description = GetDescriptionInsideTrailingBrackets(strDescription, 2);
                    break;
                case "FU":
                    description = "Full";
                    break;
                case "BR":
                    description = GetDescriptionAfterAmpersand(strDescription);
                    break;
                case "TC":
                    description = GetDescriptionInsideTrailingBrackets(strDescription, 2); ;
                    break;
                case "EM":
                    description = "Empty";
                    break;
                case "RB":
                    description = "Returning to base";
                    break;
                case "AS":
                    description = GetDescriptionInsideTrailingBrackets(strDescription, 1);
                    break;
                case "UL":
                    description = GetDescriptionInsideTrailingBrackets(strDescription, 2);
                    break;
                case "DD":
                    description = "Disembarking delayed to next day";
                    break;
                default:
                    description = strDescription;
                    break;
                    
            }
            return description;
        }

        /// <summary>
        /// Returns the trimmed text after the first '@', e.g. 'Berthing @ Dock 2' gives 'Dock 2';
        /// with no '@' the input comes back as it is.
        /// </summary>
        private string GetDescriptionAfterAmpersand(string description)
        {
            string temp = description;
            int firstIndex = temp.IndexOf("@");
            int last = description.Length;

            if (firstIndex != -1)
            {
                description = temp.Substring(firstIndex + 1, last - firstIndex - 1).Trim();
            }
            return description;
        }

        /// <summary>
        /// Walks back nNumBracketCount '{' characters from the end, then takes the text up to the
        /// last '}'. With 2, 'Load {A} at {B}' gives 'A} at {B', while 'x {y}' has no second '{'
        /// and is returned unchanged. With 1, 'Arrive {Dock 3}' gives 'Dock 3'.
        /// </summary>
        private string GetDescriptionInsideTrailingBrackets(string description, int nNumBracketCount = 1)
        {
            string temp = description;
            // find a '{' starting from end each iteration getting new sub-string
            int firstIndex = temp.LastIndexOf("{");
            // Each pass searches backward from firstIndex - 1 to skip the brace just found. A
            // brace at index 0 has nothing before it, so the index becomes -1 and the walk ends.
            for (; nNumBracketCount > 1; nNumBracketCount--)
            {
                if (firstIndex == -1)
                    break;
                // new iteration over smaller portion
                firstIndex = firstIndex > 0 ? temp.LastIndexOf("{", firstIndex - 1) : -1;
            }
            int lastIndex = temp.LastIndexOf("}");

            // An unclosed trailing '{', or no '}' at all, takes everything after the '{' to the
            // end, e.g. 'Wait {Dock' with a count of 1 gives 'Dock'.
            if (lastIndex < firstIndex)
            {
                description = temp.Substring(firstIndex + 1).Trim();
            }
            else
            {
                // If either brace was not found, the description is returned unchanged.
                if (firstIndex != -1 && lastIndex != -1)
                {
                    description = temp.Substring(firstIndex + 1, lastIndex - firstIndex - 1).Trim();
                }
            }
            return description;
        }
        #endregion
    }
}
