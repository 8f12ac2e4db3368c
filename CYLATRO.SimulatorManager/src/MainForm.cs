using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// The tray program: its icon (turning while a simulation runs) and menu, the window that shows
	/// the simulation's progress, and the simulator it owns.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// The per-user registry key of the program, holding its optional settings.
		/// </summary>
		public class UserRegistry
		{
			protected RegistryKey m_key;

			public UserRegistry(RegistryKey key)
			{
				m_key = key;
			}

			public bool HaveValidKey
			{
				get { return m_key != null; }
			}

			public object GetValue(string strName, object defaultValue)
			{
				return m_key.GetValue(strName, defaultValue);
			}
		}

		public delegate void SetPhaseWindowTextDelegate(string strText);

		private static TraceSwitch s_traceSwitch = new TraceSwitch("SimulatorManager", "SimulatorManager trace level");
		private static UserRegistry s_localUserRegistry;

		protected NotifyIcon m_trayIcon;
		protected Label m_lblPhase;
		protected Timer m_iconTimer;
		protected Icon[] m_runningIcons;
		protected int m_nIconIndex;
		protected bool m_bAutomated;
		protected bool m_bShutDown;
		protected Simulator m_simulator;

		public MainForm(bool bAutomated)
		{
			m_bAutomated = bAutomated;
			m_simulator = new Simulator(this);
			Form = this;

			Text = "SimulatorManager";
			ClientSize = new Size(420, 60);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			m_lblPhase = new Label();
			m_lblPhase.Dock = DockStyle.Fill;
			Controls.Add(m_lblPhase);

			m_runningIcons = new Icon[]
			{
				Properties.Resources.RunningTrayIcon1, Properties.Resources.RunningTrayIcon2, Properties.Resources.RunningTrayIcon3, Properties.Resources.RunningTrayIcon4,
				Properties.Resources.RunningTrayIcon5, Properties.Resources.RunningTrayIcon6, Properties.Resources.RunningTrayIcon7, Properties.Resources.RunningTrayIcon8,
				Properties.Resources.RunningTrayIcon9, Properties.Resources.RunningTrayIcon10, Properties.Resources.RunningTrayIcon11, Properties.Resources.RunningTrayIcon12,
				Properties.Resources.RunningTrayIcon13, Properties.Resources.RunningTrayIcon14, Properties.Resources.RunningTrayIcon15, Properties.Resources.RunningTrayIcon16,
			};
			m_iconTimer = new Timer();
			m_iconTimer.Interval = 125;
			m_iconTimer.Tick += delegate
			{
				m_nIconIndex = (m_nIconIndex + 1) % m_runningIcons.Length;
				m_trayIcon.Icon = m_runningIcons[m_nIconIndex];
			};

			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add("About SimulatorManager...", delegate { using (AboutBoxDlg dlg = new AboutBoxDlg()) { dlg.ShowDialog(); } });
			menu.MenuItems.Add("Stop", delegate { if (Confirm(Properties.Resources.IDS_SIMULATOR_STOPPING_CONFIRMATION)) m_simulator.Stop(); });
			menu.MenuItems.Add("Abort", delegate { if (Confirm(Properties.Resources.IDS_SIMULATOR_ABORTING_CONFIRMATION)) m_simulator.Abort(); });
			menu.MenuItems.Add("Exit", delegate { Shutdown(); });
			m_trayIcon = new NotifyIcon();
			m_trayIcon.Icon = Properties.Resources.Stop;
			m_trayIcon.Text = Text;
			m_trayIcon.ContextMenu = menu;
			m_trayIcon.DoubleClick += delegate { Show(); };
			m_trayIcon.Visible = true;
		}

		/// <summary>
		/// The running program's main form (null before it starts).
		/// </summary>
		public static MainForm Form { get; protected set; }

		public static TraceSwitch GetTraceSwitch()
		{
			return s_traceSwitch;
		}

		public static UserRegistry LocalUserRegistry
		{
			get
			{
				if (s_localUserRegistry == null)
				{
					s_localUserRegistry = new UserRegistry(Application.UserAppDataRegistry);
				}
				return s_localUserRegistry;
			}
		}

		public Simulator Simulator
		{
			get { return m_simulator; }
		}

		/// <summary>
		/// True while the simulation's progress is shown in this window.
		/// </summary>
		public bool DisplaySimFeedbackOnMainForm
		{
			get { return Visible; }
		}

		/// <summary>
		/// Ready to take a command: started, not shut down and not running a simulation.
		/// </summary>
		public bool ReadyForAutomation
		{
			get { return !m_bShutDown && !m_simulator.IsRunning; }
		}

		public void SetPhaseWindowText(string strText)
		{
			m_lblPhase.Text = strText;
		}

		/// <summary>
		/// Sets the phase text from any thread.
		/// </summary>
		public void SetPhaseWindowTextSafe(string strText)
		{
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(new SetPhaseWindowTextDelegate(SetPhaseWindowText), strText);
			}
			else
			{
				SetPhaseWindowText(strText);
			}
		}

		/// <summary>
		/// Starts or stops the turning tray icon.
		/// </summary>
		public void SetRunning(bool bRunning)
		{
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(new Action<bool>(SetRunning), bRunning);
				return;
			}
			m_iconTimer.Enabled = bRunning;
			m_trayIcon.Icon = bRunning ? m_runningIcons[0] : Properties.Resources.Stop;
		}

		/// <summary>
		/// Tells the user; when automated there is nobody to answer a dialog, so it is traced.
		/// </summary>
		public void ReportMessage(string strMessage)
		{
			Trace.WriteLine(strMessage);
			if (!m_bAutomated)
			{
				MessageBox.Show(strMessage, Application.ProductName);
			}
		}

		protected bool Confirm(string strQuestion)
		{
			return m_bAutomated || MessageBox.Show(strQuestion, Application.ProductName, MessageBoxButtons.YesNo) == DialogResult.Yes;
		}

		/// <summary>
		/// Ends a running simulation and closes the program.
		/// </summary>
		public void Shutdown()
		{
			if (m_simulator.IsRunning)
			{
				m_simulator.Abort();
			}
			m_bShutDown = true;
			m_iconTimer.Enabled = false;
			m_trayIcon.Visible = false;
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Close));
			}
			else
			{
				Close();
			}
			Application.ExitThread();
		}

		protected override void SetVisibleCore(bool value)
		{
			// The program lives in the tray: its window appears only when the icon is
			// double-clicked.
			if (!IsHandleCreated)
			{
				CreateHandle();
				value = false;
			}
			base.SetVisibleCore(value);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_trayIcon.Dispose();
				m_iconTimer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
