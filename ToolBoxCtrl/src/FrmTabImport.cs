/*
 * Lists the catalogues, with their items, of the database chosen for import. On OK the ticked
 * ones are handed to the caller through TabsToImport; the import itself is done by
 * ToolBoxDocument.ImportTabs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmTabImport : Form
	{
		private System.Windows.Forms.Label m_lblTabs;
		private System.Windows.Forms.CheckedListBox m_lbTabs;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;

		protected string m_strSrcDBPath = "";
		/// <summary>
		/// Empty until OK is clicked; each click replaces it with the tabs ticked at that moment.
		/// </summary>
		protected List<ToolBoxTab> m_listTabsToImport = new List<ToolBoxTab>();

		public List<ToolBoxTab> TabsToImport
		{
			get { return m_listTabsToImport; }
		}

		public FrmTabImport(string strSrcDBPath)
		{
			m_strSrcDBPath = strSrcDBPath;
			InitializeComponent();
		}

		private void FrmTabImport_Load(object sender, EventArgs e)
		{
			// A document of its own reads the tabs, so the displayed catalogues are left alone.
			ToolBoxDocument tabListingDocument = new ToolBoxDocument(null);

			try
			{
				// Fills the designer text's {0} placeholder with the source database path.
				m_lblTabs.Text = String.Format(m_lblTabs.Text, m_strSrcDBPath);
				// A failed load, or any other exception here, only shows a message, leaving the
				// list empty with the dialog open.
				if (!tabListingDocument.LoadTabListFromDatabase(m_strSrcDBPath, true))
					throw new Exception("Failed to load the database.");
				foreach (ToolBoxTab tab in tabListingDocument.Tabs)
					m_lbTabs.Items.Add(new ToolBoxTabProperties(tab), false);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
			// Skips the gradient when the client area has no width or height, as when the form is
			// minimised.
			if (this.ClientSize.Width > 0 && this.ClientSize.Height > 0)
			{
				pevent.Graphics.FillRectangle(new LinearGradientBrush(new Point(0, 0), new Point(this.ClientSize.Width, this.ClientSize.Height),
					ToolBox.BackgroundColourFrom, ToolBox.BackgroundColourTo), this.ClientRectangle);
			}
		}

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			m_listTabsToImport = new List<ToolBoxTab>();
			foreach (ToolBoxTabProperties tabProp in m_lbTabs.CheckedItems)
				m_listTabsToImport.Add(tabProp.Tab);
			// The OK button has no DialogResult of its own, so with nothing ticked the dialog
			// stays open.
			if (m_listTabsToImport.Count > 0)
				DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblTabs = new System.Windows.Forms.Label();
			this.m_lbTabs = new System.Windows.Forms.CheckedListBox();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblTabs
			// 
			this.m_lblTabs.BackColor = System.Drawing.Color.Transparent;
			this.m_lblTabs.Location = new System.Drawing.Point(16, 11);
			this.m_lblTabs.Name = "m_lblTabs";
			this.m_lblTabs.Size = new System.Drawing.Size(400, 16);
			this.m_lblTabs.Text = "Catalogues in {0}";
			// 
			// m_lbTabs
			// 
			this.m_lbTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lbTabs.CheckOnClick = true;
			this.m_lbTabs.Location = new System.Drawing.Point(16, 31);
			this.m_lbTabs.Name = "m_lbTabs";
			this.m_lbTabs.Size = new System.Drawing.Size(400, 169);
			this.m_lbTabs.TabIndex = 0;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.Image = global::ToolBoxCtrl.Properties.Resources.Restore;
			this.m_btnOK.Location = new System.Drawing.Point(220, 210);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(115, 23);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = "Import Selected";
			this.m_btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(341, 210);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 2;
			this.m_btnCancel.Text = "Cancel";
			// 
			// FrmTabImport
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 245);
			this.Controls.Add(this.m_lblTabs);
			this.Controls.Add(this.m_lbTabs);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmTabImport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Catalogues";
			this.Load += new System.EventHandler(this.FrmTabImport_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
