using System;
using System.Collections;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// In this class, we are interested in keeping track of the element Tag plus a count
	/// of how many failure modes, activities, and sets a given element contains.
	/// </summary>
	public class ResultsElementCriticalityItem
	{
		//Each item has a (int32) tag and short counter...
		public int m_tagElement;
		/// <summary>
		/// Short counters match the SMALLINT columns they are written to.
		/// </summary>
		public short m_nContainsNumFailureModes = 0;
		public short m_nContainsNumActivities = 0;
		public short m_nContainsNumSets = 0;
		// The description of the element...
		public string m_strDescription = "";
		public string m_strType = "";
		public string m_strInfo = "";

		// Indications of the partial and full losses this element produced in the
		// experiments which they are involved in.
		public float m_fRelativeLosses = 0;		// Losses relative to the experiments they are in.
		public float m_fMeanFailures = 0;		// An indication of how often it has failed in this way.
		/// <summary>
		/// Stays 0 when MeanFailures is 0, because CalculateData skips the division in that case.
		/// </summary>
		public float m_fMTBF = 0;				// An indication of how often it has failed, MTBF = OperationalLife / MeanFailures
		public float m_fAbsLosses = 0;			// The actual losses.
	};


	/// <summary>
	/// WAF-168 Element Criticality Data Analysis
	/// </summary>
	public class ResultsElementCriticality: ResultsBase
	{
		// NOTE: The stream this analysis refers to changes based upon
		// whether the analysis is operational, option, or split.
		// The operational one uses ResultsEventCriticality, the other two Split-Based.

		// NOTE: Each Split-Based stream will spawn a table with this number appended to the end in order
		// that multiple splits can be looked at simultaneously without screwing up each other. 
		protected int m_nSplitNumber;

		// Each Stream uses its own table within the database...
		// NOTE: This is because there are usually multiple splits
		// with up to four streams of results in each.
		protected string m_strTableName = "";

		/// <summary>
		/// The default constructor.
		/// </summary>
		public ResultsElementCriticality()
		{
			// NOTE: This default will be revised depending upon the type
			// of simulation performed if need be.
			// The operational one uses ResultsEventCriticality, the other two Split-Based.
			m_nStreamNum = SimStreams.Nums.eUnknown;

			// NOTE: This default will be revised depending upon the type
			// of simulation performed if need be.
			// The operational one uses ResultsEventCriticality, the other two Split-Based.
			m_strTableName = "ResultsElementCriticality";
		}

		/// <summary>
		/// Clean up this object and its allocated resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// In this case, each split-based stream uniquely identified
		/// with nStreamNum uses its own table within the database.
		/// NOTE: This is because there are usually multiple splits
		/// with up to four streams of results in each.
		/// </summary>
		/// <param name="nSplitNumber"></param>
		public void SetUpForSplitData(int nSplitNumber, SimStreams.Nums nStreamNum)
		{
			// Replaces the default table name and stream number; call this before CalculateData so
			// the INSERT targets the split table.
			OleDbCommand dbCreateCommand = null;
			string strCommand = "";

			try
			{
				m_nSplitNumber = nSplitNumber;
				m_nStreamNum = nStreamNum;
				m_strTableName = String.Format("ResultsElementCriticalitySplit{0}", nSplitNumber);

				dbCreateCommand = new OleDbCommand();
				dbCreateCommand.Connection = m_Manager.DBConnection;
				dbCreateCommand.Transaction = m_Manager.DBTransaction;

				// Tag is the primary key, and CalculateData merges every event under the same
				// ancestor, so each tag is written only once.
				strCommand = "CREATE TABLE " + m_strTableName + " (Tag INTEGER CONSTRAINT ELEMENTCRITICALITY_PK PRIMARY KEY, Description TEXT(255), Type TEXT(255), Info TEXT(255), ContainsNumFailureModes SMALLINT, ContainsNumActivities SMALLINT, ContainsNumSets SMALLINT, RelativeLosses SINGLE, MeanFailures SINGLE, MTBF SINGLE, AbsLosses SINGLE)";

				dbCreateCommand.CommandText = strCommand;
				dbCreateCommand.ExecuteNonQuery();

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
		/// Do the standard OleDbCommand preparation and then assign ours as being
		/// specific to ResultsElementCriticality.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			// Call BASE CLASS
			base.PrepareDBCommand();

			// Add our own.....
			m_dbCommand.CommandText = "INSERT INTO " + m_strTableName + " (Tag, Description, Type, Info, ContainsNumFailureModes, ContainsNumActivities, ContainsNumSets, RelativeLosses, MeanFailures, MTBF, AbsLosses) "
				+ "VALUES (@Tag, @Description, @Type, @Info, @ContainsNumFailureModes, @ContainsNumActivities, @ContainsNumSets, @RelativeLosses, @MeanFailures, @MTBF, @AbsLosses)";
			// Parameter order must match the column list, because OleDb binds by position.
			m_dbCommand.Parameters.Add("@Tag", System.Data.OleDb.OleDbType.Integer);
			m_dbCommand.Parameters.Add("@Description", System.Data.OleDb.OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@Type", System.Data.OleDb.OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@Info", System.Data.OleDb.OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@ContainsNumFailureModes", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@ContainsNumActivities", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@ContainsNumSets", System.Data.OleDb.OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@RelativeLosses", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@MeanFailures", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@MTBF", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Parameters.Add("@AbsLosses", System.Data.OleDb.OleDbType.Single);
			m_dbCommand.Prepare();
		}

		/// <summary>
		/// Synthesizes the element-based results from the existing event-based
		/// criticality results and writes them to the database.
		/// </summary>
		/// <param name="resEventCriticality">The interpreted criticality results object</param>
		public void CalculateData(ResultsEventCriticality resEventCriticality)
		{
			Hashtable arrElements = new Hashtable();
			ArrayList arrResults = new ArrayList();
			ResultsElementCriticalityItem resElement = null;
			ResultsEventCriticalityItem resItem = null;
			ArrayList arrHierTypes = new ArrayList();
			DocHierTypeCollectionItem docHierType = null;
			DocHierTypeInformationItem docHierTypeInformation = null;
			int i, nTag=0;
			double fSystemLife = 0.0;
			double fOperationalLife = 0.0;
			bool bSystemTimesFound;

			try
			{
				// Prepare the database command object (if not already done)
				if (m_dbCommand == null)
					PrepareDBCommand();

				// Get the system life from the model details...
				fSystemLife = m_Manager.ModelDetails.SystemLife;

				// Our search criteria is three different types of elements...
				arrHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UELMT);
				// Search set for GetFirstAncestor: an event is charged to its nearest ancestor of
				// any of these three types.
				arrHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SELMT);
				arrHierTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);

				// Get the input...
				if (resEventCriticality == null)
					throw new Exception("Don't have an event criticality reference!");
				
				// Iterate thru all of the event criticality items...
				i = 0;
				// The index walk ends when GetNextCriticalityItem returns null past the last item.
				while ((resItem = resEventCriticality.GetNextCriticalityItem(ref i)) != null)
				{
					// Is this failure mode contained within an element or a child of a child?
					docHierType = m_Manager.HierTypeCollection.GetFirstAncestor(resItem.Tag, arrHierTypes, ref nTag);
					// Events that have no element ancestor are dropped and contribute to no total.
					if (docHierType != null)
					{
						// OK, we found some sort of element.
						// Now we have to see if we already found one...
						resElement = (ResultsElementCriticalityItem) arrElements[nTag];
						if (resElement == null)
						{
							// We are starting a new one...
							resElement = new ResultsElementCriticalityItem();
							resElement.m_tagElement = nTag;
							resElement.m_strDescription = docHierType.Description;

							// Get the key type...
							resElement.m_strType = OBBEBEX.Shared.GUI32.GetHierTypeLabel((OBBEBEX.Shared.GUI32.HierTypeConstants)docHierType.TypeID);
	
							// Get the additional element information...
							docHierTypeInformation = m_Manager.HierTypeInformation.FindHierTypeInformation(nTag);
							if (docHierTypeInformation != null)
								resElement.m_strInfo = docHierTypeInformation.ElementInfo;

							arrResults.Add(resElement);
							arrElements.Add(nTag, resElement);
						}
						// This check cannot be true here, because resElement was just assigned
						// when it was null.
						if (resElement == null)
							break;

						// Record what type of thing we found...
						switch(docHierType.TypeID)
						{
							// Increments the counter that matches the ancestor type that was
							// found.
							case Syvenor.HierTypeConstants.kHIERTYPE_UELMT: resElement.m_nContainsNumFailureModes++; break;
							case Syvenor.HierTypeConstants.kHIERTYPE_SELMT: resElement.m_nContainsNumActivities++; break;
							case Syvenor.HierTypeConstants.kHIERTYPE_CELMT: resElement.m_nContainsNumSets++; break;
						}

						// Update the summation
						resElement.m_fRelativeLosses	+= resItem.RelativeLosses;
						resElement.m_fMeanFailures		+= resItem.MeanFailures;
						resElement.m_fAbsLosses			+= resItem.AbsoluteLossMean;
					}
				}

				// Calculate the MTBF's...
				DateTime dtActualDuration, dtScheduledDuration;
				// If the system times cannot be found, every element falls back to the model's
				// SystemLife instead of its own operational life.
				bSystemTimesFound = GetSystemTimes(out dtActualDuration, out dtScheduledDuration);
				fOperationalLife = fSystemLife;

				for (i=0; i < arrResults.Count; i++)
				{
					resElement = (ResultsElementCriticalityItem) arrResults[i];
					if (resElement != null)
					{
						// Get the operational life of this element...
						if (bSystemTimesFound)
							fOperationalLife = m_Manager.HierTypeInformation.GetOperationalLife(resElement.m_tagElement);

						// Do the division for MTBF calc...
						if (resElement.m_fMeanFailures != 0)
							resElement.m_fMTBF = (float) fOperationalLife / resElement.m_fMeanFailures;

						// Create the database entry...
						m_dbCommand.Parameters[0].Value = resElement.m_tagElement;
						m_dbCommand.Parameters[1].Value = resElement.m_strDescription;
						m_dbCommand.Parameters[2].Value = resElement.m_strType;
						m_dbCommand.Parameters[3].Value = resElement.m_strInfo;
						m_dbCommand.Parameters[4].Value = resElement.m_nContainsNumFailureModes;
						m_dbCommand.Parameters[5].Value = resElement.m_nContainsNumActivities;
						m_dbCommand.Parameters[6].Value = resElement.m_nContainsNumSets;
						m_dbCommand.Parameters[7].Value = resElement.m_fRelativeLosses;
						m_dbCommand.Parameters[8].Value = resElement.m_fMeanFailures;
						m_dbCommand.Parameters[9].Value = resElement.m_fMTBF;
						m_dbCommand.Parameters[10].Value = resElement.m_fAbsLosses;
						m_dbCommand.ExecuteNonQuery();
					}
				}
			}
			catch (Exception exc)
			{
				// A failure stops the loop and is passed on, so the caller does not commit a
				// partly written table.
				if (MainForm.GetTraceSwitch().TraceError)
					System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
				throw;
			}
		}

	}

}
