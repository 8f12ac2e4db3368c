/*
 * Holds the display settings and selection shared by the result views, and answers their model
 * queries from the ResultsManager's data. Setting FocusItem or ActiveBranch stores the value and
 * then raises the matching event, and RefreshViews raises RefreshViewsEvent. Branch lookups go
 * through BranchData, hierarchy lookups through HierTypeCollection, phase dates through
 * HierTypeInformation and system dates through ModelDetails. The image queries return null or
 * empty results.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CYLATRO.Display;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// The display state shared by the result views (focus item, active branch, formats) and the
	/// model data they show, taken from a ResultsManager.
	/// </summary>
	public class DisplayManager : IDisplayData
	{
		protected ResultsManager resultsManager;
		protected StringBuilder builder = new StringBuilder();

		private TimeFormat timeFormat = TimeFormat.Calendar;
		private string calendarFormat = "dd-MMM-yyyy";
		private FlowFormat flowFormat = FlowFormat.Percent;
		private int focusItem;
		private int activeBranch;

		public event NewActiveBranchHandler ActiveBranchChanged;
		public event NewFocusItemHandler FocusItemChanged;
		public event RefreshViewsHandler RefreshViewsEvent;

		public DisplayManager(ResultsManager manager)
		{
			resultsManager = manager;
		}

		/// <summary>
		/// Swaps in a new manager and puts focus and branch back to 0 through the fields, so no
		/// change events are raised.
		/// </summary>
		public virtual void Reset(ResultsManager manager)
		{
			resultsManager = manager;
			focusItem = 0;
			activeBranch = 0;
		}

		/// <summary>
		/// Drops every subscriber at once, so views that were listening get no further calls.
		/// </summary>
		public virtual void ClearEventHandlers()
		{
			ActiveBranchChanged = null;
			FocusItemChanged = null;
			RefreshViewsEvent = null;
		}

		public void Dispose()
		{
			ClearEventHandlers();
			resultsManager = null;
		}

		public TimeFormat TimeFormatting
		{
			get { return timeFormat; }
			set { timeFormat = value; }
		}

		public string CalendarFormat
		{
			get { return calendarFormat; }
			set { calendarFormat = value; }
		}

		public FlowFormat FlowFormatting
		{
			get { return flowFormat; }
			set { flowFormat = value; }
		}

		public int FocusItem
		{
			get { return focusItem; }
			set
			{
				// The field is set before the event fires, so a handler that reads FocusItem sees
				// the new value; the event fires even when the value is unchanged.
				focusItem = value;
				if (FocusItemChanged != null)
				{
					FocusItemChanged(this, value);
				}
			}
		}

		public int ActiveBranch
		{
			get { return activeBranch; }
			set
			{
				activeBranch = value;
				if (ActiveBranchChanged != null)
				{
					ActiveBranchChanged(this, value);
				}
			}
		}

		/// <summary>
		/// The flow logs give no capacity to scale by, so a percentage stays as it is.
		/// </summary>
		public double FlowPercentageToVolume(double percent)
		{
			return percent;
		}

		public bool HasBranchData()
		{
			// A null iterator starts a fresh walk, so this is true when the model has at least one
			// branch-type item.
			IEnumerator iter = null;
			return GetNextBranch(ref iter) != null;
		}

		/// <summary>
		/// Walks the model's branches; start with a null iterator, null marks the end.
		/// </summary>
		public DocBranch GetNextBranch(ref IEnumerator iter)
		{
			if (resultsManager == null)
			{
				return null;
			}
			// The first call creates the enumerator; each later MoveNext yields a new DocBranch
			// built from the next branch item.
			if (iter == null)
			{
				iter = resultsManager.BranchData.GetEnumerator();
			}
			return iter.MoveNext() ? (DocBranch)iter.Current : null;
		}

		public DocBranch GetBranch(int branchID)
		{
			return resultsManager.BranchData.GetBranch(branchID);
		}

		public bool GetPhaseTimes(int itemTag, ref DateTime phaseIn, ref DateTime phaseOut)
		{
			DocHierTypeInformationItem item = resultsManager.HierTypeInformation.FindHierTypeInformation(itemTag);
			if (item == null)
			{
				return false;
			}
			phaseIn = item.PhaseInTime;
			phaseOut = item.PhaseOutTime;
			return true;
		}

		public bool GetSystemLife(ref DateTime systemStart, ref DateTime systemEnd, ref double systemLife)
		{
			systemStart = resultsManager.ModelDetails.SystemStart;
			systemEnd = resultsManager.ModelDetails.SystemEnd;
			systemLife = resultsManager.ModelDetails.SystemLife;
			// The dates and life are filled in even when the result is false, which happens when
			// the life is zero or negative.
			return systemLife > 0;
		}

		public bool GetHierarchyItem(int itemTag, ref DocHierTypeCollectionItem item)
		{
			return resultsManager.HierTypeCollection.FindItem(itemTag, ref item);
		}

		public bool HasDescendent(int tagRoot, int tagDescendent)
		{
			DocHierTypeCollectionItem item = null;
			int tag = tagDescendent;
			// Walks up the parent chain and stops when a tag is not in the model or after 1000
			// steps. For the chain 5→3→1, HasDescendent(1, 5) reads item 5 (parent 3), moves on to
			// 3 (parent 1) and returns true. HasDescendent(5, 5) is false, because only parents
			// are compared.
			for (int nDepth = 0; GetHierarchyItem(tag, ref item) && nDepth < 1000; nDepth++)
			{
				if (item.TagParent == tagRoot)
				{
					return true;
				}
				tag = item.TagParent;
			}
			return false;
		}

		public int GetFirstAncestor(int tag, Syvenor.HierTypeConstants type)
		{
			// Stays 0 when no item of the type is found; it is the tag itself when that item
			// already has the type.
			int tagAncestor = 0;
			resultsManager.HierTypeCollection.GetFirstAncestor(tag, new ArrayList { type }, ref tagAncestor);
			return tagAncestor;
		}

		/// <summary>
		/// The top of the hierarchy: the item whose parent is not in the model.
		/// </summary>
		public bool GetRootHierarchyItem(ref DocHierTypeCollectionItem item)
		{
			DocHierTypeCollectionItem parent = null;
			// Takes the first item, in dictionary order, whose parent tag is not in the model, and
			// is false when the collection is empty.
			foreach (DocHierTypeCollectionItem candidate in resultsManager.HierTypeCollection.Items)
			{
				if (!GetHierarchyItem(candidate.TagParent, ref parent))
				{
					item = candidate;
					return true;
				}
			}
			return false;
		}

		// This program carries no item images; the views supply their own.
		public Image GetBranchImage(int imageID, int width, int height)
		{
			return null;
		}

		public Image GetTypeIconImage(Syvenor.HierTypeConstants typeConstant)
		{
			return null;
		}

		public void GetTypeIconFolders(ref Image openFolder, ref Image closedFolder)
		{
			openFolder = null;
			closedFolder = null;
		}

		public ImageList GetTypeIconImageList(ref int openFolderIndex, ref int closedFolderIndex)
		{
			// -1 because the returned list holds no images.
			openFolderIndex = -1;
			closedFolderIndex = -1;
			return new ImageList();
		}

		public Hashtable GetTypeIconLookup()
		{
			return new Hashtable();
		}

		public string GetUnits(FlowFormat format)
		{
			// Only the percent format has a unit label.
			return format == FlowFormat.Percent ? "%" : "";
		}

		public void RefreshViews()
		{
			if (RefreshViewsEvent != null)
			{
				RefreshViewsEvent(this);
			}
		}

		/// <summary>
		/// The results hold no trigger data.
		/// </summary>
		public bool ConditionalHasTrigger(int elementTag, int triggerTag)
		{
			return false;
		}
	}
}
