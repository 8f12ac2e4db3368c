using System;
using System.Diagnostics;
using System.IO;
using CYLATRO.SimulatorManager;

namespace SimulatorManagerClient
{
	/// <summary>
	/// Does an automation client's part: gets SimulatorManager's automation object (created here
	/// directly; on Windows a client gets it from the running program) and asks it to run a model.
	/// Usage: SimulatorManagerClient [model file]
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			// The program reports to its trace (it shows no dialogs when automated).
			Trace.Listeners.Add(new ConsoleTraceListener());
			string strModel = Path.GetFullPath(args.Length > 0 ? args[0] : "SamplePlatform.mdl");

			IApplication application = new SimulatorManagerApplication();
			Console.WriteLine("ReadyForAutomation: {0}", application.ReadyForAutomation());

			int nAbortStatus = 0;
			bool bResult = application.RunSimulatorAndWaitForResult(strModel, Path.ChangeExtension(strModel, ".mdb"), "", false, false, false, ref nAbortStatus);
			Console.WriteLine("RunSimulatorAndWaitForResult: {0} (abort status {1})", bResult, nAbortStatus);

			string strDatabasePath = "";
			bool bRunning = application.IsSimulatorRunning(ref strDatabasePath);
			Console.WriteLine("IsSimulatorRunning: {0} ('{1}')", bRunning, strDatabasePath);

			application.Shutdown();
			Console.WriteLine("ReadyForAutomation after Shutdown: {0}", application.ReadyForAutomation());
			return bResult ? 0 : 1;
		}
	}
}
