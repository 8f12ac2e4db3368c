using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// WAF-176
	/// </summary>
	public class ResultsDetailedCargoStatistics: ResultsBase
	{
		/// <summary>
		/// Parsed from each CARGO TIMES header and applied to every data row until the next header.
		/// </summary>
		protected int m_nCycleNumber;
		/// <summary>
		/// The database command for issuing commands directed to the OleDB data provider.
		/// </summary>
		protected OleDbCommand m_dbShuttlesCommand;
		/// <summary>
		/// The database command for issuing commands directed to the OleDB data provider.
		/// </summary>
		protected OleDbCommand m_dbCustomersCommand;
		/// <summary>
		/// Increases across all cycles, so it records the file order of every data row for the
		/// whole run.
		/// </summary>
		protected int m_nOrderIndex;

		/// <summary>
		/// Map shuttle and customer labels to small IDs handed out in order of first appearance;
		/// the labels are written only once, at the end.
		/// </summary>
		protected System.Collections.Hashtable m_hashShuttles = new Hashtable();
		protected System.Collections.Hashtable m_hashCustomers = new Hashtable();
		/// <summary>
		/// Int16 matches the SmallInt columns; more than 32767 distinct labels would wrap the
		/// counter.
		/// </summary>
		protected Int16 m_nLastShuttleID;
		protected Int16 m_nLastCustomerID;

		/// <summary>
		/// The default constructor. Sets our stream to be the detailed cargo statistics.
		/// </summary>
		public ResultsDetailedCargoStatistics()
		{
			m_nStreamNum = SimStreams.Nums.eDetailedCargoStats;
		}

		/// <summary>
		/// Clean up this object and its allocated resources.
		/// </summary>
		public override void Dispose()
		{
			if (m_dbShuttlesCommand != null)
				m_dbShuttlesCommand.Dispose();
			if (m_dbCustomersCommand != null)
				m_dbCustomersCommand.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Do the standard OleDbCommand preparation and then assign ours as being
		/// specific to ResultsDetailedCargoStatistics.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			// Call BASE CLASS
			base.PrepareDBCommand();

			// NOTE: We do not use a ParameterDirection.ReturnValue parameter as allowed by MS-Access because
			// they are NOT supported by the .NET Framework Data Provider for OLE DB (OleDb).
			m_dbShuttlesCommand = new OleDbCommand();
			// Both lookup commands join the manager's connection and transaction so the label
			// tables are committed together with the data rows.
			m_dbShuttlesCommand.Connection = m_Manager.DBConnection;
			m_dbShuttlesCommand.Transaction = m_Manager.DBTransaction;
			m_dbShuttlesCommand.CommandText = "INSERT INTO ResultsDetailedCargoStatisticsShuttles ([ShuttleID], [Description]) VALUES (@ShuttleID, @Description)";
			m_dbShuttlesCommand.Parameters.Add("@ShuttleID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbShuttlesCommand.Parameters.Add("@Description", System.Data.OleDb.OleDbType.BSTR);
			m_dbShuttlesCommand.Prepare();

			m_dbCustomersCommand = new OleDbCommand();
			m_dbCustomersCommand.Connection = m_Manager.DBConnection;
			m_dbCustomersCommand.Transaction = m_Manager.DBTransaction;
			m_dbCustomersCommand.CommandText = "INSERT INTO ResultsDetailedCargoStatisticsCustomers ([CustomerID], [Description]) VALUES (@CustomerID, @Description)";
			m_dbCustomersCommand.Parameters.Add("@CustomerID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCustomersCommand.Parameters.Add("@Description", System.Data.OleDb.OleDbType.BSTR);
			m_dbCustomersCommand.Prepare();

			// NOTE: We do not use a ParameterDirection.ReturnValue parameter as allowed by MS-Access because
			// they are NOT supported by the .NET Framework Data Provider for OLE DB (OleDb).
			m_dbCommand.CommandText = "INSERT INTO ResultsDetailedCargoStatisticsData ([OrderIndex], [Cycle], [ShuttleID], [CustomerID], [ActualArrivalTime], [ScheduledArrivalTime], [ActualDepartureTime], [ScheduledDepartureTime], [ActualDelayTime], [EarlinessOfDeparture]) VALUES (@OrderIndex, @Cycle, @ShuttleID, @CustomerID, @ActualArrivalTime, @ScheduledArrivalTime, @ActualDepartureTime, @ScheduledDepartureTime, @ActualDelayTime, @EarlinessOfDeparture)";
			// Parameter order must match the VALUES list, because OleDb binds by position.
			m_dbCommand.Parameters.Add("@OrderIndex", System.Data.OleDb.OleDbType.Integer);
			m_dbCommand.Parameters.Add("@Cycle", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@ShuttleID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@CustomerID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@ActualArrivalTime", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@ScheduledArrivalTime", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@ActualDepartureTime", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@ScheduledDepartureTime", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@ActualDelayTime", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@EarlinessOfDeparture", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Prepare();
		}

		/// <summary>
		/// Interprets the given simulator output line.
		/// </summary>
		/// <param name="strLine">A single string (Line, entire record, whatever you want to call it) to interpret.</param>
		/// <returns>True upon success, False otherwise</returns>
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bResult = true;
			StringArrayList arrFields = null;
			string strField = "";
			Int16 nShuttleID = 0;
			Int16 nCustomerID = 0;
			float fActualArrivalTime = 0, fScheduledArrivalTime = 0;
			float fActualDepartureTime = 0, fScheduledDepartureTime = 0;
			float fActualDelayTime = 0, fEarlinessOfDeparture = 0;

			try
			{
				// Prepare the database command object (if not already done)
				if (m_dbCommand == null)
					PrepareDBCommand();

				// Lines are trimmed here, so the header and delimiter checks below match
				// regardless of indentation.
				strLine = strLine.Trim();

				// Make sure this thing is not a delimiter...
				if (strLine.IndexOf("CARGO TIMES (Simulation") != -1)
				{
					// The last character is cut off before the cycle number is read, which drops
					// the closing bracket that follows the number.
					Utils.ExtractData(strLine.Substring(0, strLine.Length-1), "CARGO TIMES (Simulation", " ", ref m_nCycleNumber);
				}
				else if ((strLine.Length > 0) && (strLine.IndexOf("====================") == -1)
					     && (strLine.IndexOf("| Actual Arrival|") == -1)
					     && (strLine.IndexOf("| Departure  ") == -1) && (strLine.IndexOf("|-----------------------") == -1))
				{
					// Extract the fields from the entry line...
					arrFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// Make sure we have the correct number...
					if (arrFields.Count != 10)
						CustomExceptions.ThrowInvalidNumberOfFieldsException(10, (int) m_nStreamNum, strLine);

					// Read the values into the category parameters...
					for (int i=1; i < arrFields.Count - 1; i++)
					{
						// The loop runs from 1 to Count-2, skipping the empty fields that the
						// outer '|' characters produce at each end.
						strField = arrFields[i];

						switch (i)
						{
							case 1:
								// For the shuttle (aka plan), we see if we have seen it before...
								if (m_hashShuttles.ContainsKey(strField))
									nShuttleID = (Int16) m_hashShuttles[strField];
								else
								{
									// IDs start at 1, and a repeated label always maps back to the
									// ID it was first given.
									m_nLastShuttleID++;
									m_hashShuttles.Add(strField, m_nLastShuttleID);
									nShuttleID = m_nLastShuttleID;
								}
								break;

							case 2:
								// For the customer (aka calendar), we see if we have seen it before...
								if (m_hashCustomers.ContainsKey(strField))
									nCustomerID = (Int16) m_hashCustomers[strField];
								else
								{
									m_nLastCustomerID++;
									m_hashCustomers.Add(strField, m_nLastCustomerID);
									nCustomerID = m_nLastCustomerID;
								}
								break;

							case 3: fActualArrivalTime      = Utils.FastParseFloat(strField); break;
							case 4: fScheduledArrivalTime   = Utils.FastParseFloat(strField); break;							
							case 5: fActualDepartureTime    = Utils.FastParseFloat(strField); break;
							case 6: fScheduledDepartureTime = Utils.FastParseFloat(strField); break;
							case 7: fActualDelayTime        = Utils.FastParseFloat(strField); break;
							case 8: fEarlinessOfDeparture   = Utils.FastParseFloat(strField); break;
						}
					}

					// Increment the record number...
					m_nOrderIndex++;

					// Ready to do the database update...
					m_dbCommand.Parameters[0].Value = m_nOrderIndex;
					// This is 0 until a CARGO TIMES header has been read.
					m_dbCommand.Parameters[1].Value = m_nCycleNumber;
					m_dbCommand.Parameters[2].Value = nShuttleID;
					m_dbCommand.Parameters[3].Value = nCustomerID;
					m_dbCommand.Parameters[4].Value = fActualArrivalTime;
					m_dbCommand.Parameters[5].Value = fScheduledArrivalTime;
					m_dbCommand.Parameters[6].Value = fActualDepartureTime;
					m_dbCommand.Parameters[7].Value = fScheduledDepartureTime;
					m_dbCommand.Parameters[8].Value = fActualDelayTime;
					m_dbCommand.Parameters[9].Value = fEarlinessOfDeparture;
					m_dbCommand.ExecuteNonQuery();
				}
			}
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);

				bResult = false;
			}

			return bResult;
		}

		/// <summary>
		/// At the end of the simulation, we will write out the shuttle and customer info to their tables.
		/// </summary>
		public override void SimulatorFinishedCleanUp()
		{
			// Runs once after the stream ends; the lookup commands exist only if PrepareDBCommand
			// ran, meaning at least one line was interpreted.
			IEnumerator myEnumerator = null;
			DictionaryEntry deEntry;
			Int16 nID = 0;
			string strLabel = "";

			try
			{
				// First the shuttles...
				myEnumerator = m_hashShuttles.GetEnumerator();
				while (myEnumerator.MoveNext())
				{
					// Hashtable iteration order is not defined, so rows are inserted in no
					// particular order; the IDs carry the meaning.
					if (myEnumerator.Current != null)
					{
						deEntry = (DictionaryEntry) myEnumerator.Current;
						strLabel = (string) deEntry.Key;
						nID = (Int16) deEntry.Value;

						// Ready to do the database update...
						m_dbShuttlesCommand.Parameters[0].Value = nID;
						m_dbShuttlesCommand.Parameters[1].Value = strLabel;
						m_dbShuttlesCommand.ExecuteNonQuery();
					}
				}

				// Now the customers...
				myEnumerator = m_hashCustomers.GetEnumerator();
				while (myEnumerator.MoveNext())
				{
					if (myEnumerator.Current != null)
					{
						deEntry = (DictionaryEntry) myEnumerator.Current;
						strLabel = (string) deEntry.Key;
						nID = (Int16) deEntry.Value;

						// Ready to do the database update...
						m_dbCustomersCommand.Parameters[0].Value = nID;
						m_dbCustomersCommand.Parameters[1].Value = strLabel;
						m_dbCustomersCommand.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				// A failure partway through leaves some label rows written and the rest missing,
				// and the caller gets no indication of it.
				if (MainForm.GetTraceSwitch().TraceError)
					System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
			}
		}
	}
}
