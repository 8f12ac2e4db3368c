/*
 * Collects scrapbook import settings in a modal dialog that works in one of two modes chosen by
 * radio buttons: a root folder to import recursively, or a list of XML files plus a target tab
 * name. Every handler that changes the folder text, file list, tab name or selected mode calls
 * EnableWindows. EnableWindows turns on only the controls for the current mode and enables Import
 * only when that mode's input is complete. When Import is clicked, the on-screen values are copied
 * into protected fields and the dialog result is set to OK. The caller then reads those fields
 * through the read-only properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmScrapbookImport : System.Windows.Forms.Form
	{
		#region Enums
		/// <summary>
		/// Records which mode was active when Import was clicked; ImportTypeProp exposes it.
		/// </summary>
		public enum ImportType
		{
            /// <summary>
            /// Import contents of all folders under the specified folder.
            /// </summary>
			eByFolder = 0,
            /// <summary>
            /// Import a specified selection of XML files.
            /// </summary>
            eByFile = 1
		}
  		#endregion

        #region Data Members

        private System.ComponentModel.IContainer components;

        #region Designer Controls

        private System.Windows.Forms.Label m_lblTabName;
        private System.Windows.Forms.TextBox m_editTabName;
        private System.Windows.Forms.ListBox m_lbXMLFiles;
        private System.Windows.Forms.Button m_btnAdd;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnImport;
        private System.Windows.Forms.RadioButton m_radioByFolder;
        private System.Windows.Forms.RadioButton m_radioByFile;
        private System.Windows.Forms.TextBox m_editRootFolder;
        private System.Windows.Forms.Button m_btnBrowseFolder;
        #endregion

        #region Protected Data
        /// <summary>
        /// These fields are filled only by m_btnImport_Click, so they keep their initial values
        /// until then; read them only after ShowDialog returns OK.
        /// </summary>
        protected ImportType     m_importType = ImportType.eByFolder;
        protected string         m_strImportRootFolder = "";
        protected List<string>   m_strXMLFiles = new List<string>();
        protected string         m_strTabName = "";
        #endregion
        #endregion

        #region Properties
        public ImportType   ImportTypeProp         { get { return m_importType;        } }
        public string       ImportRootFolder       { get { return m_strImportRootFolder;} }
        /// <summary>
        /// Returns the live list, not a copy; in folder mode it stays empty.
        /// </summary>
        public List<string> XMLFiles               { get { return m_strXMLFiles;       } }
        /// <summary>
        /// Holds the tab name exactly as typed, untrimmed, even though EnableWindows trims it when
        /// it checks for text; in folder mode it stays empty.
        /// </summary>
        public string       TabName                { get { return m_strTabName;        } }
        #endregion

        #region Constructors
        public FrmScrapbookImport()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        private void FrmScrapbookImport_Load(object sender, EventArgs e)
        {
            try
            {
                // Fills in default values before the first enablement check so that Import's
                // initial state reflects them.
                m_editTabName.Text    = "Equipment - Pumps";
                m_editRootFolder.Text = @"C:\temp\scrapbook";
                
                EnableWindows();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            
            // A zero-width or zero-height client area would make both gradient points coincide,
            // leaving the brush no direction, so painting is skipped then.
            if (this.ClientSize.Width > 0 && this.ClientSize.Height > 0 )
            {
                // Fills diagonally from the top-left corner to the bottom-right; at the designed
                // 824x372 size, SeaShell at (0,0) blends to Silver at (824,372).
                using (LinearGradientBrush brush = new LinearGradientBrush (new Point(0,0), 
                                                                   new Point(this.ClientSize.Width,this.ClientSize.Height), 
                                                                   System.Drawing.Color.SeaShell,
                                                                   System.Drawing.Color.Silver))
                {
                    e.Graphics.FillRectangle (brush, this.ClientRectangle );
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called on load, on either radio change, after Add or Browse, and on every tab-name or
        /// folder-text edit.
        /// </summary>
        protected void EnableWindows()
        {
            try
            {
                m_editRootFolder.Enabled = m_radioByFolder.Checked;
                m_btnBrowseFolder.Enabled = m_radioByFolder.Checked;

                m_lbXMLFiles.Enabled = m_radioByFile.Checked;
                m_editTabName.Enabled = m_radioByFile.Checked;
                m_btnAdd.Enabled = m_radioByFile.Checked;

                if (m_radioByFolder.Checked == true)
                {
                    // The && short-circuits, so an empty or all-space path such as "   " trims to
                    // length 0 and disables Import without querying the disk.
                    m_btnImport.Enabled = (m_editRootFolder.Text.Trim().Length > 0) && 
                                          System.IO.Directory.Exists(m_editRootFolder.Text.Trim());
                }
                else
                {
                    // File mode needs at least one listed file and a tab name that is not blank
                    // after trimming.
                    m_btnImport.Enabled = (m_lbXMLFiles.Items.Count > 0 && m_editTabName.Text.Trim().Length > 0);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }

        private void m_btnAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg         = new OpenFileDialog();
            string         strDataPath = "";
            string         strFilter   = "";

            try
            {
                strDataPath = FileUtils.GetScrapbookDataDirectory();

                strFilter = "Scrapbook XML Files (*.xml)|*.xml";

                dlg.Filter           = strFilter;
                dlg.DefaultExt       = "xml";
                dlg.InitialDirectory = strDataPath;
                dlg.Multiselect      = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    foreach (String strFullPath in dlg.FileNames)
                    {
                        // Items.Contains compares strings exactly, so picking the same path twice
                        // adds it once, while the same path with different letter case is added
                        // again.
                        if (m_lbXMLFiles.Items.Contains (strFullPath) == false)
                        {                    
                            m_lbXMLFiles.Items.Add (strFullPath);
                        }
                    }
                }

                // Runs even when the picker is cancelled, which keeps Import's state in line with
                // the list.
                EnableWindows();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }

        private void m_editRootFolder_TextChanged(object sender, EventArgs e)
        {
            EnableWindows();
        }

        private void m_editTabName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                EnableWindows();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }

        private void m_btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_radioByFolder.Checked == true)
                {
                    m_importType          = ImportType.eByFolder;
                    m_strImportRootFolder = m_editRootFolder.Text.Trim();
                }
                else
                {
                    // The listed paths are appended to m_strXMLFiles in list order; the folder
                    // field is left empty.
                    m_importType = ImportType.eByFile;
                
                    foreach (string strFullPath in m_lbXMLFiles.Items)
                    {
                        m_strXMLFiles.Add (strFullPath);
                    }

                    m_strTabName = m_editTabName.Text;
                }

                // Setting DialogResult closes a form shown with ShowDialog, which hands control
                // back to the caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }
        
        /// <summary>
        /// Switching modes fires CheckedChanged on both radio buttons, so EnableWindows runs twice;
        /// each run sets every control from the checked states alone, so the result is the same.
        /// </summary>
        private void m_radioByFolder_CheckedChanged(object sender, EventArgs e)
        {
            EnableWindows();
        }

        private void m_radioByFile_CheckedChanged(object sender, EventArgs e)
        {
            EnableWindows();
        }
      
        private void m_btnBrowseFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg         = new FolderBrowserDialog();
            string              strDataPath = "";

            try
            {
                strDataPath = m_editRootFolder.Text.Trim();
                // With a blank folder box, the browser opens at the scrapbook data directory
                // instead of at an empty path.
                if (String.IsNullOrEmpty(strDataPath) == true)
                {
                    strDataPath = FileUtils.GetScrapbookDataDirectory();
                }
                
                dlg.SelectedPath = strDataPath;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    m_editRootFolder.Text = dlg.SelectedPath;
                }

                // Re-checks that the chosen or kept folder exists, because only a folder that
                // exists enables Import.
                EnableWindows();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, ToolBox.ProductName);
            }
        }
        #endregion

        #region Framework Generated Code
        protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose; finalizer-driven calls
			// pass false and skip them.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmScrapbookImport));
            this.m_lblTabName = new System.Windows.Forms.Label();
            this.m_editTabName = new System.Windows.Forms.TextBox();
            this.m_lbXMLFiles = new System.Windows.Forms.ListBox();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnImport = new System.Windows.Forms.Button();
            this.m_radioByFolder = new System.Windows.Forms.RadioButton();
            this.m_radioByFile = new System.Windows.Forms.RadioButton();
            this.m_editRootFolder = new System.Windows.Forms.TextBox();
            this.m_btnBrowseFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblTabName
            // 
            this.m_lblTabName.BackColor = System.Drawing.Color.Transparent;
            this.m_lblTabName.Location = new System.Drawing.Point(24, 112);
            this.m_lblTabName.Name = "m_lblTabName";
            this.m_lblTabName.Size = new System.Drawing.Size(69, 16);
            this.m_lblTabName.TabIndex = 0;
            this.m_lblTabName.Text = "Tab Name:";
            // 
            // m_editTabName
            // 
            this.m_editTabName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_editTabName.Location = new System.Drawing.Point(99, 108);
            this.m_editTabName.Name = "m_editTabName";
            this.m_editTabName.Size = new System.Drawing.Size(712, 20);
            this.m_editTabName.TabIndex = 1;
            this.m_editTabName.TextChanged += new System.EventHandler(this.m_editTabName_TextChanged);
            // 
            // m_lbXMLFiles
            // 
            this.m_lbXMLFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lbXMLFiles.FormattingEnabled = true;
            this.m_lbXMLFiles.Location = new System.Drawing.Point(27, 134);
            this.m_lbXMLFiles.Name = "m_lbXMLFiles";
            this.m_lbXMLFiles.Size = new System.Drawing.Size(785, 121);
            this.m_lbXMLFiles.TabIndex = 2;
            // 
            // m_btnAdd
            // 
            this.m_btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnAdd.Location = new System.Drawing.Point(736, 261);
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.Size = new System.Drawing.Size(75, 23);
            this.m_btnAdd.TabIndex = 3;
            this.m_btnAdd.Text = "Add";
            this.m_btnAdd.UseVisualStyleBackColor = true;
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(736, 337);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnImport
            // 
            this.m_btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnImport.Location = new System.Drawing.Point(655, 337);
            this.m_btnImport.Name = "m_btnImport";
            this.m_btnImport.Size = new System.Drawing.Size(75, 23);
            this.m_btnImport.TabIndex = 5;
            this.m_btnImport.Text = "Import";
            this.m_btnImport.UseVisualStyleBackColor = true;
            this.m_btnImport.Click += new System.EventHandler(this.m_btnImport_Click);
            // 
            // m_radioByFolder
            // 
            this.m_radioByFolder.AutoSize = true;
            this.m_radioByFolder.Checked = true;
            this.m_radioByFolder.Location = new System.Drawing.Point(13, 13);
            this.m_radioByFolder.Name = "m_radioByFolder";
            this.m_radioByFolder.Size = new System.Drawing.Size(168, 17);
            this.m_radioByFolder.TabIndex = 6;
            this.m_radioByFolder.TabStop = true;
            this.m_radioByFolder.Text = "Import recursively from a folder";
            this.m_radioByFolder.UseVisualStyleBackColor = true;
            this.m_radioByFolder.CheckedChanged += new System.EventHandler(this.m_radioByFolder_CheckedChanged);
            // 
            // m_radioByFile
            // 
            this.m_radioByFile.AutoSize = true;
            this.m_radioByFile.Location = new System.Drawing.Point(13, 85);
            this.m_radioByFile.Name = "m_radioByFile";
            this.m_radioByFile.Size = new System.Drawing.Size(153, 17);
            this.m_radioByFile.TabIndex = 7;
            this.m_radioByFile.Text = "Import specific files to a tab";
            this.m_radioByFile.UseVisualStyleBackColor = true;
            this.m_radioByFile.CheckedChanged += new System.EventHandler(this.m_radioByFile_CheckedChanged);
            // 
            // m_editRootFolder
            // 
            this.m_editRootFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_editRootFolder.Location = new System.Drawing.Point(27, 36);
            this.m_editRootFolder.Name = "m_editRootFolder";
            this.m_editRootFolder.Size = new System.Drawing.Size(743, 20);
            this.m_editRootFolder.TabIndex = 8;
            this.m_editRootFolder.TextChanged += new System.EventHandler(this.m_editRootFolder_TextChanged);
            // 
            // m_btnBrowseFolder
            // 
            this.m_btnBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnBrowseFolder.Location = new System.Drawing.Point(775, 34);
            this.m_btnBrowseFolder.Name = "m_btnBrowseFolder";
            this.m_btnBrowseFolder.Size = new System.Drawing.Size(36, 23);
            this.m_btnBrowseFolder.TabIndex = 9;
            this.m_btnBrowseFolder.Text = "...";
            this.m_btnBrowseFolder.UseVisualStyleBackColor = true;
            this.m_btnBrowseFolder.Click += new System.EventHandler(this.m_btnBrowseFolder_Click);
            // 
            // FrmScrapbookImport
            // 
            this.AcceptButton = this.m_btnImport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(824, 372);
            this.Controls.Add(this.m_btnBrowseFolder);
            this.Controls.Add(this.m_editRootFolder);
            this.Controls.Add(this.m_radioByFile);
            this.Controls.Add(this.m_radioByFolder);
            this.Controls.Add(this.m_btnImport);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnAdd);
            this.Controls.Add(this.m_lbXMLFiles);
            this.Controls.Add(this.m_editTabName);
            this.Controls.Add(this.m_lblTabName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmScrapbookImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Scrapbook Import";
            this.Load += new System.EventHandler(this.FrmScrapbookImport_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
