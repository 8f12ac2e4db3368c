/*
 * Turns the operating expenditure table of the simulator output into one database row per
 * interval. Header lines are skipped until a dashed marker line appears. After that, every line
 * without dashes is split on '|' into fifteen fields, and six mean/standard deviation pairs are
 * stored together with an interval number. The INSERT command is built and prepared once, on the
 * first line, and reused for every row. The interval number comes from a counter kept on the
 * instance rather than from the line itself.
 */
using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
    /// Operating expenditure (opex) data - one record per interval of simulation.
	/// </summary>
    public class ResultsOperatingExpenditureData : ResultsBase
	{
		/// <summary>
		/// First data row has started?
		/// </summary>
		protected bool m_bDataStarted;

		/// <summary>
		/// Current interval number.
		/// </summary>
		protected int m_nIntervalNum = 1;

        public ResultsOperatingExpenditureData()
			: base()
		{
            m_nStreamNum = SimStreams.Nums.eOpex;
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
            // OleDb binds parameters by position, not by name, so the Add calls below must stay in
            // the same order as the placeholders in this statement.
            m_dbCommand.CommandText = "INSERT INTO ResultsOperatingExpenditureData ([Interval], [ManhoursMean], [ManhoursStDev], [SparesMean], [SparesStDev], [SupportMean], [SupportStDev], [ConsumablesMean], [ConsumablesStDev], [TransportMean], [TransportStDev], [MobDemobMean], [MobDemobStDev]) VALUES (@Interval, @ManhoursMean, @ManhoursStDev, @SparesMean, @SparesStDev, @SupportMean, @SupportStDev, @ConsumablesMean, @ConsumablesStDev, @TransportMean, @TransportStDev, @MobDemobMean, @MobDemobStDev)";
			m_dbCommand.Parameters.Add("@Interval", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@ManhoursMean", OleDbType.Single);
			m_dbCommand.Parameters.Add("@ManhoursStDev", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SparesMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SparesStDev", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SupportMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SupportStDev", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ConsumablesMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ConsumablesStDev", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TransportMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TransportStDev", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MobDemobMean", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MobDemobStDev", OleDbType.Single);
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
			int nInterval = 0;
			float manhoursMean = 0, spareMean = 0, supportMean = 0, consumablesMean = 0, transportMean = 0, mobDemobMean = 0;
            float manhoursStdev = 0, spareStdev = 0, supportStdev = 0, consumablesStdev = 0, transportStdev = 0, mobDemobStdev = 0;
			int x = 0;

			try
			{
				if (m_dbCommand == null) { PrepareDBCommand(); }

				// Nothing is stored until a line containing "----|-----" arrives. That marker line
				// only sets the flag and is not itself stored.
				if (!m_bDataStarted)
				{
					m_bDataStarted = (strLine.IndexOf("----|-----") != -1);
				}
				else
				{
					if (strLine.IndexOf("-----") == -1) // Not a separator line
					{
						// Field 0 and field 14 are never read, and field 1 only triggers the
						// interval counter, so its text is ignored. Fields 2 to 13 hold means and
						// standard deviations in pairs. A row with any count other than 15 is
						// passed to ThrowInvalidNumberOfFieldsException.
						strItems = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
						if (strItems.Count != 15)
							CustomExceptions.ThrowInvalidNumberOfFieldsException(15, (int)m_nStreamNum, strLine);

						// First, retrieve data for report.
						for (x = 0; x < strItems.Count; x++)
						{
							strData = strItems[x];

							switch (x)
							{
								case 1:
									// The counter starts at 1 and advances once per data row, so
									// the third stored row gets interval 3 whatever field 1
									// contains.
									nInterval = m_nIntervalNum++;
									break;
								case 2:
                                    manhoursMean = Utils.FastParseFloat(strData);
									break;
								case 3:
                                    manhoursStdev = Utils.FastParseFloat(strData);
									break;
								case 4:
                                    spareMean = Utils.FastParseFloat(strData);
									break;
								case 5:
                                    spareStdev = Utils.FastParseFloat(strData);
									break;
								case 6:
                                    consumablesMean = Utils.FastParseFloat(strData);
									break;
								case 7:
                                    consumablesStdev = Utils.FastParseFloat(strData);
									break;
								case 8:
                                    supportMean = Utils.FastParseFloat(strData);
									break;
								case 9:
                                    supportStdev = Utils.FastParseFloat(strData);
									break;
								case 10:
                                    transportMean = Utils.FastParseFloat(strData);
									break;
								case 11:
                                    transportStdev = Utils.FastParseFloat(strData);
									break;
								case 12:
                                    mobDemobMean = Utils.FastParseFloat(strData);
									break;
								case 13:
                                    mobDemobStdev = Utils.FastParseFloat(strData);
									break;
							}
						}

						// Now write data to DB.
						m_dbCommand.Parameters[0].Value = nInterval;
						m_dbCommand.Parameters[1].Value = manhoursMean;
						m_dbCommand.Parameters[2].Value = manhoursStdev;
                        // The row lists consumables before support, but the INSERT lists support
                        // before consumables. Each variable is assigned to the parameter that
                        // matches its name, so keep this mapping if either order changes.
                        m_dbCommand.Parameters[3].Value = spareMean;
                        m_dbCommand.Parameters[4].Value = spareStdev;
                        m_dbCommand.Parameters[5].Value = supportMean;
                        m_dbCommand.Parameters[6].Value = supportStdev;
                        m_dbCommand.Parameters[7].Value = consumablesMean;
                        m_dbCommand.Parameters[8].Value = consumablesStdev;
                        m_dbCommand.Parameters[9].Value = transportMean;
                        m_dbCommand.Parameters[10].Value = transportStdev;
                        m_dbCommand.Parameters[11].Value = mobDemobMean;
                        m_dbCommand.Parameters[12].Value = mobDemobStdev;
						m_dbCommand.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(exc.Message+exc.StackTrace);
				}
				// By the time any later step fails, the interval counter has already advanced. For
				// example, if row 4 throws on insert, the next good row is stored as interval 5,
				// and interval 4 never appears.
				bSuccess = false;
			}

			return bSuccess;
		}
	}
}
