/*
 * Reads the simulator's event-criticality stream line by line into database rows and an in-memory
 * list of ResultsEventCriticalityItem records. ResultsEventCriticality runs a small state machine
 * over the lines. Header lines set the buffering flag and subnet ID until a line containing
 * "description" starts the data. Each data row is then split on '|', enriched from the model
 * hierarchy and inserted. A TOTALS or SubTotals line writes a totals row and ends the data. For
 * split results, SetUpForSplitData must run before the first line, because it creates the
 * per-split table whose name the lazily prepared insert command captures. GetNextCriticalityItem
 * then iterates the collected records.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    //this class is used for getting event criticality data onto arrays for use in viewing and writing to file
    public class ResultsEventCriticalityItem
    {
        //the keys and a description for a table item go together
        //Key                   Description
        //Tag                   the tag of the table item
        //ID                    the ID number of the table item
        //Description           description of the table item
        //TypeID                the hier type of the table item
        //FailureMode           the failure mode
        //LocationCode          the code to tell the location of the thing that might be lost
        //RelativeLosses        normalized overall-losses measure
        //MeanFailures          mean count for the number of times the item was the root cause.
        //SigmaFailures         standard deviation for the number of times the item was the root cause
        //MTTF                  Mean-time-to-Failure
        //MTTR                  Mean-time-to-Restoration
        //AbsoluteLossMean      Mean of the system cost associated with events
        //AbsoluteLossSigma     Standard deviation of the system cost associated with events
        //Category              the name of the category to which the item belongs
        protected int   m_tagEvent = 0;
        protected short m_nID = 0;
        protected string m_strDescription = "";
        /// <summary>
        /// Stays kHIERTYPE_INVALID until GetItemDetails fills it. InterpretSimulatorDataLine reads
        /// it when parsing field 1 and when deciding whether to replace the description.
        /// </summary>
        protected Syvenor.HierTypeConstants m_nTypeID = Syvenor.HierTypeConstants.kHIERTYPE_INVALID;
        protected string m_strFailureMode = "";
        protected string m_strLocationCode = "";
        protected float m_fRelativeLosses = 0F;
        protected float m_fMeanFailures = 0F;
        protected float m_fSigmaFailures = 0F;
        protected float m_fMTTF = 0F;
        protected float m_fMTTR = 0F;
        protected float m_fAbsoluteLossMean = 0F;
        protected float m_fAbsoluteLossSigma = 0F;
        protected string m_strCategory = "";
        public int Tag
        {
            get { return m_tagEvent; }
            set { m_tagEvent = value; }
        }
        public short ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }
        public Syvenor.HierTypeConstants TypeID
        {
            get { return m_nTypeID; }
            set { m_nTypeID = value; }
        }
        public string FailureMode
        {
            get { return m_strFailureMode; }
            set { m_strFailureMode = value; }
        }
        public string LocationCode
        {
            get { return m_strLocationCode; }
            set { m_strLocationCode = value; }
        }
        public float RelativeLosses
        {
            get { return m_fRelativeLosses; }
            set { m_fRelativeLosses = value; }
        }
        public float MeanFailures
        {
            get { return m_fMeanFailures; }
            set { m_fMeanFailures = value; }
        }
        public float SigmaFailures
        {
            get { return m_fSigmaFailures; }
            set { m_fSigmaFailures = value; }
        }
        public float MTTF
        {
            get { return m_fMTTF; }
            set { m_fMTTF = value; }
        }
        public float MTTR
        {
            get { return m_fMTTR; }
            set { m_fMTTR = value; }
        }
        public float AbsoluteLossMean
        {
            get { return m_fAbsoluteLossMean; }
            set { m_fAbsoluteLossMean = value; }
        }
        public float AbsoluteLossSigma
        {
            get { return m_fAbsoluteLossSigma; }
            set { m_fAbsoluteLossSigma = value; }
        }
        public string Category
        {
            get { return m_strCategory; }
            set { m_strCategory = value; }
        }
        public ResultsEventCriticalityItem()
        {
        }
    }

    public class ResultsEventCriticality : ResultsBase
    {
        /// <summary>
        /// 0 marks unsplit results. A non-zero value comes from SetUpForSplitData, goes into the
        /// SplitNumber column of totals rows, and stops the buffering flag from being written to
        /// the summary table.
        /// </summary>
        protected int m_nSplitNumber = 0;

        /// <summary>
        /// False while header lines are read. A line containing "description" sets it and a TOTALS
        /// or SubTotals line clears it, so rows after a totals line are ignored until another such
        /// header arrives.
        /// </summary>
        protected bool m_bDataStarted = false;

        /// <summary>
        /// Parsed from a "for SubNet" or "for Node" header and written with every data and totals
        /// row until the next such header replaces it.
        /// </summary>
        protected int m_nSubnetID = 0;

        /// <summary>
        /// Read only when PrepareDBCommand builds the insert text, so changing it after the first
        /// line no longer changes where rows go.
        /// </summary>
        protected string m_strTableName = "";

        /// <summary>
        /// Holds each record whose insert succeeded, in arrival order; a record whose insert threw
        /// is not added.
        /// </summary>
        protected ArrayList m_dataArray = new ArrayList();

        public ResultsEventCriticality() : base()
        {
            // SetUpForSplitData overwrites this stream number for split results.
            m_nStreamNum = SimStreams.Nums.eEventCriticality;

            //for non-split data, set up the table early so that it is there even if there is no data
            //for a split data, the table is set up when the split data number is known
            m_strTableName = "ResultsEventCriticality";
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Cursor-style access: start nIndex at 0 and call until null is returned; each hit
        /// advances nIndex by one. An index below 0, or at or past the end, returns null and leaves
        /// nIndex unchanged.
        /// </summary>
        public ResultsEventCriticalityItem GetNextCriticalityItem(ref int nIndex)
        {
            ResultsEventCriticalityItem record = null;

            if (nIndex >= 0 && nIndex < m_dataArray.Count)
            {
                record = (ResultsEventCriticalityItem)m_dataArray[nIndex];
                nIndex = nIndex + 1;          //next time we want this incremented element
            }

            return record;
        }

        //split data is written to file, so we set up to write it out
        public void SetUpForSplitData(int nSplitNumber, SimStreams.Nums nStreamNum)
        {
            OleDbCommand command = null;
            string strQuery = "";

            try
            {
                // Must run before the first data line, because PrepareDBCommand captures
                // m_strTableName once; split 3 writes to ResultsEventCriticalitySplit3 only if
                // this ran first. Failures are traced and swallowed with no return value, so the
                // caller cannot tell whether the table exists.
                m_nSplitNumber = nSplitNumber;
                m_nStreamNum = nStreamNum;

                m_strTableName = string.Format("ResultsEventCriticalitySplit{0}", nSplitNumber);

                //create table

                //create and initialize an ADO Command object to execute a query
                command = new OleDbCommand();
                // The table and indexes are created on the manager's shared connection and inside
                // its current transaction.
                command.Connection = m_Manager.DBConnection;
                command.Transaction = m_Manager.DBTransaction;

                //Command object, command
                //1. Create the table
                strQuery = "CREATE TABLE " + m_strTableName + " (Tag INTEGER CONSTRAINT EventCriticality_PK PRIMARY KEY, ID SMALLINT, Description TEXT(255), TypeID SMALLINT, FailureMode TEXT(255), LocationCode TEXT(255), RelativeLosses SINGLE, MeanFailures SINGLE, SigmaFailures SINGLE, MTTF SINGLE, MTTR SINGLE, AbsoluteLossMean SINGLE, AbsoluteLossSigma SINGLE, Category TEXT(255), SubnetID INTEGER )";

                // Tag is the primary key, so each tag may appear once per split table; this is why
                // InterpretSimulatorDataLine swaps a 0 tag for a dummy tag.
                command.CommandText = strQuery;

                command.ExecuteNonQuery();

                //2. create indexes on the table for ID, TypeID and LocationCode
                strQuery = "CREATE INDEX idxID ON " + m_strTableName + " (ID)";

                // The command object is reused for each statement, with only its text changed
                // between executions.
                command.CommandText = strQuery;

                command.ExecuteNonQuery();


                strQuery = "CREATE INDEX idxTypeID ON " + m_strTableName + " (TypeID)";

                command.CommandText = strQuery;

                command.ExecuteNonQuery();


                strQuery = "CREATE INDEX idxLocationCode ON " + m_strTableName + " (LocationCode)";

                command.CommandText = strQuery;

                command.ExecuteNonQuery();

                //destroy the command object
                if (command != null)
                {
                    // Nulled after disposal so the finally block does not dispose it a second
                    // time; the finally still covers the path where a statement throws.
                    command.Dispose();
                    command = null;
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }

        /// <summary>
        /// The fifteen parameters are added in the column order of the INSERT text, and
        /// InterpretSimulatorDataLine sets them by index 0 to 14 in that same order, so both lists
        /// must change together.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            //set up the command text once
            //ResultsEventCriticality (Tag, ID, Description, TypeID, FailureMode, LocationCode, RelativeLosses, MeanFailures, SigmaFailures, MTTF, MTTR, AbsoluteLossMean, AbsoluteLossSigma, Category, SubnetID)
            m_dbCommand.CommandText = "INSERT INTO " + m_strTableName + " (Tag, ID, Description, TypeID, FailureMode, LocationCode, RelativeLosses, MeanFailures, SigmaFailures, MTTF, MTTR, AbsoluteLossMean, AbsoluteLossSigma, Category, SubnetID) VALUES (@Tag, @ID, @Description, @TypeID, @FailureMode, @LocationCode, @RelativeLosses, @MeanFailures, @SigmaFailures, @MTTF, @MTTR, @AbsoluteLossMean, @AbsoluteLossSigma, @Category, @SubnetID)";

            //define the parameters
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@TypeID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@FailureMode", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@LocationCode", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@RelativeLosses", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MeanFailures", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SigmaFailures", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MTTF", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MTTR", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AbsoluteLossMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AbsoluteLossSigma", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Category", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@SubnetID", OleDbType.Integer);

            //prepare the command once
            m_dbCommand.Prepare();
        }

        /// <summary>
        /// Handles one line according to m_bDataStarted. Returns false when any step throws, after
        /// tracing the exception.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bResult = true;

            ResultsEventCriticalityItem record = null;

            OleDbCommand command = null;
            StringArrayList arraySegregatedData = null;
            string strOneField = "";

            string strTemp = "";
            float fValue = 0F;

            float fTotalsMeanFailures = 0F;
            float fTotalsSigmaFailures = 0F;
            float fTotalsAbsoluteLossMean = 0F;

            int nValue = 0;

            //Model items are required to be Unique across all Hier Types - and so do we!

            //for storing the type of item that may be lost
            Syvenor.HierTypeConstants nTypeID = Syvenor.HierTypeConstants.kHIERTYPE_INVALID;

            //get the lookup values
            string strDescription = "";

            try
            {
                // Prepared on the first line seen, so the table name must already be final by
                // then.
                if (null == m_dbCommand)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    if (strLine.IndexOf("CRITICALITY") != -1)
                    {
                        // The flag is true when "BUFFERING" appears anywhere in the same header
                        // line.
                        bool bBuffered = (strLine.IndexOf("BUFFERING") == -1) ? false : true;

                        if (0 == m_nSplitNumber)
                        {
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eEventCritBuffering, bBuffered);
                        }
                        
                        if (strLine.IndexOf("for SubNet") != -1 ||
                            strLine.IndexOf("for Node") != -1)
                        {

                            // Reset first, so a header without a readable ID gives 0. The ID is
                            // the text inside the first parentheses after the first colon, e.g.
                            // "... for SubNet: X (12)" gives 12. A missing ':', '(' or ')' leaves
                            // it at 0.
                            m_nSubnetID = 0;

                            //get the subnet ID
                            var nIndex = strLine.IndexOf(":");
                            if (-1 != nIndex)
                            {
                                var strTemp2 = strLine.Substring(nIndex + 1);

                                nIndex = strTemp2.IndexOf("(");
                                if (-1 != nIndex)
                                {
                                    var strTemp3 = strTemp2.Substring(nIndex + 1);

                                    nIndex = strTemp3.IndexOf(")");
                                    if (-1 != nIndex)
                                    {
                                        strTemp3 = strTemp3.Substring(0, nIndex);

                                        m_nSubnetID = Utils.FastParseInt(strTemp3);
                                    }
                                }
                            }
                        }
                    }
                    else if (strLine.IndexOf("description") != -1)
                    {
                        // The marker line itself is not stored; rows start with the next line.
                        // Header lines that pass neither test are skipped.
                        m_bDataStarted = true;
                    }
                }
                else if (strLine.IndexOf("TOTALS") != -1 ||
                    strLine.IndexOf("SubTotals") != -1)   //totals data, starts with "TOTALS"
                {
                    //there are 4 fields, but we are only going to extract 3 values from it
                    arraySegregatedData = Utils.ExtractDelimitedStrings(strLine, ' ', true, true);
                    // Split on spaces, token 0 is the label and tokens 1 to 3 are mean failures,
                    // sigma failures and absolute loss mean, e.g. "TOTALS 4.5 1.2 300" gives 4.5,
                    // 1.2 and 300. The count check guards this fixed index mapping.
                    if (arraySegregatedData.Count != 4)
                    {
                        CustomExceptions.ThrowInvalidNumberOfTotalFieldsException(4, (int)m_nStreamNum, strLine);
                    }

                    for (var i = 1; i < arraySegregatedData.Count; i++)
                    {
                        strOneField = arraySegregatedData[i];

                        fValue = Utils.FastParseFloat(strOneField);

                        switch (i)
                        {
                            case 1:
                                {
                                    fTotalsMeanFailures = fValue;
                                    break;
                                }
                            case 2:
                                {
                                    fTotalsSigmaFailures = fValue;
                                    break;
                                }
                            case 3:
                                {
                                    fTotalsAbsoluteLossMean = fValue;
                                    break;
                                }
                        }
                    }

                    // A one-off command with positional '?' placeholders, so the AddWithValue
                    // calls must stay in column order because their names are not matched. It is
                    // disposed in the finally block.
                    command = new OleDbCommand("INSERT INTO ResultsEventCriticalityTotals (SplitNumber, MeanFailures, SigmaFailures, AbsoluteLossMean, SubnetID) VALUES (?, ?, ?, ?, ?)", m_Manager.DBConnection, m_Manager.DBTransaction);
                    command.Parameters.AddWithValue("@SplitNumber", m_nSplitNumber);
                    command.Parameters.AddWithValue("@MeanFailures", fTotalsMeanFailures);
                    command.Parameters.AddWithValue("@SigmaFailures", fTotalsSigmaFailures);
                    command.Parameters.AddWithValue("@AbsoluteLossMean", fTotalsAbsoluteLossMean);
                    command.Parameters.AddWithValue("@SubnetID", m_nSubnetID);
                    command.ExecuteNonQuery();

                    //when we've encontered the total data, we're done with processing this data stream, but this is still a successful ending
                    m_bDataStarted = false;
                }
                else
                {
                    // Data row: nine '|'-separated fields in a fixed order, read by index in the
                    // switch below. Field 0 must be handled before field 1, which depends on the
                    // TypeID that field 0 sets.
                    record = new ResultsEventCriticalityItem();

                    //there are 9 data tokens for each line
                    //the second token contains two pieces of information
                    arraySegregatedData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (arraySegregatedData.Count != 9)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);
                    }

                    for (var i = 0; i < arraySegregatedData.Count; i++)
                    {
                        strOneField = arraySegregatedData[i];

                        //parse the token, and record the result in the recordset
                        switch (i)
                        {
                            case 0:
                                {
                                    // Field 0 is the item ID. It is resolved to a tag among the
                                    // listed event hierarchy types, and that tag gives the
                                    // description and type. nTempValue starts at 0, so a lookup
                                    // that sets nothing leaves Tag at 0.
                                    record.ID = (short)Utils.FastParseInt(strOneField);
                                    var arActiveEventHierTypes = new ArrayList();
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);
                                    arActiveEventHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BLACKBOX);

                                    var nTempValue = 0;

                                    RetrieveTagFromReference(record.ID, arActiveEventHierTypes, ref nTempValue);
                                    record.Tag = nTempValue;

                                    //get the description from the model or spreadsheet
                                    GetItemDetails(record.Tag, ref strDescription, ref nTypeID);
                                    record.Description = strDescription;
                                    record.TypeID = nTypeID;

                                    break;
                                }
                            case 1:
                                {
                                    //store the failure mode and location code in case we need them
                                    //for the adding of model costs
                                    var nSemiColonPos = strOneField.IndexOf(';');
                                    var nSpacePos = -1;

                                    // After the ';' come the failure mode and/or the location
                                    // code. E.g. "...;FM1 L2:" is cut at ':' to "FM1 L2", giving
                                    // FailureMode "FM1" and LocationCode "L2". "...; L2" has a
                                    // leading space and one token, so "L2" becomes the location
                                    // code. When a space splits two tokens, the flag below is not
                                    // consulted.
                                    if (nSemiColonPos != -1)
                                    {
                                        strTemp = strOneField.Substring(nSemiColonPos + 1);

                                        var bAssumeFailureMode = true;

                                        //if the character after the semicolon is a space, we don't have a failuremode
                                        if (strTemp.IndexOf(' ') == 0)
                                        {
                                            bAssumeFailureMode = false;
                                        }

                                        //if the user has explicitly specified use of a blackbox for failure mode, we don't have a failuremode
                                        if (Syvenor.HierTypeConstants.kHIERTYPE_CELMT == record.TypeID)
                                        {
                                            bAssumeFailureMode = false;
                                        }

                                        //trim spaces off the begining
                                        strTemp = strTemp.TrimStart();

                                        //truncate off anything after the failure mode and location code (could be the closing ":" or a space separator, but it may not be there for no reason)
                                        nSemiColonPos = strTemp.IndexOf(':');
                                        if (nSemiColonPos != -1)
                                        {
                                            strTemp = strTemp.Substring(0, nSemiColonPos).Trim();
                                        }

                                        nSpacePos = strTemp.IndexOf(' ');
                                        if (-1 != nSpacePos)
                                        {
                                            record.FailureMode = strTemp.Substring(0, nSpacePos);
                                            record.FailureMode = record.FailureMode.Trim();

                                            record.LocationCode = strTemp.Substring(nSpacePos + 1);
                                            record.LocationCode = record.LocationCode.Trim();
                                        }
                                        else
                                        {
                                            //ensure no spaces at the ends
                                            strTemp = strTemp.TrimEnd();

                                            // With a single token, the flag decides which column
                                            // receives it; the other column keeps its empty
                                            // default.
                                            if (bAssumeFailureMode)
                                            {
                                                record.FailureMode = strTemp;
                                            }
                                            else
                                            {
                                                record.LocationCode = strTemp;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a ';', the field is description text up to the
                                        // first ':'. If it is longer than 42 characters after
                                        // trimming, its last two characters become the location
                                        // code; e.g. a 45-character text gives a 43-character
                                        // description, trimmed again, and a 2-character code.
                                        // Either way this replaces the description set from field
                                        // 0.
                                        nSemiColonPos = strOneField.IndexOf(':');
                                        if (nSemiColonPos != -1)
                                        {
                                            strTemp = strOneField.Substring(0, nSemiColonPos);
                                        }
                                        else
                                        {
                                            strTemp = strOneField;
                                        }
                                        strTemp = strTemp.Trim();
                                        if (strTemp.Length > 42)
                                        {
                                            record.Description = strTemp.Substring(0, strTemp.Length - 2).Trim();
                                            record.LocationCode = strTemp.Substring(strTemp.Length - 2, 2);
                                        }
                                        else
                                        {
                                            record.Description = strTemp;
                                        }
                                    }

                                    break;
                                }
                            case 2:
                                {
                                    // Fields 2 to 8 are numbers parsed with Utils.FastParseFloat
                                    // into the record's numeric properties, in column order.
                                    record.RelativeLosses = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 3:
                                {
                                    record.MeanFailures = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 4:
                                {
                                    record.SigmaFailures = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 5:
                                {
                                    record.MTTF = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 6:
                                {
                                    record.MTTR = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 7:
                                {
                                    record.AbsoluteLossMean = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                            case 8:
                                {
                                    record.AbsoluteLossSigma = Utils.FastParseFloat(strOneField);
                                    break;
                                }
                        }
                    }

                    // The category is looked up before a 0 tag is replaced, so an unresolved row
                    // gets whatever GetCategoryString returns for tag 0.
                    record.Category = GetCategoryString(record.Tag);

                    //If the UF Mod has no failure mode, then the simulator sends over the blackbox instead, this is a problem for added
                    //model costing results, so, check that the description is the same as the user failure mode, and if so, change the description to the parent
                    //description
                    if (Syvenor.HierTypeConstants.kHIERTYPE_UFMOD == record.TypeID)
                    {
                        // The description is swapped for the parent's only when the failure-mode
                        // code resolves and its description equals the current description exactly
                        // under string.Compare, which is case-sensitive.
                        if (!string.IsNullOrWhiteSpace(record.FailureMode) && null != m_Manager.FailureModeCodes)
                        {
                            strTemp = "";
                            if (m_Manager.FailureModeCodes.GetDescriptionFromUserCode(record.FailureMode, ref strTemp))
                            {
                                if (0 == string.Compare(strTemp, record.Description))
                                {
                                    nValue = 0;
                                    strTemp = "";
                                    if (GetParentDetails(record.Tag, ref nValue, ref strTemp))
                                    {
                                        record.Description = strTemp;
                                    }
                                }
                            }
                        }
                    }
                    else if (Syvenor.HierTypeConstants.kHIERTYPE_SFMOD == record.TypeID || Syvenor.HierTypeConstants.kHIERTYPE_SFACT == record.TypeID)
                    {
                        // Same replacement for SFMOD and SFACT items, looked up in the scheduled
                        // activity codes instead of the failure-mode codes.
                        if (!string.IsNullOrWhiteSpace(record.FailureMode))
                        {
                            if (null != m_Manager)
                            {
                                string strScheduleCode = "";
                                if (m_Manager.ScheduledActivityCodes.GetDescriptionFromUserCode(record.FailureMode, ref strScheduleCode))
                                {
                                    if (0 == string.Compare(strScheduleCode, record.Description))
                                    {
                                        nValue = 0;
                                        strTemp = "";
                                        if (GetParentDetails(record.Tag, ref nValue, ref strTemp))
                                        {
                                            record.Description = strTemp;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Tag is the key of split tables, so a row without a resolved tag takes a
                    // number from the manager's dummy sequence instead of 0.
                    if (0 == record.Tag)
                    {
                        record.Tag = m_Manager.GetNextDummyTagNumber();
                    }

                    //update the values in the command
                    m_dbCommand.Parameters[0].Value = record.Tag;
                    m_dbCommand.Parameters[1].Value = record.ID;
                    m_dbCommand.Parameters[2].Value = record.Description;
                    m_dbCommand.Parameters[3].Value = record.TypeID;
                    m_dbCommand.Parameters[4].Value = record.FailureMode;
                    m_dbCommand.Parameters[5].Value = record.LocationCode;
                    m_dbCommand.Parameters[6].Value = record.RelativeLosses;
                    m_dbCommand.Parameters[7].Value = record.MeanFailures;
                    m_dbCommand.Parameters[8].Value = record.SigmaFailures;
                    m_dbCommand.Parameters[9].Value = record.MTTF;
                    m_dbCommand.Parameters[10].Value = record.MTTR;
                    m_dbCommand.Parameters[11].Value = record.AbsoluteLossMean;
                    m_dbCommand.Parameters[12].Value = record.AbsoluteLossSigma;
                    m_dbCommand.Parameters[13].Value = record.Category;
                    // SubnetID comes from the most recent header line, not from the row.
                    m_dbCommand.Parameters[14].Value = m_nSubnetID;

                    //execute the command to write to disk
                    m_dbCommand.ExecuteNonQuery();

                    //add to the data array
                    m_dataArray.Add(record);
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bResult = false;
            }
            finally
            {
                // Only the totals branch creates this command; data rows use the shared
                // m_dbCommand, which stays open for later lines.
                if (null != command)
                {
                    command.Dispose();
                    command = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Walks up from tagEvent. Each step takes the nearest BRANCH or GROUP ancestor and returns
        /// its trimmed Misc text if that is non-empty; otherwise it continues from that ancestor's
        /// parent. Returns an empty string when the collection has no data or no such ancestor has
        /// a code.
        /// </summary>
        public string GetLocationCode(int tagEvent)
        {
            string strCode = "";

            var seekHierTypes = new ArrayList();

            var nIndex = 0;

            DocHierTypeCollectionItem item = null;

            if (m_Manager.HierTypeCollection.HaveData)
            {
                seekHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BRANCH);
                seekHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_GROUP);

                while ((item = m_Manager.HierTypeCollection.GetFirstAncestor(tagEvent, seekHierTypes, ref nIndex)) != null)
                {
                    strCode = item.Misc;
                    strCode = strCode.Trim();
                    if (0 < strCode.Length)
                    {
                        break;
                    }
                    tagEvent = item.TagParent;
                }
            }

            return strCode;
        }

        /// <summary>
        /// Returns the untrimmed Misc text of the nearest UELMT, SELMT or CELMT ancestor. Unlike
        /// GetLocationCode, it stops at the first match even when that text is empty. Returns an
        /// empty string when the collection has no data or no such ancestor exists.
        /// </summary>
        public string GetCategoryString(int tagEvent)
        {
            string strCategory = "";

            var seekHierTypes = new ArrayList();

            var nIndex = 0;

            DocHierTypeCollectionItem item = null;

            if (m_Manager.HierTypeCollection.HaveData)
            {
                seekHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UELMT);
                seekHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SELMT);
                seekHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);

                item = m_Manager.HierTypeCollection.GetFirstAncestor(tagEvent, seekHierTypes, ref nIndex);
                if (item != null)
                {
                    strCategory = item.Misc;
                }
            }

            return strCategory;
        }
    }
}
