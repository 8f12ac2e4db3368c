/*
 * Asks for the name of a symbol being imported or dropped. IconName holds the text shown on
 * opening and, after the dialog closes, the name typed; Title sets the caption.
 */
using System;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmIconName : Form
	{
		private System.Windows.Forms.Label m_lblIconName;
		private System.Windows.Forms.TextBox m_editIconName;
		/// <summary>
		/// Closes the dialog with OK both when clicked and on Enter, being the form's accept
		/// button.
		/// </summary>
		private System.Windows.Forms.Button m_btnOK;

		public string IconName
		{
			// The typed name comes back trimmed, so an entry of only spaces reads as an empty
			// string; the setter stores its value untouched.
			get { return m_editIconName.Text.Trim(); }
			set { m_editIconName.Text = value; }
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public FrmIconName()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblIconName = new System.Windows.Forms.Label();
			this.m_editIconName = new System.Windows.Forms.TextBox();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblIconName
			// 
			this.m_lblIconName.Location = new System.Drawing.Point(10, 15);
			this.m_lblIconName.Name = "m_lblIconName";
			this.m_lblIconName.Size = new System.Drawing.Size(80, 19);
			this.m_lblIconName.Text = "Symbol Name:";
			// 
			// m_editIconName
			// 
			this.m_editIconName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_editIconName.Location = new System.Drawing.Point(95, 12);
			this.m_editIconName.Name = "m_editIconName";
			this.m_editIconName.Size = new System.Drawing.Size(227, 20);
			this.m_editIconName.TabIndex = 0;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(247, 45);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = "OK";
			// 
			// FrmIconName
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(334, 78);
			this.Controls.Add(this.m_lblIconName);
			this.Controls.Add(this.m_editIconName);
			this.Controls.Add(this.m_btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmIconName";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Symbol Name";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
