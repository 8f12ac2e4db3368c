using System;
using System.Data.OleDb;
using System.Collections;
           
namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Opportunity maintenance statistics.
	/// </summary>
	public class ResultsOpportunityMaintenance : ResultsBase
	{
		/// <summary>
		/// Have we received any data yet?
		/// </summary>
		protected bool m_bDataStarted;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ResultsOpportunityMaintenance()
			: base()
		{
            m_nStreamNum = SimStreams.Nums.eOpportunityMaintenance;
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
			m_dbCommand.CommandText = "INSERT INTO ResultsOpportunityMaintenance"
				                    + " ([Tag], [ID], [Description], [OpportuneReplacements], [UnscheduledFailures]) "
                                    + "VALUES (@Tag, @ID, @Description, @OpportuneReplacements, @UnscheduledFailures)";
			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@OpportuneReplacements", OleDbType.Single);
			m_dbCommand.Parameters.Add("@UnscheduledFailures", OleDbType.Single);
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
			int nTag = 0;
			short nID = 0;
			string desc = "";
			float opp = 0, failures = 0;
			int x = 0;

			try
			{
				// The command is prepared on first use so the manager's connection and transaction
				// are in place by then.
				if (m_dbCommand == null) { PrepareDBCommand(); }

				if (!m_bDataStarted)
				{
					// The very first line of the stream is always discarded as a header, whatever
					// it contains.
					m_bDataStarted = true; // We just want to skip the first data line.
				}
				else
				{
					// Every later line must split into exactly 4 fields: ID, description,
					// opportune replacements, unscheduled failures.
					strItems = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					if (strItems.Count != 4)
						CustomExceptions.ThrowInvalidNumberOfFieldsException(4, (int)m_nStreamNum, strLine);

					// First, retrieve data for report.
					for (x = 0; x < strItems.Count; x++)
					{
						strData = strItems[x];

						switch (x)
						{
							case 0:
								// The ID is cast to short to match the SmallInt column.
								nID = (short)Utils.FastParseInt(strData);
								break;
							case 1:
								desc = strData;
								break;
							case 2:
								opp = Utils.FastParseFloat(strData);
								break;
							case 3:
								failures = Utils.FastParseFloat(strData);
								break;
						}
					}

                    // Only these component hierarchy types are searched when mapping the ID to a
                    // tag.
                    ArrayList componentTypes = new ArrayList();
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                    componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);
                    // The boolean result is ignored here, so an unresolved ID still inserts a row
                    // with whatever nTag then holds.
                    RetrieveTagFromReference(nID, componentTypes, ref nTag, false);

					// Now write data to DB.
					m_dbCommand.Parameters[0].Value = nTag;
					m_dbCommand.Parameters[1].Value = nID;
					m_dbCommand.Parameters[2].Value = desc;
					m_dbCommand.Parameters[3].Value = opp;
					m_dbCommand.Parameters[4].Value = failures;
					m_dbCommand.ExecuteNonQuery();
				}
			}
			catch (Exception exc)
			{
                if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(exc.Message+exc.StackTrace);
				}
				bSuccess = false;
			}

			return bSuccess;
		}
	}
}
