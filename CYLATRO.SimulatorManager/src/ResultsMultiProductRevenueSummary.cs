/*
 * Parses the multi-product revenue summary stream as a run of sections tracked by flags that
 * persist across calls: a header giving the currency, a dash line opening the product rows, a
 * longer dash line opening the totals, and a blank line opening the footer. Each seven-field
 * product row is written to the item table as soon as its last field is read. Totals and footer
 * amounts are held in fields and written as one summary row when StoreFooter meets the Total Net
 * Revenue line, so that line must follow the other footer lines for their values to be included.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	public class ResultsMultiProductRevenueSummary : ResultsBase
	{
		protected bool m_bDataStarted = false;
		protected bool m_bFooterStarted = false;
		protected OleDbCommand m_dbItemCommand = null;

		/// <summary>
		/// Set by the longer dash line; totals lines are read from then until the footer starts.
		/// </summary>
		private bool m_bTotalValues = false;
		private float m_fTotalFeedCost = 0;
		private float m_fTotalRevenue = 0;

		private float m_fAnnualFeedCost = 0;
		private float m_fAnnualRevenue = 0;
		private float m_fAnnualNetRevenue = 0;
		private float m_fTotalNetRevenue = 0;
		/// <summary>
		/// Taken from field 5 of the header line; StoreFooter cuts this many characters off the end
		/// of each footer amount.
		/// </summary>
		private string m_strCurrency = "";
		public ResultsMultiProductRevenueSummary()
		{
			m_nStreamNum = SimStreams.Nums.eMultiProductRevenueSummary;
		}

		public override void Dispose()
		{
			if (m_dbItemCommand != null)
			{
				m_dbItemCommand.Dispose();
				m_dbItemCommand = null;
			}
			base.Dispose();
		}

		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();
			m_dbCommand.CommandText = "INSERT INTO ResultsMultiProductRevenueSummary "
				+ "([TotalFeedCost],[TotalRevenue],[AnnualFeedCost],[AnnualRevenue], [AnnualNetRevenue], [TotalNetRevenue], [Currency])"
				+ "VALUES (@TotalFeedCost,@TotalRevenue,@AnnualFeedCost,@AnnualRevenue, @AnnualNetRevenue, @TotalNetRevenue, @Currency)";

			m_dbCommand.Parameters.Add("@TotalFeedCost", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalRevenue", OleDbType.Single);
			m_dbCommand.Parameters.Add("@AnnualFeedCost", OleDbType.Single);
			m_dbCommand.Parameters.Add("@AnnualRevenue", OleDbType.Single);
			m_dbCommand.Parameters.Add("@AnnualNetRevenue", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalNetRevenue", OleDbType.Single);
			m_dbCommand.Parameters.Add("@Currency", OleDbType.BSTR);

			m_dbCommand.Prepare();

			// Shares the manager's connection and transaction; parameter order must match the
			// index-based assignments when items are written.
			m_dbItemCommand = new OleDbCommand();
			m_dbItemCommand.Connection = m_Manager.DBConnection;
			m_dbItemCommand.Transaction = m_Manager.DBTransaction;
			m_dbItemCommand.CommandText = "INSERT INTO ResultsMultiProductRevenueSummaryItem "
				+ " ([Product],[StreamRef],[StreamTag],[VolumeProducedMean],[VolumeProducedStDev],[ProductionUnits],[HaveFeedCost],[FeedCost],[HaveRevenue],[Revenue])"
				+ " VALUES (@Product, @StreamRef, @StreamTag, @VolumeProducedMean, @VolumeProducedStDev, @ProductionUnits, @HaveFeedCost, @FeedCost, @HaveRevenue, @Revenue);";

			m_dbItemCommand.Parameters.Add("@Product", OleDbType.BSTR);
			m_dbItemCommand.Parameters.Add("@StreamRef", OleDbType.Integer);
			m_dbItemCommand.Parameters.Add("@StreamTag", OleDbType.Integer);
			m_dbItemCommand.Parameters.Add("@VolumeProducedMean", OleDbType.Single);
			m_dbItemCommand.Parameters.Add("@VolumeProducedStDev", OleDbType.Single);
			m_dbItemCommand.Parameters.Add("@ProductionUnits", OleDbType.BSTR);
			m_dbItemCommand.Parameters.Add("@HaveFeedCost", OleDbType.SmallInt);
			m_dbItemCommand.Parameters.Add("@FeedCost", OleDbType.Single);
			m_dbItemCommand.Parameters.Add("@HaveRevenue", OleDbType.TinyInt);
			m_dbItemCommand.Parameters.Add("@Revenue", OleDbType.Single);

			m_dbItemCommand.Prepare();
		}

		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = default(int?))
		{
			bool bReturn = true;
			StringArrayList lstFields = null;
			string strField = "";
			string strProduct = "";
			int nStreamRef = 0;
			int nStreamTag = 0;
			float fVolumeProducedMean = 0;
			float fVolumeProducedStDev = 0;
			string strProductionUnits = "";
			bool bHaveFeedCost = true;
			float? fFeedCost = null;
			bool bHaveRevenue = true;
			float? fRevenue = null;
			try
			{
				if (m_dbCommand == null)
				{
					PrepareDBCommand();
				}

				if (m_bDataStarted == false)
				{
					// Before the data, the line holding the Stream Ref. column heading supplies
					// the currency, and the first dash line starts the product rows.
					if (strLine.Contains( "Stream Ref.|"))
					{
						lstFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
						m_strCurrency = lstFields[5];
					}
					else if (strLine.Contains( "--------"))
					{
						m_bDataStarted = true;
					}
				}
				else if (m_bDataStarted && strLine.Contains( "-----------"))
				{
					// Once data has started, a line with the longer dash run ends the product
					// rows.
					m_bTotalValues = true;
				}
				else if (m_bDataStarted && m_bTotalValues == false)
				{
					// A blank line before the totals dash lands here rather than starting the
					// footer, since this branch is tested first; only lines that split into
					// exactly seven fields are written.
					lstFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// Should have the 7 fields
					if (lstFields.Count == 7)
					{
						for (int x = 0; x < lstFields.Count; x++)
						{
							strField = lstFields[x];
							if (0 == x)
							{
								strProduct = strField;
							}
							else if (1 == x)
							{ // Stream Ref.
								nStreamRef = Utils.FastParseInt(strField);
								// The row is written whether or not this lookup succeeds, with
								// whatever tag the call leaves in nStreamTag.
								if (false == RetrieveTagFromReference(nStreamRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nStreamTag, false))
								{
								}
							}
							else if (2 == x)
							{ // Volume Produced
								fVolumeProducedMean = Utils.FastParseFloat(strField);
							}
							else if (3 == x)
							{ // StDev
								fVolumeProducedStDev = Utils.FastParseFloat(strField);
							}
							else if (4 == x)
							{ // Units
								strProductionUnits = strField;
							}
							else if (5 == x)
							{ // Feed Cost
								// The flags record whether the cost and revenue texts were blank;
								// the parsed values are written either way.
								fFeedCost = Utils.FastParseFloat(strField);
								if (string.IsNullOrWhiteSpace(strField))
								{
									bHaveFeedCost = false;
								}
							}
							else if (6 == x)
							{ // Revenue
								fRevenue = Utils.FastParseFloat(strField);
								if (string.IsNullOrWhiteSpace(strField))
								{
									bHaveRevenue = false;
								}
								// The insert happens at the last field, so all seven values are in
								// place.
								m_dbItemCommand.Parameters[0].Value = strProduct;
								m_dbItemCommand.Parameters[1].Value = nStreamRef;
								m_dbItemCommand.Parameters[2].Value = nStreamTag;
								m_dbItemCommand.Parameters[3].Value = fVolumeProducedMean;
								m_dbItemCommand.Parameters[4].Value = fVolumeProducedStDev;
								m_dbItemCommand.Parameters[5].Value = strProductionUnits;
								m_dbItemCommand.Parameters[6].Value = bHaveFeedCost;
								m_dbItemCommand.Parameters[7].Value = fFeedCost ?? (object)DBNull.Value;
								m_dbItemCommand.Parameters[8].Value = bHaveRevenue;
								m_dbItemCommand.Parameters[9].Value = fRevenue ?? (object)DBNull.Value;
								m_dbItemCommand.ExecuteNonQuery();
							}
						}
					}
				}
				else if (string.IsNullOrWhiteSpace(strLine))
				{
					// A blank line after the totals starts the footer; from then on every line,
					// this one included, goes to StoreFooter, which skips blank lines.
					m_bFooterStarted = true;
				}
				else if (m_bTotalValues && m_bFooterStarted == false)
				{
					// Field 0 is the total feed cost and field 1 the total revenue; if several
					// totals lines appear, the last one wins.
					lstFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					for (int x = 0; x < lstFields.Count; x++)
					{
						strField = lstFields[x];
						if (0 == x)
						{
							m_fTotalFeedCost = Utils.FastParseFloat(strField);
						}
						else if (1 == x)
						{
							m_fTotalRevenue = Utils.FastParseFloat(strField);
						}
					}
				}

				if (m_bFooterStarted)
				{
					StoreFooter(strLine);
				}
			}
			catch (System.Exception ex)
			{
				// Errors, including a null line, are traced and turned into false; flags set
				// before the failure stay set.
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bReturn = false;
			}
			return bReturn;
		}

		/// <summary>
		/// Splits a footer line on ':' into label and amount and tests each label separately. The
		/// currency is cut from the end of the amount before parsing: with currency "$", the text
		/// "1200.5$" loses one character and parses as 1200.5. An amount shorter than the currency
		/// text makes Substring throw, which reaches the caller.
		/// </summary>
		public void StoreFooter(string strNote)
		{
			StringArrayList lstFields = null;

			if (string.IsNullOrWhiteSpace(strNote) == false)
			{
				lstFields = Utils.ExtractDelimitedStrings(strNote, ':', false, true);
				if (lstFields[0].Contains( "Annual Feed Cost"))
				{
					m_fAnnualFeedCost = Utils.FastParseFloat(lstFields[1].Substring(0, lstFields[1].Length - m_strCurrency.Length));
				}
				if (lstFields[0].Contains( "Annual Sales revenue"))
				{
					m_fAnnualRevenue = Utils.FastParseFloat(lstFields[1].Substring(0, lstFields[1].Length - m_strCurrency.Length));
				}
				if (lstFields[0].Contains( "Annual Net Revenue"))
				{
					m_fAnnualNetRevenue = Utils.FastParseFloat(lstFields[1].Substring(0, lstFields[1].Length - m_strCurrency.Length));
				}
				// Only this label writes the summary row, combining the stored totals with the
				// annual values read so far; values on later footer lines are not written.
				if (lstFields[0].Contains( "Total Net Revenue"))
				{
					m_fTotalNetRevenue = Utils.FastParseFloat(lstFields[1].Substring(0, lstFields[1].Length - m_strCurrency.Length));

					m_dbCommand.Parameters[0].Value = m_fTotalFeedCost;
					m_dbCommand.Parameters[1].Value = m_fTotalRevenue;
					m_dbCommand.Parameters[2].Value = m_fAnnualFeedCost;
					m_dbCommand.Parameters[3].Value = m_fAnnualRevenue;
					m_dbCommand.Parameters[4].Value = m_fAnnualNetRevenue;
					m_dbCommand.Parameters[5].Value = m_fTotalNetRevenue;
					m_dbCommand.Parameters[6].Value = m_strCurrency;
					m_dbCommand.ExecuteNonQuery();
				}
			}
		}
	}
}
