/*
 * Draws a thin horizontal bar below a catalogue panel and turns vertical mouse drags on it into
 * resize steps for its owning tab. Mouse down records the pointer in screen coordinates. Each
 * later move while the mouse is captured sends the vertical change since the last point to the
 * toolbox's ResizeTab, then stores the new point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace ToolBoxCtrl
{
	public class ToolBoxTabSplitter : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		// standard pens
		private static Pen s_penLight = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight));
		private static Pen s_penDark = new Pen(Color.FromKnownColor(KnownColor.ControlDark));
		private static Brush m_brPlain = Brushes.LightGray;

		/// <summary>
		/// Kept in screen coordinates, which do not shift when the splitter moves as the panel
		/// above it is resized.
		/// </summary>
		private Point m_ptDragLast;
		protected ToolBoxTab m_owner;

		public ToolBoxTab Owner
		{
			get 
			{
				return m_owner;
			}
			set
			{
				m_owner = value;
			}
		}

		// constructor
		public ToolBoxTabSplitter()
		{
			this.Initialize();
			InitializeComponent();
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

		#region Initialize
		protected void Initialize()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Opaque stops the background from being painted first, so OnPaint has to cover the
			// whole client area itself.
			this.SetStyle(ControlStyles.Opaque, true);
		}
		#endregion

		#region Property accessors
		public static Pen LightPen
		{
			get 
			{
				return s_penLight;
			}
		}

		public static Pen DarkPen
		{
			get 
			{
				return s_penDark;
			}
		}

		public static Brush PlainBrush
		{
			get 
			{
				return m_brPlain;
			}
		}

		#endregion

		#region Overrides
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = e.ClipRectangle;

			// nothing to do at design time
			if (this.DesignMode)
			{
				return;
			}

			try
			{
				// calc resize rectangle
				Point[] shadowPts = new Point[2];
				Point[] lightPts = new Point[2];
				Rectangle clientRect = new Rectangle();

				Size sz = this.ClientSize;

				// With a 200 x 6 client area, a light line runs along y 0 from x 0 to 200, a dark
				// line runs along y 5, and the gray fill covers y 1 to 4.
				shadowPts[0].Y = shadowPts[1].Y = sz.Height - 1;
				lightPts[1].X = shadowPts[1].X = sz.Width;
				clientRect.Width = sz.Width;
				clientRect.Height = sz.Height - 2;
				clientRect.X = 0;
				clientRect.Y = 1;

				// lines
				g.DrawLine(LightPen, lightPts[0], lightPts[1]);
				g.DrawLine(DarkPen, shadowPts[0], shadowPts[1]);

				//background
				g.FillRectangle(PlainBrush, clientRect);

				base.OnPaint(e);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message + ex.StackTrace, ToolBox.ProductName);
			}
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				m_ptDragLast = this.PointToScreen(new Point(e.X, e.Y));
				base.OnMouseDown(e);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message + ex.StackTrace, ToolBox.ProductName);
			}
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			int dy = 0;
			try
			{
				this.Cursor = Cursors.HSplit;
				// Windows Forms captures the mouse when a button is pressed on the control, so
				// Capture stays true while the button is held during a drag.
				if (this.Capture)
				{
					// dragging
					Point pt = this.PointToScreen(new Point(e.X, e.Y));
					if (pt != m_ptDragLast)
					{
						// For example, a last point at screen y 300 and a new one at 308 give dy
						// 8; storing the new point means each move passes only its own step.
						dy = pt.Y - m_ptDragLast.Y;
						m_ptDragLast = pt;
						// deal with resize here ...
						ToolBox tc = ToolBox.ToolBoxControl;
						// Without a toolbox control no resize happens, but the drag point still
						// advances.
						if (tc != null)
						{
							tc.ResizeTab(m_owner, dy);
						}
					}
				}
				base.OnMouseMove(e);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message + ex.StackTrace, ToolBox.ProductName);
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AllowDrop = true;
			this.SuspendLayout();
			// 
			// ToolBoxTabSplitter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "ToolBoxTabSplitter";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
