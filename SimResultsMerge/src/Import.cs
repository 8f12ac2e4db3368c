/*
 * Recognises the stream number at the start of a results line and strips that prefix from the
 * line. GetStreamNum reads the first four characters as an integer. When the trimmed text matches
 * one of a fixed set of numbers, it removes the first five characters from the caller's string,
 * which is passed by reference. Any exception, such as a too-short line or a non-numeric prefix,
 * is traced when error tracing is on and reported as false.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace SimResultsMerge
{
	internal class Import
	{
		public Import() {}
		/// <summary>
		/// Reads the start of a file and returns the stream number.
		/// </summary>
		/// <param name="strLine">File contents to read the stream number from</param>
		/// <param name="nStreamNum">Returns the stream number we were successful at determining.</param>
		/// <returns>Whether operation was successful or not</returns>
        public static bool GetStreamNum(ref String strLine, ref Int32 nStreamNum)
        {
            Boolean bSuccess = true;
            String strStreamNum = "";
            try
            {
                // An empty line skips all parsing and still returns true, leaving nStreamNum
                // unchanged.
                if (strLine != "")
                {
                    // A line shorter than four characters throws here and ends in the catch with a
                    // false result.
                    strStreamNum = strLine.Substring(0, 4);
                    strStreamNum = strStreamNum.Trim();
                    // TryParse writes nStreamNum even for numbers not in the list below; when
                    // parsing fails it sets it to zero before the throw.
                    if (!int.TryParse(strStreamNum, out nStreamNum))
                    {
                        throw new Exception(String.Format("GetStreamNum failed as it was unable to extract the stream number from the line '{0}'.", strLine));
                    }

                    // Matching is on the trimmed text, not the parsed value, so a prefix such as "
                    // 031" parses to 31 yet matches nothing. A number outside the set still
                    // returns true, with strLine unchanged.
                    if (strStreamNum.Equals("37") || strStreamNum.Equals("30") || strStreamNum.Equals("31") ||
                        strStreamNum.Equals("34") || strStreamNum.Equals("41") || strStreamNum.Equals("42") ||
                        strStreamNum.Equals("38") || strStreamNum.Equals("60") || strStreamNum.Equals("62") ||
                        strStreamNum.Equals("110") || strStreamNum.Equals("112") || strStreamNum.Equals("114") ||
                        strStreamNum.Equals("115") || strStreamNum.Equals("116") || strStreamNum.Equals("117") ||
                        strStreamNum.Equals("119") || strStreamNum.Equals("123") || strStreamNum.Equals("125") ||
                        strStreamNum.Equals("130") || strStreamNum.Equals("142") || strStreamNum.Equals("145") ||
                        strStreamNum.Equals("256") || strStreamNum.Equals("265") ||
                        strStreamNum.Equals("300") || strStreamNum.Equals("302") || strStreamNum.Equals("303") || strStreamNum.Equals("304") || strStreamNum.Equals("308") || strStreamNum.Equals("309") ||
                        strStreamNum.Equals("316") ||
                        strStreamNum.Equals("318") || strStreamNum.Equals("319") || strStreamNum.Equals("322") || strStreamNum.Equals("324") || strStreamNum.Equals("325") || strStreamNum.Equals("328") ||
                        strStreamNum.Equals("334") || strStreamNum.Equals("335") || strStreamNum.Equals("337") || strStreamNum.Equals("339") || strStreamNum.Equals("341") || strStreamNum.Equals("342") || strStreamNum.Equals("350") ||
                        strStreamNum.Equals("351") || strStreamNum.Equals("353") || strStreamNum.Equals("354") ||
                        strStreamNum.Equals("488") || strStreamNum.Equals("522") || strStreamNum.Equals("605") || strStreamNum.Equals("1111") || strStreamNum.Equals("4444") || strStreamNum.Equals("39"))
                    {
                        // Drops the four-character number and the separator after it, e.g. "
                        // 31:abc" becomes "abc"; a line of exactly four characters throws here
                        // instead.
                        strLine = strLine.Substring(5);
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bSuccess = false;
            }
            return bSuccess;
        }
	}
}
