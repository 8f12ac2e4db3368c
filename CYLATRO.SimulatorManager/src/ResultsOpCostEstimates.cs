using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Operating cost (op cost) estimates - one record per year of simulation.
	/// </summary>
	public class ResultsOpCostEstimates : ResultsBase
	{
		/// <summary>
		/// First data row has started?
		/// </summary>
		protected bool m_bDataStarted;

		/// <summary>
		/// Flag that we're skipping annual op cost estimates.
		/// </summary>
		protected bool m_bSkippingAnnualOpCostEstimates;

		/// <summary>
		/// Sets the stream number this interpreter handles; the DB command is prepared lazily on
		/// the first line.
		/// </summary>
		public ResultsOpCostEstimates()
			: base()
		{
			m_nStreamNum = SimStreams.Nums.eOpCostEstimates;
		}

		/// <summary>
		/// Dispose of resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}


		/// <summary>
		/// Prepare database save command.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();
			m_dbCommand.CommandText = "INSERT INTO ResultsOpCostEstimates ([Year], [Manhours], [Spares], [Consumables], [Support], [Transport], [MobDemob], [Total]) VALUES (@Year, @Manhours, @Spares, @Consumables, @Support, @Transport, @MobDemob, @Total)";
			// Parameters are filled by position later, so their order must match the column order
			// in the INSERT.
			m_dbCommand.Parameters.Add("@Year", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@Manhours", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Spares", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Consumables", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Support", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Transport", OleDbType.Single);
			m_dbCommand.Parameters.Add("@MobDemob", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Total", OleDbType.Single);
			m_dbCommand.Prepare();
		}

		/// <summary>
		/// Interpret a simulator data line.
		/// </summary>
		/// <param name="strLine">Single, raw data line from simulator.</param>
		/// <param name="nStreamNum">If not null, the stream number being interpreted.</param>
		/// <returns>True if successful; false if any problem.</returns>
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bSuccess = true;
			StringArrayList strItems = null;
			string strData = "";
			short nYear = 0;
			float manhours = 0, spares = 0, consumables = 0, support = 0, transport = 0, mobDemob = 0, total = 0;
			float flData = 0;
			int x = 0;

			try
			{
				// The command is prepared on first use so the manager's connection and transaction
				// are in place by then.
				if (m_dbCommand == null) { PrepareDBCommand(); }

				// The "Sum" totals row and blank lines are skipped; any other non-blank line must
				// be a yearly data row.
				if (strLine.IndexOf("Sum") == -1 && !string.IsNullOrWhiteSpace(strLine)) // Not the total line
				{
					strLine = strLine.Trim();
					// A yearly row has 8 fields: year, six cost categories, and the total.
					strItems = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					if (strItems.Count != 8)
						CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);

					// First, retrieve data for report.
					for (x = 0; x < strItems.Count; x++)
					{
						strData = strItems[x];

						if (x == 0)
						{
							// The year is cast to short to match the SmallInt parameter; years
							// beyond the short range would wrap.
							nYear = (short)Utils.FastParseInt(strData);
						}
						else
						{
							flData = Utils.FastParseFloat(strData);

							switch (x)
							{
								case 1:
									manhours = flData;
									break;
								case 2:
									spares = flData;
									break;
								case 3:
									consumables = flData;
									break;
								case 4:
									support = flData;
									break;
								case 5:
									transport = flData;
									break;
								case 6:
									mobDemob = flData;
									break;
								case 7:
									total = flData;
									break;
							}
						}
					}

					// Now write data to DB.
					m_dbCommand.Parameters[0].Value = nYear;
					m_dbCommand.Parameters[1].Value = manhours;
					m_dbCommand.Parameters[2].Value = spares;
					m_dbCommand.Parameters[3].Value = consumables;
					m_dbCommand.Parameters[4].Value = support;
					m_dbCommand.Parameters[5].Value = transport;
					m_dbCommand.Parameters[6].Value = mobDemob;
					m_dbCommand.Parameters[7].Value = total;
					// Each yearly row becomes one database record.
					m_dbCommand.ExecuteNonQuery();
				}
			}
			catch (Exception exc)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(exc.Message+exc.StackTrace);
				}
				bSuccess = false;
			}

			return bSuccess;
		}
	}
}
