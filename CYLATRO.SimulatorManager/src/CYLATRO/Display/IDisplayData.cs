/*
 * Declares the display contract shared by data sources and views. It covers time and flow
 * formatting, the focused item and active branch, and lookups over branches, phase times, the item
 * hierarchy and type icons. Many lookups return a bool and deliver their results through ref
 * parameters. IDisplayView declares one handler per IDisplayData event, each with the matching
 * delegate signature.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace CYLATRO.Display
{
	public enum FlowFormat : int
	{
		Percent = 0,
		Volume = 1,
	}

	public enum TimeFormat : int
	{
		Calendar = 0,
		YearlyOffset = 1,
	}

	public delegate void NewActiveBranchHandler(object sender, int item);
	public delegate void NewFocusItemHandler(object sender, int item);
	public delegate void RefreshViewsHandler(object sender);

	public interface IDisplayData : IDisposable
	{
		event NewActiveBranchHandler	ActiveBranchChanged;
		event NewFocusItemHandler		FocusItemChanged;
		event RefreshViewsHandler		RefreshViewsEvent;

		TimeFormat TimeFormatting
		{
			get;
			set;
		}

		string CalendarFormat
		{
			get;
			set;
		}

		FlowFormat FlowFormatting
		{
			get;
			set;
		}

		int FocusItem
		{
			get;
			set;
		}

		int ActiveBranch
		{
			get;
			set;
		}

		double FlowPercentageToVolume(double percent);
		bool HasBranchData();
		/// <summary>
		/// The enumerator is passed by ref so the implementation may replace or advance it, and the
		/// caller keeps it between calls to walk the branches.
		/// </summary>
		CYLATRO.SimulatorManager.DocBranch GetNextBranch(ref IEnumerator iter);
		CYLATRO.SimulatorManager.DocBranch GetBranch(int branchID);
		bool GetPhaseTimes(int itemTag, ref DateTime phaseIn, ref DateTime phaseOut);
		bool GetSystemLife(ref DateTime systemStart, ref DateTime systemEnd, ref double systemLife);
		bool GetHierarchyItem(int itemTag, ref CYLATRO.SimulatorManager.DocHierTypeCollectionItem item);
		bool HasDescendent(int tagRoot, int tagDescendent);
		int GetFirstAncestor(int tag, Syvenor.HierTypeConstants type);
		bool GetRootHierarchyItem(ref CYLATRO.SimulatorManager.DocHierTypeCollectionItem item);
		Image GetBranchImage(int imageID, int width, int height);
		Image GetTypeIconImage(Syvenor.HierTypeConstants typeConstant);
		void GetTypeIconFolders(ref Image openFolder, ref Image closedFolder);
		/// <summary>
		/// Returns the image list and, through the two ref arguments, the positions of the open and
		/// closed folder images within it.
		/// </summary>
		ImageList GetTypeIconImageList(ref int openFolderIndex, ref int closedFolderIndex);
		Hashtable GetTypeIconLookup();
		string GetUnits(FlowFormat format);
		void RefreshViews();
		bool ConditionalHasTrigger(int elementTag, int triggerTag);
	}

	public interface IDisplayView
	{
		void OnActiveBranchChanged(object sender, int itemTag);
		void OnFocusItemChanged(object sender, int itemTag);
		void OnRefreshViews(object sender);
		void AddEventListeners(IDisplayData data);
	}
}
