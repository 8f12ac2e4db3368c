/*
 * Lists every catalogue of the displayed-tabs table, ticked when shown. On OK the catalogues whose
 * tick changed are shown or hidden, the document is saved and the toolbox reloaded.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmTabShowHide : Form
	{
		private System.Windows.Forms.Label m_lblTabs;
		private System.Windows.Forms.CheckedListBox m_lbTabs;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;

		protected ToolBoxDocument m_document;

		public FrmTabShowHide(ToolBoxDocument document)
		{
			m_document = document;
			InitializeComponent();
		}

		private void FrmTabShowHide_Load(object sender, EventArgs e)
		{
			try
			{
				foreach (ToolBoxTabsDisplayed tab in m_document.ToolboxTabsDisplayed.GetOrderedTabList(false))
				{
					// Rows without an ID are left out, because the OK handler reads TabID.Value
					// for every row in the list.
					if (tab.TabID.HasValue)
						m_lbTabs.Items.Add(tab, tab.ShowTab);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
			if (this.ClientSize.Width > 0 && this.ClientSize.Height > 0)
			{
				pevent.Graphics.FillRectangle(new LinearGradientBrush(new Point(0, 0), new Point(this.ClientSize.Width, this.ClientSize.Height),
					ToolBox.BackgroundColourFrom, ToolBox.BackgroundColourTo), this.ClientRectangle);
			}
		}

		/// <summary>
		/// The OK button has no DialogResult of its own, so the dialog stays open until this
		/// handler sets one at the end. Cancel closes it with nothing changed.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				for (int i = 0; i < m_lbTabs.Items.Count; i++)
				{
					ToolBoxTabsDisplayed tab = m_lbTabs.Items[i] as ToolBoxTabsDisplayed;
					bool bShowTab = m_lbTabs.GetItemChecked(i);
					// Only rows whose tick differs from the entry's current ShowTab are written,
					// so a row left as it was is not touched.
					if (bShowTab != tab.ShowTab)
						m_document.ToolboxTabsDisplayed.SetTabDisplayedState(tab.DatabasePath, tab.TabID.Value, bShowTab);
				}
				// The save and refresh run only if the loop finished. If a call throws, the
				// message is shown and the dialog stays open, but state changes made for earlier
				// rows are already in the document.
				m_document.SaveData();
				ToolBox.ToolBoxControl.OnRefresh();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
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
			this.m_lblTabs.Text = "Show the ticked catalogues:";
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
			this.m_btnOK.Location = new System.Drawing.Point(260, 210);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = "OK";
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
			// FrmTabShowHide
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
			this.Name = "FrmTabShowHide";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Show/Hide Catalogues";
			this.Load += new System.EventHandler(this.FrmTabShowHide_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
