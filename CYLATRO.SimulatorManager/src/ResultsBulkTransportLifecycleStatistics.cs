/*
 * Reads the bulk transport lifecycle table from the simulator output and inserts one row per
 * lifecycle and transport column into ResultsBulkTransportLifecycleStatistics. Each call handles
 * one line, and the lines must come in order: a row whose cells carry references in parentheses, a
 * 'Life Cycle' row naming the ships, then the data rows. The first two fill ShipHeader, keyed by
 * column offset from column 2. Data rows read ShipHeader to pair each count with its tag,
 * reference and ship id. Average and standard deviation rows are skipped, and a failed line is
 * traced and returns false.
 */
using Syvenor;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
    public class ResultsBulkTransportLifecycleStatistics : ResultsBase
    {
        
        /// <summary>
        /// Per-column record built from the two header rows: tag and reference from the first row,
        /// ship id from the second.
        /// </summary>
        public class LifecycleHeader
        {
            protected int nTagBT;
            protected int nBTRef;
            protected int nShip;
            public int BTTag
            {
                get
                {
                    return nTagBT;
                }
                set
                {
                    nTagBT = value;
                }
            }
            public int BTRef
            {
                get
                {
                    return nBTRef;
                }
                set
                {
                    nBTRef = value;
                }
            }

            public int Ship
            {
                get
                {
                    return nShip;
                }
                set
                {
                    nShip = value;
                }
            }
        }

        protected int m_nCycleNumber;
        protected OleDbCommand m_dbDataCommand;
        protected int m_nBTRef;
        protected int m_nLifecycleDetailLineCount;
        /// <summary>
        /// Maps a zero-based column offset (column index minus 2) to its header. It is filled by
        /// the header rows and read by every data row, so it must be complete before data arrives.
        /// </summary>
        protected Dictionary<int, LifecycleHeader> ShipHeader = new Dictionary<int, LifecycleHeader>();

        #region constructor, destructor and properties
        public ResultsBulkTransportLifecycleStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eBulkTransportLifecycleStatistics;
        }
        public override void Dispose()
        {
            base.Dispose();
        } 
        #endregion

        #region Private methods

        /// <summary>
        /// OleDb binds the parameters by position, so Parameters[0] to [4] in
        /// InterpretSimulatorDataLine follow this Add order.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportLifecycleStatistics ([BTTag], [BTRef],[Ship],[Lifecycle],[Loads]) VALUES (@BTTag, @BTRef, @Ship, @Lifecycle, @Loads);";
            m_dbCommand.Parameters.Add("@BTTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BTRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Ship", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Lifecycle", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Loads", OleDbType.Single);
            m_dbCommand.Prepare();            
        } 
        #endregion

        #region Inherited methods

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strData = null;
            int nBTGroupTag = 0;
            int nBTRef = 0;
            int nIndex = 0;
            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                strLine = strLine.Trim();
                strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // Two leading empty cells mark the reference row. nIndex counts every cell, empty
                // ones too, so a reference in column 2 is stored under key 0.
                if (strData[0] == "" && strData[1] == "")
                {// first row contains BT Tag and Ref.
                    foreach (string strLifecycle in strData)
                    {
                        if (!(strLifecycle == ""))
                        {
                            LifecycleHeader btLcHeader = new LifecycleHeader();
                            string temp = strLifecycle;
                            int first = temp.IndexOf("(");
                            int last = temp.IndexOf(")");
                            // Takes the digits between the first '(' and the first ')', e.g. a
                            // cell 'Transport (17)' gives reference 17.
                            nBTRef = Utils.FastParseInt(temp.Substring(first + 1, last - first - 1));
                            RetrieveTagFromReference(nBTRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nBTGroupTag, false);
                            btLcHeader.BTRef = nBTRef;
                            btLcHeader.BTTag = nBTGroupTag;
                            // Dictionary.Add throws on a key already present, so a second
                            // reference row fails and returns false.
                            ShipHeader.Add(nIndex - 2, btLcHeader);
                        }
                        nIndex++;
                    }
                }
                else if (strData[1] == "Life Cycle")
                {// second row contains the ship names which they are called in the model
                    // Here nIndex counts only the name cells, and the ship id is read from
                    // strData[nIndex + 2], so the names are expected in consecutive columns
                    // starting at 2.
                    foreach (string strShipName in strData)
                    {
                        if (!((strShipName == "") || (strShipName == "Life Cycle")))
                        {
                            int nShipId = 0;
                            Regex rx = new Regex(@"\d+");
                            // The first run of digits in the name becomes the ship id: 'Ship 3'
                            // gives 3, and a name without digits leaves Ship at 0.
                            Match match = rx.Match(strData[nIndex + 2]);
                            if (match.Success)
                            {
                                if (int.TryParse(match.Value, out nShipId))
                                {
                                    ShipHeader[nIndex].Ship = nShipId;
                                }
                            }
                            nIndex++;
                        }
                    }
                }
                else if (strData[0] == "")
                {  // third row contains the lifecycle number and the nr of loads
                    // btHeaderPosition walks the headers while columnPosition walks the matching
                    // cells, starting at column 2 so that it lines up with key 0.
                    int btHeaderPosition = 0;
                    int columnPosition = 2;
                    if (ShipHeader.Count > 0)
                    {
                        // The loop variable is not read; the loop only bounds how many inserts are
                        // made.
                        foreach (string strLifecycle in strData)
                        {
                            // Summary rows have text instead of a lifecycle number in column 1, so
                            // they break out before any insert.
                            if ((strData[1] == "Average") || (strData[1] == "Std Deviation"))
                            {
                                break;
                            }
                            else
                            {
                                m_dbCommand.Parameters[0].Value = ShipHeader[btHeaderPosition].BTTag;
                                m_dbCommand.Parameters[1].Value = ShipHeader[btHeaderPosition].BTRef;
                                m_dbCommand.Parameters[2].Value = ShipHeader[btHeaderPosition].Ship;
                                // Column 1 holds the lifecycle number shared by all inserts from
                                // this row; the load count comes from the header's own column.
                                m_dbCommand.Parameters[3].Value = Utils.FastParseInt(strData[1].ToString());
                                m_dbCommand.Parameters[4].Value = Utils.FastParseInt(strData[columnPosition].ToString());
                                m_dbCommand.ExecuteNonQuery();
                                btHeaderPosition++;
                                columnPosition++;
                                // Stops after the last known header, so extra cells to the right
                                // are not inserted. m_nLifecycleDetailLineCount is raised once per
                                // inserted row.
                                if (btHeaderPosition==ShipHeader.Count)
                                {
                                    m_nLifecycleDetailLineCount++;
                                    break;
                                }
                                m_nLifecycleDetailLineCount++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
    }
}
