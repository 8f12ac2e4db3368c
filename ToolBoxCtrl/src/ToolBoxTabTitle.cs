/*
 * The caption bar of a catalogue panel: it shows the catalogue's name and open or closed state
 * and holds its category filter combo. A click selects the tab, a double-click opens or closes
 * it, and dragging the caption onto another panel moves the catalogue there (the drop is handled
 * by ToolBoxTabInternal). Its context menu holds the catalogue actions of ToolBoxTab: hide,
 * delete, disconnect a shared catalogue, move to another database, export, export the symbols to
 * a zip (offered when the AllowExportSymbolsToZipFile registry value is 1) and properties.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Click handlers on the menu reach m_owner without a null check; this holds because the
	/// Opening handler cancels the menu while Owner is null.
	/// </summary>
	public class ToolBoxTabTitle : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox m_comboFilter;
		private System.Windows.Forms.ContextMenuStrip m_contextTabMenu;
		private System.Windows.Forms.ToolStripMenuItem m_miHideTab;
		private System.Windows.Forms.ToolStripMenuItem m_miDeleteTab;
		private System.Windows.Forms.ToolStripMenuItem m_miDisconnectTab;
		private System.Windows.Forms.ToolStripMenuItem m_miMoveTab;
		private System.Windows.Forms.ToolStripMenuItem m_miExportTab;
		private System.Windows.Forms.ToolStripMenuItem m_miExportSymbols;
		private System.Windows.Forms.ToolStripSeparator m_miSeparator;
		private System.Windows.Forms.ToolStripMenuItem m_miTabProperties;

		protected ToolBoxTab m_owner = null;
		protected bool m_bRespondToFilterChangeEvent = true;
		/// <summary>
		/// Area around the last press; a drag of the catalogue starts when the pointer leaves it.
		/// </summary>
		protected Rectangle m_rectDrag = Rectangle.Empty;

		public ToolBoxTab Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		public ComboBox FilterCombo
		{
			get { return m_comboFilter; }
		}

		/// <summary>
		/// Cleared while the owner refills the combo, so that filling it is not taken as a choice.
		/// </summary>
		public bool RespondToFilterChangeEvent
		{
			get { return m_bRespondToFilterChangeEvent; }
			set { m_bRespondToFilterChangeEvent = value; }
		}

		/// <summary>
		/// ResizeRedraw makes the control repaint fully on every resize, because the gradient, the
		/// arrow's vertical centre and the caption width all depend on the client size.
		/// </summary>
		public ToolBoxTabTitle()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The early return also avoids building a LinearGradientBrush over an empty rectangle,
			// which throws.
			if (this.DesignMode || m_owner == null || this.ClientSize.Width <= 0 || this.ClientSize.Height <= 0)
				return;

			try
			{
				Graphics g = e.Graphics;
				// Only the selected tab's gradient ends in LightSteelBlue; the others end in the
				// toolbox's shared background colour.
				Color clrTo = m_owner.Selected ? Color.LightSteelBlue : ToolBox.BackgroundColourTo;
				using (LinearGradientBrush br = new LinearGradientBrush(this.ClientRectangle, ToolBox.BackgroundColourFrom, clrTo, LinearGradientMode.Vertical))
				{
					g.FillRectangle(br, this.ClientRectangle);
				}
				// The last pixel row is drawn as a dark line, which separates the caption from the
				// panel below it.
				g.DrawLine(SystemPens.ControlDark, 0, this.ClientSize.Height - 1, this.ClientSize.Width, this.ClientSize.Height - 1);

				// An open catalogue shows a down arrow, a closed one a right arrow
				int nMidY = this.ClientSize.Height / 2;
				// The right arrow is drawn only when TabDisplayedRef is set and the state is
				// Minimized, so a tab without TabDisplayedRef always shows the down arrow. With a
				// height of 19, nMidY is 9: the right arrow spans x 5 to 9 and y 5 to 13, and the
				// down arrow spans x 3 to 11 and y 7 to 11.
				Point[] aptArrow = (m_owner.TabDisplayedRef != null && FormWindowState.Minimized == m_owner.WindowState)
					? new Point[] { new Point(5, nMidY - 4), new Point(9, nMidY), new Point(5, nMidY + 4) }
					: new Point[] { new Point(3, nMidY - 2), new Point(11, nMidY - 2), new Point(7, nMidY + 2) };
				g.FillPolygon(Brushes.Black, aptArrow);

				string strCaption = m_owner.TabName + (m_owner.ReadOnly ? " (Read Only)" : "");
				// The text runs from x 14 to two pixels left of the combo. The combo is anchored
				// right, so its Left moves as the width changes; at the designer width it sits at
				// 98, which gives a text width of 82.
				Rectangle rectText = new Rectangle(14, 0, m_comboFilter.Left - 16, this.ClientSize.Height);
				using (Font font = new Font("Arial", 8.0f, FontStyle.Bold))
				using (StringFormat sf = new StringFormat())
				{
					sf.LineAlignment = StringAlignment.Center;
					sf.Trimming = StringTrimming.EllipsisCharacter;
					sf.FormatFlags = StringFormatFlags.NoWrap;
					g.DrawString(strCaption, font, Brushes.Black, rectText, sf);
				}
			}
			catch (Exception ex)
			{
				// Paint failures show the stack trace as well, unlike the other handlers here.
				MessageBox.Show(ex.Message + ex.StackTrace, ToolBox.ProductName);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				base.OnMouseDown(e);
				Size szDrag = SystemInformation.DragSize;
				// The drag rectangle is centred on the press point. With a 4 by 4 drag size, a
				// press at (50,10) gives the rectangle (48,8,4,4).
				m_rectDrag = new Rectangle(e.X - szDrag.Width / 2, e.Y - szDrag.Height / 2, szDrag.Width, szDrag.Height);
				// Selection happens on every button press. That includes a right-click before the
				// menu opens and the first press of a double-click.
				if (m_owner != null)
					m_owner.OnTabSelected();
				ToolBox.FireOnGotFocusEvent();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Clearing the rectangle on release means a later move cannot start a drag without a
			// fresh press.
			m_rectDrag = Rectangle.Empty;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			try
			{
				base.OnMouseMove(e);
				if ((e.Button & MouseButtons.Left) == MouseButtons.Left && m_owner != null &&
					m_rectDrag != Rectangle.Empty && !m_rectDrag.Contains(e.Location))
				{
					// The rectangle is cleared before DoDragDrop, which blocks until the drop
					// ends, so moves after it cannot start a second drag. The DataObject carries
					// the ToolBoxTab itself for the receiving panel.
					m_rectDrag = Rectangle.Empty;
					this.DoDragDrop(new DataObject(m_owner), DragDropEffects.Move);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			try
			{
				base.OnMouseDoubleClick(e);
				ToolBox tb = ToolBox.ToolBoxControl;
				if (tb != null && m_owner != null)
				{
					// A Minimized tab goes to Normal and any other state goes to Minimized.
					// Invalidate then redraws the arrow.
					FormWindowState state = (FormWindowState.Minimized == m_owner.WindowState) ? FormWindowState.Normal : FormWindowState.Minimized;
					tb.SetDisplayStateOfTab(m_owner, state, true);
					Invalidate();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_comboFilter_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The filter is kept in the catalogue's row, so the change is saved with the tab
			if (m_bRespondToFilterChangeEvent && m_owner != null)
			{
				// The change is ignored while RespondToFilterChangeEvent is false. Otherwise the
				// tab is marked for saving and everything is redrawn under the new filter.
				m_owner.Dirty = true;
				m_owner.InvalidateAll();
			}
		}

		private void m_contextTabMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if (m_owner == null)
				{
					e.Cancel = true;
					return;
				}
				// Delete is disabled for read-only or shared tabs, Disconnect is shown only for
				// shared ones, and Move is disabled for library tabs. Export Symbols is hidden
				// unless the registry value reads exactly 1; a missing value defaults to 0.
				m_miDeleteTab.Enabled = !m_owner.ReadOnly && !m_owner.IsSharedTab;
				m_miDisconnectTab.Visible = m_owner.IsSharedTab;
				m_miMoveTab.Enabled = !m_owner.IsLibraryTab;
				m_miExportSymbols.Visible = ToolBox.LocalUserRegistry != null &&
					1 == Convert.ToInt32(ToolBox.LocalUserRegistry.GetValue(RegistryAccess.kstrAllowExportSymbolsToZipFile, 0));
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_miHideTab_Click(object sender, EventArgs e)
		{
			m_owner.SetTabVisibility(false);
		}

		private void m_miDeleteTab_Click(object sender, EventArgs e)
		{
			string msg = string.Format("Are you sure that you want to permanently delete the catalogue '{0}' ?", m_owner.TabName);
			// No is the default button, so pressing Enter does not delete the catalogue.
			if (DialogResult.Yes == MessageBox.Show(msg, "Deleting Catalogue", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
				m_owner.DeleteTab();
		}

		private void m_miDisconnectTab_Click(object sender, EventArgs e)
		{
			m_owner.DisconnectSharedPanel();
		}

		private void m_miMoveTab_Click(object sender, EventArgs e)
		{
			m_owner.MoveTabToAnotherDatabase();
		}

		private void m_miExportTab_Click(object sender, EventArgs e)
		{
			m_owner.ExportTab();
		}

		private void m_miExportSymbols_Click(object sender, EventArgs e)
		{
			m_owner.ExportSymbolsToZip();
		}

		private void m_miTabProperties_Click(object sender, EventArgs e)
		{
			try
			{
				FrmTabProperties frm = new FrmTabProperties(new ToolBoxTabProperties(m_owner), false);
				frm.ShowDialog();
				// The tab is saved however the dialog was closed, but only when it is writable.
				// Invalidate repaints a changed name or read-only state.
				if (!m_owner.ReadOnly)
				{
					m_owner.Dirty = true;
					m_owner.SaveData();
				}
				Invalidate();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// The combo sits at x 98 with a width of 80 in a 180-wide control, anchored top and right,
		/// so its 2-pixel right margin is kept on resize.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_comboFilter = new System.Windows.Forms.ComboBox();
			this.m_contextTabMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_miHideTab = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miDeleteTab = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miDisconnectTab = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miMoveTab = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miExportTab = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miExportSymbols = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.m_miTabProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.m_contextTabMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_comboFilter
			// 
			this.m_comboFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_comboFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_comboFilter.Font = new System.Drawing.Font("Arial", 7F);
			this.m_comboFilter.Location = new System.Drawing.Point(98, 1);
			this.m_comboFilter.Name = "m_comboFilter";
			this.m_comboFilter.Size = new System.Drawing.Size(80, 20);
			this.m_comboFilter.TabIndex = 0;
			this.m_comboFilter.SelectedIndexChanged += new System.EventHandler(this.m_comboFilter_SelectedIndexChanged);
			// 
			// m_contextTabMenu
			// 
			this.m_contextTabMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_miHideTab,
			this.m_miDeleteTab,
			this.m_miDisconnectTab,
			this.m_miMoveTab,
			this.m_miExportTab,
			this.m_miExportSymbols,
			this.m_miSeparator,
			this.m_miTabProperties});
			this.m_contextTabMenu.Name = "m_contextTabMenu";
			this.m_contextTabMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextTabMenu_Opening);
			// 
			// m_miHideTab
			// 
			this.m_miHideTab.Image = global::ToolBoxCtrl.Properties.Resources.ShowHideFolder;
			this.m_miHideTab.Name = "m_miHideTab";
			this.m_miHideTab.Text = "&Hide Catalogue";
			this.m_miHideTab.Click += new System.EventHandler(this.m_miHideTab_Click);
			// 
			// m_miDeleteTab
			// 
			this.m_miDeleteTab.Image = global::ToolBoxCtrl.Properties.Resources.Delete;
			this.m_miDeleteTab.Name = "m_miDeleteTab";
			this.m_miDeleteTab.Text = "&Delete Catalogue";
			this.m_miDeleteTab.Click += new System.EventHandler(this.m_miDeleteTab_Click);
			// 
			// m_miDisconnectTab
			// 
			this.m_miDisconnectTab.Name = "m_miDisconnectTab";
			this.m_miDisconnectTab.Text = "D&isconnect Shared Catalogue";
			this.m_miDisconnectTab.Click += new System.EventHandler(this.m_miDisconnectTab_Click);
			// 
			// m_miMoveTab
			// 
			this.m_miMoveTab.Image = global::ToolBoxCtrl.Properties.Resources.MoveFolderHS;
			this.m_miMoveTab.Name = "m_miMoveTab";
			this.m_miMoveTab.Text = "&Move to Another Database...";
			this.m_miMoveTab.Click += new System.EventHandler(this.m_miMoveTab_Click);
			// 
			// m_miExportTab
			// 
			this.m_miExportTab.Image = global::ToolBoxCtrl.Properties.Resources.Archive;
			this.m_miExportTab.Name = "m_miExportTab";
			this.m_miExportTab.Text = "&Export...";
			this.m_miExportTab.Click += new System.EventHandler(this.m_miExportTab_Click);
			// 
			// m_miExportSymbols
			// 
			this.m_miExportSymbols.Name = "m_miExportSymbols";
			this.m_miExportSymbols.Text = "Export &Symbols to Zip File...";
			this.m_miExportSymbols.Click += new System.EventHandler(this.m_miExportSymbols_Click);
			// 
			// m_miSeparator
			// 
			this.m_miSeparator.Name = "m_miSeparator";
			// 
			// m_miTabProperties
			// 
			this.m_miTabProperties.Name = "m_miTabProperties";
			this.m_miTabProperties.Text = "&Properties";
			this.m_miTabProperties.Click += new System.EventHandler(this.m_miTabProperties_Click);
			// 
			// ToolBoxTabTitle
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.m_contextTabMenu;
			this.Controls.Add(this.m_comboFilter);
			this.DoubleBuffered = true;
			this.Name = "ToolBoxTabTitle";
			this.Size = new System.Drawing.Size(180, 19);
			this.m_contextTabMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
