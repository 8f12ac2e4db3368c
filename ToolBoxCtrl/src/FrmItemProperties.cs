/*
 * Shows one catalogue item's browsable properties (category, comments, description, symbol,
 * symbol name, type) in a property grid; edits go straight to the item. On a read-only catalogue
 * the grid is disabled.
 */
using System;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmItemProperties : Form
	{
		private System.Windows.Forms.PropertyGrid m_propertyGrid;

		public FrmItemProperties(ToolBoxItem item, bool bReadOnly)
		{
			InitializeComponent();
			m_propertyGrid.SelectedObject = item;
			m_propertyGrid.Enabled = !bReadOnly;
			if (bReadOnly)
				this.Text += " (Read Only)";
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
			// FrmItemProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.Controls.Add(this.m_propertyGrid);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmItemProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Item Properties";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
