/*
 * Shows the document's non-library catalogues in a checked list and asks for a database to move
 * the ticked ones into. Load fills the list, pre-ticking IDs already in TabsToMove, and sets the
 * button states. OK clears TabsToMove and asks for a path with a save dialog that accepts existing
 * or new files. It then adds each ticked tab's ID in list order, but stops and stays open as soon
 * as a ticked tab already lives in the chosen database. When every tab passes, the form closes
 * with DialogResult.OK. The caller then reads DestDBPath and TabsToMove; the move itself is not
 * done here.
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
	public class FrmTabMove : Form
	{
		#region Fields
		
		/// <summary>
		/// Supplies the tabs listed; each tab's DatabasePath is what the target is checked against.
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
		/// Holds the last path returned by the save dialog, including one refused because a ticked
		/// catalogue is already there; empty after a cancel.
		/// </summary>
		public string DestDBPath
		{
			get {return m_strDestDBPath;}
		}

		/// <summary>
		/// Read by PopulateList to pre-tick items; OK replaces it with a new list on every click,
		/// even one that ends without closing.
		/// </summary>
		public List<Guid> TabsToMove
		{
			get {return m_listTabsToMove;}
			set {m_listTabsToMove = value;}
		}

		#endregion
		
		#region Constructors
		
		public FrmTabMove(ToolBoxDocument document)
		{
			m_document = document;
			InitializeComponent();
		}
		
		#endregion
		
		#region Form Events
		
		/// <summary>
		/// If any step throws, the message is shown and the form stays open.
		/// </summary>
		private void FrmTabMove_Load(object sender, EventArgs e)
		{
			try
			{
				// Find out what the Catalogue master database is
				m_strMasterDatabasePath = ToolBoxDocument.GetMasterDatabasePath();
				
				// Next we need to find out what database path was used last time
				string strSourceDBPath = (string)ToolBox.LocalUserRegistry.GetValue("LastDatabasePath", "");				
				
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
		/// Draws a diagonal gradient over the whole client area; zero-width or zero-height sizes
		/// skip the fill.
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
		/// Called after loading and after every change to the ticks: OK needs a ticked item, and
		/// the select and clear buttons need any item.
		/// </summary>
		protected void EnableWindows()
		{
			try
			{
				// The OK button is enabled if a catalogue is selected to be moved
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
		/// Library tabs and tabs without a TabID are never listed, so they can never be ticked or
		/// moved, and OK can always read TabID.Value.
		/// </summary>
		protected void PopulateList()
		{
			try
			{
				m_lbTabs.Items.Clear();

				foreach (ToolBoxTab currTab in m_document.Tabs)
				{
					// You can only move non-library tabs.
					if ((currTab.IsLibraryTab == false) && (currTab.TabID.HasValue))
					{
						bool bIsChecked = (m_listTabsToMove.Contains(currTab.TabID.Value));
					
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
		/// Returns an empty string on cancel or error, which OK treats as "stay open".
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
				// No overwrite prompt, because choosing an existing database to add catalogues to
				// is a normal move, and CheckFileExists false still lets a new file be named.
				dlgSaveFile.OverwritePrompt = false;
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
				// The OK button is enabled if a catalogue is selected to be moved
				EnableWindows();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_lbTabs_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			try
			{
				// The checked count only changes after this event, so refresh the buttons afterwards
				this.BeginInvoke(new MethodInvoker(EnableWindows));
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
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
		/// Example: tab A in x.jcdb and tab B in y.jcdb are ticked and y.jcdb is chosen. A is
		/// added, then B is added, matches its own database, shows the error and ends the loop. The
		/// form stays open and TabsToMove holds A and B.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			bool bSelectedOK = true;
			
			try
			{
				// Next build the list of tabs to use from the checkboxes
				m_listTabsToMove = new List<Guid>();

				m_strDestDBPath = GetDestDBPath();
				
				if (m_strDestDBPath.Length == 0)
				{
					bSelectedOK = false;
				}
				else
				{
					for (int i = 0; i < m_lbTabs.Items.Count; i++)
					{
						if (m_lbTabs.GetItemChecked(i))
						{
							ToolBoxTabProperties prop = m_lbTabs.Items[i] as ToolBoxTabProperties;
							// The ID is added before the same-database check, so the tab that
							// fails is still in the list.
							m_listTabsToMove.Add(prop.Tab.TabID.Value);
							
							// We want to exclude possibility of moving it to the same database it is in because then we will end up
							// loosing all the registry items from the original database, but not actually physically moving them.
							if (FileUtils.CompareFilePaths(prop.Tab.DatabasePath, m_strDestDBPath))
							{
								bSelectedOK = false;
								MessageBox.Show(String.Format("The catalogue '{0}' cannot be moved to the destination database '{1}' as it is currently held there.", 
							                              prop.Tab.TabName,
							                              m_strDestDBPath), ToolBox.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
								// Only the first conflicting catalogue is reported; later ticked
								// items are not examined.
								break;
							}
						}
					}
				}
				
				if (bSelectedOK)
				{
					// Close the form :o)
					this.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception ex)
			{
				// An exception leaves DialogResult unset and TabsToMove holding whatever was added
				// before it.
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}
		
		#endregion
		
		protected string m_strMasterDatabasePath = "";
		protected List<Guid> m_listTabsToMove = new List<Guid>();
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
		/// OK closes the form only through its click handler; Cancel, or Escape through
		/// CancelButton, closes it without checks. Enter triggers OK while it is enabled.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTabMove));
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
			this.m_btnCancel.Location = new System.Drawing.Point(502, 243);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 3;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.Image = global::ToolBoxCtrl.Properties.Resources.MoveFolderHS;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_btnOK.Location = new System.Drawing.Point(325, 243);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(171, 23);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = "Move Selected Catalogues";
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
			this.m_lblInfo.Size = new System.Drawing.Size(576, 28);
			this.m_lblInfo.TabIndex = 12;
			this.m_lblInfo.Text = "Catalogues can be moved to an existing database or a new one can be created.   Select which catalogues you want to move.";
			// 
			// m_lbTabs
			// 
			this.m_lbTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lbTabs.CheckOnClick = true;
			this.m_lbTabs.FormattingEnabled = true;
			this.m_lbTabs.Location = new System.Drawing.Point(16, 46);
			this.m_lbTabs.Name = "m_lbTabs";
			this.m_lbTabs.Size = new System.Drawing.Size(480, 184);
			this.m_lbTabs.TabIndex = 13;
			this.m_lbTabs.SelectedIndexChanged += new System.EventHandler(this.m_lbTabs_SelectedIndexChanged);
			this.m_lbTabs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lbTabs_ItemCheck);
			// 
			// m_btnClearAll
			// 
			this.m_btnClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnClearAll.Location = new System.Drawing.Point(502, 75);
			this.m_btnClearAll.Name = "m_btnClearAll";
			this.m_btnClearAll.Size = new System.Drawing.Size(75, 23);
			this.m_btnClearAll.TabIndex = 18;
			this.m_btnClearAll.Text = "&Clear All";
			this.m_btnClearAll.UseVisualStyleBackColor = true;
			this.m_btnClearAll.Click += new System.EventHandler(this.m_btnClearAll_Click);
			// 
			// m_btnSelectAll
			// 
			this.m_btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnSelectAll.Location = new System.Drawing.Point(502, 46);
			this.m_btnSelectAll.Name = "m_btnSelectAll";
			this.m_btnSelectAll.Size = new System.Drawing.Size(75, 23);
			this.m_btnSelectAll.TabIndex = 17;
			this.m_btnSelectAll.Text = "Select &All";
			this.m_btnSelectAll.UseVisualStyleBackColor = true;
			this.m_btnSelectAll.Click += new System.EventHandler(this.m_btnSelectAll_Click);
			// 
			// FrmTabMove
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(595, 278);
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
			this.Name = "FrmTabMove";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Move Catalogues";
			this.Load += new System.EventHandler(this.FrmTabMove_Load);
			this.ResumeLayout(false);
		}
		
		#endregion
	}
}
