/*
 * Keeps two in-memory lookups from user code to description, one for scheduled activity codes and
 * one for failure mode codes. Each is loaded from its own table through the owning
 * ResultsManager's connection and transaction. Codes are upper-cased both on load and on lookup,
 * so matching ignores case. LoadFromDatabase must run before GetDescriptionFromUserCode can find
 * anything. The two classes differ only in their table and item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYLATRO.SimulatorManager;
using System.Diagnostics;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Code to help get codes in text format for scheduled activity (maintenance) codes
    /// </summary>
    public class DocScheduledActivityCodeItem
    {
        /// <summary>
        /// Holds the code upper-cased by LoadFromDatabase, because the same value is the dictionary
        /// key.
        /// </summary>
        public string UserCode
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Manager must be set, through the constructor or the property, before LoadFromDatabase, which
    /// reads through its connection and transaction.
    /// </summary>
    public class DocScheduledActivityCodes
    {
        //Reference to the owner
        protected ResultsManager m_Manager;
        public ResultsManager Manager
        {
            get { return m_Manager; }
            set { m_Manager = value; }
        }

        /// <summary>
        /// Keyed by the upper-cased user code; m_listCodes holds the same items in the order they
        /// were read.
        /// </summary>
        protected Dictionary<string, DocScheduledActivityCodeItem> m_dictionary = new Dictionary<string, DocScheduledActivityCodeItem>();
        protected List<DocScheduledActivityCodeItem> m_listCodes = new List<DocScheduledActivityCodeItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">The initializing parameter for the constructor.  "Manager" is a bit of an undefined term.  It's 
        /// really a high level, middletier class, like a factory class, which is responsible for some work, 
        /// in this case the work has to do with simulation results processing.</param>
        public DocScheduledActivityCodes(ResultsManager manager)
        {
            m_Manager = manager;
        }

        /// <summary>
        /// Disposal method, not really used
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Replaces both collections with the rows of DocScheduledActivityCodes, read in ID order,
        /// and returns true when the whole read finishes. Because the collections are replaced
        /// before reading, a load that fails partway keeps the rows read up to the error and
        /// returns false.
        /// </summary>
        public bool LoadFromDatabase()
        {
            bool bRetVal = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader reader = null;
            string strUserCode = "";
            string strDescription = "";

            try
            {
                //Initialize the dictionaries in case we already had a load operation.
                m_dictionary = new Dictionary<string, DocScheduledActivityCodeItem>();
                m_listCodes = new List<DocScheduledActivityCodeItem>();


                //First get the DocScheduledActivityCodes data from the database.
                dbCommand = new OleDbCommand("SELECT UserCode, Description FROM DocScheduledActivityCodes ORDER BY ID",
                    m_Manager.DBConnection, m_Manager.DBTransaction);
                // The reader is closed in the finally block whether the read succeeds or fails.
                reader = dbCommand.ExecuteReader();
                while (reader.Read())
                {
                    strUserCode = DataUtils.GetFieldValueString(reader, 0);
                    strDescription = DataUtils.GetFieldValueString(reader, 1);

                    //Add the data to the lists.  Duplicates are logged and skipped
                    if (m_dictionary.ContainsKey(strUserCode.ToUpper()))
                    {
                        // The duplicate test compares upper-cased codes, so "abc" read after "ABC"
                        // counts as a duplicate: the first row in ID order is kept, and later ones
                        // are only traced.
                        if (MainForm.GetTraceSwitch().TraceError)
                        {
                            Trace.WriteLine(string.Format("Duplicate reference in DocScheduledActivityCodes.LoadFromDatabase.  Dictionary already has entry for ID {0}.",
                                strUserCode));
                        }
                    }
                    else
                    {
                        DocScheduledActivityCodeItem currCode = new DocScheduledActivityCodeItem();
                        // The same upper-cased value serves as the item's code and its key, so
                        // later lookups upper-case their input to match.
                        currCode.UserCode = strUserCode.ToUpper();      //The user code for the entry
                        currCode.Description = strDescription;              //The descriptive string
                        m_dictionary.Add(currCode.UserCode, currCode);
                        m_listCodes.Add(currCode);
                    }
                }
                dbCommand.Dispose();
                bRetVal = true;			//Success!
            }
            catch (Exception except)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(except.Message + except.StackTrace);
                }
                bRetVal = false;		//Failure
            }
            finally
            {
                if (reader != null)
                {
                    // Closing here also covers the exception path, where the command's Dispose
                    // call above is not reached.
                    reader.Close();
                }
            }


            return bRetVal;
        }

        /// <summary>
        /// Get the description for a dictionary.  The dictionary contains a mapping from the user code (internal name) 
        /// to the description, which is a larger string that describes the item.  The user code is provided by the host database, like CT.
        /// </summary>
        /// <param name="strCode">String code, like "ACTIVITY-1"</param>
        /// <param name="strDescription">The description, like "This activity...."</param>
        /// <returns>Bool value.  True if the code is found in the dictionary.</returns>
        public bool GetDescriptionFromUserCode(string strCode, ref string strDescription)
        {
            bool bRetVal = false;
            // strCode must not be null, since ToUpper is called on it; upper-casing matches the
            // keys stored by LoadFromDatabase.
            strCode = strCode.ToUpper();
            if (m_dictionary.ContainsKey(strCode))
            {
                DocScheduledActivityCodeItem currItem = m_dictionary[strCode];
                // On a miss strDescription keeps the caller's value, so only the return value
                // tells whether a match was found.
                if (currItem != null)
                {
                    strDescription = currItem.Description;
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

    }

    /// <summary>
    /// Code to help get codes in text format for Failure mode codes
    /// </summary>
    public class DocFailureModeCodeItem
    {
        /// <summary>
        /// Stored upper-cased, matching the key used in the owning dictionary.
        /// </summary>
        public string UserCode
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same shape as DocScheduledActivityCodes, but it reads DocFailureModeCodes; Manager has to be
    /// set before LoadFromDatabase.
    /// </summary>
    public class DocFailureModeCodes
    {
        //Reference to the owner
        protected ResultsManager m_Manager;
        public ResultsManager Manager
        {
            get { return m_Manager; }
            set { m_Manager = value; }
        }

        /// <summary>
        /// Keyed by the upper-cased user code; m_listCodes keeps the same items in ID order.
        /// </summary>
        protected Dictionary<string, DocFailureModeCodeItem> m_dictionary = new Dictionary<string, DocFailureModeCodeItem>();
        protected List<DocFailureModeCodeItem> m_listCodes = new List<DocFailureModeCodeItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">The initializing parameter for the constructor.  "Manager" is a bit of an undefined term.  It's 
        /// really a high level, middletier class, like a factory class, which is responsible for some work, 
        /// in this case the work has to do with simulation results processing.</param>
        public DocFailureModeCodes(ResultsManager manager)
        {
            m_Manager = manager;
        }

        /// <summary>
        /// Disposal method, not really used
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Replaces both collections with the rows of DocFailureModeCodes in ID order and returns
        /// true only when the read completes; a failure partway keeps the rows read so far.
        /// </summary>
        public bool LoadFromDatabase()
        {
            bool bRetVal = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader reader = null;
            string strUserCode = "";
            string strDescription = "";

            try
            {
                //Initialize the dictionaries in case we already had a load operation.
                m_dictionary = new Dictionary<string, DocFailureModeCodeItem>();
                m_listCodes = new List<DocFailureModeCodeItem>();

                //First get the DocFailureModeCodes data from the database.
                dbCommand = new OleDbCommand("SELECT UserCode, Description FROM DocFailureModeCodes ORDER BY ID",
                    m_Manager.DBConnection, m_Manager.DBTransaction);
                reader = dbCommand.ExecuteReader();
                while (reader.Read())
                {
                    strUserCode = DataUtils.GetFieldValueString(reader, 0);
                    strDescription = DataUtils.GetFieldValueString(reader, 1);

                    //Add the data to the lists.  Duplicates are logged and skipped
                    if (m_dictionary.ContainsKey(strUserCode.ToUpper()))
                    {
                        // The first row for a given upper-cased code is kept, and later duplicates
                        // are only traced when error tracing is on.
                        if (MainForm.GetTraceSwitch().TraceError)
                        {
                            Trace.WriteLine(string.Format("Duplicate reference in DocFailureModeCodes.LoadFromDatabase.  Dictionary already has entry for ID {0}.",
                                strUserCode));
                        }
                    }
                    else
                    {
                        DocFailureModeCodeItem currCode = new DocFailureModeCodeItem();
                        currCode.UserCode = strUserCode.ToUpper();      //The user code for the entry
                        currCode.Description = strDescription;              //The descriptive string
                        m_dictionary.Add(currCode.UserCode, currCode);
                        m_listCodes.Add(currCode);
                    }
                }
                dbCommand.Dispose();
                bRetVal = true;			//Success!
            }
            catch (Exception except)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(except.Message + except.StackTrace);
                }

                bRetVal = false;		//Failure
            }
            finally
            {
                if (reader != null)
                {
                    // Runs on both success and failure, so an opened reader is closed on either
                    // path.
                    reader.Close();
                }
            }


            return bRetVal;
        }

        /// <summary>
        /// Get the description for a dictionary.  The dictionary contains a mapping from the user code (internal name) 
        /// to the description, which is a larger string that describes the item.  The user code is provided by the host database, like CT.
        /// </summary>
        /// <param name="strCode">String code, like "ACTIVITY-1"</param>
        /// <param name="strDescription">The description, like "This activity...."</param>
        /// <returns>Bool value.  True if the code is found in the dictionary.</returns>
        public bool GetDescriptionFromUserCode(string strCode, ref string strDescription)
        {
            bool bRetVal = false;
            // A null strCode throws from ToUpper; a miss leaves strDescription unchanged and
            // returns false.
            strCode = strCode.ToUpper();
            if (m_dictionary.ContainsKey(strCode))
            {
                DocFailureModeCodeItem currItem = m_dictionary[strCode];
                if (currItem != null)
                {
                    strDescription = currItem.Description;
                    bRetVal = true;
                }
            }
            return bRetVal;
        }

    }
}
