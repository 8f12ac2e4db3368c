/*
 * Parses the node loss tracking stream: lines up to and including a dash separator are skipped,
 * and each later line containing '|' becomes one row of node losses. The node name in the first
 * column is turned into a subnet tag, and the six loss and capacity figures that follow are parsed
 * as floats in column order.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// For Parsing the Node Loss Tracking Stream
	/// </summary>
	public class ResultsNodeLossTracking : ResultsBase
	{
		/// <summary>
		/// Set once the dash separator is seen and never cleared for this instance.
		/// </summary>
		protected bool m_bDataStarted = false;


		public ResultsNodeLossTracking()
		{
			m_nStreamNum = SimStreams.Nums.eNodeLossTracking;
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();

			// Parameter order must match the index-based assignments in
			// InterpretSimulatorDataLine.
			m_dbCommand.CommandText = "INSERT INTO ResultsNodeLossTracking "
				+ " ([NodeTag],[UpstreamLosses],[DownstreamLosses], [InternalLosses],[UnusedCapacity],[UnallocatedCapacity],[TotalLosses])"
				+ "VALUES (@NodeTag,@UpstreamLosses,@DownstreamLosses,@InternalLosses, @UnusedCapacity, @UnallocatedCapacity,@TotalLosses)";

			m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@UpstreamLosses", OleDbType.Single);
			m_dbCommand.Parameters.Add("@DownstreamLosses", OleDbType.Single);
			m_dbCommand.Parameters.Add("@InternalLosses", OleDbType.Single);
			m_dbCommand.Parameters.Add("@UnusedCapacity", OleDbType.Single);
			m_dbCommand.Parameters.Add("@UnallocatedCapacity", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalLosses", OleDbType.Single);

			m_dbCommand.Prepare();
		}

		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bReturn = true;
			string strField = "";
			StringArrayList lstFields = null;
			int nSubnetTag = 0;
			float fUpstreamLosses = 0;
			float fDownstreamLosses = 0;
			float fInternalLosses = 0;
			float fUnusedCapacity = 0;
			float fUnallocatedCapacity = 0;
			float fTotalLosses = 0;

			try
			{
				if (m_dbCommand == null)
				{
					PrepareDBCommand();
				}
				// Blank lines are not screened out, but they contain no '|' and so are ignored; a
				// null line makes IndexOf throw, and the catch returns false.
				if (m_bDataStarted == false)
				{
					m_bDataStarted = (strLine.IndexOf("----------------") != -1);

				}
				else if (-1 != strLine.IndexOf('|'))
				{
					lstFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					// Should have the 7 fields
					if (lstFields.Count != 7)
					{
						// When the field-count helper throws, the catch below traces it and the
						// method returns false without inserting.
						CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
					}

					for (int x = 0; x < lstFields.Count; x++)
					{
						strField = lstFields[x];
						if (0 == x)
						{  // NodeName
							// The row is written whether or not the lookup succeeds, with whatever
							// tag the call leaves in nSubnetTag.
							if (!(RetrieveTagFromDescription(Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, strField, ref nSubnetTag)))
							{
							}
						}
						else if (1 == x)
						{  //UpstreamLosses
							fUpstreamLosses = Utils.FastParseFloat(strField);
						}
						else if (2 == x)
						{  //DownstreamLosses
							fDownstreamLosses = Utils.FastParseFloat(strField);
						}
						else if (3 == x)
						{  //InternalLosses
							fInternalLosses = Utils.FastParseFloat(strField);
						}
						else if (4 == x)
						{  //UnusedCapacity
							fUnusedCapacity = Utils.FastParseFloat(strField);
						}
						else if (5 == x)
						{ //UnallocatedCapacity
							fUnallocatedCapacity = Utils.FastParseFloat(strField);
						}
						else if (6 == x)
						{ //TotalLosses
							fTotalLosses = Utils.FastParseFloat(strField);
						}
					}

					// One row is inserted per data line.
					m_dbCommand.Parameters[0].Value = nSubnetTag;
					m_dbCommand.Parameters[1].Value = fUpstreamLosses;
					m_dbCommand.Parameters[2].Value = fDownstreamLosses;
					m_dbCommand.Parameters[3].Value = fInternalLosses;
					m_dbCommand.Parameters[4].Value = fUnusedCapacity;
					m_dbCommand.Parameters[5].Value = fUnallocatedCapacity;
					m_dbCommand.Parameters[6].Value = fTotalLosses;
					m_dbCommand.ExecuteNonQuery();
				}
			}
			catch (System.Exception ex)
			{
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
