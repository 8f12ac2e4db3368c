/*
 * Turns one pipe-delimited line from the parallel-block data stream into a row of the
 * ResultsParallelBlockData table. The insert command is built and prepared on the first
 * InterpretSimulatorDataLine call, then reused, with only its parameter values changing per line.
 * The line has eight fields, but the row has nine columns, because Tag is looked up from the ID.
 * An exception in parsing, lookup or insert is traced and returned as false rather than
 * propagated.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

using Syvenor.Core;
using Syvenor.Core.CoreBase;
using Syvenor.PlantDataEditor;

namespace CYLATRO.SimulatorManager
{
	public class ResultsParallelBlockData : ResultsBase
	{
		#region Constructors & Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ResultsParallelBlockData()
		{
			// Identifies the stream this reader handles; it is later passed, cast to int, to the
			// field-count error call.
			m_nStreamNum = SimStreams.Nums.eParallelBlockData;
		}

		public override void Dispose()
		{
            base.Dispose();
		}

		#endregion // Constructors & Destructors

		#region Private Methods
		/// <summary>
		/// Runs the base preparation first and then dereferences m_dbCommand, so the base must
		/// leave a command object in place. The Add order must match the VALUES list, because
		/// InterpretSimulatorDataLine sets values by index 0 to 8 in that order.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();
			m_dbCommand.CommandText = "INSERT INTO ResultsParallelBlockData " +
                "([Tag], [Description], [ID], [NumUnits], [PassiveMembers], [TransientsModelled], [HostToOtherBlocks], [NestedBlock], [Product]) " +
                "VALUES (@Tag, @Description, @ID, @NumUnits, @PassiveMembers, @TransientsModelled, @HostToOtherBlocks, @NestedBlock, @Product)";
			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@NumUnits", OleDbType.TinyInt);
			m_dbCommand.Parameters.Add("@PassiveMembers", OleDbType.Boolean);
			m_dbCommand.Parameters.Add("@TransientsModelled", OleDbType.Boolean);
			m_dbCommand.Parameters.Add("@HostToOtherBlocks", OleDbType.Boolean);
            m_dbCommand.Parameters.Add("@NestedBlock", OleDbType.Boolean);
            m_dbCommand.Parameters.Add("@Product", OleDbType.BSTR);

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
			string asDescription = "";
			int nID = 0;
			int nNumUnits = 0;
			bool bPassiveMembers = false;
			bool bTransientsModelled = false;
			bool bHostToOtherBlocks = false;
			bool bIsNestedBlock = false;
			string asProduct = "";			

			try
			{
				if (m_dbCommand == null) 
				{
					PrepareDBCommand();
				}

				fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);  
				// Exactly eight fields are expected. Any other count goes to
				// ThrowInvalidNumberOfFieldsException, and an exception from there lands in the
				// catch below, so the line gives false and no row.
				if (fields.Count != 8)
				{
					CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);
				}
				for(int nCounter=0; nCounter<fields.Count; nCounter++)
				{
					strActualField = fields[nCounter];
					// The field order differs from the column order: Description is field 0 and ID
					// is field 1.
					switch(nCounter)
					{
						case 0: // Description
							asDescription = strActualField; 
							break;
						case 1: // ID
							nID = Utils.FastParseInt(strActualField);

							// nTag starts at 0 and changes only through this ref argument,
							// resolved from the ID against kHIERTYPE_PBLOCK.
							RetrieveTagFromReference(nID, Syvenor.HierTypeConstants.kHIERTYPE_PBLOCK, ref nTag, false);
							break;
						case 2: // NumUnits
							nNumUnits = Utils.FastParseInt(strActualField);
							break;
						case 3: // PassiveMembers
							// A flag is true only for a case-insensitive "yes", so "YES" gives
							// true while "no", "1" or an empty field give false.
							bPassiveMembers = string.Compare(strActualField, "yes", true)==0;
							break;
						case 4: // Transients Modelled
							bTransientsModelled = string.Compare(strActualField, "yes", true)==0;
							break;
						case 5: // Host To Other Blocks
							bHostToOtherBlocks = string.Compare(strActualField, "yes", true)==0;
							break;
						case 6: // Nested Block
							bIsNestedBlock = string.Compare(strActualField, "yes", true)==0;
							break;
						case 7: // Product
							asProduct = strActualField;
							break;
					} // switch
				} // for (fields)
				// Indices follow the Add order, with Tag first even though it came from field 1.
				m_dbCommand.Parameters[0].Value = nTag;
				m_dbCommand.Parameters[1].Value = asDescription;
				m_dbCommand.Parameters[2].Value = nID;
				m_dbCommand.Parameters[3].Value = nNumUnits;
				m_dbCommand.Parameters[4].Value = bPassiveMembers;
				m_dbCommand.Parameters[5].Value = bTransientsModelled;
				m_dbCommand.Parameters[6].Value = bHostToOtherBlocks;
                m_dbCommand.Parameters[7].Value = bIsNestedBlock;
                m_dbCommand.Parameters[8].Value = asProduct;

				m_dbCommand.ExecuteNonQuery(); 
			} // try
			catch(Exception exception)
			{
				// The error is written only when the trace switch allows errors; either way the
				// line is dropped and false is returned.
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(exception.Message+exception.StackTrace);
				}
				bSuccess = false;
			} // catch
			return bSuccess;
		}
		#endregion // Public Methods
	} // class ResultsParallelBlockData
} // namespace CYLATRO.SimulatorManager
