using System;
using System.Data;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// WAF-175
	/// </summary>
	public class ResultsCustomerFleet: ResultsBase
	{
		/// <summary>
		/// The database command for issuing commands directed to the OleDB data provider.
		/// </summary>
		protected OleDbCommand m_dbDataCommand;
		/// <summary>
		/// To keep track of arbitrarily assigned ID's for each distinct customer in the cargo data.
		/// </summary>
		protected int m_nCustomerID;

		/// <summary>
		/// The default constructor. Sets our stream to be the customer fleet summary.
		/// </summary>
		public ResultsCustomerFleet()
		{
			// Each instance handles exactly one stream, so the base class can route customer fleet
			// summary lines here by this number.
			m_nStreamNum = SimStreams.Nums.eCustomerFleetSummary;
		}

		/// <summary>
		/// Clean up this object and its allocated resources.
		/// </summary>
		public override void Dispose()
		{
			// Releases the base command first; the data command is created separately in
			// PrepareDBCommand and must be released here as well.
			base.Dispose();
			if (m_dbDataCommand != null)
			{
				m_dbDataCommand.Dispose();
				m_dbDataCommand = null;
			}
		}

		/// <summary>
		/// Do the standard OleDbCommand preparation and then assign ours as being
		/// specific to ResultsCustomerFleetSummary.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			// Call BASE CLASS
			base.PrepareDBCommand();

			// NOTE: We do not use a ParameterDirection.ReturnValue parameter as allowed by MS-Access because
			// they are NOT supported by the .NET Framework Data Provider for OLE DB (OleDb).
			m_dbCommand.CommandText = "INSERT INTO ResultsCustomerFleetSummary ([ID], [Description]) VALUES (@ID, @Description)";
			// OleDb binds parameters by position, not by name, so the order of these Add calls
			// must match the VALUES list.
			m_dbCommand.Parameters.Add("@ID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@Description", System.Data.OleDb.OleDbType.BSTR);
			m_dbCommand.Prepare();

			// A second command is needed because each customer header row and its monthly rows go
			// to different tables; it shares the manager's connection and transaction so both
			// inserts commit or roll back together.
			m_dbDataCommand = new OleDbCommand();
			m_dbDataCommand.Connection = m_Manager.DBConnection;
			m_dbDataCommand.Transaction = m_Manager.DBTransaction;

			// NOTE: We do not use a ParameterDirection.ReturnValue parameter as allowed by MS-Access because
			// they are NOT supported by the .NET Framework Data Provider for OLE DB (OleDb).
			m_dbDataCommand.CommandText = "INSERT INTO ResultsCustomerFleetSummaryData ([ID], [Month], [NumLoads], [CumTotal], [LoadingDays], [RoundTripping], [Queuing], [Idling], [ConnectionTime], [BerthingDelays]) VALUES (@ID, @Month, @NumLoads, @CumTotal, @LoadingDays, @RoundTripping, @Queuing, @Idling, @ConnectionTime, @BerthingDelays)";
			// Positional binding again: ID, Month and the eight figures must stay in the same
			// order as the column list.
			m_dbDataCommand.Parameters.Add("@ID", System.Data.OleDb.OleDbType.SmallInt);
			m_dbDataCommand.Parameters.Add("@Month", System.Data.OleDb.OleDbType.SmallInt);
			m_dbDataCommand.Parameters.Add("@NumLoads", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@CumTotal", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@LoadingDays", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@RoundTripping", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@Queuing", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@Idling", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@ConnectionTime", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@BerthingDelays", System.Data.OleDb.OleDbType.Single);
			m_dbDataCommand.Prepare();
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
			string strLoadingLabel = "";
			int nStartPos, nMonth = 0;
			float fNumLoads = 0, fCumTotal = 0, fLoadingDays = 0;
			float fRoundTripping = 0, fQueuing = 0, fIdling = 0;
			float fConnectionTime = 0, fBerthingDelays = 0;

			try
			{
				// Prepare the database command object (if not already done)
				if (m_dbCommand == null)
					PrepareDBCommand();

				// Make sure this thing is not a delimiter...
				if ((strLine.Length > 0) && (strLine.IndexOf("CUSTOMER FLEET SUMMARY") == -1)
				&& (strLine.IndexOf("=============") == -1)
				&& (strLine.IndexOf("Nr. Loads") == -1) && (strLine.IndexOf("| Times") == -1) && (strLine.IndexOf("-----") == -1))
				{
					// A customer header line starts a new group, and every data line that follows
					// is stored under this customer's ID until the next header.
					if (strLine.IndexOf("Customer :") != -1)
					{
						nStartPos = strLine.IndexOf(':');
						strLoadingLabel = strLine.Substring(nStartPos + 1).Trim();
						// Increment the customer ID...
						m_nCustomerID++;
						// The counter is incremented before the insert, so the first customer gets
						// ID 1 and each data row reuses the most recent ID.
						m_dbCommand.Parameters[0].Value = m_nCustomerID;
						m_dbCommand.Parameters[1].Value = strLoadingLabel;
						m_dbCommand.ExecuteNonQuery();
					}
					else
					{
						// Extract the fields from the entry line...
						arrFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

						// Make sure we have the correct number...
						if (arrFields.Count != 11)
							CustomExceptions.ThrowInvalidNumberOfFieldsException(11, (int) m_nStreamNum, strLine);
	
						// Read the values into the category parameters...
						for (int i=1; i < 10; i++)
						{
							// Field 0 and field 10 are skipped because the line begins and ends
							// with '|', leaving empty outer fields around the nine values.
							strField = arrFields[i];

							switch (i)
							{
								case 1: nMonth = Utils.FastParseInt(strField); break;
								case 2: fNumLoads       = Utils.FastParseFloat(strField); break;
								case 3: fCumTotal       = Utils.FastParseFloat(strField); break;
								case 4: fLoadingDays    = Utils.FastParseFloat(strField); break;
								case 5: fRoundTripping  = Utils.FastParseFloat(strField); break;
								case 6: fQueuing        = Utils.FastParseFloat(strField); break;
								case 7: fIdling         = Utils.FastParseFloat(strField); break;
								case 8: fConnectionTime = Utils.FastParseFloat(strField); break;
								case 9: fBerthingDelays = Utils.FastParseFloat(strField); break;
							}
						}

						// Ready to do the database update...
						m_dbDataCommand.Parameters[0].Value = m_nCustomerID;
						// m_nCustomerID stays 0 if data lines appear before any customer header,
						// so those rows are stored under ID 0.
						m_dbDataCommand.Parameters[1].Value = nMonth;
						m_dbDataCommand.Parameters[2].Value = fNumLoads;
						m_dbDataCommand.Parameters[3].Value = fCumTotal;
						m_dbDataCommand.Parameters[4].Value = fLoadingDays;
						m_dbDataCommand.Parameters[5].Value = fRoundTripping;
						m_dbDataCommand.Parameters[6].Value = fQueuing;
						m_dbDataCommand.Parameters[7].Value = fIdling;
						m_dbDataCommand.Parameters[8].Value = fConnectionTime;
						m_dbDataCommand.Parameters[9].Value = fBerthingDelays;
						m_dbDataCommand.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);

				// Any parse or database failure is reported only as a false return; earlier
				// inserts for the stream are not undone here.
				bResult = false;
			}

			return bResult;
		}

	}
}
