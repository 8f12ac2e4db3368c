/*
 * Draws a horizontal track with tick marks, optional text labels and draggable markers, and turns
 * mouse input into marker values. CalculatePositions derives the track rectangle m_rectLine from
 * the client size and then calls each marker's CalculatePosition. It runs when a marker is added,
 * when a range property changes and on resize. Painting, hit handling and the conversion from X
 * position to value all read that rectangle. A left press either grabs a marker, which then
 * follows mouse moves until release, or steps a marker near the track by LargeChange.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DeliveryScheduleCtrl
{
	/// <summary>
	/// A Container Control like a combination of Flat Datagrid and condensed Track Bar
	/// </summary>
	public class MultiTrackBar : System.Windows.Forms.UserControl
	{
		#region Member Variables
		protected int m_nMinValue = 0;
		protected int m_nMaxValue = 10;
		protected int m_nIntervals = 10;
		/// <summary>
		/// Step used when a click beside a marker moves it, and when CalculateValueFromXPos is
		/// asked to snap.
		/// </summary>
		protected int m_nLargeChange = 1;
		/// <summary>
		/// Value step between drawn ticks; each tick, starting at MinValue, takes the next unused
		/// label.
		/// </summary>
		protected int m_nTickFrequency = 1;
		protected bool m_bStrictRange = true;

		/// <summary>
		/// Track rectangle in client coordinates, rebuilt by CalculatePositions; painting, value
		/// conversion and GetRectBounds all read it.
		/// </summary>
		protected System.Drawing.Rectangle m_rectLine;

		protected MultiTrackBarMarkerArray	m_markerArray = 
			new MultiTrackBarMarkerArray();

		/// <summary>
		/// Marker grabbed by a left press on it; it stays set until the left button is released,
		/// and MouseMove only acts while it is set.
		/// </summary>
		protected MultiTrackBarMarker m_markerDrag;
		/// <summary>
		/// Labels are drawn in order, one per tick, and each entry is cast to string when painted;
		/// entries beyond the tick count are never drawn.
		/// </summary>
		protected ArrayList	   m_strLabelArray = new ArrayList();
		protected Hashtable		m_hashMappedValues;
		private System.ComponentModel.IContainer components;

		public delegate void MultiTrackBarValueChangedEventHandler(object sender, MultiTrackBarValueChangedEventArgs e);
 
		#endregion

		#region Public Properties
		public int		MinValue
		{
			get { return m_nMinValue; }
			// Range setters call PropertyUpdated so the layout and the drawing follow the new
			// value at once; StrictRange, LabelArray and MappedValuesHashTable setters do not
			// repaint.
			set { m_nMinValue = value; PropertyUpdated(); }
		}
		
		public int		MaxValue
		{
			get { return m_nMaxValue; }
			set { m_nMaxValue = value; PropertyUpdated(); }
		}

		public int		Intervals
		{
			get { return m_nIntervals; }
			set { m_nIntervals = value; PropertyUpdated(); }
		}

		public int		LargeChange
		{
			get { return m_nLargeChange; }
			set { m_nLargeChange = value; PropertyUpdated(); }
		}

		public int      TickFrequency
		{
			get { return m_nTickFrequency; }
			set { m_nTickFrequency = value; PropertyUpdated(); }
		}

		public bool		StrictRange
		{
			get { return m_bStrictRange; }
			set { m_bStrictRange = value;}
		}

        public ArrayList LabelArray
		{
			get { return m_strLabelArray; }
			set { m_strLabelArray = value;}
		}
		public Hashtable MappedValuesHashTable
		{
			get { return m_hashMappedValues; }
			set { m_hashMappedValues = value;}
		}
		#endregion

		public event MultiTrackBarValueChangedEventHandler ValueChanged;
		
		/// <summary>
		/// Raises ValueChanged with this control as sender, and does nothing when no handler is
		/// attached.
		/// </summary>
		internal void OnValueChanged(MultiTrackBarValueChangedEventArgs e)
		{
			if ( ValueChanged != null )
			{
				ValueChanged(this, e); 
			}
		}
		#region Constructor

		public MultiTrackBar()
		{
			// Both styles together make the control paint into an off-screen buffer during
			// WM_PAINT only, which avoids flicker while dragging.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Set after InitializeComponent so the marker array can reach this control.
			m_markerArray.TrackBar = this;
		}

		#endregion

		#region Public methods

		public Rectangle GetRectBounds()
		{
			return m_rectLine;
		}
		/// <summary>
		/// Stores the value directly in the new marker, with no range check and no ValueChanged.
		/// The marker keeps the index Add returned, and every marker's position is then recomputed.
		/// There is no Invalidate, so the marker appears at the next paint.
		/// </summary>
		public MultiTrackBarMarker AddMarker(int nValue)
		{
			MultiTrackBarMarker markerNew = null;
			int nIndex = 0;

			markerNew = new MultiTrackBarMarker();
			if (markerNew!= null)
			{
				markerNew.TrackBar = this;
				nIndex = m_markerArray.Add(markerNew);
				markerNew.MarkerIndex = nIndex;
				markerNew.m_nValue = nValue;
				CalculatePositions();
			}

			return markerNew;
		}

		public void PropertyUpdated()
		{
			CalculatePositions();
			Invalidate(true);
		}
		/// <summary>
		/// For the default 184x48 client, nPad = min(174, 18) = 18, nTop = min(7, 28) = 7, width =
		/// 184 - 18 - 18 = 148 and height = min(4, 41) = 4, giving (18, 7, 148, 4). The starting
		/// values of the locals are always overwritten.
		/// </summary>
		public void CalculatePositions()
		{
			int nPad = 0;
			int nLeft = 0;
			int nRight = 200;
			int nTop = 0;
			int nBottom = 50;
			int nWidth = 10;
			int nHeight = 4;

			Rectangle rectClient = ClientRectangle;
			// An 18-pixel margin is kept on each side, and the left margin shrinks on controls
			// narrower than 28 pixels.
			nPad = Math.Min(rectClient.Width-10, 18);
			if (nPad < 0)
			{
				nPad = 0;
			}

			nLeft = nPad;
			nTop = Math.Min(7, rectClient.Height - 20);
			if (nTop < 0)
			{
				nTop = 0;
			}

			nWidth = Math.Max(0, rectClient.Width - nPad - 18);
			nHeight = Math.Min(4, rectClient.Height - nTop);

			m_rectLine = new Rectangle(nLeft, nTop, nWidth, nHeight);

            foreach (MultiTrackBarMarker marker in m_markerArray)
            {
                marker.CalculatePosition();
            }
		}

		/// <summary>
		/// Maps an X position to a value between MinValue and MaxValue. With the default layout and
		/// a 0 to 10 range, x = 92 gives 74 / 148 = 0.5, which becomes 5.
		/// </summary>
		protected int CalculateValueFromXPos(int nXPos, bool bLargeChange)
		{
			int nValue = 0;
			double dValuePerPixel = 0;
			
			// Clamp the position to the track line
			if (nXPos < m_rectLine.Left)
			{
				nXPos = m_rectLine.Left;
			}
			else if (nXPos > m_rectLine.Right)
			{
				nXPos = m_rectLine.Right;
			}

			if (m_rectLine.Width > 0)
			{
				dValuePerPixel = (double)(nXPos - m_rectLine.Left) / (double)(m_rectLine.Width);
			}

			// The int cast truncates, so x = 91 gives 73 / 148 * 10 = 4.93, which becomes 4.
			nValue = (int)(dValuePerPixel * (m_nMaxValue - m_nMinValue)) + m_nMinValue;
			
			// Walks up from MinValue in LargeChange steps to find the two steps around the value,
			// then picks one of them by comparing the distances to each.
			if (bLargeChange)
			{			
				int nValueLow = m_nMinValue;
				int nValueNext = m_nMinValue;
				
				// firstly see which interval its in
				while (nValueNext <= m_nMaxValue)
				{
					if (nValue <= nValueNext)
					{
						break;
					}
					else
					{
						nValueLow = nValueNext;
						nValueNext += m_nLargeChange;
					}
				}

				int Diff1 = nValue - nValueLow;
				int Diff2 = nValueNext - nValue;

				if (Diff1 <= Diff2)
				{
					nValue = nValueLow;
				}
				else
				{
					nValue = nValueNext;
				}
			}

			return nValue;
		}
		#endregion

		#region Event functions
		/// <summary>
		/// Draws the track as four one-pixel lines, going from grey through near-black to white.
		/// Ticks go at Top+15 to Top+18, and each label sits in a 40x23 box centred on its tick at
		/// Top+32. Markers are painted last, so they lie above the track.
		/// </summary>
		private void MultiTrackBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int nTotalRange = 0;
			float fValuePerPixel = 0;
			int nPos = 0;
			int i = 0;
			string strLabelValue = "";
			Rectangle rect;
			Font fntLabelFonts = null;
			SolidBrush sbrushLabel = null;
			StringFormat DrawFormat =null;
			int j = 0;
			
			// Draw the main lines
			Pen penLineGrey = new Pen(Color.FromArgb(128,128,128),1);
			g.DrawLine(penLineGrey, new Point(m_rectLine.X, m_rectLine.Top), 
				new Point(m_rectLine.Right, m_rectLine.Top));
			Pen penLineBlack = new Pen(Color.FromArgb(64,64,64),1);
			g.DrawLine(penLineBlack, new Point(m_rectLine.X, m_rectLine.Top+1), 
					new Point(m_rectLine.Right, m_rectLine.Top+1));
			Pen penLineDarkWhite = new Pen(Color.FromArgb(212,208,200),1);
			g.DrawLine(penLineDarkWhite,new Point(m_rectLine.X, m_rectLine.Top+2), 
					new Point(m_rectLine.Right, m_rectLine.Top+2));
			Pen penLinetWhite = new Pen(Color.FromArgb(255,255,255),1);
			g.DrawLine(penLinetWhite, new Point(m_rectLine.X, m_rectLine.Top+3), 
				new Point(m_rectLine.Right, m_rectLine.Top+3));
			
			if ( m_strLabelArray.Count > 0)
			{
				fntLabelFonts = new Font("Arial", 7);
				sbrushLabel = new SolidBrush(Color.Black);
				DrawFormat = (StringFormat) StringFormat.GenericTypographic.Clone();
				DrawFormat.Trimming = StringTrimming.EllipsisCharacter;
				DrawFormat.Alignment = StringAlignment.Center;
			}

			// Draw the tickmarks every specified interval
			nTotalRange = m_nMaxValue - m_nMinValue;
			// A range of zero or less draws no ticks or labels.
			if (nTotalRange > 0)
			{
				// Pixels per value unit: a width of 148 over a range of 10 gives 14.8, so value 5
				// sits at 18 + 74 = 92.
				fValuePerPixel = (float)(m_rectLine.Right - m_rectLine.Left) / (float)(nTotalRange);
				for (i = m_nMinValue; i <= m_nMaxValue; i+=m_nTickFrequency)
				{
					nPos = m_rectLine.Left + (int)(fValuePerPixel * (i - m_nMinValue));

					g.DrawLine(penLineGrey, new Point(nPos, m_rectLine.Top+15), 
						new Point(nPos, m_rectLine.Top+18));
					
					/// Get the label for the array 
					if ( j < m_strLabelArray.Count )
					{
						strLabelValue = (string)m_strLabelArray[j];
						rect = new Rectangle(nPos-20 , m_rectLine.Top+32 , 40, 23);
						g.DrawString(strLabelValue, fntLabelFonts, sbrushLabel, rect, DrawFormat);
						j++;
					}
				}
			}
			/// Dispose the fontgraph variable
			if ( fntLabelFonts != null)
			{
				fntLabelFonts.Dispose();
			}
			if ( sbrushLabel != null)
			{
				sbrushLabel.Dispose();
			}
			if ( DrawFormat != null)
			{
				DrawFormat.Dispose();
			}

			penLineGrey.Dispose();
			penLineBlack.Dispose();
			penLineDarkWhite.Dispose();
			penLinetWhite.Dispose();
			
			foreach (MultiTrackBarMarker marker in m_markerArray)
			{
				marker.Paint(g);
			}
		}	
		
		/// <summary>
		/// The track rectangle depends on the client size, so it is rebuilt and redrawn on every
		/// resize.
		/// </summary>
		private void MultiTrackBar_Resize(object sender, System.EventArgs e)
		{
			CalculatePositions();
			Invalidate(true);
		}

		/// <summary>
		/// A marker found by HitTest with true becomes the drag marker. Otherwise, a press within
		/// 10 pixels of the track uses HitTest with false, then moves that marker one LargeChange
		/// toward the side that was clicked.
		/// </summary>
		private void MultiTrackBar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			Point ptMouse = new Point(e.X, e.Y);
			MultiTrackBarMarker markerHit = null;
			int nValue = 0;

			if (e.Button == MouseButtons.Left)
			{
				m_markerDrag = m_markerArray.HitTest(ptMouse, true);
				if (m_markerDrag != null)
				{
					m_markerDrag.Dragging = true;
					Invalidate(true);
				}
				else
				{
					Rectangle rect = m_rectLine;
					rect.Inflate(10,10);
					if (rect.Contains(ptMouse))
					{
						markerHit = m_markerArray.HitTest(ptMouse, false);
						if (markerHit != null)
						{
							// The hit marker is flagged Dragging only around the
							// SetDraggedMarkerValue call. m_markerDrag stays null, so later mouse
							// moves do not drag it.
							markerHit.Dragging = true;
							nValue = markerHit.m_nValue;
							if (ptMouse.X < markerHit.CentreX)
							{
								nValue = markerHit.m_nValue - m_nLargeChange;
							}
							else if (ptMouse.X > markerHit.CentreX)
							{
								nValue = markerHit.m_nValue + m_nLargeChange;
							}

							if (nValue != markerHit.m_nValue)
							{
								m_markerArray.SetDraggedMarkerValue(nValue);
							}
							
							markerHit.Dragging = false;
							Invalidate(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ends the drag on left release and repaints, so the marker is drawn without its dragging
		/// state.
		/// </summary>
		private void MultiTrackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Left &&
				m_markerDrag != null)
			{
				m_markerDrag.Dragging = false;
				m_markerDrag = null;
				Invalidate(true);
			}
		}

		/// <summary>
		/// Only acts while the left button is held and a marker was grabbed. The X position is
		/// clamped to the track and converted without snapping, and the value is handed on only
		/// when it changes, which avoids redundant repaints.
		/// </summary>
		private void MultiTrackBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int nValue = 0;

			if (e.Button == MouseButtons.Left &&
				m_markerDrag != null)
			{
				nValue = CalculateValueFromXPos(e.X, false);
				if (nValue != m_markerDrag.m_nValue)
				{
                    m_markerArray.SetDraggedMarkerValue(nValue);
					Invalidate(true);
				}

			}
		}

		#endregion

		/// <summary>
		/// Releases the designer component container created in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MultiTrackBar";
			this.Size = new System.Drawing.Size(184, 48);
			this.Resize += new System.EventHandler(this.MultiTrackBar_Resize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MultiTrackBar_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MultiTrackBar_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MultiTrackBar_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MultiTrackBar_MouseDown);

		}
		#endregion
	}
}
