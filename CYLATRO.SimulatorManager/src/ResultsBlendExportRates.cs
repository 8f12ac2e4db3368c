/*
 * Parses the blend export rates stream line by line and fills four tables: a row per tank, a
 * definition row per blend or impurity name within a tank, a data row per Blends line, and a
 * volume row per value field. PrepareDBCommand builds all four insert commands on the first call
 * to InterpretSimulatorDataLine. Tank IDs and tank-and-name IDs come from counters and are cached
 * in dictionaries, so each row of those kinds is inserted only the first time its key is met. A
 * running record ID links each blend data row to its volume rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
	public class ResultsBlendExportRates : ResultsBase
	{
		/// <summary>
		/// Stays false until a line containing a run of dashes is seen; lines up to and including
		/// that separator are skipped, and the flag is never reset for this instance.
		/// </summary>
		protected bool m_bDataStarted = false;

		protected OleDbCommand m_dbTankDataCommand = null;
		protected OleDbCommand m_dbBlendImpCommand = null;
		protected OleDbCommand m_dbBlendImpDataCommand = null;

		/// <summary>
		/// Incremented once per Blends line and written both as the data row ID and as ParentID of
		/// the volume rows; Impurities lines reuse the current value, so their volume rows attach
		/// to the latest blend record, or to 0 before any.
		/// </summary>
		protected int m_nRecID = 0;
		/// <summary>
		/// Next tank ID to hand out, starting at 1, in the order tanks are first met.
		/// </summary>
		protected int m_nNextTankID = 1;
		protected short m_nNextBlendID = 1;

		Dictionary<string, int> m_dictTankNameToTankID = new Dictionary<string, int>();
		/// <summary>
		/// Keyed on tank ID plus component name, so a component with the same name in two tanks
		/// gets two IDs. For example, tank 3 and "A" give the key "3|A".
		/// </summary>
		Dictionary<string, short> m_dictBlendNameToBlendID = new Dictionary<string, short>();

		public ResultsBlendExportRates()
		{
			m_nStreamNum = SimStreams.Nums.eBlendExportRates;
		}

		/// <summary>
		/// Releases the three extra commands before the base class tidies up; setting them to null
		/// lets a repeat call skip them.
		/// </summary>
		public override void Dispose()
		{
			if (m_dbTankDataCommand != null)
			{
				m_dbTankDataCommand.Dispose();
				m_dbTankDataCommand = null;
			}
			if (m_dbBlendImpCommand != null)
			{
				m_dbBlendImpCommand.Dispose();
				m_dbBlendImpCommand = null;
			}
			if (m_dbBlendImpDataCommand != null)
			{
				m_dbBlendImpDataCommand.Dispose();
				m_dbBlendImpDataCommand = null;
			}
			base.Dispose();
		}

		protected override void PrepareDBCommand()
		{
			// The base call must leave m_dbCommand ready, since its text and parameters are set
			// right after; parameter order in each command must match the index-based assignments
			// in InterpretSimulatorDataLine.
			base.PrepareDBCommand();

			m_dbCommand.CommandText = "INSERT INTO ResultsBlendExportRates "
				+ "([TankID],[TankName],[TankTag])"
				+ " VALUES (@TankID, @TankName, @TankTag);";

			m_dbCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@TankName", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@TankTag", OleDbType.Integer);

			m_dbCommand.Prepare();

			// The extra commands share the manager's connection and transaction, so this must run
			// only once those exist.
			m_dbBlendImpCommand = new OleDbCommand();
			m_dbBlendImpCommand.Connection = m_Manager.DBConnection;
			m_dbBlendImpCommand.Transaction = m_Manager.DBTransaction;
			m_dbBlendImpCommand.CommandText = "INSERT INTO ResultsBlendExportRatesBlendImpurityDefs "
				+ "([BlendID],[Description],[IsBlend], [TankID])"
				+ " VALUES (@BlendID, @Description, @IsBlend, @TankID);";

			m_dbBlendImpCommand.Parameters.Add("@BlendID", OleDbType.SmallInt);
			m_dbBlendImpCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbBlendImpCommand.Parameters.Add("@IsBlend", OleDbType.SmallInt);
			m_dbBlendImpCommand.Parameters.Add("@TankID", OleDbType.SmallInt);

			m_dbBlendImpCommand.Prepare();

			m_dbTankDataCommand = new OleDbCommand();
			m_dbTankDataCommand.Connection = m_Manager.DBConnection;
			m_dbTankDataCommand.Transaction = m_Manager.DBTransaction;
			m_dbTankDataCommand.CommandText = "INSERT INTO ResultsBlendExportRatesData "
				+ "([ID], [TankID], [SimNum], [Time], [BufferLevel])"
				+ " VALUES (@ID, @TankID, @SimNum, @Time, @BufferLevel);";

			m_dbTankDataCommand.Parameters.Add("@ID", OleDbType.Integer);
			m_dbTankDataCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
			m_dbTankDataCommand.Parameters.Add("@SimNum", OleDbType.SmallInt);
			m_dbTankDataCommand.Parameters.Add("@Time", OleDbType.Single);
			m_dbTankDataCommand.Parameters.Add("@BufferLevel", OleDbType.Single);

			m_dbTankDataCommand.Prepare();


			m_dbBlendImpDataCommand = new OleDbCommand();
			m_dbBlendImpDataCommand.Connection = m_Manager.DBConnection;
			m_dbBlendImpDataCommand.Transaction = m_Manager.DBTransaction;
			m_dbBlendImpDataCommand.CommandText = "INSERT INTO ResultsBlendExportRatesBlendData "
				+ "([ParentID],[BlendID],[Volume])"
				+ " VALUES (@ParentID, @BlendID, @Volume);";

			m_dbBlendImpDataCommand.Parameters.Add("@ParentID", OleDbType.Integer);
			m_dbBlendImpDataCommand.Parameters.Add("@BlendID", OleDbType.SmallInt);
			m_dbBlendImpDataCommand.Parameters.Add("@Volume", OleDbType.Single);

			m_dbBlendImpDataCommand.Prepare();
		}
		
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bReturn = true;
			List<string> lstFields = null;
			string strField = "";
			short nBlendImpNum = 0;
			const string ksBLEND = "Blends";
			const string ksIMPURITIES = "Impurities";
			byte nIsBlend = 0;
			int nTankID = 0;
			int nTAnkTag = 0;
			string strTankName = "";
			short nSimNum = 0;
			float fSimTime = 0;
			float fBuffLevel = 0;
			float fTemp = 0;
			string sBlendImp = "";

			try
			{
				if (m_dbCommand == null)
				{
					PrepareDBCommand();
				}

				if (false == string.IsNullOrWhiteSpace(strLine))
				{
					if (m_bDataStarted == false)
					{
						// The separator line only switches parsing on; it is not itself parsed.
						m_bDataStarted = (strLine.IndexOf("----------------") != -1);
					}
					else if (m_bDataStarted && (-1 != strLine.IndexOf('|')))
					{
						// Fields by position: 0 type, 1 tank, 2 sim number, 3 time, and from 4 on
						// one comma-separated value entry each.
						lstFields = Utils.ExtractDelimitedStringsList(strLine, '|', false, true);

						for (int x = 0; x < lstFields.Count; x++)
						{
							strField = lstFields[x];
							if (0 == x)
							{ // Definition Type (Blends, Impurities)
								// Any other text leaves nIsBlend at 0, so the line is handled as
								// impurities.
								if (strField.Equals( ksBLEND))
								{
									nIsBlend = 1;
								}
								else if (strField.Equals( ksIMPURITIES))
								{
									nIsBlend = 0;
								}
							}
							else if (1 == x)
							{ // Tank
								if (m_dictTankNameToTankID.ContainsKey(strField))
								{
									nTankID = m_dictTankNameToTankID[strField];
								}
								else
								{
									// An unknown tank is looked up by description; if no nonzero
									// tag comes back, nothing is inserted or cached, so the lookup
									// is tried again the next time this name appears.
									nTAnkTag = 0;
									if (RetrieveTagFromDescription(Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, strField, ref nTAnkTag))
									{
										GetReferenceFromTag(nTAnkTag, Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, ref nTankID);
									}
									if (nTAnkTag != 0)
									{
										GetItemDescription(nTAnkTag, ref strTankName);

										nTankID = this.m_nNextTankID;
										m_dbCommand.Parameters[0].Value = (short)nTankID;
										m_dbCommand.Parameters[1].Value = strTankName;
										m_dbCommand.Parameters[2].Value = nTAnkTag;
										m_dbCommand.ExecuteNonQuery();

										m_dictTankNameToTankID.Add(strField, nTankID);
										this.m_nNextTankID++;
									}
								}
							}
							else if (2 == x)
							{ // Sim
								nSimNum = (short)Utils.FastParseInt(strField);
							}
							else if (3 == x)
							{ // Sim Time
								fSimTime = Utils.FastParseFloat(strField);
								// The buffer level restarts at 0 for each line and sums only this
								// line's blend values.
								fBuffLevel = 0;
								if (nIsBlend == 1) // Blend
								{
									m_nRecID++;
								}
							}
							else if (x >= 4)
							{ // Value, Flag
								// Item 0 of each entry is the number; the name is item 2 for
								// blends and item 1 for impurities. Example: blend entries with
								// values 3.0 and 4.5 give BufferLevel 7.5 and two volume rows
								// sharing one ParentID.
								List<string> lstNums = Utils.ExtractDelimitedStringsList(strField, ',', false, true);
								fTemp = Utils.FastParseFloat(lstNums[0]);
								if (nIsBlend == 1)
								{
									sBlendImp = lstNums[2];
									fBuffLevel += fTemp;
								}
								else
								{
									sBlendImp = lstNums[1];
								}

								string sKey = string.Format("{0}|{1}", nTankID.ToString(), sBlendImp);

								if (m_dictBlendNameToBlendID.ContainsKey(sKey))
								{
									nBlendImpNum = m_dictBlendNameToBlendID[sKey];
								}
								else
								{
									// A name first met in this tank gets the next ID and one
									// definition row.
									nBlendImpNum = this.m_nNextBlendID;
									this.m_dictBlendNameToBlendID[sKey] = nBlendImpNum;
									this.m_nNextBlendID++;

									m_dbBlendImpCommand.Parameters[0].Value = nBlendImpNum;
									m_dbBlendImpCommand.Parameters[1].Value = sBlendImp;
									m_dbBlendImpCommand.Parameters[2].Value = nIsBlend;
									m_dbBlendImpCommand.Parameters[3].Value = (short)nTankID;
									m_dbBlendImpCommand.ExecuteNonQuery();
								}

								m_dbBlendImpDataCommand.Parameters[0].Value = m_nRecID;
								m_dbBlendImpDataCommand.Parameters[1].Value = nBlendImpNum;
								m_dbBlendImpDataCommand.Parameters[2].Value = fTemp;
								m_dbBlendImpDataCommand.ExecuteNonQuery();
							}
						}

						// Only Blends lines write a tank data row, after all value fields have
						// been summed.
						if (nIsBlend == 1)
						{
							m_dbTankDataCommand.Parameters[0].Value = m_nRecID;
							m_dbTankDataCommand.Parameters[1].Value = nTankID;
							m_dbTankDataCommand.Parameters[2].Value = nSimNum;
							m_dbTankDataCommand.Parameters[3].Value = fSimTime;
							m_dbTankDataCommand.Parameters[4].Value = fBuffLevel;
							m_dbTankDataCommand.ExecuteNonQuery();
						}
					}
				}

			}
			catch (System.Exception ex)
			{
				// Any failure is traced when error tracing is on and reported as false; rows
				// already inserted for this line are not removed here.
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bReturn = false;
			}

			return bReturn;
		}
	}
}
