/*
 * Shows one catalogue's properties in a PropertyGrid bound to a ToolBoxTabProperties wrapper, so
 * edits made in the grid go straight through to the wrapped tab. The dialog is read-only when the
 * caller forces it or when the tab itself is read-only, and in either case the whole grid is
 * disabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	//tab properties
	public class FrmTabProperties : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PropertyGrid m_propertyGrid;

		protected ToolBoxTabProperties m_tab;
		protected bool m_bReadOnly;

		public FrmTabProperties(ToolBoxTabProperties tab, bool bForceReadOnly)
		{
			m_tab = tab;
			// A forced read-only state overrides the tab's own flag, and a read-only tab stays
			// read-only even when not forced.
			if (bForceReadOnly)
			{
				m_bReadOnly = true;
			}
			else
			{
				m_bReadOnly = tab.ReadOnly;
			}
			InitializeComponent();
			// The grid exists only after InitializeComponent has run, so binding must come after
			// it.
			m_propertyGrid.SelectedObject = m_tab;
		}

		private void FrmTabProperties_Load(object sender, System.EventArgs e)
		{
			try
			{
				EnableWindows();
				// The title suffix follows only the tab's own flag, so a forced read-only dialog
				// on a writable tab shows no suffix even though its grid is disabled.
				if (m_tab.ReadOnly)
				{
					this.Text += " (Read Only)";
				}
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
					Color.SeaShell,
					Color.Silver);
				pevent.Graphics.FillRectangle(linGrBrush, this.ClientRectangle);
				linGrBrush.Dispose();
			}
		}

		protected void EnableWindows()
		{
			try 
			{
				m_propertyGrid.Enabled = !m_bReadOnly;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, ToolBox.ProductName);
			}
		}

		private void m_btnBrowseIcon_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			string strFilter = "";
			try
			{
				strFilter = "Image Files (*.bmp, *.jpg, *.png, *.gif)|*.bmp;*.jpg;*.png;*.gif|All Files (*.*)|*.*";
				dlg.Filter = strFilter;
				dlg.DefaultExt = "png";
				dlg.Multiselect = false;
				dlg.CheckFileExists = true;
				dlg.CheckPathExists = true;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					string strFile = dlg.FileName;

					Image img = Image.FromFile(strFile);

					this.EnableWindows();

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBoxCtrl.FrmTabProperties));
			this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// m_propertyGrid
			// 
			this.m_propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.Size = new System.Drawing.Size(257, 389);
			this.m_propertyGrid.TabIndex = 0;
			// 
			// FrmTabProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(257, 389);
			this.Controls.Add(this.m_propertyGrid);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 140);
			this.Name = "FrmTabProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Catalogue Properties";
			this.Load += new System.EventHandler(this.FrmTabProperties_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
