/*
 * Reads the pipe-delimited buffer level management summary and inserts one row per data line into
 * the ResultsBufferLevelManagementSummary table. On the first call, InterpretSimulatorDataLine
 * prepares the insert. It then ignores every line up to a dashed separator line. After that, each
 * line containing '|' is split into five columns. The first column is resolved to a buffer number,
 * a tag and, where one exists, a readable description, and then the row is written. Any exception,
 * including a wrong column count, is traced and turns into a false return for that line only.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.OleDb;


namespace CYLATRO.SimulatorManager
{
    public class ResultsBufferLevelManagementSummary : ResultsBase
    {
        // private data


        protected bool m_bDataStarted; // set to true after discovering the header row


        /// <summary>
        /// default constructor
        /// </summary>
        public ResultsBufferLevelManagementSummary()
        {
            // Identifies the simulator output stream this reader handles; the same value is passed
            // along when a line has the wrong number of columns.
            m_nStreamNum = SimStreams.Nums.eBufferLevelSummary;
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
            m_dbCommand.CommandText = "INSERT INTO ResultsBufferLevelManagementSummary " +
               "([BufferTag]," +
               "[BufferNum], " +
               "[Description], " +
               "[Action], " +
               "[TriggerOp]," +
               "[Trigger]," +
               "[NumOccassions]," +
               "[Duration] )" +
               "VALUES (@BufferTag," +
               "@BufferNum, " +
               "@Description, " +
               "@Actions," +
               "@TriggerOp, " +
               "@Trigger, " +
               "@NumOccassions," +
               "@Duration)";
            // Values are later assigned by index, so these Add calls must stay in the same order
            // as the INSERT columns and the Parameters[n] assignments in
            // InterpretSimulatorDataLine; OleDb binds parameters by position.
            m_dbCommand.Parameters.Add("@BufferTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BufferNum", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Action", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@TriggerOp", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Trigger", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NumOccassions", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Duration", OleDbType.Single);


            // The command is prepared once; each later line only replaces the parameter values and
            // executes it.
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;

            string strToken = "";
            StringArrayList fields = null;

            int nBufferTag = 0;
            short nBufferNum = 0;
            string bufferName = "";
            string strBufName = "";
            string strDesc = "";
            string strTrigOp = "";
            float fTrigger = 0.0f;
            float fNum = 0.0f;
            float fDuration = 0.0f;


            try
            {
                // Preparing on first use means constructing the reader does not touch the
                // database; every later call reuses the same command.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }


                // skip all lines until we see the header/separator line
                if (!m_bDataStarted)
                {
                    // This flag is never cleared in this class, so a later separator line is
                    // treated like any other line and ignored because it has no '|'.
                    m_bDataStarted = (strLine.IndexOf("----------------") != -1);
                }
                else
                {
                    // read in line to database
                    if (-1 != strLine.IndexOf("|"))
                    {
                        // tokenize the line
                        fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                        // verify it
                        if (fields.Count != 5)
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);

                        // parse the relevant columns
                        for (int ii = 0; ii < fields.Count; ii++)
                        {
                            // Only columns 0 to 4 exist here, and each one fills exactly one of
                            // the local values written below.
                            strToken = fields[ii];

                            if (ii == 0)
                            {
                                // this should be the name of the buffer in the form of
                                // (BufferNumber)BufferReference

                                int nSubNumDelim = strToken.IndexOf('(');
                                // Example: "(12)BUF7" becomes "12)BUF7" once the '(' is dropped.
                                // The ')' is then at index 2, giving nBufferNum 12 and strBufName
                                // "BUF7". If either bracket is missing, tag, number and name keep
                                // 0, 0 and "".
                                if (-1 != nSubNumDelim)
                                {
                                    // Remove opening (
                                    strToken = strToken.Substring(nSubNumDelim + 1);

                                    // Find the close )
                                    nSubNumDelim = strToken.IndexOf(')');
                                    if (-1 != nSubNumDelim)
                                    {
                                        // convert the number within the ()
                                        short.TryParse(strToken.Substring(0, nSubNumDelim), out nBufferNum);

                                        // Extract the text after the )
                                        strBufName = strToken.Substring(nSubNumDelim + 1).Trim();
                                        // The plain reference is the fallback name; it is replaced
                                        // only when GetItemDescription reports success.
                                        bufferName = strBufName;

                                        // Convert reference to a tag
                                        RetrieveTagFromReference(strBufName, Syvenor.HierTypeConstants.kHIERTYPE_BUFFER, ref nBufferTag, false);

                                            // Get the user-readable description of this tag
                                            string strDescription = "";
                                            // The result of RetrieveTagFromReference is not
                                            // checked. nBufferTag stays 0 unless the lookup set
                                            // it, and that value is used for both the description
                                            // lookup and the row.
                                            if (GetItemDescription(nBufferTag, ref strDescription))
                                            {
                                                bufferName = strDescription;
                                            }
                                    }
                                }
                            }
                            else if (ii == 1)
                            {
                                // The text of column 1 is stored unchanged, in the fourth
                                // parameter.
                                strDesc = strToken;
                            }
                            else if (ii == 2)
                            {
                                // This one requires some parsing
                                StringArrayList fieldsActTrigger = null;

                                // Column 2 holds an optional operator followed by a value,
                                // separated by spaces.
                                fieldsActTrigger = Utils.ExtractDelimitedStrings(strToken, ' ', true, true);

                                if (fieldsActTrigger.Count > 1)
                                {
                                    // take the trigger operator and the trigger value
                                    strTrigOp = fieldsActTrigger[0];
                                    // Example: "> 80%" gives operator ">" and trigger 80 once
                                    // TrimEnd removes the '%'. Tokens after the second one are
                                    // ignored.
                                    fTrigger = Utils.FastParseFloat(fieldsActTrigger[1].TrimEnd('%'));
                                }
                                else
                                {
                                    // take the whole thing
                                    fTrigger = Utils.FastParseFloat(fieldsActTrigger[0].TrimEnd('%'));
                                }
                            }
                            else if (ii == 3)
                            {
                                // number of occurences
                                fNum = Utils.FastParseFloat(strToken);
                            }
                            else if (ii == 4)
                            {
                                // Duration
                                fDuration = Utils.FastParseFloat(strToken);
                            }
                        }

                        // write what we collected to the database
                        m_dbCommand.Parameters[0].Value = nBufferTag;
                        m_dbCommand.Parameters[1].Value = nBufferNum;
                        // The third parameter (Description column) receives the buffer's
                        // description or reference name. The text of column 1 goes to the fourth
                        // parameter.
                        m_dbCommand.Parameters[2].Value = bufferName;
                        m_dbCommand.Parameters[3].Value = strDesc;
                        m_dbCommand.Parameters[4].Value = strTrigOp;
                        m_dbCommand.Parameters[5].Value = fTrigger;
                        m_dbCommand.Parameters[6].Value = fNum;
                        m_dbCommand.Parameters[7].Value = fDuration;

                        // execute it
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written to the trace only when the switch enables error level;
                // otherwise the caller learns of the failure only through the false return.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                bRet = false;
            }

            // True covers skipped, header and written lines alike; only a thrown exception yields
            // false.
            return bRet;
        } // end readout of the line
    };
};
