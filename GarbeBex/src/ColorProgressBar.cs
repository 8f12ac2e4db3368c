/*
 * Draws a horizontal progress bar itself. OnPaint fills part of the inner rectangle with a
 * vertical gradient, as one block or as dashes, in proportion to where Value lies between Minimum
 * and Maximum, then draws a one-pixel border and the centred text on top. Every setter except Step
 * calls Invalidate, so a change repaints on the next paint cycle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GarbeBex
{
	/// <summary>
	/// A progress bar drawn with a gradient from BarColorFrom to BarColorTo inside a one-pixel border,
	/// with ProgressText centred on it.
	/// </summary>
	public class ColorProgressBar : Control
		{
		public enum FillStyles
			{
			Solid,
			Dashed
			}

		protected Color m_clrBarColorFrom = Color.LightBlue;
		protected Color m_clrBarColorTo = Color.Blue;
		protected Color m_clrBorderColor = Color.Black;
		protected FillStyles m_fillStyle = FillStyles.Solid;
		protected int m_nMinimum = 0;
		protected int m_nMaximum = 100;
		protected int m_nValue = 0;
		protected int m_nStep = 10;
		protected string m_strProgressText = "";

		public ColorProgressBar()
			{
			// UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint, and double
			// buffering keeps it from flickering. ResizeRedraw repaints the whole control on
			// resize, which the width-proportional fill needs.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			}

		public Color BarColorFrom { get { return m_clrBarColorFrom; } set { m_clrBarColorFrom = value; Invalidate(); } }
		public Color BarColorTo { get { return m_clrBarColorTo; } set { m_clrBarColorTo = value; Invalidate(); } }
		public Color BorderColor { get { return m_clrBorderColor; } set { m_clrBorderColor = value; Invalidate(); } }
		public FillStyles FillStyle { get { return m_fillStyle; } set { m_fillStyle = value; Invalidate(); } }
		public int Minimum { get { return m_nMinimum; } set { m_nMinimum = value; Invalidate(); } }
		public int Maximum { get { return m_nMaximum; } set { m_nMaximum = value; Invalidate(); } }
		/// <summary>
		/// OnPaint does not read Step, so setting it does not call Invalidate.
		/// </summary>
		public int Step { get { return m_nStep; } set { m_nStep = value; } }
		public string ProgressText { get { return m_strProgressText; } set { m_strProgressText = value; Invalidate(); } }

		/// <summary>
		/// Kept between Minimum and Maximum.
		/// </summary>
		public int Value
			{
			get { return m_nValue; }
			// The value is clamped before it is stored: with the default range 0 to 100, 150 is
			// stored as 100 and -5 as 0.
			set { m_nValue = Math.Max(m_nMinimum, Math.Min(m_nMaximum, value)); Invalidate(); }
			}

		protected override void OnPaint(PaintEventArgs e)
			{
			Rectangle rcBar = new Rectangle(1, 1, Width - 2, Height - 2);
			int nRange = m_nMaximum - m_nMinimum;
			// The long cast keeps width times offset from overflowing int. Example: Width 102
			// gives an inner width of 100, and Minimum 0, Maximum 100, Value 40 fill 40 pixels. A
			// zero or negative range fills nothing.
			int nFilled = (nRange > 0) ? (int)((long)rcBar.Width * (m_nValue - m_nMinimum) / nRange) : 0;

			// An empty fill or a zero-height control skips the brush, which cannot be built on an
			// empty rectangle.
			if (nFilled > 0 && rcBar.Height > 0)
				{
				Rectangle rcFilled = new Rectangle(rcBar.X, rcBar.Y, nFilled, rcBar.Height);
				// The gradient spans the whole inner rectangle, so the colour at each height is
				// the same however much is filled.
				using (LinearGradientBrush brush = new LinearGradientBrush(rcBar, m_clrBarColorFrom, m_clrBarColorTo, LinearGradientMode.Vertical))
					{
					if (FillStyles.Dashed == m_fillStyle)
						{
						// Blocks of two thirds of the height with a two-pixel gap.
						int nBlock = Math.Max(2, rcBar.Height * 2 / 3);
						// Each step moves on by one block plus the gap, and the last block is
						// trimmed to the fill's right edge. Example: height 20 gives an inner
						// height of 18, so 12-pixel blocks start every 14 pixels.
						for (int x = rcFilled.X; x < rcFilled.Right; x += nBlock + 2)
							e.Graphics.FillRectangle(brush, x, rcFilled.Y, Math.Min(nBlock, rcFilled.Right - x), rcFilled.Height);
						}
					else
						e.Graphics.FillRectangle(brush, rcFilled);
					}
				}

			// DrawRectangle covers one pixel more than the width and height it is given, so Width
			// - 1 and Height - 1 keep the border inside the control.
			using (Pen pen = new Pen(m_clrBorderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);

			if (!string.IsNullOrEmpty(m_strProgressText))
				TextRenderer.DrawText(e.Graphics, m_strProgressText, Font, ClientRectangle, ForeColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

			// Called last so that Paint handlers draw over the bar.
			base.OnPaint(e);
			}
		}
}
