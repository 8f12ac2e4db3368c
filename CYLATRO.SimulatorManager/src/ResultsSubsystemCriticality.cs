/*
 * Builds a tree of subsystem criticality items from the hierarchy collection, adds event
 * criticality losses and failure counts into it, and writes one row per item to a results table.
 * CalculateData drives the work. It finds the hierarchy items of the included types and walks each
 * one's ancestor chain. It passes that chain to PrepareItemHierarchy, which creates missing items
 * and records them in a shared tag lookup and an ordered list. It then assigns each event to its
 * nearest included ancestor, computes totals and MTBFs, and inserts the rows. SetUpForSplitData
 * must run before the insert command is first prepared, so that the insert goes to the split
 * table.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Collections;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Contains the data for the Subsystem Criticality table.
	/// </summary>
	public class ResultsSubsystemCriticality : ResultsBase
	{
		// Members
		protected int						m_nSplitNumber;
		/// <summary>
		/// Target table for both the CREATE TABLE and the INSERT; the constructor sets a default,
		/// and SetUpForSplitData replaces it with a per-split name.
		/// </summary>
		protected string					m_strTableName = "";
		/// <summary>
		/// Root of the tree with no hierarchy tag of its own; events with no included ancestor are
		/// added to it directly, and it is written after every other item.
		/// </summary>
		protected ResultsSubsystemCriticalityItem	m_rootSubsystem = new ResultsSubsystemCriticalityItem();
		/// <summary>
		/// Every created item in creation order, so a newly created parent always comes before its
		/// descendants; the root is appended only just before the rows are written.
		/// </summary>
		protected ArrayList					m_dataArray = new ArrayList();
		/// <summary>
		/// Maps a subsystem tag to its item; the Hashtable indexer returns null for a missing tag,
		/// which CalculateData reads as not yet created.
		/// </summary>
		protected Hashtable					m_dictionary = new Hashtable();

		#region Constructors and Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ResultsSubsystemCriticality() : base()
		{
			m_nStreamNum = SimStreams.Nums.eUnknown;
			// Default table name; SetUpForSplitData replaces it with a per-split name.
			m_strTableName = "ResultsSubsystemCriticality";
		}

		/// <summary>
		/// Performs tidying operations when object is destroyed.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Split specific method to set up for writing to the split data table for 
		/// this class.
		/// </summary>
		/// <param name="nSplitNumber"></param>
		/// <param name="nStreamNum"></param>
		public void SetUpForSplitData(int nSplitNumber, SimStreams.Nums nStreamNum)
		{
			OleDbCommand		command = null;
			string				sqlText = "";

			try
			{
				m_nSplitNumber = nSplitNumber;
				m_nStreamNum = nStreamNum;
				// For example, split 3 gives ResultsSubsystemCriticalitySplit3. PrepareDBCommand
				// builds the INSERT from this name, so it must be set before that method first
				// runs.
				m_strTableName = string.Format("{0}Split{1}", "ResultsSubsystemCriticality", nSplitNumber);

				command = new OleDbCommand();
				// Runs on the manager's connection and current transaction, so the table is
				// created inside that transaction.
				command.Connection = m_Manager.DBConnection;
				command.Transaction = m_Manager.DBTransaction;

				// Column list and order match the INSERT in PrepareDBCommand; Tag is the primary
				// key, so each subsystem tag can appear only once per table.
				sqlText = "CREATE TABLE " + m_strTableName + 
					" (Tag INTEGER " +
					"CONSTRAINT SUBSYSTEMCRITICALITY_PK PRIMARY KEY, " +
					"AncestorSubsystemTag INTEGER, " +
					"TypeID SMALLINT, " + 
					"Description TEXT(255), " +
					"RelativeLosses SINGLE, " + 
					"MeanFailures SINGLE, " +
					"AbsLossMean SINGLE, " +
					"MTBF SINGLE, " +
					"TotalRelativeLosses SINGLE, " +
					"TotalMeanFailures SINGLE, " +
					"TotalAbsLossMean SINGLE, " +
					"TotalMTBF SINGLE " + 
					")";
				command.CommandText = sqlText;

				// If the table already exists this throws, and the catch below only traces the
				// error. The command is then disposed in the finally block.
				command.ExecuteNonQuery();

				if (command != null)
				{
					// Dispose of ado objects
					command.Dispose();
					command = null;
				}
			}
			catch (Exception ex)
			{
				// Errors are traced and not rethrown, so the caller gets no signal that the table
				// was not created.
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
			finally
			{
				if (command != null)
				{
					// Dispose of ado objects
					command.Dispose();
					command = null;
				}
			}
		}
		#endregion  // Constructors and Destructors

		#region Protected Functions
		/// <summary>
		/// Function prepares the subsystem criticality table insertion command
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();

			// SQL text
			m_dbCommand.CommandText = "INSERT INTO " + m_strTableName + 
				" (Tag, AncestorSubsystemTag, TypeID, Description, RelativeLosses, " + 
				"MeanFailures, AbsLossMean, MTBF, TotalRelativeLosses, TotalMeanFailures, " +
				"TotalAbsLossMean, TotalMTBF) VALUES (@Tag, @AncestorSubsystemTag, @TypeID, " +
				"@Description, @RelativeLosses, @MeanFailures, @AbsLossMean, @MTBF, " +
				"@TotalRelativeLosses, @TotalMeanFailures, @TotalAbsLossMean, @TotalMTBF)";

			// Parameters
			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			// CalculateData assigns values by index, so the order of these Add calls must stay in
			// step with the column order of the INSERT above.
			m_dbCommand.Parameters.Add("@AncestorSubsystemTag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@TypeID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@RelativeLosses", OleDbType.Single);
			m_dbCommand.Parameters.Add("@MeanFailures", OleDbType.Single);
			m_dbCommand.Parameters.Add("@AbsLossesMean", OleDbType.Single);
			m_dbCommand.Parameters.Add("@MTBF", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalRelativeLosses", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalMeanFailures", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalAbsLossesMean", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalMTBF", OleDbType.Single);

			m_dbCommand.Prepare();
		}

		/// <summary>
		/// Method recursively creates the parent subsystem for each item.
		/// </summary>
		/// <param name="subsystemCrit"></param>
		/// <param name="tagDescendentArray"></param>
		public void PrepareItemHierarchy(
			ResultsSubsystemCriticalityItem subsystemCrit, 
			ArrayList tagDescendentArray)
		{
			int									tagSubsystemCrit = 0;
			ResultsSubsystemCriticalityItem			p_subsystemCrit = null;
			DocHierTypeCollectionItem			dhtCollectionItem = null;
			
			try
			{
				// The array is a queue of tags ordered from root to leaf, and this method consumes
				// it: each call removes the head and handles it as a child of subsystemCrit. For
				// example, [10, 25, 40] under the root gives root, then 10, then 25, then 40, and
				// any level that already exists is reused.
				if (tagDescendentArray.Count > 0) 
				{
					// Remove the first item from this queue
					tagSubsystemCrit = (int)tagDescendentArray[0];
					tagDescendentArray.RemoveAt(0);

					p_subsystemCrit = subsystemCrit.FindChildSubsystemByTag(tagSubsystemCrit);
					// Only missing levels are created; an existing child is reused, so shared
					// ancestors appear once in the tree and in the table.
					if (p_subsystemCrit == null)
					{
						p_subsystemCrit = new ResultsSubsystemCriticalityItem();
						// Hashtable.Add throws on a duplicate tag; the catch below traces it, and
						// the rest of this chain is not built.
						m_dictionary.Add(tagSubsystemCrit, p_subsystemCrit);
						m_dataArray.Add(p_subsystemCrit);
						
						// Add this one to the list
						subsystemCrit.m_listChildSubsystems.Add(p_subsystemCrit);

						// Set the properties
						if (m_Manager.HierTypeCollection.FindItem(tagSubsystemCrit, ref dhtCollectionItem))
						{
							// Properties are set only when the tag is found in the hierarchy
							// collection; otherwise the item keeps its default values but is still
							// listed and written.
							p_subsystemCrit.m_tagSubsystem = tagSubsystemCrit;
							// A top-level item records the root's tag as its ancestor.
							p_subsystemCrit.m_tagAncestorSubsystem = subsystemCrit.m_tagSubsystem;
							p_subsystemCrit.m_nTypeID = dhtCollectionItem.TypeID;
							p_subsystemCrit.m_strDescription = dhtCollectionItem.Description;
						}
					}

					// Deal with remaining items
					if ((p_subsystemCrit != null) && (tagDescendentArray.Count > 0))
					{
						// Recursion depth equals the number of levels left in the chain.
						PrepareItemHierarchy(p_subsystemCrit, tagDescendentArray);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are traced and swallowed, so the caller goes on with the next chain.
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Method calculates the data for this member.
		/// </summary>
		/// <param name="resEventCriticality"></param>
		public void CalculateData(ResultsEventCriticality resEventCriticality)
		{
			ResultsSubsystemCriticalityItem	p_subsystemCrit = null;
			DocHierTypeCollectionItem		dhtCollectionItem = null;
			ResultsEventCriticalityItem		p_eventCrit = null;
			int								nIndex = 0;
			int								tagEventCriticality = 0;
			int								tagRelationship = 0;
			int								nLastRelationship = 0;
			int								nCurrRelationship = 0;
			ArrayList						relationshipTypeIDs = new ArrayList();
			ArrayList						typesToBeIncluded = new ArrayList();
			ArrayList						relationships = new ArrayList();
			double							systemLife = 0;

			try
			{
				// The insert command is prepared on first use, so any table name set by
				// SetUpForSplitData is already in place.
				if (m_dbCommand == null)
				{
					PrepareDBCommand();
				}

				if (resEventCriticality == null)
				{
					throw new Exception("Don't have an event criticality reference!");
				}

				// Used for MTBF while events are summed; PrepareMTBFs later recomputes MTBF for
				// every listed item from its own operational life.
				systemLife = m_Manager.ModelDetails.SystemLife;

				// To determine the level hierarchy for each subsystem
				if (!IsUpstreamModel)
				{
					// Upstream models leave out these three types, so items of those types neither
					// form tree levels nor receive events.
					typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_SUBNET);
					typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFBERTH);
					typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_REFTRANSPORT);
				}
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_GROUP);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_UELMT);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_SELMT);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
				typesToBeIncluded.Add(Syvenor.HierTypeConstants.kHIERTYPE_BLACKBOX);
				// FindAllItems fills relationships with the tags of the items whose type is in the
				// list, and its return value gates the loop.
				if (m_Manager.HierTypeCollection.FindAllItems(typesToBeIncluded, relationships) > 0)
				{
					for (int i = 0; i < relationships.Count; i++)
					{
						tagRelationship = (int)relationships[i];
						if (m_Manager.HierTypeCollection.FindItem(tagRelationship, ref dhtCollectionItem)) 
						{
							// A tag already in the dictionary was created as an ancestor in an
							// earlier chain and needs no further work.
							p_subsystemCrit = (ResultsSubsystemCriticalityItem)m_dictionary[tagRelationship];
							if (p_subsystemCrit == null)
							{
								// List of levels from root to leaf subsystem
								relationshipTypeIDs.Clear();
								relationshipTypeIDs.Add(tagRelationship);			// Add the leaf subsystem
								// Walks upward from the parent. Each GetFirstAncestor call returns
								// the nearest ancestor of an included type and sets
								// nCurrRelationship to its tag, which is inserted at the front so
								// the list ends up root first. For example, leaf 40 with included
								// ancestors 25 and then 10 gives [10, 25, 40].
								nLastRelationship = dhtCollectionItem.TagParent;
								while ((dhtCollectionItem = m_Manager.HierTypeCollection.GetFirstAncestor(nLastRelationship, typesToBeIncluded, ref nCurrRelationship)) != null)
								{
									relationshipTypeIDs.Insert(0, nCurrRelationship);
									nLastRelationship = dhtCollectionItem.TagParent;
								}

								// Recursively process the root collection
								PrepareItemHierarchy(m_rootSubsystem, relationshipTypeIDs);
							}

						}
					}
				}

				// Put the criticality event info into its owning subsystem
				nIndex = 0;
				// GetNextCriticalityItem advances nIndex itself and returns null after the last
				// event.
				while ((p_eventCrit = resEventCriticality.GetNextCriticalityItem(ref nIndex)) != null) 
				{
					tagEventCriticality = p_eventCrit.Tag;

					// Each event belongs to its nearest ancestor of an included type; an event
					// with no such ancestor goes to the root.
					dhtCollectionItem = m_Manager.HierTypeCollection.GetFirstAncestor(tagEventCriticality, typesToBeIncluded, ref nCurrRelationship);
					if (dhtCollectionItem == null)
					{
						p_subsystemCrit = m_rootSubsystem;
					}
					else
					{
						// A tag missing from the dictionary yields null here, and that event is
						// skipped.
						p_subsystemCrit = (ResultsSubsystemCriticalityItem)m_dictionary[nCurrRelationship];
					}

					if (p_subsystemCrit != null)
					{
						p_subsystemCrit.m_fRelativeLosses += p_eventCrit.RelativeLosses;
						p_subsystemCrit.m_fMeanFailures += p_eventCrit.MeanFailures;
						p_subsystemCrit.m_fAbsLossMean += p_eventCrit.AbsoluteLossMean;
						// MTBF is set only for nonzero failures, which avoids division by zero;
						// for example, a system life of 20 with 4 mean failures gives 5.
						if (p_subsystemCrit.m_fMeanFailures != 0.0)
						{
							p_subsystemCrit.m_fMTBF = (float)systemLife / p_subsystemCrit.m_fMeanFailures;
						}
					}
				}

				// Calulate the totals
				CalculateTotals();

				// Prepare MBTF values
				PrepareMTBFs();

				// Write the data into the DB
				// Set up the list for DB writing.
				m_dataArray.Add(m_rootSubsystem);
				// The root is appended only now, after totals and MTBFs, so PrepareMTBFs does not
				// visit it. Values are bound by index in the order set in PrepareDBCommand.
				for (int i = 0; i < m_dataArray.Count; i++)
				{
					p_subsystemCrit = (ResultsSubsystemCriticalityItem)m_dataArray[i];
					if (p_subsystemCrit != null)
					{
						m_dbCommand.Parameters[0].Value = p_subsystemCrit.m_tagSubsystem;
						m_dbCommand.Parameters[1].Value = p_subsystemCrit.m_tagAncestorSubsystem;
						m_dbCommand.Parameters[2].Value = p_subsystemCrit.m_nTypeID;
						m_dbCommand.Parameters[3].Value = p_subsystemCrit.m_strDescription;
						m_dbCommand.Parameters[4].Value = p_subsystemCrit.m_fRelativeLosses;
						m_dbCommand.Parameters[5].Value = p_subsystemCrit.m_fMeanFailures;
						m_dbCommand.Parameters[6].Value = p_subsystemCrit.m_fAbsLossMean;
						m_dbCommand.Parameters[7].Value = p_subsystemCrit.m_fMTBF;
						m_dbCommand.Parameters[8].Value = p_subsystemCrit.m_fTotalRelativeLosses;
						m_dbCommand.Parameters[9].Value = p_subsystemCrit.m_fTotalMeanFailures;
						m_dbCommand.Parameters[10].Value = p_subsystemCrit.m_fTotalAbsLossMean;
						m_dbCommand.Parameters[11].Value = p_subsystemCrit.m_fTotalMTBF;

						m_dbCommand.ExecuteNonQuery();
					}
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				// Unlike the other methods in this class, this one rethrows after tracing, so the
				// caller sees a failed calculation.
				throw;
			}
		}

		// Function calculates the total values
		protected void CalculateTotals()
		{
			ResultsSubsystemCriticalityItem	p_subsystemCrit = null;
			float							totalRelativeLosses = 0;
			float							totalMeanFailures = 0;
			float							totalAbsLossesMean = 0;

			for (int i = 0; i < m_dataArray.Count; i++)
			{
				p_subsystemCrit = (ResultsSubsystemCriticalityItem)m_dataArray[i];
				if (p_subsystemCrit != null)
				{
					// The accumulators are reset for each item so that one item's totals never
					// carry into the next.
					totalRelativeLosses = 0;
					totalMeanFailures = 0;
					totalAbsLossesMean = 0;
					p_subsystemCrit.CalculateTotalData(ref totalRelativeLosses, ref totalMeanFailures, ref totalAbsLossesMean);
					p_subsystemCrit.m_fTotalRelativeLosses = totalRelativeLosses;
					p_subsystemCrit.m_fTotalMeanFailures = totalMeanFailures;
					p_subsystemCrit.m_fTotalAbsLossMean = totalAbsLossesMean;
				}
			}

			// Root sys last, so child totals are included
			totalRelativeLosses = 0;
			totalMeanFailures = 0;
			totalAbsLossesMean = 0;
			// The root is not yet in m_dataArray when this runs, so it is handled on its own here.
			m_rootSubsystem.CalculateTotalData(ref totalRelativeLosses, ref totalMeanFailures, ref totalAbsLossesMean);
			m_rootSubsystem.m_fTotalRelativeLosses = totalRelativeLosses;
			m_rootSubsystem.m_fTotalMeanFailures = totalMeanFailures;
			m_rootSubsystem.m_fTotalAbsLossMean = totalAbsLossesMean;
		}

		// Function prepares MTBF values.
		protected void PrepareMTBFs()
		{
			ResultsSubsystemCriticalityItem	p_subsystemCrit = null;
			double							sysOperationalLife = 0;

			for (int i = 0; i < m_dataArray.Count; i++)
			{
				p_subsystemCrit = (ResultsSubsystemCriticalityItem)m_dataArray[i];
				if (p_subsystemCrit != null)
				{
					// Each listed item uses its own operational life, which replaces the MTBF set
					// from system life in CalculateData; for example, an operational life of 15
					// with 3 total mean failures gives a total MTBF of 5.
					sysOperationalLife = m_Manager.HierTypeInformation.GetOperationalLife(p_subsystemCrit.m_tagSubsystem);

					// A zero failure count leaves the matching MTBF field unchanged.
					if (p_subsystemCrit.m_fMeanFailures != 0.0)
					{
						p_subsystemCrit.m_fMTBF = (float)sysOperationalLife / p_subsystemCrit.m_fMeanFailures;
					}

					if (p_subsystemCrit.m_fTotalMeanFailures != 0.0)
					{
						p_subsystemCrit.m_fTotalMTBF = (float)sysOperationalLife / p_subsystemCrit.m_fTotalMeanFailures;
					}
				}
			}
		}
		#endregion
	}
}
