using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;


namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for AboutBoxDlg.
	/// </summary>
	public class AboutBoxDlg : System.Windows.Forms.Form
	{
	// class data
		                                          
		private System.Windows.Forms.Label m_lblVersion;
        private System.Windows.Forms.Label m_lblDongleNumber;
		private System.Windows.Forms.Label m_lblFrameworkVersion;
		private System.Windows.Forms.Label m_lblCopyright;
		private System.Windows.Forms.Label m_lblSyvenorSimVersion;
		private System.Windows.Forms.Button m_btnOK;
        private string m_strVersion;
        private string m_strSyvenorSimVer;
        private string m_strFrameworkVer = "";
        /// <summary>
        /// Holds -1 when no number could be read, which ShowVersionData turns into a text message.
        /// </summary>
        private int m_nDongleNumber;
		private string m_strCopyright;
		private System.ComponentModel.Container components;
	// class interface
		public AboutBoxDlg()
		{
			// Runs before the labels exist, so it only fills fields, and any error box appears
			// before the dialog does.
			ObtainVersionData();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, since it writes to labels that are created there.
			ShowVersionData();
		}

		/// <summary>
		/// Overriden to release unmanaged resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBoxDlg));
			this.m_lblVersion = new System.Windows.Forms.Label();
			this.m_lblCopyright = new System.Windows.Forms.Label();
            this.m_lblDongleNumber = new System.Windows.Forms.Label();
			this.m_lblFrameworkVersion = new System.Windows.Forms.Label();
			this.m_lblSyvenorSimVersion = new System.Windows.Forms.Label();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblVersion
			// 
			m_lblVersion.BackColor = System.Drawing.Color.Transparent;
			this.m_lblVersion.Location = new System.Drawing.Point(12, 11);
			this.m_lblVersion.Name = "m_lblVersion";
			this.m_lblVersion.Size = new System.Drawing.Size(211, 15);
			this.m_lblVersion.TabIndex = 0;
			this.m_lblVersion.Text = "Version Text provided at runtime";
			// 
			// m_lblCopyright
			// 
			m_lblCopyright.BackColor = System.Drawing.Color.Transparent;
			this.m_lblCopyright.Location = new System.Drawing.Point(12, 112);
			this.m_lblCopyright.Name = "m_lblCopyright";
			this.m_lblCopyright.Size = new System.Drawing.Size(356, 15);
			this.m_lblCopyright.TabIndex = 2;
			this.m_lblCopyright.Text = "Copyright Text provided at runtime";
			// 
			// m_lblDongleNumber
			// 
			m_lblDongleNumber.BackColor = System.Drawing.Color.Transparent;
			this.m_lblDongleNumber.Location = new System.Drawing.Point(12, 56);
			this.m_lblDongleNumber.Name = "m_lblDongleNumber";
			this.m_lblDongleNumber.Size = new System.Drawing.Size(364, 15);
			this.m_lblDongleNumber.TabIndex = 9;
			this.m_lblDongleNumber.Text = "Dongle Number provided at runtime";
			// 
			// m_lblFrameworkVersion
			// 
			m_lblFrameworkVersion.BackColor = System.Drawing.Color.Transparent;
			this.m_lblFrameworkVersion.Location = new System.Drawing.Point(12, 80);
			this.m_lblFrameworkVersion.Name = "m_lblFrameworkVersion";
			this.m_lblFrameworkVersion.Size = new System.Drawing.Size(364, 15);
			this.m_lblFrameworkVersion.TabIndex = 10;
			this.m_lblFrameworkVersion.Text = "Framework version provided at runtime";
			// 
			// m_lblSyvenorSimVersion
			// 
			m_lblSyvenorSimVersion.BackColor = System.Drawing.Color.Transparent;
			this.m_lblSyvenorSimVersion.Location = new System.Drawing.Point(12, 32);
			this.m_lblSyvenorSimVersion.Name = "m_lblSyvenorSimVersion";
			this.m_lblSyvenorSimVersion.Size = new System.Drawing.Size(276, 15);
			this.m_lblSyvenorSimVersion.TabIndex = 8;
			this.m_lblSyvenorSimVersion.Text = "Version Text provided at runtime";
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btnOK.Location = new System.Drawing.Point(336, 8);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(40, 23);
			this.m_btnOK.TabIndex = 3;
			this.m_btnOK.Text = "OK";
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(386, 136);
			this.Controls.Add(this.m_lblFrameworkVersion);
			this.Controls.Add(this.m_lblDongleNumber);
			this.Controls.Add(this.m_lblSyvenorSimVersion);
			this.Controls.Add(this.m_lblCopyright);
			this.Controls.Add(this.m_lblVersion);
			this.Controls.Add(this.m_btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBoxDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About SimulatorManager";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.AboutBoxDlg_Paint);
			this.ResumeLayout(false);

		}				  

		protected void ObtainVersionData()
		{
			Assembly assembly;
			Attribute attribute;
			FileVersionInfo info = null;

            int nServicePackNumber = 0;

			try
			{
				assembly = Assembly.GetExecutingAssembly();
				m_strVersion = assembly.GetName().Version.ToString();
				if (Utils.GetSyvenorSimVersion(out info))
				{
					m_strSyvenorSimVer = info.FileVersion;
				}
				else
				{
					m_strSyvenorSimVer = "";
				}
				if (!DongleChecker.GetDongleNumber(out m_nDongleNumber))
				{
					// The -1 sentinel is what ShowVersionData checks for, so a key that genuinely
					// reported -1 would show as missing.
					m_nDongleNumber = -1;
				}

                m_strFrameworkVer = Environment.Version.ToString();
                nServicePackNumber = Utils.GetInstalledDotNetServicePackNumber();
                // A service pack count of 0 yields "<runtime> - No service pack installed", while
                // 2 yields "<runtime> - Service Pack 2 installed".
                if (nServicePackNumber == 0)
                {
                    m_strFrameworkVer = string.Format("{0} - No service pack installed", m_strFrameworkVer);
                }
                else
                {
                    m_strFrameworkVer = string.Format("{0} - Service Pack {1} installed", m_strFrameworkVer, nServicePackNumber);
                }

				attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
				m_strCopyright = ((AssemblyCopyrightAttribute)attribute).Copyright;
			}
			catch (System.Exception x)
			{
				// Any statements after the one that threw are skipped, so their fields keep their
				// defaults. For example, m_nDongleNumber stays 0 rather than -1.
				if (MainForm.GetTraceSwitch().TraceInfo)
				{
					System.Diagnostics.Trace.WriteLine(x.Message + x.StackTrace);
				}
				System.Windows.Forms.MessageBox.Show(x.Message, System.Windows.Forms.Application.ProductName);
			}
		}

		protected void ShowVersionData()
		{
			string strBase;
			
			// Each resource string is a format pattern, and its {0} placeholder takes the matching
			// field.
			strBase = Properties.Resources.IDS_VER_LABEL;
			m_lblVersion.Text = string.Format(strBase, m_strVersion);
			strBase = Properties.Resources.IDS_MAROSSIM_VER_LABEL;
			m_lblSyvenorSimVersion.Text = string.Format(strBase, m_strSyvenorSimVer);
			strBase = Properties.Resources.IDS_DONGLENUM_LABEL;
			if (m_nDongleNumber == -1)
			{
				m_lblDongleNumber.Text = string.Format(strBase, "No dongle found!");
			}
			else
			{
				m_lblDongleNumber.Text = string.Format(strBase, m_nDongleNumber);
			}
			strBase = Properties.Resources.IDS_FRAMEWORKVERSION_LABEL;
			m_lblFrameworkVersion.Text = string.Format(strBase, m_strFrameworkVer);
			m_lblCopyright.Text = m_strCopyright;
		}

		private void AboutBoxDlg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// ForwardDiagonal runs from white at the top-left corner to silver at the bottom-right
			// corner of the client area, and a new brush is built on every repaint.
			System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, Color.White, Color.Silver, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
			e.Graphics.FillRectangle(brush, this.ClientRectangle);
			brush.Dispose();
		}
	}
}
