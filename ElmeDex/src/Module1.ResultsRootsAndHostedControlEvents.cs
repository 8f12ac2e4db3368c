using System;
using System.Runtime.InteropServices;
using System.Security;
using CYLATRO.ResultsViewer;

internal partial class Module1
{
	// Set and get of the viewer results held in a 4-byte GCHandle slot, as GetTransportUtilizationRoot reads the transport
	// utilization slot; ResetBufferEfficiencyHandle, ResetPlantPerformanceSummaryHandle, ResetMaterialBalanceTableHandle and ResetTransportUtilizationHandle replace the held object through them.

	[SecurityCritical]
	internal unsafe static BufferEfficiencyRoot* SetBufferEfficiencyRoot(BufferEfficiencyRoot* pThis, ResultsBufferEfficiency t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsBufferEfficiency GetBufferEfficiencyRoot(BufferEfficiencyRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsBufferEfficiency)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static PlantPerformanceSummaryRoot* SetPlantPerformanceSummaryRoot(PlantPerformanceSummaryRoot* pThis, ResultsPlantPerformanceSummary t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsPlantPerformanceSummary GetPlantPerformanceSummaryRoot(PlantPerformanceSummaryRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsPlantPerformanceSummary)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static MaterialBalanceTableRoot* SetMaterialBalanceTableRoot(MaterialBalanceTableRoot* pThis, ResultsDistributionMaterialBalanceTable t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsDistributionMaterialBalanceTable GetMaterialBalanceTableRoot(MaterialBalanceTableRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsDistributionMaterialBalanceTable)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static TransportUtilizationRoot* SetTransportUtilizationRoot(TransportUtilizationRoot* pThis, ResultsBulkTransportUtilizationStatistics t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}

	// The managed part of each hosted control's set-up, as CDeliveryScheduleView_OnInitialUpdate is
	// the delivery schedule view's: the control is read where the native object keeps it (a WPF
	// view's element at +376, made by CWPFView_Create) and its events are hooked to the proxy of the object's
	// delegate map, which is the last member (at +260 of that view's 268 bytes, at +268 of the
	// results viewer's 276), so each view's map below is at its size (the CreateObject's @new) less 8.

	/// <summary>The managed part of the equipment grid view's initial update.</summary>
	internal unsafe static void CEquipmentGridView_OnInitialUpdate(CEquipmentGridView* pThis)
	{
		EquipmentGrid.EquipmentGridCtrl pGrid = CEquipmentGridView_GetControl(pThis);
		if (null != pGrid)
		{
			msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* pMap = (msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type*)((byte*)pThis + 408);
			pGrid.GridUpdatedEvent += new EquipmentGrid.EquipmentGridCtrl.GridUpdatedEventHandler(CEquipmentGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new EquipmentGrid.EquipmentGridCtrl.GridRequestEventHandler(CEquipmentGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
		}
	}

	/// <summary>The managed part of the flow grid view's initial update.</summary>
	internal unsafe static void CFlowGridView_OnInitialUpdate(CFlowGridView* pThis)
	{
		FlowGrid.FlowGridCtrl pGrid = GetFlowGrid(pThis);
		if (null != pGrid)
		{
			msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type* pMap = (msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type*)((byte*)pThis + 504);
			pGrid.GridUpdatedEvent += new FlowGrid.FlowGridCtrl.GridUpdatedEventHandler(OnSelectedTableChangedEventHandler(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new FlowGrid.FlowGridCtrl.GridRequestEventHandler(OnSelectedTableChangedEventHandler(pMap, pThis).OnGridRequest);
		}
	}

	/// <summary>The managed part of the scheduled grid view's initial update.</summary>
	internal unsafe static void CScheduledGridView_OnInitialUpdate(CScheduledGridView* pThis)
	{
		ScheduledGrid.ScheduledGridCtrl pGrid = CScheduledGridView_GetScheduledGrid(pThis);
		if (null != pGrid)
		{
			msclr.delegate_map.@internal.OnSelectedActivityChangedEventHandler_delegate_type* pMap = (msclr.delegate_map.@internal.OnSelectedActivityChangedEventHandler_delegate_type*)((byte*)pThis + 412);
			pGrid.GridUpdatedEvent += new ScheduledGrid.ScheduledGridCtrl.GridUpdatedEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new ScheduledGrid.ScheduledGridCtrl.GridRequestEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnGridRequest);
			pGrid.SelectedActivityChanged += new ScheduledGrid.ScheduledGridCtrl.SelectedActivityChangedEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnSelectedActivityChanged);
		}
	}

	/// <summary>The managed part of the parallel block grid view's initial update.</summary>
	internal unsafe static void CParallelBlockGridView_OnInitialUpdate(CParallelBlockGridView* pThis)
	{
		ParallelBlockGrid.ParallelBlockGridCtrl pGrid = CParallelBlockGridView_GetControl(pThis);
		if (null != pGrid)
		{
			ParallelBlockGridDelegateMap* pMap = (ParallelBlockGridDelegateMap*)((byte*)pThis + 408);
			pGrid.GridUpdatedEvent += new ParallelBlockGrid.ParallelBlockGridCtrl.GridUpdatedEventHandler(CParallelBlockGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new ParallelBlockGrid.ParallelBlockGridCtrl.GridRequestEventHandler(CParallelBlockGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
		}
	}

	/// <summary>The managed part of the resource grid view's initial update.</summary>
	internal unsafe static void CResourceGridView_OnInitialUpdate(CResourceGridView* pThis)
	{
		ResourceGrid.ResourceGridCtrl pGrid = CResourceGridView_GetControl(pThis);
		if (null != pGrid)
		{
			ResourceGridDelegateMap* pMap = (ResourceGridDelegateMap*)((byte*)pThis + 408);
			pGrid.GridUpdatedEvent += new ResourceGrid.ResourceGridCtrl.GridUpdatedEventHandler(CResourceGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new ResourceGrid.ResourceGridCtrl.GridRequestEventHandler(CResourceGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
		}
	}

	/// <summary>The managed part of the conditional grid view's initial update.</summary>
	internal unsafe static void CConditionalGridView_OnInitialUpdate(CConditionalGridView* pThis)
	{
		ConditionalGrid.ConditionalGridCtrl pGrid = CConditionalGridView_GetControl(pThis);
		if (null != pGrid)
		{
			ConditionalGridDelegateMap* pMap = (ConditionalGridDelegateMap*)((byte*)pThis + 412);
			pGrid.GridUpdatedEvent += new ConditionalGrid.ConditionalGridCtrl.GridUpdatedEventHandler(CConditionalGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
			pGrid.GridRequestEvent += new ConditionalGrid.ConditionalGridCtrl.GridRequestEventHandler(CConditionalGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
		}
	}

	/// <summary>
	/// Hooks the toolbox sited in pHost (ToolBoxControlHost_GetToolBox) to the toolbox proxy (128 bytes, map at +120); its
	/// got-focus event reaches CManagedComponentToolboxProxy_HandleGotFocus.
	/// </summary>
	internal unsafe static void CManagedComponentToolboxProxy_Attach(CManagedComponentToolboxProxy* pThis, ToolBoxControlHost* pHost)
	{
		ToolBoxCtrl.ToolBox pToolBox = ToolBoxControlHost_GetToolBox(pHost);
		if (null != pToolBox)
		{
			msclr.delegate_map.@internal.ToolboxProxyDelegateMap* pMap = (msclr.delegate_map.@internal.ToolboxProxyDelegateMap*)((byte*)pThis + 120);
			pToolBox.CustomGotFocusEvent += new ToolBoxCtrl.ToolBox.CustomGotFocusEventHandler(CManagedComponentToolboxProxy_get_MarshalToManaged(pMap, pThis).OnGotFocus);
		}
	}

	/// <summary>
	/// Hooks the icon picker sited in pHost (IconSelectionControlHost_GetControl) to the icon panel proxy, whose map is passed in
	/// (the proxy's size is nowhere in the code); Cancel reaches
	/// CIconSelectionPanelProxy_HandleCancelClicked.
	/// </summary>
	internal unsafe static void CIconSelectionPanelProxy_Attach(CIconSelectionPanelProxy* pThis, IconSelectionControlHost* pHost, msclr.delegate_map.@internal.IconPanelProxyDelegateMap* pMap)
	{
		ToolBoxCtrl.IconSelectionControl pPanel = IconSelectionControlHost_GetControl(pHost);
		if (null != pPanel)
		{
			pPanel.CancelClickedEvent += new ToolBoxCtrl.IconSelectionControl.CancelClickedEventHandler(CIconSelectionPanelProxy_get_MarshalToManaged(pMap, pThis).OnCancelClicked);
		}
	}
}
