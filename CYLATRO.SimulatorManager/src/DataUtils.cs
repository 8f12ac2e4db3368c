using System;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Reading fields and binary data from the results database, and storing large binary data in
	/// a table as a run of rows of a fixed chunk size.
	/// </summary>
	public static class DataUtils
	{
		public static int GetFieldValueInt(OleDbDataReader reader, int nIndex)
		{
			return reader.IsDBNull(nIndex) ? 0 : Convert.ToInt32(reader.GetValue(nIndex));
		}

		public static float GetFieldValueFloat(OleDbDataReader reader, int nIndex)
		{
			return reader.IsDBNull(nIndex) ? 0f : Convert.ToSingle(reader.GetValue(nIndex));
		}

		public static string GetFieldValueString(OleDbDataReader reader, int nIndex)
		{
			return reader.IsDBNull(nIndex) ? "" : Convert.ToString(reader.GetValue(nIndex));
		}

		/// <summary>
		/// Copies the binary field into a new memory stream.
		/// </summary>
		public static bool ExtractBlobFromDatabaseToStream(OleDbDataReader reader, int nIndex, out Stream stream)
		{
			stream = new MemoryStream();
			if (reader.IsDBNull(nIndex))
			{
				return false;
			}
			byte[] data = (byte[])reader.GetValue(nIndex);
			stream.Write(data, 0, data.Length);
			return true;
		}

		/// <summary>
		/// Writes the first nLength bytes of data into strColumn of strTable, one row per chunk of
		/// nChunkSize bytes (in order), gzip-compressed first when bCompress is set.
		/// </summary>
		public static bool InsertBlobIntoTableInChunks(OleDbConnection connection, OleDbTransaction transaction, string strTable, string strColumn, byte[] data, long nLength, int nChunkSize, bool bCompress = false)
		{
			if (bCompress)
			{
				MemoryStream compressed = new MemoryStream();
				using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress, true))
				{
					zip.Write(data, 0, (int)nLength);
				}
				data = compressed.ToArray();
				nLength = data.Length;
			}

			using (OleDbCommand command = new OleDbCommand("INSERT INTO " + strTable + " ([" + strColumn + "]) VALUES (?)", connection, transaction))
			{
				OleDbParameter parameter = command.Parameters.Add("@" + strColumn, OleDbType.LongVarBinary);
				for (long nStart = 0; nStart < nLength; nStart += nChunkSize)
				{
					byte[] chunk = new byte[Math.Min(nChunkSize, nLength - nStart)];
					Array.Copy(data, nStart, chunk, 0, chunk.Length);
					parameter.Value = chunk;
					command.ExecuteNonQuery();
				}
			}
			return true;
		}
	}
}
