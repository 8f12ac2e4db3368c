using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Runs the simulation engine on a model (after the dongle check), then converts its output
	/// (the JRF) into the results database and the legacy text results.
	/// </summary>
	public class Simulator
	{
		public enum AbortStatus
		{
			eNone = 0,
			eStopped = 1,
			eAborted = 2,
		}

		protected MainForm m_form;
		protected SIMENGINELib.Application m_engine;
		protected ManualResetEvent m_finished = new ManualResetEvent(true);
		protected volatile bool m_bRunning;
		protected string m_strDatabasePath = "";
		protected string m_strTempFilepath = "";
		protected string m_strModelPath = "";
		protected bool m_bAllowResultsViewerKickOff;
		protected AbortStatus m_nAbortStatus = AbortStatus.eNone;
		protected bool m_bSucceeded;

		public Simulator(MainForm form)
		{
			m_form = form;
		}

		public bool IsRunning
		{
			get { return m_bRunning; }
		}

		public string DatabasePath
		{
			get { return m_strDatabasePath; }
		}

		public AbortStatus LastAbortStatus
		{
			get { return m_nAbortStatus; }
		}

		/// <summary>
		/// Called by the error and warning interpreter for every line it stores; errors that need
		/// attention (bProcessFurther) are shown as the phase text.
		/// </summary>
		public static void WriteErrorLine(string strError, bool bProcessFurther)
		{
			if (bProcessFurther && MainForm.Form != null)
			{
				MainForm.Form.SetPhaseWindowTextSafe(strError);
			}
		}

		/// <summary>
		/// Starts a simulation of the model strSimulator whose results go to strDestFilepath
		/// (working in strTempFilepath). Refused, with the no-dongle message, when the dongle is
		/// not present; false when the run cannot start.
		/// </summary>
		public bool RunSimulator(string strSimulator, string strDestFilepath, string strTempFilepath, bool bAllowSyvenorKickOff, bool bAllowResultsViewerKickOff)
		{
			int nDongleNumber;
			if (!DongleChecker.GetDongleNumber(out nDongleNumber))
			{
				m_nAbortStatus = AbortStatus.eAborted;
				m_form.ReportMessage(Properties.Resources.IDS_NODONGLE);
				return false;
			}
			if (m_bRunning)
			{
				return false;
			}

			try
			{
				m_strModelPath = strSimulator;
				m_strDatabasePath = strDestFilepath;
				m_strTempFilepath = strTempFilepath;
				m_bAllowResultsViewerKickOff = bAllowResultsViewerKickOff;
				m_nAbortStatus = AbortStatus.eNone;
				m_bSucceeded = false;

				m_engine = SIMENGINELib.EngineActivator.CreateApplication();
				m_engine.SimulatorFinished += new SIMENGINELib._IApplicationEvents_SimulatorFinishedEventHandler(OnSimulatorFinished);
				m_engine.SimulatorCount += new SIMENGINELib._IApplicationEvents_SimulatorCountEventHandler(OnSimulatorCount);
				m_engine.SimulatorWarning += new SIMENGINELib._IApplicationEvents_SimulatorWarningEventHandler(OnSimulatorWarning);
				m_engine.OpenFile(strSimulator, strSimulator);

				m_finished.Reset();
				m_bRunning = true;
				m_form.SetRunning(true);
				m_engine.RunSimulator();
				return true;
			}
			catch (Exception e)
			{
				m_bRunning = false;
				m_finished.Set();
				m_form.SetRunning(false);
				m_form.ReportMessage(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Waits until the run (and its conversion) has finished; true when the results were made.
		/// </summary>
		public bool WaitForResult()
		{
			m_finished.WaitOne();
			return m_bSucceeded;
		}

		public void Abort()
		{
			if (m_bRunning && m_engine != null)
			{
				m_nAbortStatus = AbortStatus.eAborted;
				m_form.SetPhaseWindowTextSafe(Properties.Resources.IDS_SIMULATOR_ABORTING);
				m_engine.Abort();
			}
		}

		public void Stop()
		{
			if (m_bRunning && m_engine != null)
			{
				m_nAbortStatus = AbortStatus.eStopped;
				m_form.SetPhaseWindowTextSafe(Properties.Resources.IDS_SIMULATOR_STOPPING);
				m_engine.StopAfterNext();
			}
		}

		protected void OnSimulatorCount(string strRef, int nCycle)
		{
			m_form.SetPhaseWindowTextSafe(string.Format("Simulation cycle {0}", nCycle));
		}

		protected void OnSimulatorWarning(string strRef, string strText)
		{
			WriteErrorLine(strText, false);
		}

		/// <summary>
		/// The engine has written its output next to the model: convert it, unless aborted.
		/// </summary>
		protected void OnSimulatorFinished(string strRef)
		{
			try
			{
				if (m_nAbortStatus != AbortStatus.eAborted)
				{
					string strJRFPath = Path.ChangeExtension(m_strModelPath, ".jrf");
					m_bSucceeded = GenerateResultsFromJRFFile(strJRFPath, m_strDatabasePath, m_strTempFilepath, true, null);
					if (m_bSucceeded && m_bAllowResultsViewerKickOff)
					{
						ResultsViewerInvoker.OpenResultsDatabase(m_strDatabasePath);
					}
				}
				m_form.SetPhaseWindowTextSafe(m_nAbortStatus == AbortStatus.eAborted ? Properties.Resources.IDS_SIMULATOR_ABORTED : Properties.Resources.IDS_SIMULATOR_STOPPED);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message + e.StackTrace);
			}
			finally
			{
				m_bRunning = false;
				m_form.SetRunning(false);
				m_finished.Set();
			}
		}

		/// <summary>
		/// Converts a JRF: every line goes to the legacy text results (unless bLegacyOutput is
		/// off) and to the interpreters that write the results database. The database is the
		/// working copy strTempFilepath when one is given, copied to strDestFilepath at the end.
		/// Streams listed in ignoreStreams are skipped. False when the database could not be made or completed.
		/// </summary>
		public bool GenerateResultsFromJRFFile(string strJRFPath, string strDestFilepath, string strTempFilepath, bool bLegacyOutput, ICollection<int> ignoreStreams)
		{
			string strWorkingPath = string.IsNullOrEmpty(strTempFilepath) ? strDestFilepath : strTempFilepath;
			bool bDatabaseOpen;

			m_strDatabasePath = strDestFilepath;
			using (ResultsManager manager = new ResultsManager())
			{
				bDatabaseOpen = manager.OpenDatabase(strWorkingPath);
				if (!bDatabaseOpen)
				{
					m_form.ReportMessage(manager.LastError);
				}

				TextResultsGenerator textResults = bLegacyOutput ? new TextResultsGenerator(bDatabaseOpen ? manager.LegacyFileOptions : null, strDestFilepath) : null;
				foreach (string strLine in File.ReadLines(strJRFPath))
				{
					SimStreams.Nums nStream;
					string strPayload;
					if (!ResultsManager.GetStreamNum(strLine, out nStream, out strPayload) || (ignoreStreams != null && ignoreStreams.Contains((int)nStream)))
					{
						continue;
					}
					if (textResults != null)
					{
						textResults.OutputFilesCallback(nStream, strPayload, 1);
					}
					if (bDatabaseOpen)
					{
						manager.InterpretSimulatorDataLine(strLine);
					}
				}
				if (textResults != null)
				{
					textResults.Dispose();
				}
				if (bDatabaseOpen)
				{
					try
					{
						manager.SimulatorFinishedCleanUp();
					}
					catch (Exception e)
					{
						m_form.ReportMessage(e.Message);
						bDatabaseOpen = false;
					}
				}
			}
			if (bDatabaseOpen && strWorkingPath != strDestFilepath)
			{
				File.Copy(strWorkingPath, strDestFilepath, true);
			}
			return bDatabaseOpen;
		}
	}
}
