/*
 * Reads one pipe-delimited line of the passive-redundancy stream and inserts it as a row of
 * ResultsPassiveRedundancy. The insert command is prepared on first use and reused, with each
 * line's values assigned by parameter index. Six fields arrive, ID first, and a seventh column,
 * Tag, is resolved from that ID. A failure at any step is traced and turned into a false result.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

using Syvenor.Core;
using Syvenor.Core.CoreBase;
using Syvenor.PlantDataEditor;

namespace CYLATRO.SimulatorManager
{
	public class ResultsPassiveRedundancy : ResultsBase
	{
		#region Constructors & Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ResultsPassiveRedundancy()
		{
			m_nStreamNum = SimStreams.Nums.ePassiveRedundancy;
		}

		public override void Dispose()
		{
            base.Dispose();
		}
		#endregion // Constructors & Destructors

		#region Private Methods
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();
			// The three counts and the runtime are bound as Single, so fractional values such as
			// 2.5 are kept. The Add order must match the index assignments in
			// InterpretSimulatorDataLine.
			m_dbCommand.CommandText = "INSERT INTO ResultsPassiveRedundancy " +
				"([Tag], [ID], [Description], [NumFailsOnDemand], [NumPassiveFails], [NumSuccessfulTransitions], [MaxPotentialRuntime]) " +
				"VALUES (@Tag, @ID, @Description, @NumFailsOnDemand, @NumPassiveFails, @NumSuccessfulTransitions, @MaxPotentialRuntime)";

			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@NumFailsOnDemand", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NumPassiveFails", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NumSuccessfulTransitions", OleDbType.Single);
			m_dbCommand.Parameters.Add("@MaxPotentialRuntime", OleDbType.Single);

			m_dbCommand.Prepare();
		}
		#endregion // Private Methods

		#region Public Methods
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null) 
		{
			bool bSuccess = true;

			// delimited fields will be here
			StringArrayList fields = null;
			// each field will be retrieved here in turn
			string strActualField = "";

			int nTag = 0;
			int nID = 0;
			string asDescription = "";
			float nNumFailsOnDemand = 0.0f;
			float nNumPassiveFails = 0.0f;
			float nNumSuccessfulTransitions = 0.0f;
			float nMaxPotentialRuntime = 0.0f;
			
			try
			{
				if (m_dbCommand == null) 
				{
					PrepareDBCommand();
				}

				fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);  
				// Any count other than six goes to the field-count error call; an exception there
				// ends in the catch with a false return and no insert.
				if (fields.Count != 6)
				{
					CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);
				}
				for(int nCounter=0; nCounter<fields.Count; nCounter++)
				{
					strActualField = fields[nCounter];
					switch(nCounter)
					{
						case 0: // ID
							nID = Utils.FastParseInt(strActualField);
							// Resolved against the same kHIERTYPE_PBLOCK type as the
							// parallel-block stream; nTag stays 0 unless this call sets it through
							// ref.
							RetrieveTagFromReference(nID, Syvenor.HierTypeConstants.kHIERTYPE_PBLOCK, ref nTag, false);
							break;
						case 1: // Description
							asDescription = strActualField;
							break;
						case 2: // Number of fails on demand
							// If FastParseFloat throws on a field, the whole line is abandoned,
							// not only this value.
							nNumFailsOnDemand = Utils.FastParseFloat(strActualField);
							break;
						case 3: // Number of passive fails
							nNumPassiveFails = Utils.FastParseFloat(strActualField);						
							break;
						case 4: // Number of successful transitions
							nNumSuccessfulTransitions = Utils.FastParseFloat(strActualField);						
							break;
						case 5: // Max Potential Runtime
							nMaxPotentialRuntime = Utils.FastParseFloat(strActualField);						
							break;
					} // switch
				} // for (fields)
				// Here ID precedes Description in both the line's field order and the insert's
				// column order.
				m_dbCommand.Parameters[0].Value = nTag;
				m_dbCommand.Parameters[1].Value = nID;
				m_dbCommand.Parameters[2].Value = asDescription;
				m_dbCommand.Parameters[3].Value = nNumFailsOnDemand;
				m_dbCommand.Parameters[4].Value = nNumPassiveFails;
				m_dbCommand.Parameters[5].Value = nNumSuccessfulTransitions;
				m_dbCommand.Parameters[6].Value = nMaxPotentialRuntime;

				m_dbCommand.ExecuteNonQuery(); 
			} // try
			catch(Exception exception)
			{
				// Only traced when error tracing is on; the caller sees just the false result.
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(exception.Message+exception.StackTrace);
				}
				bSuccess = false;
			} // catch
			return bSuccess;
		}
		#endregion // Public Methods
	} // class ResultsPassiveRedundancy
} // namespace CYLATRO.SimulatorManager
