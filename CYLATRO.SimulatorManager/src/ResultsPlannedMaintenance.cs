/*
 * Loads the planned-maintenance stream into the ResultsPlannedMaintenance table, one row per
 * pipe-delimited line. The first line given to an instance is treated as a header and dropped,
 * which m_bDataStarted tracks. Later lines must have six fields. Tag is then resolved from the ID
 * against a list of six hierarchy types, and all eight column values are bound by index to the
 * lazily prepared insert. Any exception is traced and reported as false.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;

using Syvenor.Core;
using Syvenor.Core.CoreBase;
using Syvenor.PlantDataEditor;

namespace CYLATRO.SimulatorManager
{
	public class ResultsPlannedMaintenance : ResultsBase
	{
		#region Private Members
		/// <summary>
		/// The very first line contains column headers, which we don't care about
		/// </summary>
		protected bool m_bDataStarted;

		#endregion // Private Members

		#region Constructors & Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ResultsPlannedMaintenance()
		{
			m_nStreamNum = SimStreams.Nums.ePlannedMaintenance;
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

			// RenewalFrequency and RenewalFrequencyAlternative together carry one line field: a
			// number with empty text, or -1 with the text when the field says "depends".
			m_dbCommand.CommandText = "INSERT INTO ResultsPlannedMaintenance " +
                "(Tag, ID, Description, CharacterLife, RenewalFrequency, RenewalFrequencyAlternative, PlannedRenewals, " +
                "UnscheduledFailures) VALUES (@Tag, @ID, @Description, @CharacterLife, @RenewalFrequency, " +
                "@RenewalFrequencyAlternative, @PlannedRenewals, @UnscheduledFailures)";
			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@CharacterLife", OleDbType.Single);
			m_dbCommand.Parameters.Add("@RenewalFrequency", OleDbType.Single);
			m_dbCommand.Parameters.Add("@RenewalFrequencyAlternative", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@PlannedRenewals", OleDbType.Single);
			m_dbCommand.Parameters.Add("@UnscheduledFailures", OleDbType.Single);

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
			short nID = 0;
			string asDescription = "";
			float nCharacteristicLife = 0.0f;
			float nRenewalFrequency = 0.0f;
			string asRenewalFrequency = "";
			float nPlannedRenewals = 0.0f;
			float nUnscheduledFailures = 0.0f;
			
			try
			{
				if (m_dbCommand == null) 
				{
					PrepareDBCommand();
				}

				// This check comes after command preparation, so even the skipped header leaves
				// the command ready. Returning true inside the try means a header never counts as
				// a failure.
				if (!m_bDataStarted)
				{
					m_bDataStarted = true;
					return true;
				}

				fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);  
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
							// Narrowed to short to match the SmallInt @ID parameter.
							nID = (short)Utils.FastParseInt(strActualField);
							break;
						case 1: // Description
							asDescription = strActualField;
							break;
						case 2: // Characteristic Life
							nCharacteristicLife = Utils.FastParseFloat(strActualField);
							break;
						case 3: // Renewal frequency
							// The "depends" match ignores case, so "Depends" stores -1 and keeps
							// "Depends" as text, while "26" stores 26 and leaves the text column
							// empty.
							if (string.Compare(strActualField, "depends", true)==0)
							{
								nRenewalFrequency = -1.0f; // as type "Depends"
								asRenewalFrequency = strActualField;
							}
							else
							{
								nRenewalFrequency = Utils.FastParseFloat(strActualField);
							}
							break;
						case 4: // no. planned renewals
							nPlannedRenewals = Utils.FastParseFloat(strActualField);						
							break;
						case 5: // no. unscheduled failures/replacements
							nUnscheduledFailures = Utils.FastParseFloat(strActualField);						
							break;
					} // switch
				} // for (fields)

				// Here an ID may belong to any of six hierarchy types, unlike the single
				// kHIERTYPE_PBLOCK of the other streams, so the list form of
				// RetrieveTagFromReference is used; the list is rebuilt for every line.
				ArrayList ids = new ArrayList();
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
				ids.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);
				RetrieveTagFromReference(nID, ids, ref nTag, false);

				// Order follows the Add calls in PrepareDBCommand, with both renewal-frequency
				// forms at indices 4 and 5.
				m_dbCommand.Parameters[0].Value = nTag;
				m_dbCommand.Parameters[1].Value = nID;
				m_dbCommand.Parameters[2].Value = asDescription;
				m_dbCommand.Parameters[3].Value = nCharacteristicLife;
				m_dbCommand.Parameters[4].Value = nRenewalFrequency;
				m_dbCommand.Parameters[5].Value = asRenewalFrequency;
				m_dbCommand.Parameters[6].Value = nPlannedRenewals;
				m_dbCommand.Parameters[7].Value = nUnscheduledFailures;

				m_dbCommand.ExecuteNonQuery(); 
			} // try
			catch(Exception exception)
			{
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(exception.Message+exception.StackTrace);
				}
				bSuccess = false;
			} // catch
			return bSuccess;
		}
		#endregion // Public Methods
	} // class ResultsPlannedMaintenance
} // namespace CYLATRO.SimulatorManager
