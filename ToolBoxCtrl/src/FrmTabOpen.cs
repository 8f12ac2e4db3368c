/*
 * Shows a dialog that lists the catalogues stored in one database and opens the ones the user
 * ticks in the shared document. On load, the database path is put into the label template. The
 * list is filled from a separate document, and each row is ticked if the shared document already
 * shows that tab. On OK, a first pass validates every ticked row and collects renames. A second
 * pass marks those rows displayed and writes the renames, so nothing changes unless every row
 * passes. The document is then saved, the toolbox refreshed and the dialog closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ToolBoxCtrl
{
	//open tabs
	public class FrmTabOpen : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.CheckedListBox m_lbTabs;
		private System.Windows.Forms.Label m_lblTabs;
        protected string m_strDBPath = "";
        protected string m_strMasterDatabasePath = "";
        /// <summary>
        /// Shared document that owns the displayed catalogues; this dialog reads and changes its
        /// display state and then saves it.
        /// </summary>
        protected ToolBoxDocument m_document;
        protected bool m_bMasterDBSelected;

        public FrmTabOpen( ToolBoxDocument document, string strDBPath)
		{
            m_document = document;
            m_strDBPath = strDBPath;
			InitializeComponent();
		}

        private void FrmTabOpen_Load(object sender, System.EventArgs e)
        {
            string strText = "";
            
            try
            {
                m_strMasterDatabasePath = ToolBoxDocument.GetMasterDatabasePath();

                strText = m_lblTabs.Text;
                // The designer text "Available Catalogues in {0}" becomes that phrase followed by
                // the database path.
                m_lblTabs.Text = String.Format(strText, m_strDBPath );

                PopulateList();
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
		}

        protected void PopulateList()
        {
            // A separate document with no owner is used only to read the tab list, so loading it
            // leaves the tabs that m_document shows untouched.
            ToolBoxDocument tabListingDocument = new ToolBoxDocument(null);

            try
            {
                m_lbTabs.Items.Clear();

                if (!tabListingDocument.LoadTabListFromDatabase(m_strDBPath, false))
                {
                    // Throwing here jumps to the catch below, which shows the message; the list
                    // stays empty because it was cleared first.
                    throw new System.Exception("Failed to load the database.");
                }

                foreach (ToolBoxTab tab in tabListingDocument.Tabs)
                {
                    // Tabs without an ID are skipped, since every later step looks tabs up and
                    // stores their display state by ID.
                    if (tab.TabID != null)
                    {
                        bool bIsTabDisplayed = m_document.IsTabDisplayed(m_strDBPath, tab.TabID.Value);
                        // Each row wraps the tab so that ToString gives the catalogue name as the
                        // row text; the box starts ticked when the document already displays that
                        // database and ID.
                        m_lbTabs.Items.Add(new ToolBoxTabProperties(tab), bIsTabDisplayed);
                    }
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
        }

		private void m_btnOK_Click(object sender, System.EventArgs e)
		{
			bool bOk = true;
            string strTabName = "";
			string strProposedTabName;
            // Holds pending renames keyed by row object. ToolBoxTabProperties does not override
            // Equals, so keys match by reference, and the second pass finds them because it reads
            // the same instances from the list.
            Dictionary<ToolBoxTabProperties, string> changedTabNamesDictionary = new Dictionary<ToolBoxTabProperties, string>();

			try
			{
				// validate 
				for (int i = 0; i < m_lbTabs.Items.Count; i++)
				{
					ToolBoxTabProperties tabProp = m_lbTabs.Items[i] as ToolBoxTabProperties;
					if (m_lbTabs.GetItemChecked(i) && !m_document.IsTabDisplayed(m_strDBPath, tabProp.Tab.TabID.Value))
					{
                        // Checks run in order: the same tab already shown, then any shown tab with
                        // the same ID, then a name clash. An ID clash is therefore reported before
                        // any rename is offered.
                        if ( m_document.ToolboxTabsDisplayed.LocateTabData(tabProp.Tab) != null)
                        {
                            MessageBox.Show(String.Format("You already have the catalogue named '{0}' in '{1}' open.",tabProp.TabName, tabProp.DatabasePath), ToolBox.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            bOk = false;
							break;
                        }
                        else if (m_document.ToolboxTabsDisplayed.LocateTabData(tabProp.Tab.TabID.Value) != null)
                        {
                            // matching ids.. throw message and quit..

                            MessageBox.Show(String.Format("A catalogue with a matching ID to '{0}' is already being displayed.  Unable to open this tab.", tabProp.TabName), ToolBox.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            bOk = false;
                            break;

                        }
                        else if (m_document.CheckForConflictingTabName(tabProp.TabName, out strProposedTabName))
                        {
                            string strMessage = String.Format("There is a catalogue named '{0}' already.\nDo you want to open the catalogue giving it the new name '{1}' ?", tabProp.TabName, strProposedTabName);
                            // No is the default button, so pressing Enter cancels the whole open
                            // rather than accepting the proposed name.
                            if (DialogResult.No == MessageBox.Show(strMessage, ToolBox.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                            {
                                bOk = false;
                                break;
                            }
                            else
                            {
                                changedTabNamesDictionary.Add(tabProp, strProposedTabName);
                            }
                        }
					}
				}
				
				if (bOk)
				{
					//  turn displaying on for all
					for (int i = 0; i < m_lbTabs.Items.Count; i++)
					{
						ToolBoxTabProperties tabProp = m_lbTabs.Items[i] as ToolBoxTabProperties;
						bool bEnabled = m_lbTabs.GetItemChecked(i);
						if (bEnabled)
						{
							m_document.ToolboxTabsDisplayed.SetTabDisplayedState(tabProp.DatabasePath, tabProp.Tab.TabID.Value, bEnabled);

                            if (changedTabNamesDictionary.ContainsKey(tabProp))
                            {
                                strTabName = changedTabNamesDictionary[tabProp];
                                if (!String.IsNullOrEmpty(strTabName))
                                {
                                    // The new name is written straight into that row's database,
                                    // keyed by tab ID.
                                    ToolBoxTab.DbDirectSetTabName(tabProp.DatabasePath, tabProp.Tab.TabID.Value, strTabName);
                                }
                            }
						}
					}

					// The dialog saves, refreshes the toolbox and then sets DialogResult to OK,
					// which closes the modal dialog. Any exception before this point keeps the
					// dialog open with the message shown.
					m_document.SaveData();
					ToolBox.ToolBoxControl.OnRefresh();
					DialogResult = DialogResult.OK;
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBoxCtrl.FrmTabOpen));
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_lbTabs = new System.Windows.Forms.CheckedListBox();
			this.m_lblTabs = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(502, 210);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 3;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.Image = global::ToolBoxCtrl.Properties.Resources.openfolderHS;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_btnOK.Location = new System.Drawing.Point(325, 210);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(171, 24);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = "Open Selected Catalogues";
			this.m_btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_lbTabs
			// 
			this.m_lbTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lbTabs.CheckOnClick = true;
			this.m_lbTabs.FormattingEnabled = true;
			this.m_lbTabs.Location = new System.Drawing.Point(16, 31);
			this.m_lbTabs.Name = "m_lbTabs";
			this.m_lbTabs.Size = new System.Drawing.Size(561, 169);
			this.m_lbTabs.TabIndex = 13;
			// 
			// m_lblTabs
			// 
			this.m_lblTabs.BackColor = System.Drawing.Color.Transparent;
			this.m_lblTabs.Location = new System.Drawing.Point(16, 11);
			this.m_lblTabs.Name = "m_lblTabs";
			this.m_lblTabs.Size = new System.Drawing.Size(561, 16);
			this.m_lblTabs.TabIndex = 14;
			this.m_lblTabs.Text = "Available Catalogues in {0}";
			// 
			// FrmTabOpen
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(595, 245);
			this.Controls.Add(this.m_lblTabs);
			this.Controls.Add(this.m_lbTabs);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 113);
			this.Name = "FrmTabOpen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Open Catalogues";
			this.Load += new System.EventHandler(this.FrmTabOpen_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
