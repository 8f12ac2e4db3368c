using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Start of SimulatorManager.exe. Without /CONVERT the tray program runs and serves its
	/// automation object; with /CONVERT "results|working|jrf" it converts the JRF and ends (exit
	/// code 0 when the results database was made). /AUTOMATED shows no dialogs,
	/// /BLOCKLEGACYOUTPUT writes no legacy text results and /IGNORESTREAMS "n,m" skips those streams.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			bool bAutomated = false;
			bool bLegacyOutput = true;
			string strConvert = null;
			List<int> ignoreStreams = new List<int>();

			for (int i = 0; i < args.Length; i++)
			{
				string strArg = args[i].ToUpperInvariant();
				if (strArg == "/AUTOMATED")
				{
					bAutomated = true;
				}
				else if (strArg == "/BLOCKLEGACYOUTPUT")
				{
					bLegacyOutput = false;
				}
				else if (strArg == "/IGNORESTREAMS" && i + 1 < args.Length)
				{
					foreach (string strStream in args[++i].Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						ignoreStreams.Add(Utils.FastParseInt(strStream));
					}
				}
				else if (strArg == "/CONVERT" && i + 1 < args.Length)
				{
					strConvert = args[++i];
				}
			}

			Application.EnableVisualStyles();
			MainForm form = new MainForm(bAutomated);
			if (strConvert != null)
			{
				string[] paths = strConvert.Split('|');
				if (paths.Length < 3)
				{
					form.ReportMessage("/CONVERT needs \"results database|working database|JRF file\".");
					return 1;
				}
				bool bSuccess = form.Simulator.GenerateResultsFromJRFFile(paths[2], paths[0], paths[1], bLegacyOutput, ignoreStreams);
				form.Shutdown();
				return bSuccess ? 0 : 1;
			}

			SimulatorManagerApplication application = new SimulatorManagerApplication(form);
			uint nRegisterHandle = 0;
			bool bRegistered = false;
			try
			{
				Win32.RegisterActiveObject("{" + SimulatorManagerApplication.kstrClassID + "}", application, ref nRegisterHandle);
				bRegistered = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("The automation object could not be registered: " + e.Message);
			}

			Application.Run(form);

			if (bRegistered)
			{
				Win32.RevokeActiveObject(nRegisterHandle);
				Win32.CoDisconnectObject(application);
			}
			return 0;
		}
	}
}
