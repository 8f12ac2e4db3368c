/*
 * Text and calendar helpers shared by the grid controls. The host sends each grid row as
 * comma-separated text in which a field holding commas is wrapped in double quotes; a quote that is
 * part of the text travels as the token "¬^!", which the callers turn back into a quote themselves.
 * The simulation calendar has 365-day years: 29 February is not a simulated day.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace OBBEBEX.Shared
{
    public static class Utils
    {
        /// <summary>
        /// Splits a row of comma-separated values. Commas inside double quotes belong to the field,
        /// the quotes themselves are dropped, and a doubled quote inside quotes stands for one quote.
        /// The "¬^!" token is plain text here. "" gives one empty field.
        /// </summary>
        public static string[] BreakUpCommaSeparatedString(string strText)
        {
            List<string> listFields = new List<string>();
            StringBuilder sbField = new StringBuilder();
            bool bInQuotes = false;
            string strSource = strText ?? "";
            for (int nIndex = 0; nIndex < strSource.Length; nIndex++)
            {
                char ch = strSource[nIndex];
                if (ch == '"')
                {
                    if (bInQuotes && nIndex + 1 < strSource.Length && strSource[nIndex + 1] == '"')
                    {
                        sbField.Append('"');
                        nIndex++;
                    }
                    else
                    {
                        bInQuotes = !bInQuotes;
                    }
                }
                else if (ch == ',' && !bInQuotes)
                {
                    listFields.Add(sbField.ToString());
                    sbField.Clear();
                }
                else
                {
                    sbField.Append(ch);
                }
            }
            listFields.Add(sbField.ToString());
            return listFields.ToArray();
        }

        /// <summary>
        /// Position of strFind in the text that enc decodes from data, as a character index into
        /// that text (for UTF-16 the byte offset / 2), or -1 when absent.
        /// </summary>
        public static int IndexOf(byte[] data, string strFind, Encoding enc)
        {
            if (data == null || string.IsNullOrEmpty(strFind))
            {
                return -1;
            }
            return enc.GetString(data).IndexOf(strFind, StringComparison.Ordinal);
        }

        /// <summary>
        /// True for 29 February.
        /// </summary>
        public static bool IsLeapDay(DateTime dt)
        {
            return dt.Month == 2 && dt.Day == 29;
        }

        /// <summary>
        /// Number of 29 Februaries from dtStart to dtEnd, both days included; 0 when dtEnd is
        /// before dtStart.
        /// </summary>
        public static int CountLeapDays(DateTime dtStart, DateTime dtEnd)
        {
            int nCount = 0;
            for (int nYear = dtStart.Year; nYear <= dtEnd.Year; nYear++)
            {
                if (DateTime.IsLeapYear(nYear))
                {
                    DateTime dtLeapDay = new DateTime(nYear, 2, 29);
                    if (dtLeapDay >= dtStart.Date && dtLeapDay <= dtEnd)
                    {
                        nCount++;
                    }
                }
            }
            return nCount;
        }

        /// <summary>
        /// Time from 1 January of nStartYear to dt in simulation years of 365 days, e.g. 1 July 2001
        /// from 2000 gives 1 + 181/365 = 1.496.
        /// </summary>
        public static float ConvertTime(int nStartYear, DateTime dt)
        {
            DateTime dtStart = new DateTime(nStartYear, 1, 1);
            double fDays = (dt - dtStart).TotalDays;
            if (dt >= dtStart)
            {
                fDays -= CountLeapDays(dtStart, dt);
            }
            else
            {
                fDays += CountLeapDays(dt, dtStart);
            }
            return (float)(fDays / 365.0);
        }
    }
}
