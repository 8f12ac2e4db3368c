/*
 * Shows the document's catalogues in a checked list and asks for a file to export the ticked ones
 * to. Load reads the master database path, fills the list from m_document.Tabs and sets the button
 * states. Any list assigned to TabsToExport before the form loads decides which items start
 * ticked. OK asks for a path with a save dialog, refuses the master database, deletes any file
 * already at that path, rebuilds TabsToExport from the ticked items and closes with
 * DialogResult.OK. The caller then reads DestDBPath and TabsToExport; the export itself is not
 * written here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;


namespace ToolBoxCtrl
{
	public class FrmTabExport : Form
	{
		#region Fields
		
		/// <summary>
		/// Source of the tabs shown in the list and of MasterDBPath, which OK compares against.
		/// </summary>
		protected ToolBoxDocument m_document;
		
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Label m_lblInfo;
		private System.Windows.Forms.CheckedListBox m_lbTabs;
		private System.Windows.Forms.Button m_btnClearAll;
		private System.Windows.Forms.Button m_btnSelectAll;
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Holds the last path returned by the save dialog, even one then refused as the master
		/// database; it is empty when the dialog was cancelled.
		/// </summary>
		public string DestDBPath
		{
			get {return m_strDestDBPath;}
		}

		/// <summary>
		/// Read by PopulateList to pre-tick items, and replaced by a new list only when OK
		/// succeeds.
		/// </summary>
		public List<Guid> TabsToExport
		{
			get {return m_listTabsToExport;}
			set {m_listTabsToExport = value;}
		}

		#endregion
		
		#region Constructors
		
		public FrmTabExport(ToolBoxDocument document)
		{
			m_document = document;
			InitializeComponent();
		}
		
		#endregion
		
		#region Form Events
		
		/// <summary>
		/// If any step throws, the message is shown and the form stays open with whatever was
		/// loaded so far.
		/// </summary>
		private void FrmTabExport_Load(object sender, EventArgs e)
		{
			try
			{
				// Find out what the Catalogue master database is
				m_strMasterDatabasePath = ToolBoxDocument.GetMasterDatabasePath();
				
				// Next populate the list
				PopulateList();
				
				// Finally enable the windows on the form
				EnableWindows();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		#endregion
		
		#region Background Paint
		
		/// <summary>
		/// Fills the client area with a diagonal gradient from the top-left to the bottom-right
		/// corner; the size checks skip the fill when either dimension is zero, which would give a
		/// zero-length gradient.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
			
			if (this.ClientSize.Width > 0)
			{
				if (this.ClientSize.Height > 0)
				{
					using (LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(this.ClientSize.Width, this.ClientSize.Height), 
					                                                                               ToolBox.BackgroundColourFrom, ToolBox.BackgroundColourTo))
					{
						pevent.Graphics.FillRectangle(brush, this.ClientRectangle);
					}
				}
			}
		}
		
		#endregion
		
		#region Enable Windows and populate list
		
		/// <summary>
		/// Called after loading and after every change to the ticks, so OK needs at least one
		/// ticked item and the select and clear buttons need at least one item.
		/// </summary>
		protected void EnableWindows()
		{
			try
			{
				// The OK button is enabled if a catalogue is selected to be exported
				m_btnOK.Enabled = (m_lbTabs.CheckedItems.Count > 0);
				
				// The select and clear all buttons are enabled if there are any items
				m_btnSelectAll.Enabled = (m_lbTabs.Items.Count > 0);
				m_btnClearAll.Enabled = (m_lbTabs.Items.Count > 0);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		/// <summary>
		/// Tabs without a TabID are left out, because the export list is keyed by ID. Each item
		/// wraps its tab in ToolBoxTabProperties, which OK reads back through prop.Tab.
		/// </summary>
		protected void PopulateList()
		{
			try
			{
				m_lbTabs.Items.Clear();

				foreach (ToolBoxTab currTab in m_document.Tabs)
				{
					if (currTab.TabID.HasValue)
					{
						bool bIsChecked = (m_listTabsToExport.Contains(currTab.TabID.Value));
						m_lbTabs.Items.Add(new ToolBoxTabProperties(currTab), bIsChecked);		
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		#endregion
		
		#region Get Destination Database Path
		
		/// <summary>
		/// Returns an empty string when the user cancels or the dialog throws; OK treats empty as
		/// "stay open and do nothing".
		/// </summary>
		private string GetDestDBPath()
		{
			SaveFileDialog	dlgSaveFile = new SaveFileDialog();
			string			strFilter = "";
			string			strDestDBPath = "";
			
			try
			{
				// Store all the filters in a string
				strFilter = "Catalogue Database (*.jcdb)|*.jcdb|All Files (*.*)|*.*";
				
				// Set the properties of the Save dialog to what we require
				dlgSaveFile.Filter = strFilter;
				dlgSaveFile.DefaultExt = "jcdb";
				dlgSaveFile.CheckFileExists = false;
				dlgSaveFile.CheckPathExists = true;
				// Because the export target is recreated, the user is asked before an existing
				// file is chosen.
				dlgSaveFile.OverwritePrompt = true;
				// Starts from the registry's LastDatabasePath, or a blank name when that value is
				// missing.
				dlgSaveFile.FileName = (string)ToolBox.LocalUserRegistry.GetValue("LastDatabasePath", "");
				dlgSaveFile.Title = "Please specify the path to the destination database.";
				
				// See what result we got
				if (dlgSaveFile.ShowDialog() == DialogResult.OK)
				{
					strDestDBPath = dlgSaveFile.FileName;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}		
			
			return strDestDBPath;
		}
		
		#endregion
		
		#region Form and Control Events
		
		private void m_lbTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// The OK button is enabled if a catalogue is selected to be exported
				EnableWindows();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_lbTabs_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The new check state is applied after this event, so the buttons are updated afterwards
			this.BeginInvoke(new MethodInvoker(EnableWindows));
		}

		private void m_btnSelectAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Loop through all the checkboxes and check them
				for (int i = 0; i < m_lbTabs.Items.Count; i++)
				{
					m_lbTabs.SetItemChecked(i, true);
				}
				
				EnableWindows();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_btnClearAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Loop through all the checkboxes and uncheck them
				for (int i = 0; i < m_lbTabs.Items.Count; i++)
				{
					m_lbTabs.SetItemChecked(i, false);
				}
				
				EnableWindows();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		/// <summary>
		/// Steps run in order: choose path, refuse the master database, delete any existing file,
		/// build the list, close. For example, if FileUtils.CompareFilePaths matches the chosen
		/// path to MasterDBPath, an error is shown, nothing is deleted and the form stays open.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			bool bSelectedOK = true;
			
			try
			{
				m_strDestDBPath = GetDestDBPath();

				if (m_strDestDBPath.Length == 0)
				{
					bSelectedOK = false;
				}
				else
				{
					if (FileUtils.CompareFilePaths(m_document.MasterDBPath, m_strDestDBPath))
					{
						bSelectedOK = false;
						MessageBox.Show(String.Format("You cannot specify the master database '{0}' as the export destination.", m_strDestDBPath), ToolBox.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

					if (bSelectedOK)
					{
						// Delete the existing catalogue if any
						if (File.Exists(m_strDestDBPath))
						{
							// Deleting here means the export always starts from a new file; the
							// save dialog's overwrite prompt is the user's only confirmation.
							File.Delete(m_strDestDBPath);
						}

						// Next build the list of tabs to use from the checkboxes
						m_listTabsToExport = new List<Guid>();

						// The list is rebuilt from scratch in list order, so whatever TabsToExport
						// held before is discarded.
						for (int i = 0; i < m_lbTabs.Items.Count; i++)
						{
							if (m_lbTabs.GetItemChecked(i))
							{
								ToolBoxTabProperties	prop = m_lbTabs.Items[i] as ToolBoxTabProperties;
								// PopulateList only adds tabs whose TabID has a value, so Value
								// always has one here.
								m_listTabsToExport.Add(prop.Tab.TabID.Value);
							}
						}

						// Close the form :o)
						this.DialogResult = DialogResult.OK;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception leaves DialogResult unset, so the form stays open.
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		#endregion
		
		protected string m_strMasterDatabasePath = "";
		protected List<Guid> m_listTabsToExport = new List<Guid>();
		protected string m_strDestDBPath = "";
		
		#region Windows Form Designer generated code
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// OK has no DialogResult of its own, so the form closes only when its click handler sets
		/// one. Cancel carries DialogResult.Cancel and is the CancelButton, so Escape or Cancel
		/// closes the form without any checks. Enter triggers OK while it is enabled.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTabExport));
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_lblInfo = new System.Windows.Forms.Label();
			this.m_lbTabs = new System.Windows.Forms.CheckedListBox();
			this.m_btnClearAll = new System.Windows.Forms.Button();
			this.m_btnSelectAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(498, 200);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 3;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.Image = global::ToolBoxCtrl.Properties.Resources.Archive;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnOK.Location = new System.Drawing.Point(319, 200);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(169, 23);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = "Export Selected Catalogues";
			this.m_btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_lblInfo
			// 
			this.m_lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblInfo.BackColor = System.Drawing.Color.Transparent;
			this.m_lblInfo.Location = new System.Drawing.Point(13, 13);
			this.m_lblInfo.Name = "m_lblInfo";
			this.m_lblInfo.Size = new System.Drawing.Size(518, 32);
			this.m_lblInfo.TabIndex = 12;
			this.m_lblInfo.Text = "Catalogues can be expored to an archive for restoring in the future if required.    Select which catalogues you want to export...";
			// 
			// m_lbTabs
			// 
			this.m_lbTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lbTabs.CheckOnClick = true;
			this.m_lbTabs.FormattingEnabled = true;
			this.m_lbTabs.Location = new System.Drawing.Point(16, 46);
			this.m_lbTabs.Name = "m_lbTabs";
			this.m_lbTabs.Size = new System.Drawing.Size(472, 139);
			this.m_lbTabs.TabIndex = 13;
			this.m_lbTabs.SelectedIndexChanged += new System.EventHandler(this.m_lbTabs_SelectedIndexChanged);
			this.m_lbTabs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lbTabs_ItemCheck);
			// 
			// m_btnClearAll
			// 
			this.m_btnClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnClearAll.Location = new System.Drawing.Point(498, 75);
			this.m_btnClearAll.Name = "m_btnClearAll";
			this.m_btnClearAll.Size = new System.Drawing.Size(75, 23);
			this.m_btnClearAll.TabIndex = 20;
			this.m_btnClearAll.Text = "&Clear All";
			this.m_btnClearAll.UseVisualStyleBackColor = true;
			this.m_btnClearAll.Click += new System.EventHandler(this.m_btnClearAll_Click);
			// 
			// m_btnSelectAll
			// 
			this.m_btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnSelectAll.Location = new System.Drawing.Point(498, 46);
			this.m_btnSelectAll.Name = "m_btnSelectAll";
			this.m_btnSelectAll.Size = new System.Drawing.Size(75, 23);
			this.m_btnSelectAll.TabIndex = 19;
			this.m_btnSelectAll.Text = "Select &All";
			this.m_btnSelectAll.UseVisualStyleBackColor = true;
			this.m_btnSelectAll.Click += new System.EventHandler(this.m_btnSelectAll_Click);
			// 
			// FrmTabExport
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(583, 235);
			this.Controls.Add(this.m_btnClearAll);
			this.Controls.Add(this.m_btnSelectAll);
			this.Controls.Add(this.m_lbTabs);
			this.Controls.Add(this.m_lblInfo);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 113);
			this.Name = "FrmTabExport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Catalogues";
			this.Load += new System.EventHandler(this.FrmTabExport_Load);
			this.ResumeLayout(false);
		}
		
		#endregion
	}
}
