/*
 * General helpers of the toolbox: byte arrays, delimited strings, a plain-text attribute scan for
 * old payloads, the assembly path, drag key state, message pumping, double buffering, and the
 * zipped form in which item payloads are stored (UTF-16 text in a one-entry zip).
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class Utils
	{
		/// <summary>
		/// Switches the Debug.WriteLineIf tracing of item loading on.
		/// </summary>
		public static bool DebugOutput = false;

		public static byte[] ConcatByteArray(byte[] abFirst, byte[] abSecond)
		{
			byte[] abResult = new byte[abFirst.Length + abSecond.Length];
			Buffer.BlockCopy(abFirst, 0, abResult, 0, abFirst.Length);
			Buffer.BlockCopy(abSecond, 0, abResult, abFirst.Length, abSecond.Length);
			return abResult;
		}

		/// <summary>
		/// Returns field nIndex of strText split at chDelimiter, or "" when there is no such field.
		/// Empty fields are skipped when bIgnoreEmpty is set; the field is trimmed when bTrim is.
		/// </summary>
		public static string ExtractDelimitedString(string strText, char chDelimiter, int nIndex, bool bIgnoreEmpty, bool bTrim)
		{
			string[] astrFields = strText.Split(new char[] { chDelimiter }, bIgnoreEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
			if (nIndex < 0 || nIndex >= astrFields.Length)
				return "";
			return bTrim ? astrFields[nIndex].Trim() : astrFields[nIndex];
		}

		/// <summary>
		/// Finds the attribute strAttrName="value" (or single quotes) in strXML between nStart and
		/// nEnd (-1 = to the end of the text). On success strValue holds the raw value, nFoundPos
		/// the position of the name and nEndPos the position just after the closing quote.
		/// </summary>
		public static bool GetAttribute(string strXML, int nStart, int nEnd, string strAttrName, ref string strValue, ref int nFoundPos, ref int nEndPos)
		{
			string strText = (nEnd < 0 || nEnd > strXML.Length) ? strXML : strXML.Substring(0, nEnd);
			Regex regex = new Regex(@"\s" + Regex.Escape(strAttrName) + @"\s*=\s*(""|')(.*?)\1", RegexOptions.Singleline);
			Match match = regex.Match(strText, Math.Min(Math.Max(nStart, 0), strText.Length));
			if (!match.Success)
				return false;
			strValue = match.Groups[2].Value;
			nFoundPos = match.Index + 1;
			nEndPos = match.Index + match.Length;
			return true;
		}

		/// <summary>
		/// Returns the character offset of strFind in abData decoded with enc, or -1.
		/// </summary>
		public static int IndexOf(byte[] abData, string strFind, Encoding enc)
		{
			return enc.GetString(abData).IndexOf(strFind, StringComparison.Ordinal);
		}

		public static string GetToolBoxCtrlDllPath()
		{
			return typeof(Utils).Assembly.Location;
		}

		public static bool IsCtrlPressed(DragEventArgs e)
		{
			// KeyState bit 8 is the CTRL key
			return (e.KeyState & 8) == 8;
		}

		public static void MessagePump()
		{
			Application.DoEvents();
		}

		public static void SetDoubleBuffered(Control control)
		{
			PropertyInfo pi = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
			pi.SetValue(control, true, null);
		}

		/// <summary>
		/// Zips the UTF-16 text under the entry name; the reverse of
		/// UtilsData.GetFieldValueZippedStringFromBlob.
		/// </summary>
		public static byte[] StringToZippedByteArray(string strText, string strEntryName)
		{
			MemoryStream ms = new MemoryStream();
			ZipLib.ArchiveWriter writer = new ZipLib.ArchiveWriter();
			writer.Open(ms, ZipLib.ArchiveWriter.clMaxCompression);
			writer.Add(Encoding.Unicode.GetBytes(strText ?? ""), strEntryName);
			writer.Close();
			return ms.ToArray();
		}
	}
}
