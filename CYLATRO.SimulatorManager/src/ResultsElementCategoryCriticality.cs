using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Relative Losses	Mean Failures	Absolute Losses Mean	MTBF
	/// </summary>
	public class ResultsElementCategoryCriticalityItem
	{
		// Each item gets a category name...
		protected string m_strCategory = "";
		// And ALL the results that were created for each category...
		protected float m_fRelativeLosses = 0;
		/// <summary>
		/// Plain holder for one parsed category row; the values are stored exactly as the simulator
		/// printed them.
		/// </summary>
		protected float m_fMeanFailures = 0;
		protected float m_fAbsoluteLossMean = 0;
		protected float m_fMTBF = 0;

		// Properties to get these values from this object
		public string Category
		{
			get { return m_strCategory; }
			set { m_strCategory = value; }
		}
		public float RelativeLosses
		{
			get { return m_fRelativeLosses; }
			set { m_fRelativeLosses = value; }
		}
		public float MeanFailures
		{
			get { return m_fMeanFailures; }
			set { m_fMeanFailures = value; }
		}
		public float AbsoluteLossMean
		{
			get { return m_fAbsoluteLossMean; }
			set { m_fAbsoluteLossMean = value; }
		}
		public float MTBF
		{
			get { return m_fMTBF; }
			set { m_fMTBF = value; }
		}
	};

	/// <summary>
	/// WAF-181
	/// </summary>
	public class ResultsElementCategoryCriticality: ResultsBase
	{
		// NOTE: Each Split-Based stream will spawn a table with this number appended to the end in order
		// that multiple splits can be looked at simultaneously without screwing up each other. 
		protected int m_nSplitNumber;

		/// <summary>
		/// Every time we do SetUpForSplitData, we re-define our database schema with our own name.
		/// </summary>
		protected string m_strTableName = "";

		/// <summary>
		/// The caller can get the criticality items held here one at a time.
		/// </summary>
		protected ArrayList m_dataArray = new ArrayList();

		/// <summary>
		/// Stays false until the dashed rule line is seen; every line after that must be a data
		/// row.
		/// </summary>
		protected bool m_bDataStarted = false;

		/// <summary>
		/// The constructor.
		/// </summary>
		public ResultsElementCategoryCriticality()
		{
			m_nStreamNum = SimStreams.Nums.eElementCategoryCriticality;
			m_strTableName = "ResultsElementCategoryCriticality";
		}

		/// <summary>
		/// Clean up this object and its allocated resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// The caller will call this iteratively to get all of the data...
		/// </summary>
		/// <param name="nIndex">The callers's index through the array</param>
		/// <returns>The current item or until we reach the end of the array...</returns>
		public ResultsElementCategoryCriticalityItem GetNextCriticalityItem(ref int nIndex)
		{
			// Returns null and leaves nIndex unchanged once it is out of range, so a loop like
			// while ((x = Get(ref i)) != null) ends cleanly.
			ResultsElementCategoryCriticalityItem resItem = null;

			// Always bounds-check arithmetic...
			if (nIndex >= 0 && nIndex < m_dataArray.Count)
			{
				resItem = (ResultsElementCategoryCriticalityItem) m_dataArray[nIndex];
				nIndex++;
			}

			return resItem;
		}

		/// <summary>
		/// Sets up a database table to hold the split-based results.
		/// </summary>
		/// <param name="nSplitNumber">The split number</param>
		public void SetUpForSplitData(int nSplitNumber, SimStreams.Nums nStreamNum)
		{
			OleDbCommand dbCreateCommand = null;
			string strCommand = "";

			try
			{
				// Must be called before the first line is interpreted, because PrepareDBCommand
				// builds its INSERT from m_strTableName only once.
				m_nSplitNumber = nSplitNumber;
				m_nStreamNum = nStreamNum;
				m_strTableName = String.Format("ResultsElementCategoryCriticalitySplit{0}", nSplitNumber);

				dbCreateCommand = new OleDbCommand();
				dbCreateCommand.Connection = m_Manager.DBConnection;
				dbCreateCommand.Transaction = m_Manager.DBTransaction;

				// Category is the primary key, so a category name that appears twice in the stream
				// fails that line's insert.
				strCommand = "CREATE TABLE " + m_strTableName + " (Category TEXT(255) CONSTRAINT ElementCategoryCriticality_PK PRIMARY KEY, RelativeLosses SINGLE, MeanFailures SINGLE, AbsoluteLossMean SINGLE, MTBF SINGLE)";

				dbCreateCommand.CommandText = strCommand;
				dbCreateCommand.ExecuteNonQuery();

				// If ExecuteNonQuery throws, for example because the table already exists from an
				// earlier run, the error is only traced and the command is disposed in finally.
				if (dbCreateCommand != null)
				{
					dbCreateCommand.Dispose();
					dbCreateCommand = null;
				}
			}
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
			}
			finally
			{
				if (dbCreateCommand != null)
				{
					dbCreateCommand.Dispose();
					dbCreateCommand = null;
				}
			}
		}

		/// <summary>
		/// Do the standard OleDbCommand preparation and then assign ours.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			// Call BASE CLASS
			base.PrepareDBCommand();

			// NOTE: We do not use a ParameterDirection.ReturnValue parameter as allowed by MS-Access because
			// they are NOT supported by the .NET Framework Data Provider for OLE DB (OleDb).
			m_dbCommand.CommandText = "INSERT INTO " + m_strTableName + " ([Category], [RelativeLosses], [MeanFailures], [AbsoluteLossMean], [MTBF]) VALUES (@Category, @RelativeLosses, @MeanFailures, @AbsoluteLossMean, @MTBF)";
			// Positional binding: the parameter order must follow the column list above.
			m_dbCommand.Parameters.Add("@Category", System.Data.OleDb.OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@RelativeLosses", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@MeanFailures", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@AbsoluteLossMean", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@MTBF", System.Data.OleDb.OleDbType.Single);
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
			ResultsElementCategoryCriticalityItem resItem = null;
			StringArrayList arrFields = null;
			string strField = "";

			try
			{

				// Prepare the database command object (if not already done)
				if (m_dbCommand == null)
					PrepareDBCommand();

				// Once we hit the dashes ------, the data begins on the next line...
				if (!m_bDataStarted)
				{
					// The dashed line itself is consumed and stored nothing; any header text
					// before it is ignored.
					if (strLine.IndexOf("---------------------") != -1)
						m_bDataStarted = true;
				}
				else
				{
					// Extract the fields from the entry line...
					arrFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// Make sure we have the correct number...
					if (arrFields.Count != 5)
						CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int) m_nStreamNum, strLine);
	
					// Create the object...
					resItem = new ResultsElementCategoryCriticalityItem();

					// Read the values into the category parameters...
					for (int i=0; i < arrFields.Count; i++)
					{
						// Unlike the other streams, field 0 holds data here, so the line is
						// expected to have no leading '|'.
						strField = arrFields[i];

						switch(i)
						{
							case 0: resItem.Category = strField; break;
							case 1: resItem.RelativeLosses = Utils.FastParseFloat(strField); break;
							case 2: resItem.MeanFailures = Utils.FastParseFloat(strField); break;
							case 3: resItem.AbsoluteLossMean = Utils.FastParseFloat(strField); break;
							case 4: resItem.MTBF = Utils.FastParseFloat(strField); break;
						}
					}

					// Ready to do the database update...
					m_dbCommand.Parameters[0].Value = resItem.Category;
					m_dbCommand.Parameters[1].Value = resItem.RelativeLosses;
					m_dbCommand.Parameters[2].Value = resItem.MeanFailures;
					m_dbCommand.Parameters[3].Value = resItem.AbsoluteLossMean;
					m_dbCommand.Parameters[4].Value = resItem.MTBF;
					m_dbCommand.ExecuteNonQuery();

					m_dataArray.Add(resItem);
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

	}

}
