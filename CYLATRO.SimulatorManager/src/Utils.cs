using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Parsing, time and file helpers shared by the results interpreters. Numbers in the simulator
	/// output use the invariant culture; the FastParse functions give 0 (or the default) for a
	/// blank or unreadable field.
	/// </summary>
	public static class Utils
	{
		#region Parsing
		public static float FastParseFloat(string strValue)
		{
			return FastParseFloatOptional(strValue) ?? 0f;
		}

		public static double FastParseDouble(string strValue)
		{
			return FastParseDoubleOptional(strValue) ?? 0.0;
		}

		public static int FastParseInt(string strValue, int nDefault = 0)
		{
			int nValue;
			if (strValue != null && int.TryParse(strValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
			{
				return nValue;
			}
			// Values such as "3." or "3.0" still give their whole part.
			double? fValue = FastParseDoubleOptional(strValue);
			return fValue.HasValue ? (int)fValue.Value : nDefault;
		}

		public static float? FastParseFloatOptional(string strValue)
		{
			double? fValue = FastParseDoubleOptional(strValue);
			return fValue.HasValue ? (float?)fValue.Value : null;
		}

		public static double? FastParseDoubleOptional(string strValue)
		{
			double fValue;
			if (strValue != null && double.TryParse(strValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			{
				return fValue;
			}
			return null;
		}
		#endregion

		#region Splitting
		/// <summary>
		/// Splits a line at every delimiter. With bIgnoreEmpty false the empty fields stay, so a
		/// leading delimiter gives an empty field 0.
		/// </summary>
		public static StringArrayList ExtractDelimitedStrings(string strLine, char chDelimiter, bool bIgnoreEmpty = false, bool bTrim = true)
		{
			StringArrayList list = new StringArrayList();
			foreach (string strField in ExtractDelimitedStringsList(strLine, chDelimiter, bIgnoreEmpty, bTrim))
			{
				list.Add(strField);
			}
			return list;
		}

		public static List<string> ExtractDelimitedStringsList(string strLine, char chDelimiter, bool bIgnoreEmpty = false, bool bTrim = true)
		{
			List<string> list = new List<string>();
			foreach (string strPart in strLine.Split(chDelimiter))
			{
				string strField = bTrim ? strPart.Trim() : strPart;
				if (!bIgnoreEmpty || strField.Length > 0)
				{
					list.Add(strField);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns field nIndex of the line, or an empty string when the line has fewer fields.
		/// </summary>
		public static string ExtractDelimitedString(string strLine, char chDelimiter, int nIndex, bool bIgnoreEmpty = false, bool bTrim = true)
		{
			List<string> list = ExtractDelimitedStringsList(strLine, chDelimiter, bIgnoreEmpty, bTrim);
			return nIndex < list.Count ? list[nIndex] : "";
		}

		/// <summary>
		/// The number of fields the delimiter splits the line into.
		/// </summary>
		public static int NumSplits(string strLine, char chDelimiter)
		{
			return strLine.Split(chDelimiter).Length;
		}
		#endregion

		#region Extraction
		/// <summary>
		/// Finds strKey in the line and reads the value after it, past strDelimiter when one is
		/// given: e.g. "Nr. Tanks : 3" with key "Nr. Tanks" and ":" gives 3. A number is read from
		/// the first word of what follows.
		/// </summary>
		public static bool ExtractData<T>(string strLine, string strKey, string strDelimiter, ref T value)
		{
			string strValue = "";
			if (!ExtractData(strLine, strKey, strDelimiter, typeof(T) != typeof(string), ref strValue))
			{
				return false;
			}
			return ConvertValue(strValue, ref value);
		}

		/// <summary>
		/// As above for text: the rest of the line after the key (and delimiter), or only its first
		/// word when bFirstWordOnly is set.
		/// </summary>
		public static bool ExtractData(string strLine, string strKey, string strDelimiter, bool bFirstWordOnly, ref string strValue)
		{
			int nPos = strLine.IndexOf(strKey);
			if (nPos == -1)
			{
				return false;
			}
			nPos += strKey.Length;
			if (strDelimiter.Length > 0)
			{
				nPos = strLine.IndexOf(strDelimiter, nPos);
				if (nPos == -1)
				{
					return false;
				}
				nPos += strDelimiter.Length;
			}
			string strRest = strLine.Substring(nPos).Trim();
			if (bFirstWordOnly)
			{
				int nEnd = strRest.IndexOfAny(new char[] { ' ', '\t' });
				if (nEnd != -1)
				{
					strRest = strRest.Substring(0, nEnd);
				}
			}
			strValue = strRest;
			return strRest.Length > 0;
		}

		/// <summary>
		/// Splits "a,b" at the first separator into two values; false when there is no separator
		/// or a value cannot be read.
		/// </summary>
		public static bool ExtractSeparatedValues<T1, T2>(string strData, string strSeparator, ref T1 value1, ref T2 value2, bool bTrim)
		{
			int nPos = strData.IndexOf(strSeparator);
			if (nPos == -1)
			{
				return false;
			}
			string strValue1 = strData.Substring(0, nPos);
			string strValue2 = strData.Substring(nPos + strSeparator.Length);
			if (bTrim)
			{
				strValue1 = strValue1.Trim();
				strValue2 = strValue2.Trim();
			}
			return ConvertValue(strValue1, ref value1) && ConvertValue(strValue2, ref value2);
		}

		/// <summary>
		/// "5.2 yr" gives 5.2 and "yr".
		/// </summary>
		public static bool ExtractValueAndUnits(string strData, ref float fValue, ref string strUnits)
		{
			string strTrimmed = strData.Trim();
			int nEnd = strTrimmed.IndexOfAny(new char[] { ' ', '\t' });
			string strNumber = nEnd == -1 ? strTrimmed : strTrimmed.Substring(0, nEnd);
			float? fParsed = FastParseFloatOptional(strNumber);
			if (!fParsed.HasValue)
			{
				return false;
			}
			fValue = fParsed.Value;
			strUnits = nEnd == -1 ? "" : strTrimmed.Substring(nEnd).Trim();
			return true;
		}

		/// <summary>
		/// Reads the first two numbers of a cell, whatever separates them, e.g. "3 / 1250.5".
		/// </summary>
		public static bool ExtractTwoValues(string strData, ref float fValue1, ref float fValue2)
		{
			MatchCollection matches = Regex.Matches(strData, @"[-+]?\d*\.?\d+(?:[eE][-+]?\d+)?");
			if (matches.Count < 2)
			{
				return false;
			}
			fValue1 = FastParseFloat(matches[0].Value);
			fValue2 = FastParseFloat(matches[1].Value);
			return true;
		}

		/// <summary>
		/// Reads up to three parameters from the text after strDelimiter by a pattern such as
		/// "{0} % {1} {2}": "12.5 % 340 ft3" gives "12.5", "340" and "ft3". The text between the
		/// placeholders must match (spacing aside); a placeholder that no text follows takes one
		/// word.
		/// </summary>
		public static bool ExtractParametersFromData(string strData, string strDelimiter, string strFormat, ref string strParam1, ref string strParam2, ref string strParam3)
		{
			string strText = strData;
			if (strDelimiter.Length > 0)
			{
				int nPos = strData.IndexOf(strDelimiter);
				if (nPos == -1)
				{
					return false;
				}
				strText = strData.Substring(nPos + strDelimiter.Length);
			}
			string[] parts = Regex.Split(strFormat, @"(\{[0-2]\})");
			StringBuilder pattern = new StringBuilder(@"^\s*");
			for (int i = 0; i < parts.Length; i++)
			{
				if (Regex.IsMatch(parts[i], @"^\{[0-2]\}$"))
				{
					bool bTextFollows = i + 1 < parts.Length && parts[i + 1].Trim().Length > 0;
					pattern.AppendFormat(bTextFollows ? "(?<p{0}>.*?)" : @"(?<p{0}>\S+)", parts[i][1]);
				}
				else
				{
					foreach (char ch in parts[i].Replace(" ", ""))
					{
						pattern.Append(@"\s*").Append(Regex.Escape(ch.ToString()));
					}
					pattern.Append(@"\s*");
				}
			}
			Match match = Regex.Match(strText, pattern.ToString());
			if (!match.Success)
			{
				return false;
			}
			strParam1 = match.Groups["p0"].Value.Trim();
			strParam2 = match.Groups["p1"].Value.Trim();
			strParam3 = match.Groups["p2"].Value.Trim();
			return true;
		}

		/// <summary>
		/// True when field nIndex of the line exists and is not blank; the field is returned.
		/// </summary>
		public static bool EntryCheck(string strLine, char chDelimiter, int nIndex, ref string strField)
		{
			string strValue = ExtractDelimitedString(strLine, chDelimiter, nIndex);
			if (strValue.Length == 0)
			{
				return false;
			}
			strField = strValue;
			return true;
		}

		private static bool ConvertValue<T>(string strValue, ref T value)
		{
			try
			{
				value = (T)Convert.ChangeType(strValue, typeof(T), CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		#region Time
		/// <summary>
		/// Reads a "month, day, year, hour" field such as "03/15/2024 06" or "15-Mar-2024 06:00".
		/// A two-digit year is taken in the century of the start year.
		/// </summary>
		public static bool InterpretTime(string strTime, int nStartYear, ref int nYear, ref int nMonth, ref int nDay, ref int nHour)
		{
			DateTime dt;
			if (DateTime.TryParse(strTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
			{
				nYear = dt.Year; nMonth = dt.Month; nDay = dt.Day; nHour = dt.Hour;
				return true;
			}
			MatchCollection numbers = Regex.Matches(strTime, @"\d+");
			if (numbers.Count < 3)
			{
				return false;
			}
			nMonth = FastParseInt(numbers[0].Value);
			nDay = FastParseInt(numbers[1].Value);
			nYear = FastParseInt(numbers[2].Value);
			if (nYear < 100)
			{
				nYear += (nStartYear / 100) * 100;
			}
			nHour = numbers.Count > 3 ? FastParseInt(numbers[3].Value) : 0;
			return true;
		}

		/// <summary>
		/// The date fYears (years of 365.25 days) after dtStart. With bClamp the result stays
		/// within the representable dates.
		/// </summary>
		public static DateTime OffsetTime(DateTime dtStart, float fYears, bool bClamp)
		{
			double fDays = fYears * 365.25;
			if (bClamp)
			{
				fDays = Math.Max(fDays, (DateTime.MinValue - dtStart).TotalDays);
				fDays = Math.Min(fDays, (DateTime.MaxValue - dtStart).TotalDays);
			}
			return dtStart.AddDays(fDays);
		}

		/// <summary>
		/// Years (of 365.25 days) from dtStart to dtTime; with bClampAtZero no negative offset.
		/// </summary>
		public static float CalculateOffset(DateTime dtStart, DateTime dtTime, bool bClampAtZero)
		{
			float fYears = (float)((dtTime - dtStart).TotalDays / 365.25);
			return bClampAtZero ? Math.Max(fYears, 0f) : fYears;
		}

		/// <summary>
		/// Dates at the ends of the DateTime range stand for "no date".
		/// </summary>
		public static bool ValidDate(DateTime dt)
		{
			return dt != DateTime.MinValue && dt != DateTime.MaxValue;
		}
		#endregion

		#region Maths
		public static float Interpolate(float fFrom, float fTo, float fFraction)
		{
			return fFrom + (fTo - fFrom) * fFraction;
		}

		/// <summary>
		/// Where fValue lies between fLow and fHigh, 0 at fLow and 1 at fHigh.
		/// </summary>
		public static float PercentageIntoRange(float fLow, float fHigh, float fValue)
		{
			if (fHigh == fLow)
			{
				return 0f;
			}
			return (fValue - fLow) / (fHigh - fLow);
		}
		#endregion

		#region Versions
		public static bool GetVersion(string strPath, out FileVersionInfo info)
		{
			info = null;
			if (!File.Exists(strPath))
			{
				return false;
			}
			info = FileVersionInfo.GetVersionInfo(strPath);
			return true;
		}

		/// <summary>
		/// The version of the simulation engine library beside this program.
		/// </summary>
		public static bool GetSyvenorSimVersion(out FileVersionInfo info)
		{
			return GetVersion(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, kstrSimulatorLibrary), out info);
		}

		public const string kstrSimulatorLibrary = "SimEngine.dll";

		/// <summary>
		/// The service pack of the installed .NET runtime, read from its setup key; 0 when none.
		/// </summary>
		public static int GetInstalledDotNetServicePackNumber()
		{
			Version version = Environment.Version;
			string strKey = string.Format(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v{0}.{1}.{2}", version.Major, version.Minor, version.Build);
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strKey))
			{
				object value = key == null ? null : key.GetValue("SP");
				return value is int ? (int)value : 0;
			}
		}
		#endregion

		#region IO
		public static byte[] StrToByteArray(string strText)
		{
			return Encoding.Default.GetBytes(strText);
		}

		/// <summary>
		/// Deletes the file if it is there.
		/// </summary>
		public static void DeleteFile(string strPath)
		{
			if (!string.IsNullOrEmpty(strPath) && File.Exists(strPath))
			{
				File.Delete(strPath);
			}
		}

		public static void WriteToStream(Stream stream, byte value) { stream.WriteByte(value); }
		public static void WriteToStream(Stream stream, short value) { WriteBytes(stream, BitConverter.GetBytes(value)); }
		public static void WriteToStream(Stream stream, int value) { WriteBytes(stream, BitConverter.GetBytes(value)); }
		public static void WriteToStream(Stream stream, float value) { WriteBytes(stream, BitConverter.GetBytes(value)); }
		public static void WriteToStream(Stream stream, double value) { WriteBytes(stream, BitConverter.GetBytes(value)); }

		private static void WriteBytes(Stream stream, byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
		#endregion
	}
}
