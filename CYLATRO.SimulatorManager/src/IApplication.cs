/*
 * Declares a COM-visible automation interface for starting simulator runs, optionally waiting for
 * their result, generating results from a JRF file, and asking about readiness or a running
 * simulator.
 */
using System;
using System.Runtime.InteropServices;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// The fixed GUID and IDispatch type let COM clients bind late by name; changing the GUID
	/// changes the identity those clients see.
	/// </summary>
	[Guid("D41E435E-26F0-4b94-ACE8-4418E7AF5732")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IApplication
	{
		void Shutdown();
		void RunSimulator(string strSimulator,
			string strDestFilepath,
			string strTempFilepath,
			bool   bAllowSyvenorKickOff,
			bool   bAllowResultsViewerKickOff);
		bool RunSimulatorAndWaitForResult(string strSimulator,
			string strDestFilepath,
			string strTempFilepath,
			bool   bAllowSyvenorKickOff,
			bool   bAllowResultsViewerKickOff,
			bool   bAutoCloseSimManager,
			ref int nAbortStatus);
		void GenerateResultsFromJRFFile(string strJRFPath,
			string strDestFilepath,
			string strTempFilepath,
			bool   bAllowSyvenorKickOff,
			bool   bAllowResultsViewerKickOff,
			bool   bWaitForCompletion);
		bool ReadyForAutomation();
		bool IsSimulatorRunning(ref string strDatabasePath);
	}
}
