using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// The automation object of the program (IApplication): the running program registers it for
	/// its clients. Created on its own, as a local server's class is, it starts the program's
	/// main form (automated, without dialogs).
	/// </summary>
	[ComVisible(true)]
	[Guid(kstrClassID)]
	[ProgId("SimulatorManager.Application")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SimulatorManagerApplication : IApplication
	{
		public const string kstrClassID = "DFF85BA3-9BA0-4EB3-AEB7-CA982FC1D3F9";

		protected MainForm m_form;

		public SimulatorManagerApplication() : this(MainForm.Form ?? new MainForm(true))
		{
		}

		public SimulatorManagerApplication(MainForm form)
		{
			m_form = form;
		}

		public void Shutdown()
		{
			m_form.Shutdown();
		}

		public void RunSimulator(string strSimulator, string strDestFilepath, string strTempFilepath, bool bAllowSyvenorKickOff, bool bAllowResultsViewerKickOff)
		{
			m_form.Simulator.RunSimulator(strSimulator, strDestFilepath, strTempFilepath, bAllowSyvenorKickOff, bAllowResultsViewerKickOff);
		}

		/// <summary>
		/// Runs and waits for the results; nAbortStatus tells whether the run was stopped or
		/// aborted (a run refused for want of the dongle counts as aborted).
		/// </summary>
		public bool RunSimulatorAndWaitForResult(string strSimulator, string strDestFilepath, string strTempFilepath, bool bAllowSyvenorKickOff, bool bAllowResultsViewerKickOff, bool bAutoCloseSimManager, ref int nAbortStatus)
		{
			bool bResult = m_form.Simulator.RunSimulator(strSimulator, strDestFilepath, strTempFilepath, bAllowSyvenorKickOff, bAllowResultsViewerKickOff)
				&& m_form.Simulator.WaitForResult();
			nAbortStatus = (int)m_form.Simulator.LastAbortStatus;
			if (bAutoCloseSimManager)
			{
				Shutdown();
			}
			return bResult;
		}

		public void GenerateResultsFromJRFFile(string strJRFPath, string strDestFilepath, string strTempFilepath, bool bAllowSyvenorKickOff, bool bAllowResultsViewerKickOff, bool bWaitForCompletion)
		{
			ThreadStart convert = delegate
			{
				if (m_form.Simulator.GenerateResultsFromJRFFile(strJRFPath, strDestFilepath, strTempFilepath, true, null) && bAllowResultsViewerKickOff)
				{
					ResultsViewerInvoker.OpenResultsDatabase(strDestFilepath);
				}
			};
			if (bWaitForCompletion)
			{
				convert();
			}
			else
			{
				new Thread(convert).Start();
			}
		}

		public bool ReadyForAutomation()
		{
			return m_form.ReadyForAutomation;
		}

		public bool IsSimulatorRunning(ref string strDatabasePath)
		{
			strDatabasePath = m_form.Simulator.DatabasePath;
			return m_form.Simulator.IsRunning;
		}
	}
}
