/*
 * OleDb helpers of the toolbox over its Access (Jet) catalogue databases: opening a database
 * (bringing an older schema up to date when asked), creating, compacting and re-sorting database
 * files, finding the schema number, and reading fields by ordinal (the readers also serve
 * SequentialAccess commands, so each reads only its own column). Creating and compacting use the
 * Jet COM objects ADOX.Catalog and JRO.JetEngine, so they work on Windows only. Where OleDb is not
 * implemented (Mono), building the connection string already fails, before any connection object
 * exists, so opening returns false and the callers stop there.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ToolBoxCtrl
{
	public class UtilsData
	{
		private const string kstrProvider = "Microsoft.Jet.OLEDB.4.0";

		/// <summary>
		/// The tables of a catalogue database at the current schema; a master database also has
		/// ToolBoxTabsDisplayed and Settings.
		/// </summary>
		private static readonly string[] s_astrCatalogueTables =
		{
			"CREATE TABLE ToolBoxTabs ([TabID] TEXT(38), [TabName] TEXT(255), [ReadOnly] BIT, [TabUpdatedGuid] TEXT(38), [Filter] TEXT(255))",
			"CREATE TABLE ToolBoxItems ([ID] TEXT(38), [TabID] TEXT(38), [Name] MEMO, [Description] MEMO, [Icon] LONGBINARY, [IconName] TEXT(255), "
				+ "[IconTag] LONG, [ProductType] LONG, [SyvenorState] LONG, [Category] TEXT(255), [ReadOnly] BIT, [ItemOrder] LONG, [UpdateGuid] TEXT(38), "
				+ "[TypeID] LONG, [Comments] MEMO, [IconGuid] TEXT(38), [AdditionalInfo] MEMO, [Payload] LONGBINARY)"
		};
		private static readonly string[] s_astrMasterTables =
		{
			"CREATE TABLE ToolBoxTabsDisplayed ([DatabasePath] MEMO, [TabID] TEXT(38), [ShowTab] BIT, [TabOrder] LONG, [WindowState] BYTE, [WindowSize] SINGLE, [IsLibrary] BIT)",
			"CREATE TABLE Settings ([SettingID] SHORT, [SettingValue] LONGBINARY)"
		};

		protected static string GetConnectionString(string strDBPath, bool bReadOnly)
		{
			OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
			builder.Provider = kstrProvider;
			builder.DataSource = strDBPath;
			builder["Mode"] = bReadOnly ? "Read" : "Share Deny None";
			return builder.ConnectionString;
		}

		public static bool OpenConnection(string strDBPath, out OleDbConnection conn, bool bUpgradeSchema)
		{
			bool bDatabaseExisted = false;
			bool bReadOnly = false;
			return OpenConnection(strDBPath, bUpgradeSchema, out conn, out bDatabaseExisted, out bReadOnly);
		}

		/// <summary>
		/// Opens the database, read-only when the file is. With bUpgradeSchema a writable database
		/// of an older schema is brought up to date: ToolBox.Schema1To2Conversion is set while its
		/// payloads are still unzipped (the toolbox then rewrites them), and the AdditionalInfo
		/// column that item inserts name is added. Returns false, with conn null, when the file is
		/// missing or cannot be opened.
		/// </summary>
		public static bool OpenConnection(string strDBPath, bool bUpgradeSchema, out OleDbConnection conn, out bool bDatabaseExisted, out bool bReadOnly)
		{
			conn = null;
			bDatabaseExisted = File.Exists(strDBPath);
			bReadOnly = bDatabaseExisted && (File.GetAttributes(strDBPath) & FileAttributes.ReadOnly) != 0;
			if (!bDatabaseExisted)
				return false;

			try
			{
				string strConnection = GetConnectionString(strDBPath, bReadOnly);
				conn = new OleDbConnection(strConnection);
				conn.Open();

				int nSchemaNumber = 0;
				if (bUpgradeSchema && !bReadOnly && GetDatabaseSchemaNumber(conn, out nSchemaNumber))
				{
					ToolBox.Schema1To2Conversion = (ToolBox.kSCHEMA_NUMBER_ORIGINAL == nSchemaNumber);
					if (!ColumnExists(conn, "ToolBoxItems", "AdditionalInfo"))
					{
						using (OleDbCommand cmd = new OleDbCommand("ALTER TABLE ToolBoxItems ADD COLUMN [AdditionalInfo] MEMO", conn))
						{
							cmd.ExecuteNonQuery();
						}
					}
				}
				return true;
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Unable to open the database '" + strDBPath + "': " + exc.Message);
				if (conn != null)
				{
					conn.Dispose();
					conn = null;
				}
				return false;
			}
		}

		/// <summary>
		/// Creates the database when it is missing and bCreateIfRequired is set, then opens it.
		/// </summary>
		public static bool OpenConnectionCreateIfRequired(string strDBPath, bool bUpgradeSchema, bool bCreateIfRequired, out OleDbConnection conn, out bool bReadOnly)
		{
			bool bDatabaseExisted = false;
			conn = null;
			bReadOnly = false;
			if (bCreateIfRequired && !File.Exists(strDBPath) && !CreateToolBoxDatabase(strDBPath, false))
				return false;
			return OpenConnection(strDBPath, bUpgradeSchema, out conn, out bDatabaseExisted, out bReadOnly);
		}

		/// <summary>
		/// Creates an empty database at the current schema, with the master tables when
		/// bMasterDatabase is set.
		/// </summary>
		public static bool CreateToolBoxDatabase(string strDBPath, bool bMasterDatabase)
		{
			OleDbConnection conn = null;
			try
			{
				Type typeCatalog = Type.GetTypeFromProgID("ADOX.Catalog", true);
				object catalog = Activator.CreateInstance(typeCatalog);
				object adoConnection = typeCatalog.InvokeMember("Create", BindingFlags.InvokeMethod, null, catalog,
					new object[] { "Provider=" + kstrProvider + ";Data Source=" + strDBPath });
				adoConnection.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, adoConnection, null);
				Marshal.FinalReleaseComObject(catalog);

				if (!OpenConnection(strDBPath, out conn, false))
					return false;
				foreach (string strSQL in bMasterDatabase ? Concat(s_astrCatalogueTables, s_astrMasterTables) : s_astrCatalogueTables)
				{
					using (OleDbCommand cmd = new OleDbCommand(strSQL, conn))
					{
						cmd.ExecuteNonQuery();
					}
				}
				return true;
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Unable to create the database '" + strDBPath + "': " + exc.Message);
				return false;
			}
			finally
			{
				if (conn != null)
					conn.Dispose();
			}
		}

		private static string[] Concat(string[] astrFirst, string[] astrSecond)
		{
			string[] astr = new string[astrFirst.Length + astrSecond.Length];
			astrFirst.CopyTo(astr, 0);
			astrSecond.CopyTo(astr, astrFirst.Length);
			return astr;
		}

		public static void CompactDatabase(string strDBPath)
		{
			CompactDatabase(strDBPath, "");
		}

		/// <summary>
		/// Re-writes the database with the General sort order, so that it reads and writes the same
		/// under any regional setting of the machine.
		/// </summary>
		public static void DatabaseRegionalSettingsFix(string strDBPath)
		{
			if (File.Exists(strDBPath))
				CompactDatabase(strDBPath, ";Locale Identifier=1033");
		}

		/// <summary>
		/// Compacts into a temporary file with JRO, then replaces the database with it. Errors are
		/// traced only; the database is left as it was.
		/// </summary>
		protected static void CompactDatabase(string strDBPath, string strDestinationOptions)
		{
			string strTempPath = FileUtils.GetTempFilePathWithExtension(Path.GetExtension(strDBPath));
			try
			{
				// Pooled connections keep the file open
				OleDbConnection.ReleaseObjectPool();
				Type typeEngine = Type.GetTypeFromProgID("JRO.JetEngine", true);
				object engine = Activator.CreateInstance(typeEngine);
				typeEngine.InvokeMember("CompactDatabase", BindingFlags.InvokeMethod, null, engine,
					new object[] { "Provider=" + kstrProvider + ";Data Source=" + strDBPath, "Provider=" + kstrProvider + ";Data Source=" + strTempPath + strDestinationOptions });
				Marshal.FinalReleaseComObject(engine);
				File.Copy(strTempPath, strDBPath, true);
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Unable to compact the database '" + strDBPath + "': " + exc.Message);
			}
			finally
			{
				FileUtils.DeleteFile(strTempPath);
			}
		}

		/// <summary>
		/// The schema is read from the data: 1 while payloads are stored unzipped, 2 when they are
		/// zipped but ToolBoxItems has no AdditionalInfo column, else 3.
		/// </summary>
		public static bool GetDatabaseSchemaNumber(OleDbConnection conn, out int nSchemaNumber)
		{
			nSchemaNumber = ToolBox.kCURRENT_SCHEMA_NUMBER;
			try
			{
				using (OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 [Payload] FROM ToolBoxItems", conn))
				{
					byte[] abPayload = cmd.ExecuteScalar() as byte[];
					if (abPayload != null && abPayload.Length > 0 && !IsZip(abPayload))
						nSchemaNumber = ToolBox.kSCHEMA_NUMBER_ORIGINAL;
					else if (!ColumnExists(conn, "ToolBoxItems", "AdditionalInfo"))
						nSchemaNumber = ToolBox.kSCHEMA_NUMBER_ZIPPEDPAYLOAD;
				}
				return true;
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Unable to read the schema number: " + exc.Message);
				return false;
			}
		}

		public static bool ColumnExists(OleDbConnection conn, string strTable, string strColumn)
		{
			DataTable table = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, strTable, strColumn });
			return table != null && table.Rows.Count > 0;
		}

		private static bool IsZip(byte[] abData)
		{
			return abData.Length >= 2 && abData[0] == (byte)'P' && abData[1] == (byte)'K';
		}

		public static string GetFieldValueString(OleDbDataReader reader, int nOrdinal)
		{
			return reader.IsDBNull(nOrdinal) ? "" : Convert.ToString(reader.GetValue(nOrdinal));
		}

		public static int GetFieldValueInt(OleDbDataReader reader, int nOrdinal)
		{
			return GetFieldValueInt(reader, nOrdinal, 0);
		}

		public static int GetFieldValueInt(OleDbDataReader reader, int nOrdinal, int nDefault)
		{
			return reader.IsDBNull(nOrdinal) ? nDefault : Convert.ToInt32(reader.GetValue(nOrdinal));
		}

		public static short GetFieldValueShort(OleDbDataReader reader, int nOrdinal)
		{
			return reader.IsDBNull(nOrdinal) ? (short)0 : Convert.ToInt16(reader.GetValue(nOrdinal));
		}

		public static byte GetFieldValueByte(OleDbDataReader reader, int nOrdinal, byte nDefault)
		{
			return reader.IsDBNull(nOrdinal) ? nDefault : Convert.ToByte(reader.GetValue(nOrdinal));
		}

		public static float GetFieldValueFloat(OleDbDataReader reader, int nOrdinal)
		{
			return reader.IsDBNull(nOrdinal) ? 0.0f : Convert.ToSingle(reader.GetValue(nOrdinal));
		}

		public static bool GetFieldValueBool(OleDbDataReader reader, int nOrdinal)
		{
			return !reader.IsDBNull(nOrdinal) && Convert.ToBoolean(reader.GetValue(nOrdinal));
		}

		public static byte[] GetFieldValueBlob(OleDbDataReader reader, int nOrdinal)
		{
			return reader.IsDBNull(nOrdinal) ? new byte[0] : (byte[])reader.GetValue(nOrdinal);
		}

		public static Image GetFieldValueImage(OleDbDataReader reader, int nOrdinal)
		{
			return UtilsImage.ConvertByteArrayToImage(GetFieldValueBlob(reader, nOrdinal));
		}

		/// <summary>
		/// The UTF-16 text stored zipped under strEntryName (see Utils.StringToZippedByteArray).
		/// During a schema 1 conversion an unzipped blob is taken as the text itself.
		/// </summary>
		public static string GetFieldValueZippedStringFromBlob(OleDbDataReader reader, int nOrdinal, string strEntryName, bool bSchema1To2Conversion)
		{
			byte[] abBlob = GetFieldValueBlob(reader, nOrdinal);
			if (abBlob.Length == 0)
				return "";
			if (bSchema1To2Conversion && !IsZip(abBlob))
				return Encoding.Unicode.GetString(abBlob);
			byte[] abText = null;
			if (ZipLib.ArchiveReader.m_cnExtractSuccess != new ZipLib.ArchiveReader().Extract(strEntryName, abBlob, ref abText, true))
				return "";
			return Encoding.Unicode.GetString(abText);
		}
	}
}
