/*
 * Builds and throws ApplicationException for input lines whose field count does not match what a
 * stream's parser expects. Each helper formats the expected count or counts, the stream number and
 * the offending line into the message. None of them returns normally, so a caller can treat the
 * call as the end of that path.
 */
using System;

namespace SimResultsMerge
{
    public class CustomExceptions
    {
        public static void ThrowInvalidNumberOfFieldsException(Int32 nExpectedFieldCount, Int32 nStreamNum, String strProblemLine)
        {
            throw new ApplicationException(String.Format("Expected {0} fields of data in stream {1} - {2}.",
                nExpectedFieldCount.ToString(), nStreamNum.ToString(), strProblemLine));
        }
        public static void ThrowInvalidNumberOfFieldsException(Int32 nExpectedFieldCount1, Int32 nExpectedFieldCount2, Int32 nStreamNum, String strProblemLine)
        {
            throw new ApplicationException(String.Format("Expected {0} or {1} fields of data in stream {2} - {3}.",
                nExpectedFieldCount1.ToString(), nExpectedFieldCount2.ToString(), nStreamNum.ToString(), strProblemLine));
        }
        public static void ThrowInvalidNumberOfTotalFieldsException(Int32 nExpectedFieldCount, Int32 nStreamNum, String strProblemLine)
        {
            throw new ApplicationException(String.Format("Expected {0} fields of total data in stream {1} - {2}.",
                nExpectedFieldCount.ToString(), nStreamNum.ToString(), strProblemLine));
        }
    }
}
