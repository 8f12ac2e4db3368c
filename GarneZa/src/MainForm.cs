/*
 * Runs a hidden form that installs an update from command-line flags. The constructor stores the
 * arguments and opens a fresh trace log, and the Load handler then does the work. It parses the
 * flags into the path fields, hands them to UpdateManager, and optionally deletes the package. It
 * then starts the update-check application with the updated-file count and exits. All catch blocks
 * log through the shared static trace switch and show the error in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Threading;

namespace GarneZa
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Assigned in the constructor and read through GetTraceSwitch by every catch block to
        /// decide whether errors are traced.
        /// </summary>
        static private TraceSwitch s_TraceLevelSwitch;
        /// <summary>
        /// Kept by the constructor so InterpretCommandLine can parse it later, during Load.
        /// </summary>
        protected string[] m_strCommandLineArgs;
        /// <summary>
        /// Stays empty unless the matching flag is followed by a value.
        /// </summary>
        protected string m_strZipPackagePath = "";
        protected string m_strDestDir = "";
        protected string m_strUpdateCheckAppPath = "";
        protected bool m_bDeletePackage = false;
        /// <summary>
        /// Stays 0 when parsing fails, because PerformUpdate then never runs, so the check
        /// application is told that nothing was updated.
        /// </summary>
        protected int m_nNumFilesUpdated = 0;

        public int NumFilesUpdated
        {
            set { m_nNumFilesUpdated = value; }
            get { return m_nNumFilesUpdated; }
        }

        #region Public API
        public MainForm(string[] args)
        {
            try
            {
                m_strCommandLineArgs = args;
                this.InitializeComponent();

                s_TraceLevelSwitch = new TraceSwitch("TraceLevelSwitch", "Trace Level Switch for use by the whole application.");

                // Set up a trace for logging messages.
                String strLogFile = Utils.GetNonVersionedAppDataPath() + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log";
                // Removing an old log lets each run start a new one; the CreateNew mode below
                // would throw if the file were still there.
                if (File.Exists(strLogFile))
                    File.Delete(strLogFile);
                FileStream logFile = new FileStream(strLogFile, FileMode.CreateNew);
                logFile.Seek(0, SeekOrigin.End);
                TextWriterTraceListener listener = new TextWriterTraceListener(logFile);

                // Add listener.
                Trace.Listeners.Add(listener);
                // Flushing after every write keeps the log complete even though the process ends
                // soon after with Application.Exit.
                Trace.AutoFlush = true;
            }
            catch (System.Exception e)
            {
                if (GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }

                MessageBox.Show(e.Message, Application.ProductName);
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.Hide();

                // The update runs only when parsing succeeded. The check application below is
                // still started when parsing failed, as long as its path was already read.
                if (InterpretCommandLine())
                {
                    // If an update check app was given, wait a moment before updating.
                    if (!String.IsNullOrWhiteSpace(m_strUpdateCheckAppPath))
                        Thread.Sleep(2000);

                    UpdateManager updateManager = new UpdateManager();
                    updateManager.ZipPackagePath = m_strZipPackagePath;
                    updateManager.DeletePackage = m_bDeletePackage;
                    updateManager.DestDir = m_strDestDir;
                    updateManager.UpdateCheckAppPath = m_strUpdateCheckAppPath;
                    // The returned count is kept so it can be passed to the check application.
                    m_nNumFilesUpdated = updateManager.PerformUpdate();
                    // The package is deleted here, after PerformUpdate has returned.
                    if (m_bDeletePackage)
                        UtilsFiles.DeleteFile(m_strZipPackagePath);
                }

                // The check application is started only when a path was given, the file exists and
                // it is not already running. For example, after 3 files are updated it receives
                // "/numfilesupdated 3".
                if (!String.IsNullOrWhiteSpace(m_strUpdateCheckAppPath) &&
                    File.Exists(m_strUpdateCheckAppPath) && 
                    !UtilsFiles.ProcessIsRunning(m_strUpdateCheckAppPath))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = m_strUpdateCheckAppPath;
                    process.StartInfo.Arguments = String.Format("/numfilesupdated {0}", m_nNumFilesUpdated);
                    process.Start();
                }

                Application.Exit();
            }
            catch (System.Exception ex)
            {
                if (GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                MessageBox.Show(ex.Message + ex.StackTrace, Application.ProductName);
            }

        }

        enum CmdLineModeType
        {
          eNone,
          ePackage,
          eDirectory,
          eUpdateCheckApp,
          eDeletePackage,
        };
        /// <summary>
        /// Each flag sets a mode, and the next non-flag argument fills the field for that mode and
        /// resets it. For example, "-p", "C:\a.zip", "/D", "C:\out" sets the package path and then
        /// the destination folder. Flags are matched without regard to case, and unknown flags are
        /// ignored. Errors are shown and turn the result into false.
        /// </summary>
        protected bool InterpretCommandLine()
        {
            bool bResult = true;
            CmdLineModeType eMode = CmdLineModeType.eNone;
            String strArg = "";

            try
            {
                foreach (String arg in m_strCommandLineArgs)
                {
                    // Empty arguments fail the length check and are skipped entirely, so they
                    // never reset the mode.
                    String strCapsArg = arg.ToUpper();
                    if (strCapsArg.Length > 0)
                    {
                        if ((strCapsArg[0] == '/') || (strCapsArg[0] == '-'))
                        {
                            strCapsArg = strCapsArg.Substring(1);
                            // A new flag while the previous one still awaits its value is an
                            // error; strArg still holds that earlier flag for the message.
                            if (eMode != CmdLineModeType.eNone)
                                throw (new System.Exception("Argument expected for the " + strArg + " flag."));

                            switch (strCapsArg)
                            {
                                case "P": eMode = CmdLineModeType.ePackage; break;
                                case "D": eMode = CmdLineModeType.eDirectory; break;
                                case "U": eMode = CmdLineModeType.eUpdateCheckApp; break;
                                // This flag takes no value, so the mode stays eNone.
                                case "DELETEPACKAGE": m_bDeletePackage = true; break;
                                default: break;
                            }
                        }
                        else
                        {
                            // The value keeps its original case, and only one surrounding quote is
                            // trimmed from each end.
                            String theArg = arg;
                            if (theArg.StartsWith("\""))
                                theArg = theArg.Substring(1);
                            if (theArg.EndsWith("\""))
                                theArg = theArg.Substring(0, theArg.Length - 1);

                            if (eMode == CmdLineModeType.eNone)
                                throw (new System.Exception("Unexpected argument '" + arg + "'"));

                            if (CmdLineModeType.ePackage == eMode)
                                m_strZipPackagePath = theArg;
                            else if (CmdLineModeType.eDirectory == eMode)
                                m_strDestDir = theArg;
                            else if (CmdLineModeType.eUpdateCheckApp == eMode)
                                m_strUpdateCheckAppPath = theArg;

                            eMode = CmdLineModeType.eNone;
                        }

                        // Recorded so that error messages can name the flag left without a value.
                        strArg = arg;
                    }
                }

                // A flag that ends the argument list is missing its value.
                if (eMode != CmdLineModeType.eNone)
                    throw (new System.Exception("Argument expected for the " + strArg + " flag."));
            }
            catch (System.Exception ex)
            {
                if (GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                MessageBox.Show(ex.Message, Application.ProductName);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Returns null if the constructor failed before assigning the switch.
        /// </summary>
        public static TraceSwitch GetTraceSwitch()
        {
            return s_TraceLevelSwitch;
        }
        #endregion
    }
}
