/*
 * Loads a comma-separated bulk transport operations diary into the
 * ResultsBulkTransportOperationsDiary table, writing one row per trip line. A line containing "Sim
 * Nr" begins a new simulation block: it sets the cycle number stamped on the rows that follow and
 * restarts the record counter. Data lines are accepted only after a line carrying the "Supplier
 * Ref" column labels has been seen. Each data line must split into 14, 24 or 26 fields. Supplier,
 * customer and transport numbers are resolved to subnet tags and the two timestamps are cut into
 * byte parts. Then 33 positional parameters are set and the insert runs. Exceptions are traced and
 * give a false return.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsBulkTransportOperationsDiary : ResultsBase
    {
        // private data


        protected bool m_bDataStarted; // set to true after discovering the header row
        /// <summary>
        /// Cycle number taken from the second comma field of the latest "Sim Nr" line; it is 0 if
        /// data rows arrive before any such line.
        /// </summary>
        protected int m_nCycleNum;
        /// <summary>
        /// Count of data rows since the last "Sim Nr" line. It is incremented before each insert,
        /// so the first row of a block gets 1.
        /// </summary>
        protected int m_nRecordNum;



        /// <summary>
        /// default constructor
        /// </summary>
        public ResultsBulkTransportOperationsDiary()
        {
            // Identifies the stream handled here; it is also passed along when a line has the
            // wrong number of fields.
            m_nStreamNum = SimStreams.Nums.eBulkTransportOperationsDiary;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            // The base call must leave m_dbCommand non-null, because its text and parameters are
            // set right after it.
            base.PrepareDBCommand();

            // now upate it with our specific info
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportOperationsDiary " +
               "([CycleNum]," +
               "[SupplierTag]," +
               "[CustomerTag]," +
               "[ProductShipped]," +
               "[TransportTag] ," +
               "[MemberNr]," +
               "[Load]," +
               "[Units]," +
               "[ArriveSupplierYear]," +
               "[ArriveSupplierMonth] ," +
               "[ArriveSupplierDay]," +
               "[ArriveSupplierHour]," +
               "[ArriveSupplierMin]," +
               "[DeliveryCustomerYear] ," +
               "[DeliveryCustomerMonth]," +
               "[DeliveryCustomerDay]," +
               "[DeliveryCustomerHour] ," +
               "[DeliveryCustomerMin]," +
               "[CycleTime]," +
               "[Delay]," +
               "[QueueForBerthingAtSupplier]," +
               "[BerthingAtSupplier] ," +
               "[LoadingAtSupplier]," +
               "[DisembarkingAtSupplier]," +
               "[TravelToCustomer]," +
               "[QueueForBerthingAtCustomer] ," +
               "[BerthingAtCustomer]," +
               "[UnloadingAtCustomer]," +
               "[DisembarkingAtCustomer]," +
               "[TravelToSupplier] ," +
               "[SlotID]," +
               "[LostCargoStatus]," +
               "[RecordNum])" +
           "VALUES (@CycleNum, " +
               "@SupplierTag, " +
               "@CustomerTag, " +
               "@ProductShipped, " +
               "@TransportTag, " +
               " @MemberNr, " +
               "@Load, " +
               "@Units, " +
               "@ArriveSupplierYear, " +
               "@ArriveSupplierMonth, " +
               " @ArriveSupplierDay, " +
               "@ArriveSupplierHour, " +
               "@ArriveSupplierMin, " +
               "@DeliveryCustomerYear, " +
               "@DeliveryCustomerMonth, " +
               " @DeliveryCustomerDay, " +
               "@DeliveryCustomerHour, " +
               "@DeliveryCustomerMin, " +
               "@CycleTime, " +
               "@Delay, " +
               " @QueueForBerthingAtSupplier, " +
               "@BerthingAtSupplier, " +
               "@LoadingAtSupplier, " +
               "@DisembarkingAtSupplier, " +
               "@TravelToCustomer, " +
               " @QueueForBerthingAtCustomer, " +
               "@BerthingAtCustomer, " +
               "@UnloadingAtCustomer, " +
               "@DisembarkingAtCustomer, " +
               "@TravelToSupplier, " +
               " @SlotID, " +
               "@LostCargoStatus, " +
               "@RecordNum)";
            // OleDb binds by position, so these 33 Add calls must match the INSERT column order
            // and the Parameters[0] to Parameters[32] assignments below. Adding a column means
            // shifting every later index in both places.
            m_dbCommand.Parameters.Add("@CycleNum", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@SupplierTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@CustomerTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ProductShipped", System.Data.OleDb.OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@TransportTag", System.Data.OleDb.OleDbType.Integer);
            // MemberNr is parsed as an int but bound as SmallInt, so member numbers must fit a
            // 16-bit range.
            m_dbCommand.Parameters.Add("@MemberNr", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Load", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", System.Data.OleDb.OleDbType.BSTR);
            // The ten timestamp parts are TinyInt, matching the byte values cut from two-digit
            // slices of the time tokens.
            m_dbCommand.Parameters.Add("@ArriveSupplierYear", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@ArriveSupplierMonth", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@ArriveSupplierDay", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@ArriveSupplierHour", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@ArriveSupplierMin", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@DeliveryCustomerYear", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@DeliveryCustomerMonth", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@DeliveryCustomerDay", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@DeliveryCustomerHour", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@DeliveryCustomerMin", System.Data.OleDb.OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@CycleTime", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@Delay", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@QueueForBerthingAtSupplier", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@BerthingAtSupplier", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@LoadingAtSupplier", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@DisembarkingAtSupplier", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@TravelToCustomer", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@QueueForBerthingAtCustomer", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@BerthingAtCustomer", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@UnloadingAtCustomer", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@DisembarkingAtCustomer", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@TravelToSupplier", System.Data.OleDb.OleDbType.Single);
            // SlotID is also SmallInt, while nSlot is an int parsed from column 24, so slot
            // numbers must fit a 16-bit range.
            m_dbCommand.Parameters.Add("@SlotID", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@LostCargoStatus", System.Data.OleDb.OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@RecordNum", System.Data.OleDb.OleDbType.Integer);


            // The command is prepared once; each data line only replaces parameter values and
            // executes it.
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;

            // Every per-row value below starts at 0 or "" on each call, so columns the line does
            // not reach are written with those defaults.
            string strToken = "";
            StringArrayList fields = null;

            int nValInt = 0;
            int nSupplierTag = 0;
            int nSRef = 0;
            int nCustomerTag = 0;
            int nCRef = 0;
            string strProductShipped = "";
            int nTransportTag = 0;
            int nTransRef = 0;
            int nMemberNr = 0;
            float fLoad = 0.0f;
            string strUnits = "";
            // nTs1 to nTs5 hold year, month, day, hour and minute of arrival at the supplier. nTc1
            // to nTc5 hold the same parts for delivery to the customer.
            byte nTs1 = 0, nTs2 = 0, nTs3 = 0, nTs4 = 0, nTs5 = 0, nTc1 = 0, nTc2 = 0, nTc3 = 0, nTc4 = 0, nTc5 = 0;
            float fCyTime = 0.0f;
            float fDelay = 0.0f;
            float fQueue1 = 0.0f;
            float fBerth1 = 0.0f;
            float fLoading = 0.0f;
            float fDnload1 = 0.0f;
            float fTrvl2 = 0.0f;
            float fQueue2 = 0.0f;
            float fBerth2 = 0.0f;
            float fUnload = 0.0f;
            float fDnload2 = 0.0f;
            float fTrvl1 = 0.0f;
            // nSlot and strLost are set only for 26-field lines. Shorter lines write 0 and "" for
            // them.
            int nSlot = 0;
            string strLost = "";

            try
            {
                // Preparing on first use means construction alone does not touch the database.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }


                // Check if the line contains the header info and extract the file number
                if (strLine.Contains("Sim Nr"))
                {
                    // tokenize it
                    fields = Utils.ExtractDelimitedStrings(strLine, ',', true, true);
                    // Example: a line "Sim Nr, 3" split on commas gives fields[1] "3", so the
                    // following rows get cycle 3. The "Sim Nr" test comes before the header check,
                    // so new blocks are recognised both before and after the column labels. The
                    // header line itself is never inserted.
                    m_nCycleNum = Utils.FastParseInt(fields[1]);

                    // Reset the record number
                    m_nRecordNum = 0;
                }
                else
                {
                    // The flag is turned on by the first "Supplier Ref" label line and never
                    // cleared here. Label lines repeated in later blocks are therefore filtered
                    // out by the Contains check below, and blank lines are skipped as well.
                    if (!m_bDataStarted)
                    {
                        // Check if the line contains the column header labels 
                        m_bDataStarted = (strLine.IndexOf("Supplier Ref") != -1);
                    }
                    else if (m_bDataStarted &&
                             !string.IsNullOrWhiteSpace(strLine) &&
                             !(strLine.Contains("Supplier Ref")))
                    {
                        // tokenize the line
                        fields = Utils.ExtractDelimitedStrings(strLine, ',', false, true);
                        // Three layouts are accepted: 14 fields (up to the delay), 24 (adds the
                        // stage times) and 26 (adds slot and lost-cargo status). Fields past a
                        // line's count are never visited, so their parameters keep their defaults.
                        // The reported expected count is 26 whichever layout was meant. Any
                        // exception raised here lands in the catch below, so the line is not
                        // written.
                        if (fields.Count != 14 &&
                            fields.Count != 24 &&
                            fields.Count != 26)
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(26, (int)m_nStreamNum, strLine);

                        // parse the relevant columns
                        for (int ii = 0; ii < fields.Count; ii++)
                        {
                            // Column 0 is not used for the cycle; the value from the latest "Sim
                            // Nr" line is used instead.
                            strToken = fields[ii];
                            if (ii == 0)
                            {
                                // cycleNum -- set above
                            }
                            else if (ii == 1)
                            {
                                // supplier                               
                                nSupplierTag = Utils.FastParseInt(strToken);
                                // The number from column 1 is passed as the reference, and the
                                // resolved tag lands in nSRef, which is what goes into the
                                // SupplierTag column. A failed lookup is ignored and the row is
                                // still written, with nSRef 0 unless the lookup assigned it.
                                nSRef = 0;
                                if (!RetrieveSubnetTagFromReference(nSupplierTag, ref nSRef))
                                {
                                    // No record found
                                }
                            }
                            else if (ii == 2)
                            {
                                // column not stored
                            }
                            else if (ii == 3)
                            {
                                // customer
                                nCustomerTag = Utils.FastParseInt(strToken);
                                // Same lookup for the customer in column 3; nCRef is what the
                                // CustomerTag column receives, and a miss still writes the row.
                                nCRef = 0;
                                if (!RetrieveSubnetTagFromReference(nCustomerTag, ref nCRef))
                                {
                                    // No record found
                                }
                            }
                            else if (ii == 4)
                            {
                                // product shipped
                                strProductShipped = strToken;
                            }
                            else if (ii == 5)
                            {
                                // column not stored
                            }
                            else if (ii == 6)
                            {
                                // transport member
                                nTransportTag = Utils.FastParseInt(strToken);
                                // Same lookup for the transport in column 6; nTransRef feeds the
                                // TransportTag column, and a miss still writes the row.
                                nTransRef = 0;
                                if (!RetrieveSubnetTagFromReference(nTransportTag, ref nTransRef))
                                {
                                    // No record found
                                }
                            }
                            else if (ii == 7)
                            {
                                // member number
                                nMemberNr = Utils.FastParseInt(strToken);
                            }
                            else if (ii == 8)
                            {
                                // load
                                fLoad = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 9)
                            {
                                // units
                                strUnits = strToken;
                            }
                            else if (ii == 10)
                            {
                                // time to arrive at supplier YYMMDDHHMM
                                nTs1 = (byte)Utils.FastParseInt(strToken.Substring(0, 2));
                                // Example: "0102030405" gives 1, 2, 3, 4, 5. An eight-character
                                // token such as "01020304" leaves the minutes at 0. A token
                                // shorter than eight characters makes Substring throw, so the
                                // whole line is rejected by the catch.
                                nTs2 = (byte)Utils.FastParseInt(strToken.Substring(2, 2));
                                nTs3 = (byte)Utils.FastParseInt(strToken.Substring(4, 2));
                                nTs4 = (byte)Utils.FastParseInt(strToken.Substring(6, 2));
                                if (strToken.Length == 10)
                                    nTs5 = (byte)Utils.FastParseInt(strToken.Substring(8, 2));
                                else
                                    nTs5 = 0;
                            }
                            else if (ii == 11)
                            {
                                // time to deliver to customer YYMMDDHHMM
                                nTc1 = (byte)Utils.FastParseInt(strToken.Substring(0, 2));
                                // The delivery timestamp in column 11 uses the same two-digit
                                // layout and the same eight-or-ten-character rule as the arrival
                                // timestamp.
                                nTc2 = (byte)Utils.FastParseInt(strToken.Substring(2, 2));
                                nTc3 = (byte)Utils.FastParseInt(strToken.Substring(4, 2));
                                nTc4 = (byte)Utils.FastParseInt(strToken.Substring(6, 2));
                                if (strToken.Length == 10)
                                    nTc5 = (byte)Utils.FastParseInt(strToken.Substring(8, 2));
                                else
                                    nTc5 = 0;
                            }
                            else if (ii == 12)
                            {
                                // cycle time
                                fCyTime = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 13)
                            {
                                // delay
                                fDelay = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 14)
                            {
                                // queue time under the transport info
                                fQueue1 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 15)
                            {
                                // berthing at supplier
                                fBerth1 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 16)
                            {
                                // time loading at supplier
                                fLoading = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 17)
                            {
                                // disembark time at supplier
                                fDnload1 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 18)
                            {
                                // traveling to customer
                                fTrvl2 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 19)
                            {
                                // queue time at customer
                                fQueue2 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 20)
                            {
                                // berthing at customer
                                fBerth2 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 21)
                            {
                                // unloading at customer
                                fUnload = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 22)
                            {
                                // disembarking at customer
                                fDnload2 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 23)
                            {
                                // traveling to supplier
                                fTrvl1 = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 24)
                            {
                                // Moving backlog modeling: SlotID
                                nSlot = Utils.FastParseInt(strToken);
                            }
                            else if (ii == 25)
                            {
                                // Moving backlog modeling: Lost cargo status
                                strLost = strToken;
                            }
                        }

                        // update record number
                        m_nRecordNum++;

                        // write what we collected to the database
                        m_dbCommand.Parameters[0].Value = m_nCycleNum;
                        // The supplier, customer and transport columns receive the looked-up tags
                        // (nSRef, nCRef, nTransRef), not the raw numbers parsed from the line.
                        m_dbCommand.Parameters[1].Value = nSRef;
                        m_dbCommand.Parameters[2].Value = nCRef;
                        m_dbCommand.Parameters[3].Value = strProductShipped;
                        m_dbCommand.Parameters[4].Value = nTransRef;
                        m_dbCommand.Parameters[5].Value = nMemberNr;
                        m_dbCommand.Parameters[6].Value = fLoad;
                        m_dbCommand.Parameters[7].Value = strUnits;
                        // Indexes 8 to 12 are the arrival parts and 13 to 17 the delivery parts,
                        // in year, month, day, hour, minute order.
                        m_dbCommand.Parameters[8].Value = nTs1;
                        m_dbCommand.Parameters[9].Value = nTs2;
                        m_dbCommand.Parameters[10].Value = nTs3;
                        m_dbCommand.Parameters[11].Value = nTs4;
                        m_dbCommand.Parameters[12].Value = nTs5;
                        m_dbCommand.Parameters[13].Value = nTc1;
                        m_dbCommand.Parameters[14].Value = nTc2;
                        m_dbCommand.Parameters[15].Value = nTc3;
                        m_dbCommand.Parameters[16].Value = nTc4;
                        m_dbCommand.Parameters[17].Value = nTc5;
                        m_dbCommand.Parameters[18].Value = fCyTime;
                        m_dbCommand.Parameters[19].Value = fDelay;
                        // Indexes 20 to 29 follow the stage columns 14 to 23 of the line, in
                        // order: supplier queue, berthing, loading and disembarking, travel to the
                        // customer, customer queue, berthing, unloading and disembarking, and
                        // travel back.
                        m_dbCommand.Parameters[20].Value = fQueue1;
                        m_dbCommand.Parameters[21].Value = fBerth1;
                        m_dbCommand.Parameters[22].Value = fLoading;
                        m_dbCommand.Parameters[23].Value = fDnload1;
                        m_dbCommand.Parameters[24].Value = fTrvl2;
                        m_dbCommand.Parameters[25].Value = fQueue2;
                        m_dbCommand.Parameters[26].Value = fBerth2;
                        m_dbCommand.Parameters[27].Value = fUnload;
                        m_dbCommand.Parameters[28].Value = fDnload2;
                        m_dbCommand.Parameters[29].Value = fTrvl1;
                        m_dbCommand.Parameters[30].Value = nSlot;
                        m_dbCommand.Parameters[31].Value = strLost;
                        // m_nRecordNum numbers rows within the current "Sim Nr" block in file
                        // order. It is incremented before the insert, so a row whose insert throws
                        // still uses up its number.
                        m_dbCommand.Parameters[32].Value = m_nRecordNum;

                        // execute it
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written to the trace only at error level; otherwise the failure shows
                // only as the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                bRet = false;
            }

            // True covers header, label, blank and written lines alike.
            return bRet;
        } // end readout of the line
    };
};
