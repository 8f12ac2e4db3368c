/*
 * Shows the equipment catalogue's own settings (ToolBoxProperties) in a property grid; edits go
 * straight through to the toolbox and its master database.
 */
using System;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmProperties : Form
	{
		private System.Windows.Forms.PropertyGrid m_propertyGrid;

		public FrmProperties(ToolBoxProperties properties)
		{
			InitializeComponent();
			// The grid edits this object directly, so each committed row changes the catalogue
			// settings at once; nothing is held back until the form closes.
			m_propertyGrid.SelectedObject = properties;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// m_propertyGrid
			// 
			this.m_propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.ToolbarVisible = false;
			// 
			// FrmProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(400, 260);
			this.Controls.Add(this.m_propertyGrid);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Equipment Catalogue Properties";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
