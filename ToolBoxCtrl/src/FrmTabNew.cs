/*
 * Collects a name for a new catalogue and, when asked, a zip file or scrapbook content to import.
 * The results are returned through NewTab, ZipPath and ScrapbookDirImport once the dialog closes
 * with OK. On load, the zip row and the scrapbook check box are shown or hidden, and the form
 * shrinks to close the gap that hidden rows leave. Ticking scrapbook import clears and disables
 * the manual zip choice. OK picks the zip source, checks the name and looks up an existing tab
 * with that name.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

namespace ToolBoxCtrl
{
	//add new tabs
	public class FrmTabNew : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Label m_lblTabName;
		private System.Windows.Forms.TextBox m_editTabName;
		private System.Windows.Forms.Button m_btnBrowseZipPath;
		private System.Windows.Forms.TextBox m_editZipPath;
		private System.Windows.Forms.Label m_lblZipPath;
		private System.Windows.Forms.CheckBox m_checkImportScrapbookData;
		/// <summary>
		/// Import source reported to the caller: the scrapbook zip when that box is ticked,
		/// otherwise the trimmed path picked through the browse button.
		/// </summary>
		protected string m_strZipPath = "";
        /// <summary>
        /// Filled on load through the ref parameter of GenerateZipOfScrapbookFiles, and copied into
        /// m_strZipPath on OK when scrapbook import is ticked.
        /// </summary>
        protected string m_strScrapbookZipPath = "";

		public ToolBoxTab NewTab
		{
			get 
			{
				return m_tabNew;
			}
		}

		public string ZipPath
		{
			get 
			{
				return m_strZipPath;
			}
		}

		public bool ScrapbookDirImport
		{
			get
			{
				return m_bScrapbookDirImport;
			}
		}
		
		protected ToolBoxDocument m_document;
		protected ToolBoxTab m_tabNew;
		protected bool m_bAskForZipPath;
        protected bool m_bScrapbookDirImport;

		/// <summary>
		/// With this constructor m_bAskForZipPath stays false, so the load handler hides every zip
		/// field.
		/// </summary>
		public FrmTabNew( ToolBoxDocument document )
		{
			m_document = document;
			InitializeComponent();
		}

		public FrmTabNew( ToolBoxDocument document, bool bAskForZipPath )
		{
			m_document = document;
			m_bAskForZipPath = bAskForZipPath;
			InitializeComponent();
		}

		private void FrmTabNew_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!m_bAskForZipPath)
				{
					// remove ZipPath fields.
					m_checkImportScrapbookData.Visible = false;
					m_lblZipPath.Visible = false;
					m_editZipPath.Visible = false;
					m_btnBrowseZipPath.Visible = false;
					// Shrinks the form by the gap between the two text boxes' bottoms. With the
					// designer layout that is 94 - 34 = 60 pixels, which removes the check box and
					// zip rows together.
					this.Size = new Size( this.Width, this.Height - (m_editZipPath.Bottom-m_editTabName.Bottom) );
				}
				else
				{
					// check if scrapbook exists
                    bool bScrapbookFilesExist = FileUtils.GenerateZipOfScrapbookFiles( ref m_strScrapbookZipPath );
					// The box starts ticked whenever scrapbook files were found, so importing from
					// the scrapbook is the default.
					m_checkImportScrapbookData.Checked = bScrapbookFilesExist;
					m_checkImportScrapbookData.Visible = bScrapbookFilesExist;
					if (!bScrapbookFilesExist)
					{
						// remove ZipPath fields.
						this.Size = new Size( this.Width, this.Height - (m_editZipPath.Bottom-m_checkImportScrapbookData.Bottom) );
						// With no scrapbook files the check box is hidden and the form loses 94 -
						// 65 = 29 pixels with the designer layout. The zip row then moves up into
						// the check box's place at y 48.
						m_lblZipPath.Top = m_checkImportScrapbookData.Top;
						m_editZipPath.Top = m_checkImportScrapbookData.Top;
						m_btnBrowseZipPath.Top = m_checkImportScrapbookData.Top;
					}
				}
				EnableWindows();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
		{
			//background
			base.OnPaintBackground(pevent);
			if (this.ClientSize.Width > 0 && this.ClientSize.Height > 0)
			{
				LinearGradientBrush linGrBrush = new LinearGradientBrush(
					new Point(0, 0),
					new Point(this.ClientSize.Width, this.ClientSize.Height),
					ToolBox.BackgroundColourFrom,
					ToolBox.BackgroundColourTo);
				pevent.Graphics.FillRectangle(linGrBrush, this.ClientRectangle);
				linGrBrush.Dispose();
			}
		}

		protected void EnableWindows()
		{
			try 
			{
				// The zip text box is disabled in the designer, so a path only arrives through the
				// browse button, and that button is disabled while scrapbook import is ticked.
				m_lblZipPath.Enabled = !m_checkImportScrapbookData.Checked;
				m_btnBrowseZipPath.Enabled = !m_checkImportScrapbookData.Checked;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_btnOK_Click(object sender, System.EventArgs e)
		{
			string strTabName = "";
			bool bOk = true;
			ToolBoxTab tabExisting = null;
			
			try
			{
				strTabName = m_editTabName.Text.Trim();
				// The import choice is read before validation, so ZipPath and ScrapbookDirImport
				// already hold these values even when the name is rejected and the dialog stays
				// open.
				m_bScrapbookDirImport = m_checkImportScrapbookData.Checked;
				if (m_bScrapbookDirImport)
				{
                    m_strZipPath = m_strScrapbookZipPath;
				}
				else
				{
					m_strZipPath = m_editZipPath.Text.Trim();
				}
				// validate 
				if (String.IsNullOrEmpty(strTabName))
				{
					MessageBox.Show(this, "Please provide a name for the new tab.", ToolBox.ProductName);
					bOk = false;
				}

				if (bOk)
				{
					// non empty name, check unique
					// check this is a sensible name

					tabExisting = m_document.GetTabWithName( strTabName, false );

                    if (tabExisting != null)
					{
						MessageBox.Show(this, "A tab already exists with the name " + strTabName + ".", ToolBox.ProductName);
						bOk = false;
					}
				else
					{
						// attempt to load tab by name as existing item
						tabExisting = m_document.GetTabWithName( strTabName, true );

						if (tabExisting != null)
						{
                            tabExisting.OnTabSelected();
						}
					}
				}

				if (bOk)
				{
					// Setting DialogResult closes the modal form; NewTab is null when neither
					// lookup found a tab.
					DialogResult = DialogResult.OK;
					m_tabNew = tabExisting;
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_btnBrowseZipPath_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			string strPath = "";
			string strFilter = "";
			try
			{
				// The dialog starts in the user's Personal folder, and with CheckFileExists set it
				// only returns an existing file.
				strPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

				strFilter = "Zip Files (*.zip)|*.zip";
				dlg.Filter = strFilter;
				dlg.DefaultExt = "zip";
				dlg.InitialDirectory = strPath;
				dlg.Multiselect = false;
				dlg.CheckPathExists = true;
				dlg.CheckFileExists = true;


				if (dlg.ShowDialog() == DialogResult.OK)
				{
					m_editZipPath.Text = dlg.FileName;
				}

			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_checkImportScrapbookData_Click(object sender, System.EventArgs e)
		{
			try 
			{
				//clear manual provision of zip, if doing scrapbookdirectory..
				if (m_checkImportScrapbookData.Checked)
				{
					m_editZipPath.Text = "";
				}
				EnableWindows();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBoxCtrl.FrmTabNew));
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_lblTabName = new System.Windows.Forms.Label();
			this.m_editTabName = new System.Windows.Forms.TextBox();
			this.m_btnBrowseZipPath = new System.Windows.Forms.Button();
			this.m_editZipPath = new System.Windows.Forms.TextBox();
			this.m_lblZipPath = new System.Windows.Forms.Label();
			this.m_checkImportScrapbookData = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(304, 109);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 26);
			this.m_btnCancel.TabIndex = 5;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.Image = global::ToolBoxCtrl.Properties.Resources.NewFolderHS;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.m_btnOK.Location = new System.Drawing.Point(151, 109);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(147, 26);
			this.m_btnOK.TabIndex = 4;
			this.m_btnOK.Text = "Create New Catalogue";
			this.m_btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_lblTabName
			// 
			this.m_lblTabName.BackColor = System.Drawing.Color.Transparent;
			this.m_lblTabName.Location = new System.Drawing.Point(10, 17);
			this.m_lblTabName.Name = "m_lblTabName";
			this.m_lblTabName.Size = new System.Drawing.Size(94, 19);
			this.m_lblTabName.TabIndex = 4;
			this.m_lblTabName.Text = "Catalogue Name:";
			// 
			// m_editTabName
			// 
			this.m_editTabName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_editTabName.Location = new System.Drawing.Point(110, 14);
			this.m_editTabName.Name = "m_editTabName";
			this.m_editTabName.Size = new System.Drawing.Size(269, 20);
			this.m_editTabName.TabIndex = 1;
			// 
			// m_btnBrowseZipPath
			// 
			this.m_btnBrowseZipPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnBrowseZipPath.Location = new System.Drawing.Point(343, 73);
			this.m_btnBrowseZipPath.Name = "m_btnBrowseZipPath";
			this.m_btnBrowseZipPath.Size = new System.Drawing.Size(36, 23);
			this.m_btnBrowseZipPath.TabIndex = 3;
			this.m_btnBrowseZipPath.Text = "...";
			this.m_btnBrowseZipPath.UseVisualStyleBackColor = true;
			this.m_btnBrowseZipPath.Click += new System.EventHandler(this.m_btnBrowseZipPath_Click);
			// 
			// m_editZipPath
			// 
			this.m_editZipPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_editZipPath.Enabled = false;
			this.m_editZipPath.Location = new System.Drawing.Point(110, 74);
			this.m_editZipPath.Name = "m_editZipPath";
			this.m_editZipPath.Size = new System.Drawing.Size(227, 20);
			this.m_editZipPath.TabIndex = 2;
			// 
			// m_lblZipPath
			// 
			this.m_lblZipPath.BackColor = System.Drawing.Color.Transparent;
			this.m_lblZipPath.Location = new System.Drawing.Point(10, 77);
			this.m_lblZipPath.Name = "m_lblZipPath";
			this.m_lblZipPath.Size = new System.Drawing.Size(94, 19);
			this.m_lblZipPath.TabIndex = 12;
			this.m_lblZipPath.Text = "Contents File:";
			// 
			// m_checkImportScrapbookData
			// 
			this.m_checkImportScrapbookData.AutoSize = true;
			this.m_checkImportScrapbookData.BackColor = System.Drawing.Color.Transparent;
			this.m_checkImportScrapbookData.Location = new System.Drawing.Point(12, 48);
			this.m_checkImportScrapbookData.Name = "m_checkImportScrapbookData";
			this.m_checkImportScrapbookData.Size = new System.Drawing.Size(136, 17);
			this.m_checkImportScrapbookData.TabIndex = 13;
			this.m_checkImportScrapbookData.Text = "Import Scrapbook Data";
			this.m_checkImportScrapbookData.UseVisualStyleBackColor = false;
			this.m_checkImportScrapbookData.Click += new System.EventHandler(this.m_checkImportScrapbookData_Click);
			// 
			// FrmTabNew
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 144);
			this.Controls.Add(this.m_checkImportScrapbookData);
			this.Controls.Add(this.m_lblZipPath);
			this.Controls.Add(this.m_btnBrowseZipPath);
			this.Controls.Add(this.m_editZipPath);
			this.Controls.Add(this.m_editTabName);
			this.Controls.Add(this.m_lblTabName);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 113);
			this.Name = "FrmTabNew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Catalogue";
			this.Load += new System.EventHandler(this.FrmTabNew_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
