using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SimResultsMerge
{
    /// <summary>
    /// Parsing, splitting and number formatting helpers shared by the stream handlers, plus the
    /// few file helpers the form uses. Numbers are read and written with '.' as the decimal mark.
    /// </summary>
    public static class Utils
    {
        #region Parsing

        /// <summary>
        /// Reads the number at the start of the text, ignoring what follows it ("0.364 OCCASIONS"
        /// gives 0.364); text with no number gives 0.
        /// </summary>
        public static double FastParseDouble(string strValue)
        {
            double dValue = 0;
            if (null == strValue)
            {
                return 0;
            }
            strValue = strValue.Trim();
            int nLength = 0;
            while (nLength < strValue.Length && -1 != "0123456789+-.eE".IndexOf(strValue[nLength]))
            {
                nLength++;
            }
            for (; nLength > 0; nLength--)
            {
                if (double.TryParse(strValue.Substring(0, nLength), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                {
                    return dValue;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the whole number at the start of the text, dropping any fraction; 0 on failure.
        /// </summary>
        public static int FastParseInt(string strValue)
        {
            return (int)FastParseDouble(strValue);
        }

        /// <summary>
        /// Splits "a,b" on the delimiter into two numbers; a missing second value gives 0.
        /// </summary>
        public static void ExtractTwoValues(string strValue, out double dValue1, out double dValue2, char chDelimiter)
        {
            List<string> strListValues = ExtractDelimitedStrings(strValue, chDelimiter);
            dValue1 = (strListValues.Count > 0) ? FastParseDouble(strListValues[0]) : 0;
            dValue2 = (strListValues.Count > 1) ? FastParseDouble(strListValues[1]) : 0;
        }

        /// <summary>
        /// Finds strKey in the line and returns, in strData, the first token after it up to the
        /// delimiter. False when the key or the token is missing.
        /// </summary>
        public static bool ExtractData(string strLine, string strKey, string strDelimiter, bool bCaseSensitive, ref string strData)
        {
            int nIndex = strLine.IndexOf(strKey, bCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            if (-1 == nIndex)
            {
                return false;
            }
            List<string> strListTokens = ExtractDelimitedStrings(strLine.Substring(nIndex + strKey.Length), strDelimiter, true, true);
            if (0 == strListTokens.Count)
            {
                return false;
            }
            strData = strListTokens[0];
            return true;
        }

        #endregion

        #region Splitting

        public static List<string> ExtractDelimitedStrings(string strLine, char chDelimiter, bool bRemoveEmpty = false, bool bTrim = true)
        {
            return ExtractDelimitedStrings(strLine, chDelimiter.ToString(), bRemoveEmpty, bTrim);
        }

        /// <summary>
        /// Splits the line at every delimiter. Pieces are trimmed when bTrim is set, and pieces
        /// left empty are dropped when bRemoveEmpty is set.
        /// </summary>
        public static List<string> ExtractDelimitedStrings(string strLine, string strDelimiter, bool bRemoveEmpty = false, bool bTrim = true)
        {
            List<string> strListResult = new List<string>();
            foreach (string strPiece in strLine.Split(new string[] { strDelimiter }, StringSplitOptions.None))
            {
                string strValue = bTrim ? strPiece.Trim() : strPiece;
                if (!bRemoveEmpty || strValue.Trim().Length > 0)
                {
                    strListResult.Add(strValue);
                }
            }
            return strListResult;
        }

        /// <summary>
        /// Splits at spaces and tabs; without bRemoveEmpty each extra space gives an empty piece.
        /// </summary>
        public static List<string> ExtractDelimitedStringsFromWhiteSpace(string strLine, bool bRemoveEmpty = true, bool bTrim = true)
        {
            List<string> strListResult = new List<string>();
            foreach (string strPiece in strLine.Trim().Split(new char[] { ' ', '\t' }, bRemoveEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None))
            {
                strListResult.Add(bTrim ? strPiece.Trim() : strPiece);
            }
            return strListResult;
        }

        /// <summary>
        /// Splits at the first run of white space only: the first token, then the rest as one piece.
        /// </summary>
        public static List<string> ExtractDelimitedStringsFromFirstWhiteSpace(string strLine)
        {
            List<string> strListResult = new List<string>();
            string strValue = strLine.Trim();
            int nIndex = strValue.IndexOfAny(new char[] { ' ', '\t' });
            if (-1 == nIndex)
            {
                strListResult.Add(strValue);
            }
            else
            {
                strListResult.Add(strValue.Substring(0, nIndex));
                strListResult.Add(strValue.Substring(nIndex).Trim());
            }
            return strListResult;
        }

        /// <summary>
        /// The piece at nIndex of ExtractDelimitedStrings, or "" when there are fewer pieces.
        /// </summary>
        public static string ExtractDelimitedString(string strLine, char chDelimiter, int nIndex = 0, bool bRemoveEmpty = false, bool bTrim = true)
        {
            List<string> strListPieces = ExtractDelimitedStrings(strLine, chDelimiter, bRemoveEmpty, bTrim);
            return (nIndex < strListPieces.Count) ? strListPieces[nIndex] : "";
        }

        /// <summary>
        /// Index of the nth (1-based) occurrence of strFind, or -1.
        /// </summary>
        public static int GetIndexOfNthOccurence(string strLine, string strFind, int nOccurence)
        {
            int nIndex = -1;
            for (int n = 0; n < nOccurence; n++)
            {
                nIndex = strLine.IndexOf(strFind, nIndex + 1, StringComparison.Ordinal);
                if (-1 == nIndex)
                {
                    break;
                }
            }
            return nIndex;
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Formats the value rounded to nDecimals places with the given format; NaN gives "NaN".
        /// </summary>
        public static string SafeString(double dValue, int nDecimals, string strFormat = "")
        {
            if (double.IsNaN(dValue))
            {
                return "NaN";
            }
            if (!double.IsInfinity(dValue))
            {
                dValue = Math.Round(dValue, Math.Max(0, Math.Min(15, nDecimals)));
            }
            return dValue.ToString(strFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the exponent with two digits, as the report does: "2.4380E+004" gives "2.4380E+04".
        /// </summary>
        public static string FormatWithScientificNotation(string strValue)
        {
            return Regex.Replace(strValue, @"([eE][+-])0*(\d\d+)", "$1$2");
        }

        /// <summary>
        /// Drops a zero exponent: "1.2345E+00" gives "1.2345".
        /// </summary>
        public static string GetRidOfUnnecessaryEs(string strValue)
        {
            return Regex.Replace(strValue, @"[eE][+-]0+$", "");
        }

        /// <summary>
        /// Writes a positive exponent without its sign and leading zeros: "1.2345E+04" gives "1.2345E4".
        /// </summary>
        public static string ConvertPositiveEs(string strValue)
        {
            return Regex.Replace(strValue, @"([eE])\+0*(\d)", "$1$2");
        }

        /// <summary>
        /// Drops trailing mantissa digits until the number fits in nChars characters.
        /// </summary>
        public static string FormatStrDoubleToNumOfChars(string strValue, int nChars)
        {
            strValue = strValue.Trim();
            while (strValue.Length > nChars)
            {
                int nExponent = strValue.IndexOfAny(new char[] { 'E', 'e' });
                int nLastDigit = ((-1 == nExponent) ? strValue.Length : nExponent) - 1;
                int nPoint = strValue.IndexOf('.');
                if (-1 == nPoint || nLastDigit <= nPoint)
                {
                    break;
                }
                strValue = strValue.Remove(nLastDigit, (nLastDigit == nPoint + 1) ? 2 : 1);
            }
            return strValue;
        }

        /// <summary>
        /// Rewrites the number with nSigFigs significant figures.
        /// </summary>
        public static string FormatToNumSigFigs(string strValue, int nSigFigs)
        {
            double dValue = FastParseDouble(strValue);
            if (0 == dValue || double.IsNaN(dValue) || double.IsInfinity(dValue))
            {
                return strValue;
            }
            int nDecimals = nSigFigs - 1 - (int)Math.Floor(Math.Log10(Math.Abs(dValue)));
            if (nDecimals < 0)
            {
                double dScale = Math.Pow(10, -nDecimals);
                return (Math.Round(dValue / dScale) * dScale).ToString("F0", CultureInfo.InvariantCulture);
            }
            return dValue.ToString("F" + Math.Min(15, nDecimals), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Pads the line with spaces so that chEnd lands in column nLength.
        /// </summary>
        public static string PadTheLine(string strLine, int nLength, char chEnd)
        {
            return strLine.PadRight(nLength - 1) + chEnd;
        }

        public static byte[] StrToByteArray(string strValue)
        {
            return Encoding.ASCII.GetBytes(strValue);
        }

        /// <summary>
        /// Returns the later of two report date/times ("12-Mar-2021 10:15:30"); a value that does
        /// not parse loses.
        /// </summary>
        public static string LatestTimeAndDateComparison(string strFirst, string strSecond)
        {
            DateTime dtFirst, dtSecond;
            bool bFirst = DateTime.TryParse(strFirst, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dtFirst);
            bool bSecond = DateTime.TryParse(strSecond, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dtSecond);
            if (bFirst && (!bSecond || dtFirst >= dtSecond))
            {
                return strFirst;
            }
            return bSecond ? strSecond : strFirst;
        }

        #endregion

        #region Files

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        public static void DeleteFile(string strPath)
        {
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }
        }

        /// <summary>
        /// A new path in the temporary folder with the given extension; the file does not exist yet.
        /// </summary>
        public static string CreateTempFileWithExtension(string strExtension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + strExtension);
        }

        /// <summary>
        /// This program's folder under the user's local application data, ending with a separator.
        /// </summary>
        public static string GetNonVersionedAppDataPath()
        {
            string strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SimResultsMerge");
            Directory.CreateDirectory(strPath);
            return strPath + Path.DirectorySeparatorChar;
        }

        #endregion
    }
}
