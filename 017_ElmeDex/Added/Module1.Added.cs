using System;
using System.Runtime.InteropServices;
using System.Security;
using CYLATRO.ResultsViewer;

internal partial class Module1
{
	// Set and get of the viewer results held in a 4-byte GCHandle slot, as glo reads the transport
	// utilization slot; glp, glq, glr and gls replace the held object through them.

	[SecurityCritical]
	internal unsafe static BufferEfficiencyRoot* gkv(BufferEfficiencyRoot* pThis, ResultsBufferEfficiency t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsBufferEfficiency gkw(BufferEfficiencyRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsBufferEfficiency)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static PlantPerformanceSummaryRoot* glb(PlantPerformanceSummaryRoot* pThis, ResultsPlantPerformanceSummary t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsPlantPerformanceSummary glc(PlantPerformanceSummaryRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsPlantPerformanceSummary)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static MaterialBalanceTableRoot* glh(MaterialBalanceTableRoot* pThis, ResultsDistributionMaterialBalanceTable t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static ResultsDistributionMaterialBalanceTable gli(MaterialBalanceTableRoot* pThis)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		return (ResultsDistributionMaterialBalanceTable)gCHandle.Target;
	}
	[SecurityCritical]
	internal unsafe static TransportUtilizationRoot* gln(TransportUtilizationRoot* pThis, ResultsBulkTransportUtilizationStatistics t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)pThis);
		gCHandle.Target = t;
		return pThis;
	}
}
