/*
 * Provides helpers that throw an ApplicationException naming the expected field count, the stream
 * number and the offending line, so a results reader can abandon a malformed line with one call.
 * It also holds two window message numbers.
 */
using System;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// custom exceptions that allow for interrupting processing of the 
    /// simulator log file 
    /// </summary>
    public class CustomExceptions
    {
        /// <summary>
        /// Never returns normally; callers follow it with code that assumes the field count was
        /// correct.
        /// </summary>
        public static void ThrowInvalidNumberOfFieldsException(int nExpectedFieldCount, int nStreamNum, string strProblemLine)
        {
            throw new System.ApplicationException (String.Format(
                "Expected {0} fields of data in stream {1} - {2}.", 
                nExpectedFieldCount.ToString(), 
                nStreamNum.ToString(),
                strProblemLine));
        }

        /// <summary>
        /// For streams whose lines may validly have either of two field counts.
        /// </summary>
        public static void ThrowInvalidNumberOfFieldsException(int nExpectedFieldCount1, int nExpectedFieldCount2, int nStreamNum, string strProblemLine)
        {
            throw new System.ApplicationException (String.Format(
                "Expected {0} or {1} fields of data in stream {2} - {3}.", 
                nExpectedFieldCount1.ToString(),
                nExpectedFieldCount2.ToString(),
                nStreamNum.ToString(),
                strProblemLine));
        }

        /// <summary>
        /// Same message shape, worded for a line of totals rather than ordinary data.
        /// </summary>
        public static void ThrowInvalidNumberOfTotalFieldsException(int nExpectedFieldCount, int nStreamNum, string strProblemLine)
        {
            throw new System.ApplicationException (String.Format(
                "Expected {0} fields of total data in stream {1} - {2}.", 
                nExpectedFieldCount.ToString(), 
                nStreamNum.ToString(),
                strProblemLine));
        }
    }  // end class CustomExceptions

    public class CustomMsgs
    {
        /// <summary>
        /// 1025 and 1026 are the Windows WM_USER base (1024) plus 1 and 2, which keeps them above
        /// the system-defined message numbers.
        /// </summary>
        public const int WM_USER_QUIT = 1025;
        public const int WM_USER_SETINITIALDISPLAYSTATE = 1026;      
    }
 }
