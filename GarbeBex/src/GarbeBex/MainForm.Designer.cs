namespace GarbeBex
	{
	partial class MainForm
		{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
			{
			if (disposing && (components != null))
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.m_notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_miAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_miCheckForUpdates = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miEnableDisableToggle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miEditSchedule = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_miExit = new System.Windows.Forms.ToolStripMenuItem();
			this.m_panelUpdateAvailable = new System.Windows.Forms.Panel();
			this.m_linkDownload = new System.Windows.Forms.LinkLabel();
			this.m_lblProgress = new System.Windows.Forms.Label();
			this.m_lblReleaseNotes = new System.Windows.Forms.Label();
			this.m_pbLine = new System.Windows.Forms.PictureBox();
			this.m_lblTitle = new System.Windows.Forms.Label();
			this.m_pbImage = new System.Windows.Forms.PictureBox();
			this.m_webBrowser = new System.Windows.Forms.WebBrowser();
			this.m_lblInfoLink = new System.Windows.Forms.LinkLabel();
			this.m_btnInstall = new System.Windows.Forms.Button();
			this.m_bDownloadFromCustomerPortal = new System.Windows.Forms.Button();
			this.m_lblInfo = new System.Windows.Forms.Label();
			this.m_panelUpdate = new System.Windows.Forms.Panel();
			this.m_btnAbort = new System.Windows.Forms.Button();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.m_lblUpdateTitle = new System.Windows.Forms.Label();
			this.m_barProgress = new GarbeBex.ColorProgressBar();
			this.m_lblUpdateProgress = new System.Windows.Forms.LinkLabel();
			this.m_contextMenu.SuspendLayout();
			this.m_panelUpdateAvailable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_pbLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pbImage)).BeginInit();
			this.m_panelUpdate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// m_notifyIcon
			// 
			this.m_notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.m_notifyIcon.BalloonTipText = "An update is available";
			this.m_notifyIcon.BalloonTipTitle = "Syvenor Updater";
			this.m_notifyIcon.ContextMenuStrip = this.m_contextMenu;
			this.m_notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("m_notifyIcon.Icon")));
			this.m_notifyIcon.Visible = true;
			// 
			// m_contextMenu
			// 
			this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_miAbout,
            this.m_miSeparator1,
            this.m_miCheckForUpdates,
            this.m_miEnableDisableToggle,
            this.m_miEditSchedule,
            this.m_miSeparator2,
            this.m_miExit});
			this.m_contextMenu.Name = "m_contextMenu";
			this.m_contextMenu.Size = new System.Drawing.Size(146, 126);
			this.m_contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextMenu_Opening);
			// 
			// m_miAbout
			// 
			this.m_miAbout.Name = "m_miAbout";
			this.m_miAbout.Size = new System.Drawing.Size(145, 22);
			this.m_miAbout.Text = "&About";
			this.m_miAbout.Click += new System.EventHandler(this.m_miAbout_Click);
			// 
			// m_miSeparator1
			// 
			this.m_miSeparator1.Name = "m_miSeparator1";
			this.m_miSeparator1.Size = new System.Drawing.Size(142, 6);
			// 
			// m_miCheckForUpdates
			// 
			this.m_miCheckForUpdates.Name = "m_miCheckForUpdates";
			this.m_miCheckForUpdates.Size = new System.Drawing.Size(145, 22);
			this.m_miCheckForUpdates.Text = "&Check Now";
			this.m_miCheckForUpdates.Click += new System.EventHandler(this.m_miCheckForUpdates_Click);
			// 
			// m_miEnableDisableToggle
			// 
			this.m_miEnableDisableToggle.Name = "m_miEnableDisableToggle";
			this.m_miEnableDisableToggle.Size = new System.Drawing.Size(145, 22);
			this.m_miEnableDisableToggle.Text = "&Disable";
			this.m_miEnableDisableToggle.Click += new System.EventHandler(this.m_miEnableDisableToggle_Click);
			// 
			// m_miEditSchedule
			// 
			this.m_miEditSchedule.Name = "m_miEditSchedule";
			this.m_miEditSchedule.Size = new System.Drawing.Size(145, 22);
			this.m_miEditSchedule.Text = "&Edit Schedule";
			this.m_miEditSchedule.Click += new System.EventHandler(this.m_miEditSchedule_Click);
			// 
			// m_miSeparator2
			// 
			this.m_miSeparator2.Name = "m_miSeparator2";
			this.m_miSeparator2.Size = new System.Drawing.Size(142, 6);
			// 
			// m_miExit
			// 
			this.m_miExit.Name = "m_miExit";
			this.m_miExit.Size = new System.Drawing.Size(145, 22);
			this.m_miExit.Text = "E&xit";
			this.m_miExit.Click += new System.EventHandler(this.m_miExit_Click);
			// 
			// m_panelUpdateAvailable
			// 
			this.m_panelUpdateAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_panelUpdateAvailable.Controls.Add(this.m_linkDownload);
			this.m_panelUpdateAvailable.Controls.Add(this.m_lblProgress);
			this.m_panelUpdateAvailable.Controls.Add(this.m_lblReleaseNotes);
			this.m_panelUpdateAvailable.Controls.Add(this.m_pbLine);
			this.m_panelUpdateAvailable.Controls.Add(this.m_lblTitle);
			this.m_panelUpdateAvailable.Controls.Add(this.m_pbImage);
			this.m_panelUpdateAvailable.Controls.Add(this.m_webBrowser);
			this.m_panelUpdateAvailable.Controls.Add(this.m_lblInfoLink);
			this.m_panelUpdateAvailable.Controls.Add(this.m_btnInstall);
			this.m_panelUpdateAvailable.Controls.Add(this.m_bDownloadFromCustomerPortal);
			this.m_panelUpdateAvailable.Controls.Add(this.m_lblInfo);
			this.m_panelUpdateAvailable.Location = new System.Drawing.Point(13, 12);
			this.m_panelUpdateAvailable.Name = "m_panelUpdateAvailable";
			this.m_panelUpdateAvailable.Size = new System.Drawing.Size(566, 260);
			this.m_panelUpdateAvailable.TabIndex = 15;
			// 
			// m_linkDownload
			// 
			this.m_linkDownload.AutoSize = true;
			this.m_linkDownload.ForeColor = System.Drawing.Color.White;
			this.m_linkDownload.LinkColor = System.Drawing.Color.White;
			this.m_linkDownload.Location = new System.Drawing.Point(201, 86);
			this.m_linkDownload.Name = "m_linkDownload";
			this.m_linkDownload.Size = new System.Drawing.Size(55, 13);
			this.m_linkDownload.TabIndex = 25;
			this.m_linkDownload.TabStop = true;
			this.m_linkDownload.Text = "&Download";
			this.m_linkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDownload_LinkClicked);
			// 
			// m_lblProgress
			// 
			this.m_lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblProgress.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblProgress.ForeColor = System.Drawing.Color.White;
			this.m_lblProgress.Location = new System.Drawing.Point(88, 114);
			this.m_lblProgress.Name = "m_lblProgress";
			this.m_lblProgress.Size = new System.Drawing.Size(475, 21);
			this.m_lblProgress.TabIndex = 24;
			// 
			// m_lblReleaseNotes
			// 
			this.m_lblReleaseNotes.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblReleaseNotes.ForeColor = System.Drawing.Color.White;
			this.m_lblReleaseNotes.Location = new System.Drawing.Point(0, 148);
			this.m_lblReleaseNotes.Name = "m_lblReleaseNotes";
			this.m_lblReleaseNotes.Size = new System.Drawing.Size(100, 15);
			this.m_lblReleaseNotes.TabIndex = 23;
			this.m_lblReleaseNotes.Text = "Release Notes";
			// 
			// m_pbLine
			// 
			this.m_pbLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_pbLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.m_pbLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_pbLine.Location = new System.Drawing.Point(3, 141);
			this.m_pbLine.Name = "m_pbLine";
			this.m_pbLine.Size = new System.Drawing.Size(563, 2);
			this.m_pbLine.TabIndex = 22;
			this.m_pbLine.TabStop = false;
			// 
			// m_lblTitle
			// 
			this.m_lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblTitle.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblTitle.ForeColor = System.Drawing.Color.White;
			this.m_lblTitle.Location = new System.Drawing.Point(89, 2);
			this.m_lblTitle.Name = "m_lblTitle";
			this.m_lblTitle.Size = new System.Drawing.Size(474, 34);
			this.m_lblTitle.TabIndex = 21;
			this.m_lblTitle.Text = "runtime";
			// 
			// m_pbImage
			// 
			this.m_pbImage.Image = ((System.Drawing.Image)(resources.GetObject("m_pbImage.Image")));
			this.m_pbImage.Location = new System.Drawing.Point(3, 2);
			this.m_pbImage.Name = "m_pbImage";
			this.m_pbImage.Size = new System.Drawing.Size(80, 75);
			this.m_pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_pbImage.TabIndex = 20;
			this.m_pbImage.TabStop = false;
			// 
			// m_webBrowser
			// 
			this.m_webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_webBrowser.Location = new System.Drawing.Point(3, 166);
			this.m_webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.m_webBrowser.Name = "m_webBrowser";
			this.m_webBrowser.Size = new System.Drawing.Size(563, 91);
			this.m_webBrowser.TabIndex = 16;
			// 
			// m_lblInfoLink
			// 
			this.m_lblInfoLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblInfoLink.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblInfoLink.ForeColor = System.Drawing.Color.White;
			this.m_lblInfoLink.LinkColor = System.Drawing.Color.Red;
			this.m_lblInfoLink.Location = new System.Drawing.Point(91, 34);
			this.m_lblInfoLink.Name = "m_lblInfoLink";
			this.m_lblInfoLink.Size = new System.Drawing.Size(472, 75);
			this.m_lblInfoLink.TabIndex = 16;
			this.m_lblInfoLink.TabStop = true;
			this.m_lblInfoLink.Text = "runtime";
			this.m_lblInfoLink.Visible = false;
			this.m_lblInfoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lblInfoLink_LinkClicked);
			// 
			// m_btnInstall
			// 
			this.m_btnInstall.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.m_btnInstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_btnInstall.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btnInstall.ForeColor = System.Drawing.Color.White;
			this.m_btnInstall.Image = ((System.Drawing.Image)(resources.GetObject("m_btnInstall.Image")));
			this.m_btnInstall.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnInstall.Location = new System.Drawing.Point(91, 75);
			this.m_btnInstall.Name = "m_btnInstall";
			this.m_btnInstall.Size = new System.Drawing.Size(94, 33);
			this.m_btnInstall.TabIndex = 17;
			this.m_btnInstall.Text = "Update";
			this.m_btnInstall.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_btnInstall.UseVisualStyleBackColor = false;
			this.m_btnInstall.Click += new System.EventHandler(this.m_btnInstall_Click);
			// 
			// m_bDownloadFromCustomerPortal
			// 
			this.m_bDownloadFromCustomerPortal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.m_bDownloadFromCustomerPortal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_bDownloadFromCustomerPortal.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
			this.m_bDownloadFromCustomerPortal.ForeColor = System.Drawing.Color.White;
			this.m_bDownloadFromCustomerPortal.Location = new System.Drawing.Point(94, 75);
			this.m_bDownloadFromCustomerPortal.Name = "m_bDownloadFromCustomerPortal";
			this.m_bDownloadFromCustomerPortal.Size = new System.Drawing.Size(233, 33);
			this.m_bDownloadFromCustomerPortal.TabIndex = 19;
			this.m_bDownloadFromCustomerPortal.Text = "Download from Customer Portal";
			this.m_bDownloadFromCustomerPortal.UseVisualStyleBackColor = false;
			this.m_bDownloadFromCustomerPortal.Click += new System.EventHandler(this.m_bDownloadFromCustomerPortal_Click);
			// 
			// m_lblInfo
			// 
			this.m_lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblInfo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblInfo.ForeColor = System.Drawing.Color.White;
			this.m_lblInfo.Location = new System.Drawing.Point(91, 34);
			this.m_lblInfo.Name = "m_lblInfo";
			this.m_lblInfo.Size = new System.Drawing.Size(472, 38);
			this.m_lblInfo.TabIndex = 15;
			this.m_lblInfo.Text = "runtime";
			// 
			// m_panelUpdate
			// 
			this.m_panelUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_panelUpdate.Controls.Add(this.m_btnAbort);
			this.m_panelUpdate.Controls.Add(this.pictureBox2);
			this.m_panelUpdate.Controls.Add(this.m_lblUpdateTitle);
			this.m_panelUpdate.Controls.Add(this.m_barProgress);
			this.m_panelUpdate.Controls.Add(this.m_lblUpdateProgress);
			this.m_panelUpdate.Location = new System.Drawing.Point(13, 12);
			this.m_panelUpdate.Name = "m_panelUpdate";
			this.m_panelUpdate.Size = new System.Drawing.Size(566, 144);
			this.m_panelUpdate.TabIndex = 27;
			// 
			// m_btnAbort
			// 
			this.m_btnAbort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.m_btnAbort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_btnAbort.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btnAbort.ForeColor = System.Drawing.Color.White;
			this.m_btnAbort.Location = new System.Drawing.Point(250, 106);
			this.m_btnAbort.MinimumSize = new System.Drawing.Size(64, 23);
			this.m_btnAbort.Name = "m_btnAbort";
			this.m_btnAbort.Size = new System.Drawing.Size(64, 33);
			this.m_btnAbort.TabIndex = 21;
			this.m_btnAbort.Text = "Cancel";
			this.m_btnAbort.UseVisualStyleBackColor = false;
			this.m_btnAbort.Click += new System.EventHandler(this.m_btnAbort_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(1, 0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(80, 75);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 20;
			this.pictureBox2.TabStop = false;
			// 
			// m_lblUpdateTitle
			// 
			this.m_lblUpdateTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblUpdateTitle.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblUpdateTitle.ForeColor = System.Drawing.Color.White;
			this.m_lblUpdateTitle.Location = new System.Drawing.Point(89, 0);
			this.m_lblUpdateTitle.Name = "m_lblUpdateTitle";
			this.m_lblUpdateTitle.Size = new System.Drawing.Size(474, 30);
			this.m_lblUpdateTitle.TabIndex = 19;
			this.m_lblUpdateTitle.Text = "Downloading Update";
			// 
			// m_barProgress
			// 
			this.m_barProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_barProgress.BarColorFrom = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(167)))), ((int)(((byte)(198)))));
			this.m_barProgress.BarColorTo = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(117)))), ((int)(((byte)(166)))));
			this.m_barProgress.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
			this.m_barProgress.FillStyle = GarbeBex.ColorProgressBar.FillStyles.Solid;
			this.m_barProgress.Location = new System.Drawing.Point(94, 77);
			this.m_barProgress.Maximum = 100;
			this.m_barProgress.Minimum = 0;
			this.m_barProgress.Name = "m_barProgress";
			this.m_barProgress.ProgressText = "";
			this.m_barProgress.Size = new System.Drawing.Size(469, 23);
			this.m_barProgress.Step = 10;
			this.m_barProgress.TabIndex = 17;
			this.m_barProgress.Value = 0;
			// 
			// m_lblUpdateProgress
			// 
			this.m_lblUpdateProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblUpdateProgress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblUpdateProgress.ForeColor = System.Drawing.Color.White;
			this.m_lblUpdateProgress.LinkColor = System.Drawing.Color.Red;
			this.m_lblUpdateProgress.Location = new System.Drawing.Point(91, 31);
			this.m_lblUpdateProgress.Name = "m_lblUpdateProgress";
			this.m_lblUpdateProgress.Size = new System.Drawing.Size(472, 60);
			this.m_lblUpdateProgress.TabIndex = 18;
			this.m_lblUpdateProgress.TabStop = true;
			this.m_lblUpdateProgress.Text = "Download Progress...";
			this.m_lblUpdateProgress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lblUpdateProgress_LinkClicked);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(41)))), ((int)(((byte)(41)))));
			this.ClientSize = new System.Drawing.Size(591, 285);
			this.Controls.Add(this.m_panelUpdate);
			this.Controls.Add(this.m_panelUpdateAvailable);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "set at runtime";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.m_contextMenu.ResumeLayout(false);
			this.m_panelUpdateAvailable.ResumeLayout(false);
			this.m_panelUpdateAvailable.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_pbLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pbImage)).EndInit();
			this.m_panelUpdate.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.NotifyIcon m_notifyIcon;
		private System.Windows.Forms.ContextMenuStrip m_contextMenu;
		private System.Windows.Forms.ToolStripMenuItem m_miExit;
		private System.Windows.Forms.ToolStripMenuItem m_miEnableDisableToggle;
		private System.Windows.Forms.ToolStripMenuItem m_miEditSchedule;
		private System.Windows.Forms.ToolStripSeparator m_miSeparator2;
		private System.Windows.Forms.ToolStripMenuItem m_miCheckForUpdates;
		private System.Windows.Forms.ToolStripMenuItem m_miAbout;
		private System.Windows.Forms.ToolStripSeparator m_miSeparator1;
		private System.Windows.Forms.Panel m_panelUpdateAvailable;
		private System.Windows.Forms.Label m_lblProgress;
		private System.Windows.Forms.Label m_lblReleaseNotes;
		private System.Windows.Forms.PictureBox m_pbLine;
		private System.Windows.Forms.Label m_lblTitle;
		private System.Windows.Forms.PictureBox m_pbImage;
		private System.Windows.Forms.WebBrowser m_webBrowser;
		private System.Windows.Forms.Label m_lblInfo;
		private System.Windows.Forms.LinkLabel m_lblInfoLink;
		private System.Windows.Forms.Button m_btnInstall;
		private System.Windows.Forms.Button m_bDownloadFromCustomerPortal;
		private System.Windows.Forms.Panel m_panelUpdate;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label m_lblUpdateTitle;
		private System.Windows.Forms.LinkLabel m_lblUpdateProgress;
		private ColorProgressBar m_barProgress;
		private System.Windows.Forms.Button m_btnAbort;
		private System.Windows.Forms.LinkLabel m_linkDownload;

		}
	}
