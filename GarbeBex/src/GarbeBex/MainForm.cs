/*
 * Runs a tray updater for the one target program found in its application directory. The
 * constructor works in order: command line, target detection (setting the product name, server
 * subfolder and registry company used afterwards), single-instance check, an appending trace log,
 * registry state, then a one-minute schedule timer. Scheduled and start-up checks arrive as posted
 * WM_UPDATE_CHECK messages handled by CheckForUpdates, which reads a downloaded manifest through
 * DoUpdateCheck and then stays hidden, shows a balloon or shows the update panel. Downloads run on
 * a BackgroundWorker while the UI thread pumps messages, reporting back through m_statusType,
 * m_bCompletedDownload and m_bCancelled.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;

namespace GarbeBex
{
	public partial class MainForm : Form
		{
		/// <summary>
		/// Matches UpdateControlText, so UIThreadUpdateControlText can queue that method through
		/// BeginInvoke.
		/// </summary>
		public delegate void UpdateControlTextDelegate(Control control, string strText);

		/// <summary>
		/// Returns the instance stored first thing in the constructor; it is null until a MainForm
		/// is built, which DlgAbout checks before reading it.
		/// </summary>
		public static MainForm Form
			{
			get { return s_MainForm; }
			}

		/// <summary>
		/// Records which flag's value the next non-flag argument supplies; eNone means no value is
		/// expected.
		/// </summary>
		private enum CmdLineModeType
			{
			eNone,
			eAppDir,
			eFilesUpdated
			}

		/// <summary>
		/// DetermineTargetApplication sets this from which executable is present and from its file
		/// version, and the value is passed to RegistryAccess.
		/// </summary>
		public enum AppTypes
			{
			eUnknown,
			eSyvenor8,
			eTaro4,
			eTrail,
			eSyvenorLite,
			eSyvenor9,
			eTaro5,
			eSensitivityManager
			}

		/// <summary>
		/// eNever and eStartUp carry no time of day. eStartUp makes the constructor post a check,
		/// and DlgSchedule enables its controls according to the value.
		/// </summary>
		public enum ScheduleType
			{
			eNever,
			eStartUp,
			eDaily,
			eWeekly,
			eMonthly
			}

		private static MainForm s_MainForm = null;
		/// <summary>
		/// Stays null until the constructor creates it, after the command line and target
		/// detection, so the error handlers of those two steps check it for null first.
		/// </summary>
		private static TraceSwitch s_TraceLevelSwitch = null;

		/// <summary>
		/// Set by /D, or else the executable's directory. Target detection searches it, and the
		/// extractor is told to update it.
		/// </summary>
		protected static string s_strAppDir = "";

		public static string AppDir
			{
			get { return s_strAppDir; }
			set { s_strAppDir = value; }
			}

		public const string kstrMELVENIXCustomerPortalIdentifier = "^DNVCP^";
		public const string kstrOBBEBEXCompanyName = "OBBEBEX";
		public const string kstrJalroroTechnologyCompanyName = "Jalroro Technology Ltd";
		/// <summary>
		/// These five registry values hold the last check time, one component each. CheckForUpdates
		/// writes them as strings and the constructor parses them back.
		/// </summary>
		public const string kstrRegLastActualCheckRunYear = "LastActualCheckYear";
		public const string kstrRegLastActualCheckRunMonth = "LastActualCheckMonth";
		public const string kstrRegLastActualCheckRunDay = "LastActualCheckDay";
		public const string kstrRegLastActualCheckRunHour = "LastActualCheckHour";
		public const string kstrRegLastActualCheckRunMinute = "LastActualCheckMinute";
		/// <summary>
		/// Stored as "1" or "0"; the constructor treats only 1 as enabled.
		/// </summary>
		public const string kstrRegLastEnabledState = "EnabledState";
		/// <summary>
		/// Optional registry override of the update server's base address, read on every download.
		/// </summary>
		public const string kstrRegUpdateServerURL = "UpdateServerURL";
		/// <summary>
		/// The count passed with /NUMFILESUPDATED after a restart. When it is above zero, the
		/// constructor shows a balloon and skips the start-up check.
		/// </summary>
		protected int m_nRestartedNumFilesUpdated;
		/// <summary>
		/// True while CheckForUpdates runs; the context menu disables its items while it is set.
		/// </summary>
		protected bool m_bDoingUpdateCheck;
		/// <summary>
		/// SetVisibleCore keeps the form hidden until this is true. Load sets it, and so do the
		/// check and download paths that must show the window.
		/// </summary>
		protected bool m_bLoadComplete;

		protected string[] m_strCommandLineArgs;
		protected UpdateManager m_manager;
		protected Schedule m_schedule;
		/// <summary>
		/// A Windows Forms timer, so OnScheduledScanTrigger runs on the UI thread and can post to
		/// the window handle.
		/// </summary>
		protected Timer m_timerSchedule;
		/// <summary>
		/// Replaced by a new worker on each DownloadFile call.
		/// </summary>
		protected BackgroundWorker m_workerDownload;
		public Schedule ScheduleProp
			{
			get { return m_schedule; }
			set { m_schedule = value; }
			}

		public static RegistryAccess LocalUserRegistry
			{
			get { return s_LocalUserRegistry; }
			}

		protected static RegistryAccess s_LocalUserRegistry = null;
		protected static string s_strProductName = "";

		public static string UpdaterProductName
			{
			get { return s_strProductName; }
			set { s_strProductName = value; }
			}

		protected static string s_strTargetApp = "";

		public static string TargetApp
			{
			get { return s_strTargetApp; }
			set { s_strTargetApp = value; }
			}

		protected static AppTypes s_targetAppType = AppTypes.eUnknown;

		public static AppTypes TargetAppType
			{
			get { return s_targetAppType; }
			set { s_targetAppType = value; }
			}

		protected static string s_strCompanyName = "";

		public static string RegistryCompanyName
			{
			get { return s_strCompanyName; }
			set { s_strCompanyName = value; }
			}

		protected static string s_localStorageDirectoryName = "";

		public static string LocalStorageDirectoryName
			{
			get { return s_localStorageDirectoryName; }
			}

		protected static string s_strFTPDirectory = "";

		/// <summary>
		/// Null means no check has been recorded, and GetLastCheckedTimeText gives that case its
		/// own sentence.
		/// </summary>
		protected static DateTime? s_dtLastCheckedTime = null;

		public static DateTime? LastCheckedTime
			{
			get { return s_dtLastCheckedTime; }
			set { s_dtLastCheckedTime = value; }
			}

		public string LastCheckedTimeText
			{
			get { return GetLastCheckedTimeText(); }
			}

		protected bool m_bEnabled = true;
		/// <summary>
		/// Compared with the manifest's package date in DoUpdateCheck; null skips that test.
		/// </summary>
		protected DateTime? m_dtMaintenanceExpiry = null;

		public DateTime? MaintenanceExpiry
			{
			get { return m_dtMaintenanceExpiry; }
			set { m_dtMaintenanceExpiry = value; }
			}

		/// <summary>
		/// m_statusType leaves eInProgress in the WebClient completion handler or in the worker's
		/// cancel and failure paths, and the worker's wait loop ends on that change.
		/// </summary>
		public enum DownloadStatusType { eUnknown, eInProgress, eSuccess, eCancelled, eFailed }

		protected string m_strServerFileName = "";
		protected string m_strLocalDownloadFilePath = "";
		protected string m_strUpdateFileDisplayText = "";
		protected int m_nTimeout = -1;

		protected DownloadStatusType m_statusType;

		public DownloadStatusType Status
			{
			get { return m_statusType; }
			}

		/// <summary>
		/// Set by the worker's completion handler; DownloadFile counts a download as a success only
		/// when this is set and the status is eSuccess.
		/// </summary>
		protected bool m_bCompletedDownload;

		public bool CompletedDownload
			{
			get { return m_bCompletedDownload; }
			set { m_bCompletedDownload = value; }
			}

		protected Exception m_exDownloadError;

		public string ServerFileName
			{
			get { return m_strServerFileName; }
			set { m_strServerFileName = value; }
			}

		public string LocalDownloadFilePath
			{
			get { return m_strLocalDownloadFilePath; }
			set { m_strLocalDownloadFilePath = value; }
			}

		public string UpdateFileDisplayText
			{
			get { return m_strUpdateFileDisplayText; }
			set { m_strUpdateFileDisplayText = value; }
			}

		public int Timeout
			{
			get { return m_nTimeout; }
			set { m_nTimeout = value; }
			}

		/// <summary>
		/// Written on the download side and read by m_workerDownload_ProgressChanged to set the
		/// bar.
		/// </summary>
		protected int m_nPercentageProgress;
		/// <summary>
		/// Set by the Abort button and reset at the start of each download. CheckForUpdates and the
		/// install handler read it to hold back messages after the user aborts.
		/// </summary>
		protected bool m_bCancelled;

		/// <summary>
		/// An exception in any of these steps is traced and shown in a message box, and
		/// construction ends there with the later steps undone.
		/// </summary>
		public MainForm(string[] args)
			{
			try
				{
				// *** Accessor ***
				s_MainForm = this;

				// *** Members ***
				m_strCommandLineArgs = args;

				// *** Call the InitializeComponents ***
				InitializeComponent();

				// *** Handle the command line, set various flags ***
				InterpretCommandLine();

				// *** Determine the target application ***
				DetermineTargetApplication();

				// *** Check to see if another process of the updater is running ***
				Process[] aPrevInstances = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
				// The current process counts itself, so more than one process with this name means
				// another copy is running. The check comes after target detection so the message
				// can use the product name. Environment.Exit ends the process at once, before any
				// log or registry access.
				if (aPrevInstances.Length > 1)
					{
					MessageBox.Show(string.Format("Another instance of {0} is already running.  This instance will now close.",UpdaterProductName),
						UpdaterProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					Environment.Exit(-1);
					}

				// *** Start Tracing ***
				s_TraceLevelSwitch = new TraceSwitch("TraceLevelSwitch", "Trace Level Switch for use by the whole application.");

				// The log sits in the user data directory and is named after the executable, so
				// Updater.exe would write Updater.log.
				string strTraceFileName = UtilsFiles.GetApplicationCurrentUserDataDir(true) + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log";
				// FileMode.Append creates the file when it is missing and writes at its end, so
				// each run adds to one log, behind a separator line.
				FileStream fileStream = new FileStream(strTraceFileName, FileMode.Append);
				fileStream.Seek(0, SeekOrigin.End);
				TextWriterTraceListener traceListener = new TextWriterTraceListener(fileStream);
				Trace.Listeners.Add(traceListener);
				// AutoFlush writes each line straight to the file, so the log holds everything up
				// to an Environment.Exit.
				Trace.AutoFlush = true;

				string strMessage = "\n\n\n------------------------------------------------------------------------------------------------------------";
				LogMessage(strMessage);

				strMessage = string.Format("Updater starting - {0} (v{1})", Application.ExecutablePath, Assembly.GetExecutingAssembly().GetName().Version.ToString());
				LogMessage(strMessage);

				strMessage = string.Format("Working directory = {0}", Directory.GetCurrentDirectory());
				LogMessage(strMessage);

				// *** Create the registry accessors ***
				CreateRegistryAccessors();
				
				// *** Get the last date and time the check was done
				int nYear = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastActualCheckRunYear,"0"));
				// A missing year reads as "0", which means no check has been recorded. Otherwise a
				// missing month or day also reads as 0, which DateTime rejects; the catch below
				// then reports it and the rest of the constructor is skipped.
				if(0 == nYear)
					{
					s_dtLastCheckedTime = null;
					}
				else
					{
					int nMonth = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastActualCheckRunMonth, "0"));
					int nDay = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastActualCheckRunDay, "0"));
					int nHour = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastActualCheckRunHour, "0"));
					int nMinute = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastActualCheckRunMinute, "0"));
					s_dtLastCheckedTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
					}

				// *** Get the enabled state ***
				int nEnabled = int.Parse((string)LocalUserRegistry.GetValue(kstrRegLastEnabledState,"1"));
				// A missing value defaults to "1", so the updater starts enabled; any number other
				// than 1 disables it.
				m_bEnabled = 1 == nEnabled;

				// Looked up by the company name that target detection set, so it must follow
				// DetermineTargetApplication.
				m_dtMaintenanceExpiry = RegistryAccess.GetMaintenanceExpiryForApp(s_strCompanyName);

				// *** Set some dynamic strings ***
				m_miExit.Text = string.Format("Close {0}", UpdaterProductName);
				m_miAbout.Text = string.Format("&About {0}", UpdaterProductName);
				// The item names the action a click would take, so an enabled updater offers
				// Disable.
				m_miEnableDisableToggle.Text = m_bEnabled ? "&Disable" : "&Enable";

				// *** Create the schedule and trigger ***
				m_schedule = new Schedule();
				m_schedule.LoadFromRegistry();

				m_timerSchedule = new Timer();
				// Ticks every 60 seconds, and OnScheduledScanTrigger compares the time with the
				// schedule on each tick. A disabled updater never ticks.
				m_timerSchedule.Interval = 60 * 1000;
				m_timerSchedule.Tick += OnScheduledScanTrigger;
				m_timerSchedule.Enabled = m_bEnabled;

				// *** Ballon ***
				if (0 < m_nRestartedNumFilesUpdated)
					{
					string strNumUpdated = "";
					// Chooses singular or plural wording: 1 gives "1 file updated." and 3 gives "3
					// files updated."
					if (1 == m_nRestartedNumFilesUpdated)
						strNumUpdated = "1 file updated.";
					else
						strNumUpdated = string.Format("{0} files updated.", m_nRestartedNumFilesUpdated.ToString());

					m_notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
					m_notifyIcon.BalloonTipTitle = UpdaterProductName;
					m_notifyIcon.BalloonTipText = strNumUpdated;
					m_notifyIcon.ShowBalloonTip(0);
					}

				// *** Update the tool tip with the schedule date time ***
				Utils.SetNotifyIconText(m_notifyIcon, m_schedule.NextScheduledUpdateTimeText);

				// *** Check for update on start up ***
				if ((ScheduleType.eStartUp == m_schedule.Frequency)
					&& m_bEnabled
					&& 0 == m_nRestartedNumFilesUpdated)
					{
					// Posting queues the check behind the constructor, so it runs from the message
					// loop once the form exists. Reading Handle creates the window handle if
					// needed. The check is skipped after a restart that has just applied updates.
					Win32.PostMessage(Handle, (uint)Win32.CustomWindowsMessages.WM_UPDATE_CHECK, 0, 0);
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, UpdaterProductName);
				}
			}

		protected void OnScheduledScanTrigger(object sender, EventArgs e)
			{
			try
				{
				if (m_schedule.NextScheduledUpdateTime != null)
					{
					DateTime dtNext = (DateTime)m_schedule.NextScheduledUpdateTime;

					// Fires only within ten minutes after the due time. Example: with a check due
					// at 09:00, a tick at 09:04 posts one and a tick at 09:15 does not. The
					// one-minute timer normally catches the first minute of that window.
					if ((DateTime.Now > dtNext)
						&& (DateTime.Now - dtNext < new TimeSpan(0, 10, 0)))
						{
						Win32.PostMessage(Handle, (uint)Win32.CustomWindowsMessages.WM_UPDATE_CHECK, 0, 0);
						// The schedule is told that this slot's check has been raised before the
						// next tick, and the tray tooltip is refreshed from its next time.
						m_schedule.ScheduledUpdateCheckComplete();
						Utils.SetNotifyIconText(m_notifyIcon, m_schedule.NextScheduledUpdateTimeText);
						}
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, UpdaterProductName);
				}
			}

		/// <summary>
		/// Reads flag and value pairs. Flags start with / or - and ignore case: /D takes the
		/// application directory and /NUMFILESUPDATED a file count, while unknown flags are
		/// ignored. Example: /d "X:\App" -numfilesupdated 3 sets the directory to X:\App and the
		/// count to 3. A flag where a value is due, a value with no flag, or a trailing flag
		/// throws; the catch shows the message and returns false.
		/// </summary>
		protected bool InterpretCommandLine()
			{
			bool bSuccess = true;

			CmdLineModeType nCmdLineModeType = CmdLineModeType.eNone;
			string strPreviousParameter = "";

			try
				{
				foreach (string strArg in m_strCommandLineArgs)
					{
					string strUpperCaseArg = strArg.ToUpper();

					// Empty arguments are skipped and do not become the previous parameter.
					if (strUpperCaseArg.Length > 0)
						{
						if ('/' == strUpperCaseArg[0] || '-' == strUpperCaseArg[0])
							{
							// This is a command line flag
							strUpperCaseArg = strUpperCaseArg.Substring(1);

							if (CmdLineModeType.eNone != nCmdLineModeType)
								throw new Exception("Argument expected for the " + strPreviousParameter + " flag.");

							switch (strUpperCaseArg)
								{
								case "D":
									nCmdLineModeType = CmdLineModeType.eAppDir;
									break;
								case "NUMFILESUPDATED":
									nCmdLineModeType = CmdLineModeType.eFilesUpdated;
									break;
								}
							}
						else
							{
							string strNonFlagArgument = strArg;

							// One quote is removed from each end, and only the directory value
							// uses the stripped text.
							if (strNonFlagArgument.StartsWith("\""))
								strNonFlagArgument = strNonFlagArgument.Substring(1);
							if (strNonFlagArgument.EndsWith("\""))
								strNonFlagArgument = strNonFlagArgument.Substring(0, strNonFlagArgument.Length - 1);

							if (CmdLineModeType.eNone == nCmdLineModeType)
								throw new Exception("Unexpected argument '" + strArg + "'");

							// A count that does not parse sets m_nRestartedNumFilesUpdated to 0,
							// because TryParse writes 0 on failure.
							if (CmdLineModeType.eAppDir == nCmdLineModeType)
								s_strAppDir = strNonFlagArgument;
							else if (CmdLineModeType.eFilesUpdated == nCmdLineModeType)
								int.TryParse(strArg, out m_nRestartedNumFilesUpdated);

							// Each value consumes its flag, so the next argument must be a flag
							// again.
							nCmdLineModeType = CmdLineModeType.eNone;
							}
						strPreviousParameter = strArg;
						}
					}

				// A final flag with no value, such as a lone /D, is an error as well.
				if (CmdLineModeType.eNone != nCmdLineModeType)
					throw new Exception("Argument expected for the " + strPreviousParameter + " flag.");

				// *** If necessary, default to the application directory ***
				if (string.IsNullOrWhiteSpace(s_strAppDir))
					s_strAppDir = Path.GetDirectoryName(Application.ExecutablePath);
				}
			catch (Exception ex)
				{
				if (null != GetTraceSwitch() && GetTraceSwitch().TraceError == true)
					{
					// Write the information to Trace
					Trace.WriteLine(ex.Message + ex.StackTrace);
					}
				MessageBox.Show(ex.Message, UpdaterProductName);
				bSuccess = false;
				}

			return bSuccess;
			}

		/// <summary>
		/// Returns null until the constructor has created the switch.
		/// </summary>
		public static TraceSwitch GetTraceSwitch()
			{
			return s_TraceLevelSwitch;
			}

		/// <summary>
		/// Uses the company name and target type from DetermineTargetApplication, so it must run
		/// after that method. A failure is shown and leaves LocalUserRegistry null.
		/// </summary>
		protected static void CreateRegistryAccessors()
			{
			try
				{
				// Local user registry accessor
				s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyName, true, s_targetAppType);
				}
			catch (Exception ex)
				{
				if (GetTraceSwitch().TraceError == true)
					{
					// Write the information to Trace
					Trace.WriteLine(ex.Message + ex.StackTrace);
					}
				MessageBox.Show(ex.Message, UpdaterProductName);
				}
			}

		/// <summary>
		/// While m_bLoadComplete is false, every request to show the form becomes a hide, so the
		/// updater starts with only the tray icon even when the form is made visible at start-up.
		/// </summary>
		protected override void SetVisibleCore(bool value)
			{
			if (false == m_bLoadComplete)
				{
				base.SetVisibleCore(false);
				return;
				}

			base.SetVisibleCore(value);
			}

		private void MainForm_Load(object sender, EventArgs e)
			{
			try
				{
				}
			finally
				{
				// Set in finally, so later Show calls take effect once Load has run.
				m_bLoadComplete = true;
				}
			}

		/// <summary>
		/// Looks for each known executable in the application directory. Each one found sets the
		/// target type, local storage folder, server subfolder and registry company name, and adds
		/// a display name. Exactly one must be found: none or several end the process.
		/// </summary>
		protected void DetermineTargetApplication()
			{
			string[] astrApps = new string[] {	@"SensitivityManager.exe", 
												@"Syvenor.exe",
												@"SyvenorLite.exe",
												@"ElmeDex.exe", 
												@"Trail.exe"};
			string strPath = "";
			List<string> astrAppNames = new List<string>();
			int nMajor = 0;
			int nMinor = 0;
			int nBuild = 0;
			int nRevision = 0;

			try
				{
				foreach (string strTargetProgram in astrApps)
					{
					strPath = Path.Combine(s_strAppDir, strTargetProgram);
					if (File.Exists(strPath))
						{
						switch (strTargetProgram)
							{
							case @"Syvenor.exe":

								s_targetAppType = AppTypes.eSyvenor9;
								s_localStorageDirectoryName = "Syvenor";
								s_strFTPDirectory = "Syvenor9";
								s_strCompanyName = kstrOBBEBEXCompanyName;
								// For two of the executables, a file major version of 8 or 4
								// switches to the older target type, server subfolder and company.
								// If the version cannot be read, the newer settings stand.
								if (UtilsFiles.GetVersionNumberOfFile(strPath, out nMajor, out nMinor, out nBuild, out nRevision))
									{
									if (8 == nMajor)
										{
										s_targetAppType = AppTypes.eSyvenor8;
										s_strFTPDirectory = "Syvenor8";
										s_strCompanyName = kstrJalroroTechnologyCompanyName;
										}
									}
								// The display name follows the type chosen just above.
								astrAppNames.Add(AppTypes.eSyvenor9 == s_targetAppType ? "Syvenor 9" : "Syvenor 8.5");

								break;
							case @"SyvenorLite.exe":
								astrAppNames.Add("Syvenor Lite");
								s_targetAppType = AppTypes.eSyvenorLite;
								s_localStorageDirectoryName = "SyvenorLite";
								s_strFTPDirectory = "SyvenorLite";
								s_strCompanyName = kstrOBBEBEXCompanyName;
								if (UtilsFiles.GetVersionNumberOfFile(strPath, out nMajor, out nMinor, out nBuild, out nRevision))
									{
									if (8 == nMajor)
										{
										s_strCompanyName = kstrJalroroTechnologyCompanyName;
										}
									}

								break;
							case @"ElmeDex.exe":

								
								s_targetAppType = AppTypes.eTaro5;
								s_localStorageDirectoryName = "Taro";
								s_strFTPDirectory = "Taro5";
								s_strCompanyName = kstrOBBEBEXCompanyName;

								// Determine whether this is version Taro 4
								if (UtilsFiles.GetVersionNumberOfFile(strPath, out nMajor, out nMinor, out nBuild, out nRevision))
									{
									if (4 == nMajor)
										{
										s_targetAppType = AppTypes.eTaro4;
										s_strFTPDirectory = "Taro4";
										s_strCompanyName = kstrJalroroTechnologyCompanyName;
										}
									}

								astrAppNames.Add(AppTypes.eTaro5 == s_targetAppType ? "Taro 5" : "Taro 4");
								break;

							case @"Trail.exe":
								astrAppNames.Add("Trail");
								s_targetAppType = AppTypes.eTrail;
								s_localStorageDirectoryName = "Trail";
								s_strFTPDirectory = "Trail";
								s_strCompanyName = kstrJalroroTechnologyCompanyName;
								break;

							case @"SensitivityManager.exe":
								astrAppNames.Add("Sensitivity Manager");
								s_targetAppType = AppTypes.eSensitivityManager;
								s_localStorageDirectoryName = "SensitivityManager";
								s_strFTPDirectory = "SensitivityManager";
								s_strCompanyName = kstrOBBEBEXCompanyName;
								break;
							}
						}
					}

				// With one target, the updater is named after it: a target shown as X becomes "X
				// Updater", used in captions and message boxes.
				if (1 == astrAppNames.Count)
					{
					// We have only one target

					s_strTargetApp = astrAppNames[0];
					s_strProductName = s_strTargetApp + " Updater";
					}
				else if (1 < astrAppNames.Count)
					{
					// With more than one target, the names are listed and the process exits, since
					// the statics hold only the last match.
					string strMultiple = "The updater has detected more than one OBBEBEX product in the update directory....";
					foreach (string strApp in astrAppNames)
						{
						strMultiple += "\n" + strApp;
						}
					MessageBox.Show(strMultiple, UpdaterProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					Environment.Exit(-1);
					}
				else
					{
					// With no target found, the process exits.
					MessageBox.Show("Unable to detect any MELVENIX Performance Forecasting products in the update directory.", UpdaterProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					Environment.Exit(-1);
					}

				}
			catch (Exception ex)
				{
				// The trace switch may not exist yet, so it is checked for null.
				if (null != MainForm.GetTraceSwitch() && true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Handles three messages itself. A tray toggle request hides the window, a system close
		/// command hides it instead of closing so the updater stays in the tray, and
		/// WM_UPDATE_CHECK runs a scheduled check synchronously.
		/// </summary>
		protected override void WndProc(ref Message msg)
			{
			bool bFinished = false;
			if (msg.Msg == Convert.ToInt32(Win32.CustomWindowsMessages.WM_TRAY_TOGGLE))
				{
				// *** A request from another process to hide or show this one. ***
				this.Hide();
				}
			else if (msg.Msg == Win32.WM_SYSCOMMAND)
				{
				// *** System level command ***
				int nCmd = (int)msg.WParam;
				if (nCmd == Win32.CLOSE)
					{
					// *** Hide window not close, a convention for this type of program ***
					this.Hide();
					// Marked finished so the close command never reaches the default handler and
					// the window is not destroyed.
					bFinished = true;
					}
				}
			else if (msg.Msg == Convert.ToInt32(Win32.CustomWindowsMessages.WM_UPDATE_CHECK))
				{
				CheckForUpdates(false);
				}

			// Every other message, and also the toggle and update-check messages after they are
			// handled, goes on to the default procedure.
			if (false == bFinished)
				base.WndProc(ref msg);
			}

		/// <summary>
		/// Logs a timestamp, the exception's message and stack trace, and only the message of its
		/// inner exception.
		/// </summary>
		public static void LogMessage(Exception ex)
			{
			Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + "\n" + ex.Message + ex.StackTrace + "\n");
			if (null != ex.InnerException)
				Trace.WriteLine("\nInnerException=" + ex.InnerException.Message + "\n");
			}
		/// <summary>
		/// Prefixes each line with the long date and time.
		/// </summary>
		public static void LogMessage(string strMessage)
			{
			Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " - " + strMessage);
			}

		private void m_miExit_Click(object sender, EventArgs e)
			{
			// *** Exit ***
			Application.Exit();
			}

		private void m_miAbout_Click(object sender, EventArgs e)
			{
			// *** Show the about box ***
			DlgAbout dlgAbout = new DlgAbout();
			dlgAbout.ShowDialog();
			}

		/// <summary>
		/// Only hides the icon; the process and its schedule timer keep running.
		/// </summary>
		private void m_miHideTrayIcon_Click(object sender, EventArgs e)
			{
			// *** Hide the tray icon ***
			m_notifyIcon.Visible = false;
			}

		/// <summary>
		/// Disabling stops the timer, so no scheduled checks run, though menu checks still work.
		/// The state is saved for the next start.
		/// </summary>
		private void m_miEnableDisableToggle_Click(object sender, EventArgs e)
			{
			// *** Toggle the enabled state ***
			m_bEnabled = !m_bEnabled;

			// *** Update the menu ***
			m_miEnableDisableToggle.Text = m_bEnabled ? "&Disable" : "&Enable";

			// *** Update the schedule timer ***
			if (null != m_timerSchedule)
				m_timerSchedule.Enabled = m_bEnabled;

			// *** Persist the setting ***
			LocalUserRegistry.SetValue(kstrRegLastEnabledState,m_bEnabled ? "1" : "0");
			}

		/// <summary>
		/// The dialog changes m_schedule only on OK, and only then is the schedule saved to the
		/// registry and the tooltip refreshed.
		/// </summary>
		private void m_miEditSchedule_Click(object sender, EventArgs e)
			{
			try
				{
				// *** Get the schedule dialog ***
				DlgSchedule dlgSchedule = new DlgSchedule();

				// *** Set the dialog properties ***
				dlgSchedule.ScheduleProp = m_schedule;

				// *** Show the dialog ***
				if (DialogResult.OK == dlgSchedule.ShowDialog())
					{
					// *** Save the schedule ***
					m_schedule.SaveToRegistry();

					// *** Update the tool tip with the schedule date time ***
					Utils.SetNotifyIconText(m_notifyIcon, m_schedule.NextScheduledUpdateTimeText);
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		private void m_miCheckForUpdates_Click(object sender, EventArgs e)
			{
			try
				{
				// A manual check shows the window and reports when no update is found.
				CheckForUpdates(true);
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Callable from a worker thread: BeginInvoke queues UpdateControlText to the thread that
		/// owns the control's handle and returns without waiting. A null control is ignored.
		/// </summary>
		public void UIThreadUpdateControlText(Control control, string strText)
			{
			if (null != control)
				{
				// *** Awaken the UI thread ***
				control.BeginInvoke(new UpdateControlTextDelegate(UpdateControlText), new object[] { control, strText});
				}
			}

		public void UpdateControlText(Control control, string strText)
			{
			try
				{
				if (null != control)
					control.Text = strText;
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Runs one check. The time is recorded before the download, so a failed check still counts
		/// as the last check. Expired maintenance shows the expiry panel. A failed check hides the
		/// window and shows a balloon, unless the user aborted. An update shows the update panel.
		/// With no update, a beta manifest may be checked; otherwise the window hides, with a
		/// balloon only for manual checks.
		/// </summary>
		protected void CheckForUpdates(bool bManual)
			{
			bool bDisplayUpdateDialog = false;
			string strMessage = "";

			try
				{
				if (bManual)
					strMessage = "Beginning manual update check";
				else
					strMessage = "Beginning scheduled update check";
				LogMessage(strMessage);

				// *** We are doing update check ***
				m_bDoingUpdateCheck = true;

				// *** Obviously ***
				m_bLoadComplete = true;

				// *** Tray icon displays update panel ***
				m_panelUpdate.Visible = true;
				m_panelUpdateAvailable.Visible = false;

				// *** Time stamp ***
				s_dtLastCheckedTime = DateTime.Now;
				// Each component is stored as a string, to match the constructor's int.Parse
				// reads.
				LocalUserRegistry.SetValue(kstrRegLastActualCheckRunYear, s_dtLastCheckedTime.Value.Year.ToString());
				LocalUserRegistry.SetValue(kstrRegLastActualCheckRunMonth, s_dtLastCheckedTime.Value.Month.ToString());
				LocalUserRegistry.SetValue(kstrRegLastActualCheckRunDay, s_dtLastCheckedTime.Value.Day.ToString());
				LocalUserRegistry.SetValue(kstrRegLastActualCheckRunHour, s_dtLastCheckedTime.Value.Hour.ToString());
				LocalUserRegistry.SetValue(kstrRegLastActualCheckRunMinute, s_dtLastCheckedTime.Value.Minute.ToString());

				// *** Size ***
				Size = new Size(597, 194);

				// *** Message ***
				m_lblUpdateTitle.Text = "Checking for update";

				// *** Manual? ***
				if (bManual)
					{
					// Only manual checks show the window during the download; scheduled ones stay
					// hidden unless there is something to show.
					Show();
					}

				// *** Get an update manager ***
				m_manager = new UpdateManager();

				// *** Check for update ***
				DoUpdateCheck("Updater.xml", false);

				// Maintenance expiry is tested first, since DoUpdateCheck stops processing the
				// manifest once it is set.
				if(m_manager.MaintenanceExpired)
					{
					Show();
					Activate();
					DisplayUpdateDialog();
					}
				else if(m_manager.UpdateCheckFailed)
					{
					// After a failure only the balloon is shown, and not even that after an abort.
					bDisplayUpdateDialog = false;
					Hide();
					if(false == m_bCancelled)
						{
						m_notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
						m_notifyIcon.BalloonTipTitle = UpdaterProductName;
						m_notifyIcon.BalloonTipText = "Failed to access update server.";
						m_notifyIcon.ShowBalloonTip(0);
						}
					}
				else if(false == m_bCancelled)
					{
					// Neither flag is set, so the main manifest has no update.
					// bDisplayUpdateDialog is set here and, if it is still set below, leads to the
					// no-update outcome.
					if((false == m_manager.MinorUpdate) && (false == m_manager.MajorUpdate))
						{
						bDisplayUpdateDialog = true;
						
						// Check to see whether we need to also check for any beta updates
						int nCheckForBeta = (int)LocalUserRegistry.GetValue("CheckForBetaUpdates", 0);
						// The beta check runs only when CheckForBetaUpdates is 1. It replaces
						// m_manager, so any dialog or install that follows uses the beta manifest.
						// It is optional, so a missing beta manifest raises no error.
						if (1 == nCheckForBeta)
							{
							// *** Get a second update manager ***
							m_manager = new UpdateManager();

							// *** Check for beta update ***
							DoUpdateCheck("UpdaterBeta.xml", true);

							// A failed beta check clears the flag and shows the window instead of
							// the no-update balloon.
							if (m_manager.UpdateCheckFailed)
								{
								// *** The beta check failed, just override ***
								bDisplayUpdateDialog = false;
								Show();
								Activate();
								}
							else if (m_bCancelled)
								{
								// *** The second update check was cancelled, just exit out ***
								bDisplayUpdateDialog = false;
								}
							else if (m_manager.MajorUpdate || m_manager.MinorUpdate)
								{
								// A beta update shows the update panel for that update.
								bDisplayUpdateDialog = false;
								Show();
								Activate();
								DisplayUpdateDialog();
								}
							}

						// Still set, so neither manifest had an update.
						if (bDisplayUpdateDialog)
							{
							// *** Setup the balloon to low profile ***
							Hide();

							// *** No updates available, if manual operation give the user feedback ***
							if (bManual && !m_bCancelled)
								{
								m_notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
								m_notifyIcon.BalloonTipTitle = UpdaterProductName;
								m_notifyIcon.BalloonTipText = "No new updates available.";
								m_notifyIcon.ShowBalloonTip(0);
								}
							}
						}
					else
						{
						// The main manifest has an update, so its panel is shown.
						Show();
						DisplayUpdateDialog();
						}
					}

				// *** The user my have clicked cancel then ***
				if (true == m_bCancelled)
					Hide();

				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			finally
				{
				// Cleared even after an exception, so the menu items are enabled again.
				m_bDoingUpdateCheck = false;
				}
			}

		/// <summary>
		/// Switches the window to one of two layouts. Expired maintenance gives a 170-pixel-high
		/// window with the expiry text as a link label and no buttons, notes or browser. Otherwise
		/// a 287-pixel window shows the downloaded release notes as HTML; a major update offers
		/// only the customer portal button, and a minor one the install button and the download
		/// link.
		/// </summary>
		protected void DisplayUpdateDialog()
			{
			string strHtml = "";
			try
				{
				// *** Update information layout ***
				m_lblInfo.Visible = true;
				m_lblInfoLink.Visible = false;
				m_pbLine.Visible = true;
				m_lblReleaseNotes.Visible = true;
				m_webBrowser.Visible = true;
				m_panelUpdate.Visible = false;
				m_panelUpdateAvailable.Visible = true;

				// *** Resize the window now we're done ***
				Size = new Size(597, m_manager.MaintenanceExpired ? 170 : 287);

				if(m_manager.MaintenanceExpired)
					{
					m_webBrowser.DocumentText = "";
					m_lblTitle.Text = m_manager.DialogMaintenanceExpiredTitle;
					m_lblInfo.Visible = false;
					m_lblInfoLink.Text = m_manager.DialogMaintenanceExpiredText;
					m_lblInfoLink.Visible = true;

					Utils.InitializeLinkLabel(m_lblInfoLink);

					// *** Buttons ***
					m_bDownloadFromCustomerPortal.Visible = false;
					m_btnInstall.Visible = false;
					m_linkDownload.Visible = false;

					m_pbLine.Visible = false;
					m_lblReleaseNotes.Visible = false;
					m_webBrowser.Visible = false;
					this.Text = "Maintenance Expired";
					}
				else
					{
					// *** Update information text ***
					strHtml = File.ReadAllText(m_manager.ReasonsForReleasePath);
					m_webBrowser.DocumentText = strHtml;
					m_lblTitle.Text = m_manager.DialogDisplayTitle;
					m_lblInfo.Text = m_manager.DialogDisplayText;
					this.Text = UpdaterProductName;

					// *** Buttons ***
					m_bDownloadFromCustomerPortal.Visible = m_manager.MajorUpdate;
					m_btnInstall.Visible = !m_manager.MajorUpdate;
					m_linkDownload.Visible = !m_manager.MajorUpdate;
					}

				// *** Show the UDS ***
				Show();
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Hides the window and opens the customer portal address through the shell, leaving the
		/// install to the user.
		/// </summary>
		private void m_bDownloadFromCustomerPortal_Click(object sender, EventArgs e)
			{
			try
				{
				// *** Hide the dialog ***
				Hide();

				// *** Do the update manually ***
				Process.Start(m_manager.CustomerPortalURL);
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Downloads the package to a temporary file, hands it to the file extractor and exits. The
		/// administrator prompt appears only on Windows version 5.1, and answering No stops the
		/// install.
		/// </summary>
		private void m_btnInstall_Click(object sender, EventArgs e)
			{
			// *** Do the auto update ***
			bool bContinue = true;

			try
				{

				// *** Check for Administator Privileges ***
				if ((5 == Environment.OSVersion.Version.Major) && (1 == Environment.OSVersion.Version.Minor))
					{
					// This is Windows XP only, we don't know whether we are on Vista or Windows 7, but we do need to check admin rights
					WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

					// Short-circuit evaluation means the prompt appears only when the user is not
					// an administrator.
					if (!principal.IsInRole(WindowsBuiltInRole.Administrator)
						&& (DialogResult.No == MessageBox.Show("It appears that you do not have Administrator rights.  Administrator rights are required to install this update.  Do you wish to proceed ?", UpdaterProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)))
						{
						bContinue = false;
						}
					}

				if (bContinue)
					{
					// *** Show the update UI ***
					Utils.InitializeLinkLabel(m_lblUpdateProgress, "Please wait, downloading update package....");
					m_lblUpdateTitle.Text = "Downloading Update Package";
					m_bLoadComplete = true;
					m_panelUpdate.Visible = true;
					m_panelUpdateAvailable.Visible = false;
					m_btnAbort.Visible = true;
					m_barProgress.Visible = true;

					// *** Resize the window now we're done ***
					Size = new Size(597, 194);

					// *** Do the update ***
					if (DownloadUpdatePackage())
						{
						// *** Extract the ZIP package ***
						Utils.InitializeLinkLabel(m_lblUpdateProgress, "Please wait, installing update package....");
						m_lblUpdateTitle.Text = "Installing Update Package";
						Utils.MessagePump();

						// *** Check we have the file extract ***
						string strFileExtractorLocation = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "FileExtractor.exe");
						// The extractor must sit beside the updater executable; if it is missing,
						// the throw lands in the catch below.
						if (!File.Exists(strFileExtractorLocation))
							throw new Exception(string.Format("Cannot locate the File Extractor application at '{0}.'", strFileExtractorLocation));

						// *** Make a copy of the file extractor in the temp directory ***
						string strTemporaryFileExtractorLocation = UtilsFiles.CreateTempFileWithExtension(".exe");
						// The extractor runs from a temporary copy, so the file beside the updater
						// is not held open by the running process while the package is applied.
						File.Copy(strFileExtractorLocation, strTemporaryFileExtractorLocation);

						// *** Create a process ***
						Process process = new Process();
						process.StartInfo.FileName = strTemporaryFileExtractorLocation;
						// Each path is quoted so that spaces survive, giving /p "<package>" /d
						// "<app dir>" /u "<updater exe>" /deletepackage.
						process.StartInfo.Arguments = string.Format("/p \"{0}\" /d \"{1}\" /u \"{2}\" /deletepackage", m_manager.ZipPackagePath, s_strAppDir, Application.ExecutablePath);
						process.Start();

						// *** Exit the application ***
						Application.Exit();
						}
					else
						{
						// *** Download failed ***
						if (m_bCancelled)
							Hide();
						else
							{
							m_lblProgress.Text = "Failed to download the updated package.";
							Cursor = Cursors.Arrow;
							}
						}
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			finally
				{
				// Runs on every path: the cursor is reset and the progress text is cleared.
				Cursor = Cursors.Arrow;
				m_lblProgress.Text = "";
				}

			}

		/// <summary>
		/// Lets the user save the package anywhere instead of installing it. Cancelling the save
		/// dialog does nothing. Otherwise the download reuses the progress panel, a success message
		/// follows when it completes, and the window hides whatever the result.
		/// </summary>
		private void m_linkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
			// *** Manual download of package ***

			bool bContinue = false;
			string strFilename = "";

			try
				{
				// *** Ask user where they want to store it ***
				using (SaveFileDialog sfd = new SaveFileDialog())
					{
					sfd.Filter = "zip files (*.zip)|*.zip|All files (*.*)|*.*";
					sfd.OverwritePrompt = true;
					sfd.RestoreDirectory = true;
					sfd.Title = "Choose where to save the update package.";

					if (DialogResult.OK == sfd.ShowDialog())
						{
						bContinue = true;
						strFilename = sfd.FileName;
						}
					}

				if (bContinue)
					{
					// *** Show the update UI ***
					Utils.InitializeLinkLabel(m_lblUpdateProgress, "Please wait, downloading update package....");
					m_lblUpdateTitle.Text = "Downloading Update Package";
					m_bLoadComplete = true;
					m_panelUpdate.Visible = true;
					m_panelUpdateAvailable.Visible = false;
					m_btnAbort.Visible = true;
					m_barProgress.Visible = true;

					// *** Resize the window now we're done ***
					Size = new Size(597, 194);

					// *** Do the update ***
					if (DownloadUpdatePackage(strFilename))
						{
						Cursor = Cursors.Arrow;
						MessageBox.Show("Download Complete!", UpdaterProductName);
						}

					// *** Hide the dialog ***
					Hide();
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			finally
				{
				Cursor = Cursors.Arrow;
				}
			}

		/// <summary>
		/// Fetches and reads one manifest into m_manager. Any exception, including a failed
		/// required download or an unreadable manifest, sets UpdateCheckFailed and is only traced.
		/// With bOptional, a failed download is not an error: the manager is left without update
		/// flags, and UpdateCheckFailed is not set.
		/// </summary>
		public void DoUpdateCheck(string strUpdateXMLFileName, bool bOptional = false)
			{
			string strManifestPath = "";
			bool bDownloadedUpdateManifest = false;
			bool bExpired = false;
			string strMessage = "";

			try
				{
				// *** Default link lable backs to text ***
				m_lblInfo.Visible = true;
				m_lblInfoLink.Visible = false;

				LogMessage(string.Format("DoUpdateCheck - DownloadUpdateManifest(\"{0}\") - Calling", strUpdateXMLFileName));
				if (DownloadUpdateManifest(strUpdateXMLFileName, ref strManifestPath))
					{
					bDownloadedUpdateManifest = true;
					LogMessage(@"DoUpdateCheck - DownloadUpdateManifest() - Success");
					}
				else
					{
					// The status text, such as "An error occurred" followed by the portal hint,
					// becomes the failure message.
					if (false == bOptional)
						throw new Exception(GetStatusMessage(m_statusType));
					}

				// *** Process the manifest ***
				if (bDownloadedUpdateManifest)
					{
					// *** Load the XML ***
					LogMessage(@"DoUpdateCheck - m_manager.DownloadUpdateManifest() - Calling");
					if (false == m_manager.InterpretUpdateManifest(strManifestPath))
						throw new Exception("Not a valid update manifest package. Unable to process.");

					LogMessage(@"DoUpdateCheck - m_manager.DownloadUpdateManifest() - Success");

					// *** We don't need this anymore ***
					UtilsFiles.DeleteFile(strManifestPath);

					// Both dates are needed, and a missing one skips the expiry test. Example: an
					// expiry one day before the package date marks maintenance as expired and
					// stops the further checks.
					if (m_manager.PackageDate.HasValue && m_dtMaintenanceExpiry.HasValue)
						{
						if(m_dtMaintenanceExpiry < m_manager.PackageDate)
							{
							// *** Build ***
							strMessage = string.Format("Maintenance Expired - Package Data = {0}, Maintenance Expiry={1}", m_manager.PackageDate.Value.ToString(), m_dtMaintenanceExpiry.ToString());

							LogMessage(strMessage);

							// *** Set the flag ***
							m_manager.MaintenanceExpired = true;

							// *** Do not do any further processing ***
							bExpired = true;
							}
						}

					if(false == bExpired)
						{

						// *** Check root component version number if one is specified ***
						if (m_manager.RootComponentSpecified)
							{
							// If MajorUpdate is already set after this call, the per-entry checks
							// below are skipped.
							LogMessage(@"DoUpdateCheck - m_manager.CheckRootComponentForUpdate() - Calling");
							m_manager.CheckRootComponentForUpdate();
							}

						// *** Check each component for a minor / major update ***
						if (false == m_manager.MajorUpdate)
							{
							LogMessage(@"DoUpdateCheck - m_manager.MajorUpdate == false");
							foreach (UpdateEntry entry in m_manager.Entries)
								entry.CheckForUpdate();
							// Each flag is true when any entry has it: with three entries of which
							// one is minor, MinorUpdate is true and MajorUpdate false.
							m_manager.MajorUpdate = null != m_manager.Entries.FirstOrDefault(e => e.MajorUpdate);
							m_manager.MinorUpdate = null != m_manager.Entries.FirstOrDefault(e => e.MinorUpdate);
							}

						// *** If we have a major / minor update then we should download the release notes ***
						if (m_manager.MinorUpdate || m_manager.MajorUpdate)
							DownloadReasonsForRelease();

						// *** Cache flag ***
						m_manager.UpdateCheckFailed = false;
						}
					}
				}
			catch (Exception ex)
				{
				// Errors here are traced but not shown; CheckForUpdates reports the failure
				// through the balloon.
				m_manager.UpdateCheckFailed = true;
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}

		/// <summary>
		/// Fetches the named manifest to a new temporary path with a 15-second timeout value, and
		/// returns false on any failure.
		/// </summary>
		public bool DownloadUpdateManifest(string strUpdateXMLFileName, ref string strManifestPath)
			{
			// *** Obtain the mod manifest ***
			bool bSuccess = false;

			try
				{
				if (DownloadFile(strUpdateXMLFileName, "update information", ref strManifestPath, true, 15000))
					bSuccess = true;
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, UpdaterProductName);
				}
			return bSuccess;
			}

		/// <summary>
		/// Fetches the release notes the manifest names and stores their local path on the manager
		/// for DisplayUpdateDialog. On failure the path is left unset and false is returned.
		/// </summary>
		public bool DownloadReasonsForRelease()
			{
			// *** Obtain the mod release notes ***
			bool bSuccess = false;

			try
				{
				string strReleaseNotesPath = "";
				if (DownloadFile(m_manager.ManifestRelNotesName, "reasons for release", ref strReleaseNotesPath, true, 15000))
					{
					m_manager.ReasonsForReleasePath = strReleaseNotesPath;
					bSuccess = true;
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, UpdaterProductName);
				}
			return bSuccess;
			}

		/// <summary>
		/// With a destination, the package replaces any file already there; without one, it goes to
		/// a new temporary path. On success ZipPackagePath names the downloaded file, which the
		/// install handler passes to the extractor.
		/// </summary>
		public bool DownloadUpdatePackage(string strDestPath = "")
			{
			// *** Obtain the package ***
			bool bSuccess = false;
			bool bGenerateFileName = false;

			string strDownloadFilePath = "";

			try
				{
				if (false == string.IsNullOrWhiteSpace(strDestPath))
					{
					// *** Set the destination path to that specified by the user ***
					m_manager.ZipPackagePath = strDestPath;

					// *** If it exists, please delete it ***
					if (File.Exists(m_manager.ZipPackagePath))
						UtilsFiles.DeleteFile(m_manager.ZipPackagePath);
					strDownloadFilePath = m_manager.ZipPackagePath;
					}
				else
					bGenerateFileName = true;
				if (DownloadFile(m_manager.ManifestZipName, "update package", ref strDownloadFilePath, bGenerateFileName, -1))
					{
					bSuccess = true;
					m_manager.ZipPackagePath = strDownloadFilePath;
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, UpdaterProductName);
				}

			return bSuccess;
			}

		/// <summary>
		/// Runs one download and returns only once it has ended. It resets the shared state, picks
		/// a temporary path when asked, stores the file name, path and text in the fields the
		/// worker reads, starts the worker and pumps messages until it stops. An empty file name or
		/// path starts nothing and returns false.
		/// </summary>
		public bool DownloadFile(string strFileName, string strUpdateFileDisplayText, ref string strDownloadFilePath, bool bGenerateFileName = true, int nTimeout = -1)
			{
			bool bSuccess = false;

			try
				{
				// *** Set the status now ***
				m_statusType = DownloadStatusType.eInProgress;

				// *** Prepare the variables ***
				m_exDownloadError = null;
				m_bCompletedDownload = false;
				m_bCancelled = false;
				m_btnAbort.Visible = true;
				m_btnAbort.Enabled = true;
				m_barProgress.Visible = true;

				// *** Generate a temporary local path to hold the file ***
				if(bGenerateFileName)
					strDownloadFilePath = UtilsFiles.CreateTempFilePath(false);
				// *** Set up the file *** 
				ServerFileName = strFileName;
				LocalDownloadFilePath = strDownloadFilePath;
				UpdateFileDisplayText = strUpdateFileDisplayText;
				Timeout = nTimeout;

				// *** Set the caption ***
				this.Text = "Downloading " + m_strUpdateFileDisplayText + "...";


				// *** Check For Valid Params ***
				if (!String.IsNullOrWhiteSpace(m_strServerFileName) && !String.IsNullOrWhiteSpace(m_strLocalDownloadFilePath))
					{
					// *** The Worker object ***
					m_workerDownload = new BackgroundWorker();
					m_workerDownload.RunWorkerCompleted += m_workerDownload_RunWorkedCompleted;	
					m_workerDownload.ProgressChanged += m_workerDownload_ProgressChanged;
					m_workerDownload.DoWork += m_workerDownload_DoWork;

					// *** Configure it to provide progress updates ***
					m_workerDownload.WorkerReportsProgress = true;
					m_workerDownload.WorkerSupportsCancellation = true;

					// *** Do it Asyncronously ***
					m_workerDownload.RunWorkerAsync();

					// *** Do it Syncronously... ***
					while (m_workerDownload.IsBusy)
						{
						// Pumping messages keeps the progress bar and Abort button working while
						// the caller waits. The context menu can open meanwhile, which is why it
						// disables its items during checks.
						Application.DoEvents();
						}

					// A cancelled or failed download leaves m_statusType at something other than
					// eSuccess, so the result is false.
					bSuccess = (DownloadStatusType.eSuccess == m_statusType) && m_bCompletedDownload;
					}
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				}

			return bSuccess;
			}

		/// <summary>
		/// Runs on the worker thread. It reports progress, starts an asynchronous WebClient
		/// download to the local path, and polls every 100 ms until DownloadCompleted changes the
		/// status or a cancel is requested. The address joins the server base, the target's server
		/// subfolder and the file name, as in &lt;server&gt;/&lt;subfolder&gt;/Updater.xml.
		/// </summary>
		protected void m_workerDownload_DoWork(object sender, DoWorkEventArgs e)
			{
			try
				{
				m_nPercentageProgress = 0;
				m_workerDownload.ReportProgress(m_nPercentageProgress, "Connecting to update server...");

				// *** Check for cancel ***
				if (!m_workerDownload.CancellationPending)
					{

					m_nPercentageProgress = 0;
					m_workerDownload.ReportProgress(m_nPercentageProgress, "Attempting to locate " + m_strUpdateFileDisplayText + "...");

					using (WebClient objWebClient = new WebClient())
						{
						objWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadCompleted);

						// *** When The Progress Changes... ***
						objWebClient.DownloadProgressChanged += DownloadProgressChanged;

						// *** The registry value UpdateServerURL may point the server elsewhere, e.g. file:///srv/SoftwareUpdates ***
						string strServerURL = (string)LocalUserRegistry.GetValue(kstrRegUpdateServerURL, @"https://www.softwareupdates.example/SoftwareUpdates");
						string strSourceURL = string.Format(@"{0}/{1}/{2}", strServerURL, s_strFTPDirectory, ServerFileName);
						// A malformed address makes the Uri constructor throw into the last catch
						// below, which only logs it, so the status stays eInProgress and
						// DownloadFile returns false.
						Uri objSourceURI = new Uri(strSourceURL);

						// *** Download File Async... ***
						try
							{
							objWebClient.DownloadFileAsync(objSourceURI, LocalDownloadFilePath);

							// The status stays eInProgress until DownloadCompleted runs.
							while (DownloadStatusType.eInProgress == m_statusType && !m_workerDownload.CancellationPending)
								{
								System.Threading.Thread.Sleep(100);
								}

							if(m_workerDownload.CancellationPending)
								{
								// The status is set before CancelAsync, so DownloadFile sees the
								// cancel even if the WebClient's own cancel event comes later.
								m_statusType = DownloadStatusType.eCancelled;
								objWebClient.CancelAsync();
								LogMessage("Download has been canceled.");
								}
							}
						catch (Exception ex)
							{
							// *** An error occured during the file download attempt... (inner catch) ***
							MessageBox.Show(ex.Message);
							}
						}
					}
				}
			catch (WebException webEx)
				{
				// *** An error occured during the connection attempt... (outer catch) ***
				m_statusType = DownloadStatusType.eFailed;
				// A WebException from the connection is recorded as a failure, along with its
				// error.
				m_exDownloadError = webEx;
				LogMessage(webEx);
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				}
			}
		/// <summary>
		/// Relays WebClient progress through ReportProgress, so the bar is set in
		/// m_workerDownload_ProgressChanged.
		/// </summary>
		private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
			{
			// *** Update the caption ***
			m_nPercentageProgress = e.ProgressPercentage;
			m_workerDownload.ReportProgress(m_nPercentageProgress, string.Format("Accessing {0} - {1}%", m_strUpdateFileDisplayText, m_nPercentageProgress.ToString()));
			}

		/// <summary>
		/// Ends the poll in DoWork: an error gives eFailed, a cancel gives eCancelled, and anything
		/// else gives eSuccess.
		/// </summary>
		private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
			{
			// *** Check for error, if none we must have got the file ***
			if (e.Error != null)
				{
				m_statusType = DownloadStatusType.eFailed;
				m_exDownloadError = e.Error;
				LogMessage(e.Error);
				}
			else if (e.Cancelled)
				{
				m_statusType = DownloadStatusType.eCancelled;
				MessageBox.Show("Download has been canceled.");
				}
			else
				{
				m_statusType = DownloadStatusType.eSuccess;
				}
			}

		/// <summary>
		/// DoWork catches its own exceptions and never sets e.Cancel, so DownloadFile tells a
		/// failed or cancelled download apart by m_statusType rather than here.
		/// </summary>
		protected void m_workerDownload_RunWorkedCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
			try
				{
				m_btnAbort.Visible = false;
				m_barProgress.Visible = false;

				// *** Check for errors... threadsafe ***
				if (!e.Cancelled && e.Error == null)
					{
					m_bCompletedDownload = true;
					}
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				throw;
				}
			}

		protected void m_workerDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
			{
			try
				{
				m_barProgress.Maximum = 100;
				m_barProgress.Value = m_nPercentageProgress;
				Utils.InitializeLinkLabel(m_lblUpdateProgress, (string)e.UserState);
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				throw;
				}
			}

		/// <summary>
		/// The button is disabled at once so the cancel is requested only once. CancelAsync sets
		/// CancellationPending, which the poll in DoWork notices within about 100 ms, and
		/// m_bCancelled tells the callers that the user aborted.
		/// </summary>
		protected void m_btnAbort_Click(object sender, EventArgs e)
			{
			try
				{
				m_btnAbort.Enabled = false;
				m_bCancelled = true;
				m_workerDownload.CancelAsync();
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				throw;
				}
			}

		/// <summary>
		/// The menu can still open while a check runs, because downloads pump messages. Its items
		/// are therefore disabled, which prevents a second check, the About box, schedule edits or
		/// exit during a check.
		/// </summary>
		private void m_contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
			{
			try
				{
				m_miAbout.Enabled = !m_bDoingUpdateCheck;
				m_miCheckForUpdates.Enabled = !m_bDoingUpdateCheck;
				m_miEditSchedule.Enabled = !m_bDoingUpdateCheck;
				m_miExit.Enabled = !m_bDoingUpdateCheck;
				}
			catch (Exception ex)
				{
				LogMessage(ex);
				}
			}

		public string GetLastCheckedTimeText()
			{
			string strLastChecked = "";

			try
				{
				if (null != s_dtLastCheckedTime)
					{
					// Formats the day without a leading zero, the abbreviated month, a four-digit
					// year and a 24-hour time.
					strLastChecked = string.Format("Last update check was {0}", s_dtLastCheckedTime.Value.ToString("d MMM yyyy HH:mm"));
					}
				else
					{
					strLastChecked = "No update check has taken place.";
					}
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}

			return strLastChecked;
			}

		private void m_lblInfoLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
			// *** Navigate ***
			string strPrefix = "";

			try
				{
				// A link tagged as e-mail gets a mailto: prefix; anything else is opened as it
				// stands through the shell.
				if((int)Utils.LinkTypes.eMail == (int)e.Link.Tag)
					strPrefix = "mailto:";

				Process.Start(strPrefix + e.Link.LinkData);
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		private void m_lblUpdateProgress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
			// *** Navigate ***
			string strPrefix = "";

			try
				{
				// Handles links in the progress text the same way as m_lblInfoLink_LinkClicked.
				if ((int)Utils.LinkTypes.eMail == (int)e.Link.Tag)
					strPrefix = "mailto:";

				Process.Start(strPrefix + e.Link.LinkData);
				}
			catch (Exception ex)
				{
				if (true == MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message + ex.StackTrace, UpdaterProductName);
				}
			}

		/// <summary>
		/// Maps a download status to text for DoUpdateCheck's failure message. Every status except
		/// eSuccess gets the portal hint appended, so eUnknown gives only the hint.
		/// </summary>
		public static string GetStatusMessage(DownloadStatusType status)
			{
			// *** Default to nothing : )
			string strMessage = "";

			switch (status)
				{
				case DownloadStatusType.eUnknown:
					strMessage = "";
					break;

				case DownloadStatusType.eInProgress:
					strMessage = "In-progress";
					break;

				case DownloadStatusType.eSuccess:
					strMessage = "Success";
					break;

				case DownloadStatusType.eCancelled:
					strMessage = "Cancelled";
					break;

				case DownloadStatusType.eFailed:
					strMessage = "An error occurred";
					break;
				}

			// *** Append message if necessary ***
			if (DownloadStatusType.eSuccess != status)
				strMessage += string.Format("\nPlease check the DNVS Servers to determine if an update is available at the {0}.", kstrMELVENIXCustomerPortalIdentifier);

			return strMessage;
			}
		}
	}
