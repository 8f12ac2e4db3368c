/*
 * Asks by how much to scale a symbol. It opens at the scale that fits the symbol within the
 * catalogue's scaling-warning size (100% when it fits or there is no catalogue), shows the
 * resulting size, and on OK holds the scaled copy in NewImage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class FrmScaleImage : Form
	{
		private System.Windows.Forms.Label m_lblScale;
		private System.Windows.Forms.NumericUpDown m_numScale;
		private System.Windows.Forms.Label m_lblSize;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;

		protected Image m_imgOriginal;
		/// <summary>
		/// Stays null until OK produces the scaled copy, so it is still null after Cancel or a
		/// failed resize.
		/// </summary>
		protected Image m_imgNew = null;

		public Image NewImage
		{
			get { return m_imgNew; }
		}

		public FrmScaleImage(Image img)
		{
			m_imgOriginal = img;
			InitializeComponent();

			int nWidth = img.Width;
			int nHeight = img.Height;
			ToolBox tb = ToolBox.ToolBoxControl;
			if (tb != null && tb.Document != null)
				UtilsImage.FitImage(ref nWidth, ref nHeight, tb.Document.MaxScaleWarning.Width, tb.Document.MaxScaleWarning.Height, false);
			// An integer percentage of fitted width over original width, clamped to 1..1000
			// because the up-down control throws on out-of-range values; a fitted width of 150 for
			// a 400-pixel image gives 100*150/400 = 37.
			m_numScale.Value = Math.Max(m_numScale.Minimum, Math.Min(m_numScale.Maximum, (decimal)(100 * nWidth / Math.Max(img.Width, 1))));
			// Needed when the value stays at the designer's 100, since then no ValueChanged fires
			// to fill the size label.
			ShowNewSize();
		}

		protected Size GetNewSize()
		{
			double dScale = (double)m_numScale.Value / 100.0;
			// Each side is truncated and kept at least 1, so a 3 x 2 image at 10% becomes 1 x 1.
			return new Size(Math.Max(1, (int)(m_imgOriginal.Width * dScale)), Math.Max(1, (int)(m_imgOriginal.Height * dScale)));
		}

		protected void ShowNewSize()
		{
			Size sz = GetNewSize();
			m_lblSize.Text = String.Format("{0} x {1} becomes {2} x {3}", m_imgOriginal.Width, m_imgOriginal.Height, sz.Width, sz.Height);
		}

		private void m_numScale_ValueChanged(object sender, EventArgs e)
		{
			ShowNewSize();
		}

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				Size sz = GetNewSize();
				m_imgNew = UtilsImage.ResizeImage(null, m_imgOriginal, sz.Width, sz.Height);
				// Set only after the resize succeeds; on an exception the message shows and the
				// dialog stays open.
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
			this.m_lblScale = new System.Windows.Forms.Label();
			this.m_numScale = new System.Windows.Forms.NumericUpDown();
			this.m_lblSize = new System.Windows.Forms.Label();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_numScale)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblScale
			// 
			this.m_lblScale.Location = new System.Drawing.Point(10, 15);
			this.m_lblScale.Name = "m_lblScale";
			this.m_lblScale.Size = new System.Drawing.Size(70, 19);
			this.m_lblScale.Text = "Scale (%):";
			// 
			// m_numScale
			// 
			this.m_numScale.Location = new System.Drawing.Point(85, 12);
			this.m_numScale.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.m_numScale.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.m_numScale.Name = "m_numScale";
			this.m_numScale.Size = new System.Drawing.Size(70, 20);
			this.m_numScale.TabIndex = 0;
			this.m_numScale.Value = new decimal(new int[] { 100, 0, 0, 0 });
			this.m_numScale.ValueChanged += new System.EventHandler(this.m_numScale_ValueChanged);
			// 
			// m_lblSize
			// 
			this.m_lblSize.Location = new System.Drawing.Point(10, 42);
			this.m_lblSize.Name = "m_lblSize";
			this.m_lblSize.Size = new System.Drawing.Size(250, 19);
			// 
			// m_btnOK
			// 
			this.m_btnOK.Location = new System.Drawing.Point(104, 70);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = "OK";
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(185, 70);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 2;
			this.m_btnCancel.Text = "Cancel";
			// 
			// FrmScaleImage
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(272, 103);
			this.Controls.Add(this.m_lblScale);
			this.Controls.Add(this.m_numScale);
			this.Controls.Add(this.m_lblSize);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmScaleImage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scale Symbol";
			((System.ComponentModel.ISupportInitialize)(this.m_numScale)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
