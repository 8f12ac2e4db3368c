/*
 * Shows one toolbox tab as a scrollable surface; every paint reapplies the owner's category
 * filter, lays the visible items out in rows, then draws the background, icons, type overlays and
 * titles. Item lists, selection, filter and saving all belong to the owning ToolBoxTab (m_owner),
 * so this control only works out geometry and routes input. Pressing on an item selects it, and
 * moving out of its bounds with a button held starts a drag. Drops and pastes both go through
 * DoDrop, which builds or changes an item, places it beside the nearest item, saves through the
 * owner and repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace ToolBoxCtrl
{
	public class ToolBoxTabInternal : System.Windows.Forms.UserControl
	{
		// Clipboard format for enhanced metafiles
		private const uint CF_ENHMETAFILE				= 14;

		/// <summary>
		/// Tab that owns the item lists, selection, category filter and persistence; almost every
		/// method reads it without checking for null.
		/// </summary>
		protected ToolBoxTab	m_owner					= null;
		public ToolBoxTab Owner
		{
			set
			{
				m_owner = value;
			}
			get
			{
				return m_owner;
			}
		}
		/// <summary>
		/// Item pressed on by the last mouse down, or null; it becomes the drag source once the
		/// pointer leaves m_rectDrag.
		/// </summary>
		protected ToolBoxItem m_itemDrag				= null;
		/// <summary>
		/// Set after DoDragDrop returns, recording whether the right button was held when the drag
		/// began.
		/// </summary>
		protected bool m_bRightButtonDrag				= false;
		/// <summary>
		/// Bounds of m_itemDrag at the time of the press, in scrolled content coordinates. A drag
		/// starts only when the pointer leaves this rectangle, so small jitter during a click does
		/// not start one.
		/// </summary>
		protected System.Drawing.Rectangle m_rectDrag	= System.Drawing.Rectangle.Empty;
		/// <summary>
		/// Item under the pointer while no button is held; cleared on every mouse move and on drag
		/// leave.
		/// </summary>
		protected ToolBoxItem m_itemHover				= null;
		/// <summary>
		/// Item under the pointer during a drag; OnPaint draws a focus rectangle around it as a
		/// drop hint.
		/// </summary>
		protected ToolBoxItem m_itemDragHover			= null;
		/// <summary>
		/// Last press point in content coordinates (scroll offset removed); the context menu Paste
		/// command uses it as its drop point.
		/// </summary>
		protected Point m_ptLastClick					= System.Drawing.Point.Empty;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip m_contextItemMenu;
		private System.Windows.Forms.ToolStripMenuItem m_miDeleteItem;
		private System.Windows.Forms.ToolStripMenuItem m_miItemProperties;
		private System.Windows.Forms.ToolStripMenuItem m_miCopyItem;
		private System.Windows.Forms.ToolStripMenuItem m_miPaste;
		private System.Windows.Forms.ToolStripSeparator m_miSeparator;
		private System.Windows.Forms.ToolStripMenuItem m_miSymbol;
		private System.Windows.Forms.ToolStripMenuItem m_miScaleSymbol;
		private System.Windows.Forms.ToolStripMenuItem m_miSaveSymbolAsFile;
		private System.Windows.Forms.ToolTip m_tooltip;
		private System.Windows.Forms.ToolStripMenuItem m_miSelectSymbol;

		public ToolBoxTabInternal()
		{
			// Styles are set before the designer code runs, so double buffering and opaque
			// painting apply from the first paint.
			Initialize();
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Perform any additional initialization.
		/// </summary>
		protected void Initialize()
		{
			// Opaque means the framework does not erase the background; OnPaint fills the whole
			// area itself, and double buffering hides the intermediate drawing.
			this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			// ResizeRedraw matters because the layout depends on the client width: a resize
			// repaints, and the repaint lays the rows out again.
			this.SetStyle( ControlStyles.ResizeRedraw, true );
			this.SetStyle( ControlStyles.Opaque, true );
			this.AutoScroll	= true;
		}

		/// <summary>
		/// Scrolls vertically by nDelta from the current reported scroll position, resets
		/// horizontal scroll to zero and repaints.
		/// </summary>
		public void MouseWheelEvent( int nDelta )
		{
			try
			{
				this.AutoScrollPosition	= new Point( 0, -this.AutoScrollPosition.Y + nDelta );
				this.Invalidate();
			}
			catch( System.Exception ex ) 
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Filtering and layout run on every paint, so item bounds always reflect the current
		/// filter, view type and client width before anything is drawn or hit-tested.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics dc				= e.Graphics;
			ToolBox tb				= null;
			Rectangle	rectClip	= e.ClipRectangle;

			// No owner or item data is available in the designer, so nothing is drawn there.
			if( this.DesignMode )
			{
				return;
			}

			// Draw background colour
			try
			{
				Rectangle rect;
				// The same StringFormat is used by LayoutItems to measure titles and here to draw
				// them, which keeps measured and drawn text in step.
				StringFormat sf				= new StringFormat();
				Font font					= null;
				ToolBox.ItemViewType ivt	= ToolBox.ItemViewType.eNamesUnderIcons;
				Color clrDrag					= Color.FloralWhite;
				Image icon					= null;
				bool bDisplayTypeIconOverlay= true;
				Image HierTypeImage			= null;

				// Get item view type
				tb	= ToolBox.ToolBoxControl;
				if( tb != null )
				{
					ivt	= tb.ItemViewTypeProp;
					if( tb.Document != null )
					{
						bDisplayTypeIconOverlay	= tb.Document.DisplayTypeIconOverlay;
					}
				}

				// Setup drop drawing
				font			= new System.Drawing.Font( "Arial", 7.0f );
				sf.Trimming		= StringTrimming.EllipsisWord;
				sf.FormatFlags	= StringFormatFlags.LineLimit;
				// Titles beside icons are centred vertically in their box; in the other views they
				// are centred horizontally under or in place of the icon.
				if( ToolBox.ItemViewType.eIconsAndNames == ivt )
				{
					sf.LineAlignment = StringAlignment.Center;
				}
				else
				{
					sf.Alignment = StringAlignment.Center;
				}

				// Apply category filter
				ApplyFilter();

				// Layout items in category
				LayoutItems( dc, font, sf );

				// Paint background colour first
				dc.TranslateTransform( this.AutoScrollPosition.X, this.AutoScrollPosition.Y );
				// The background covers the larger of the scrollable area and the control bounds.
				// Example: content 200x900 in a 250x400 control gives a 250x900 fill, so no
				// unpainted strip shows on either side.
				rect	= new Rectangle( 0, 0, this.AutoScrollMinSize.Width, this.AutoScrollMinSize.Height );
				if( rect.Width < this.Bounds.Width )
				{
					rect.Width	= this.Bounds.Width;
				}
				if( rect.Height < this.Bounds.Height )
				{
					rect.Height	= this.Bounds.Height;
				}
				if( rect.Width > 0 && rect.Height > 0 )
				{
					// A missing catalogue database turns the left edge of the gradient red as a
					// visible warning.
					Color clrBkgnd	= m_owner.DatabaseNotFound ? Color.Red : ToolBox.BackgroundColourFrom;
					using( LinearGradientBrush br = new LinearGradientBrush( rect, clrBkgnd, ToolBox.BackgroundColourTo, LinearGradientMode.Horizontal ) )
					{
						dc.FillRectangle( br, rect );
					}
				}

				// Draw each item
				foreach( ToolBoxItem item in m_owner.DisplayedItemList )
				{
					// Selection is only highlighted when the owning tab is itself the selected
					// tab.
					if( m_owner.Selected && item.Selected )
					{
						using( SolidBrush brDrag = new SolidBrush( clrDrag ) )
						{
							dc.FillRectangle( brDrag, item.Bounds );
						}
						ControlPaint.DrawFocusRectangle( dc, item.Bounds );
					}
					if( item == m_itemDragHover )
					{
						ControlPaint.DrawFocusRectangle( dc, item.Bounds );
					}

					// Get icon, even if using default
					icon	= item.Icon;
					if( icon == null )
					{
						icon	= item.GetDefaultIcon();
					}

					// Draw icon
					if( icon != null )
					{
						// LayoutItems set IconResized when the icon did not fit its box; a scaled
						// copy is made for this paint only and disposed straight after.
						if( item.IconResized )
						{
							using( Image imgResized = UtilsImage.ResizeImage( dc, icon, item.IconBounds.Width, item.IconBounds.Height ) )
							{
								if( imgResized != null )
								{
									// The metafile flag comes from the original icon rather than
									// from the resized copy, so a scaled metafile is drawn without
									// the bitmap colour-key step.
									DrawImage( dc, imgResized, item.IconBounds, icon as Metafile != null );
								}
							}
						}
						else
						{
							DrawImage( dc, icon, item.IconBounds, icon as Metafile != null );
						}
					}

					// Draw Hier Type
					if( bDisplayTypeIconOverlay )
					{
						// tb is used here without a null check, so the overlay path relies on the
						// toolbox control existing whenever the document asks for overlays.
						HierTypeImage	= tb.GetHierTypeImage( (GUI32.HierTypeConstants)item.TypeID );
						if( HierTypeImage != null )
						{
							Rectangle rectTypeImage;
							// Beside icons the type image sits 16 pixels left of the title text;
							// in the other views it sits in the top-right corner of the item, 1
							// pixel inside.
							if( ToolBox.ItemViewType.eIconsAndNames == ivt )
							{
								rectTypeImage	= new Rectangle( item.TitleTextBounds.Left - 16, item.Bounds.Top + 1, HierTypeImage.Width, HierTypeImage.Height );
							}
							else
							{
								rectTypeImage	= new Rectangle( item.Bounds.Right - HierTypeImage.Width - 1, item.Bounds.Top + 1, HierTypeImage.Width, HierTypeImage.Height );
							}
							dc.DrawImage( HierTypeImage, rectTypeImage );
						}
					}

					// Draw description
					if( ToolBox.ItemViewType.eIconsOnly != ivt )
					{
						dc.DrawString( item.Description, font, Brushes.Black, item.TitleTextBounds, sf );
					}
				}

				// Catalogue not found
				if( m_owner.DatabaseNotFound )
				{
					font.Dispose();
					sf.Dispose();
					font	= new Font( "Arial", 10.0f, FontStyle.Bold );
					sf		= new StringFormat();
					sf.Trimming			= StringTrimming.EllipsisWord;
					sf.LineAlignment	= StringAlignment.Center;
					dc.DrawString( "Cannot locate database " + m_owner.DatabasePath, font, Brushes.Black, this.ClientRectangle, sf );
				}

				font.Dispose();
				sf.Dispose();

				// Pass to the base class
				base.OnPaint( e );
			}
			catch( System.Exception ex ) 
			{
				System.Windows.Forms.MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
}

		// Draw an image onto the dc
		protected void DrawImage( Graphics dc, Image	img, Rectangle rectBounds, bool bRawIsMetafile )
		{
			Bitmap	bmp;

			try
			{
				// If the image is a bitmap, manually clone it and
				// make it transparent
				if( !bRawIsMetafile && img as Bitmap != null )
				{
					// Working on a copy leaves the item's own icon unchanged by MakeTransparent.
					bmp	= new Bitmap( img );
						
					try
					{
						// The colour key is best effort: if it fails, the copy is still drawn,
						// just opaque.
						bmp.MakeTransparent( bmp.GetPixel( 0, 0 ) );
					}
					catch( System.Exception ){}
					dc.DrawImage( bmp, rectBounds );
					
					bmp.Dispose();
				}

				// Else draw the metafile directly
				else
				{
					dc.DrawImage( img, rectBounds );
				}
				
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Sets DisplayItem on every item in the owner's list. An empty filter shows everything; a
		/// fixed sentinel string shows only items with no category; any other filter shows items
		/// whose category matches it ignoring case.
		/// </summary>
		protected void ApplyFilter()
		{
			bool	bApplyFilter	= true;
			bool	bSelectNoCategory= false;

			try
			{
				if( m_owner != null )
				{
					// Determine if the category filter should be applied
					string strFilter	= m_owner.GetCategoryFilter();
					if( string.IsNullOrEmpty( strFilter ) )
					{
						bApplyFilter	= false;
					}
					else if( 0 == string.Compare( "!<=!!!NOCATEGORYFILTER!!!}}#", strFilter ) )
					{
						bSelectNoCategory	= true;
					}

					// Set display flag on each item
					foreach( ToolBoxItem item in m_owner.ItemList )
					{
						if( !bApplyFilter )
						{
							item.DisplayItem	= true;
						}
						else if( bSelectNoCategory )
						{
							item.DisplayItem	= string.IsNullOrEmpty( item.Category );
						}
						else
						{
							// Example: filter "valves" shows an item with category "Valves" but
							// not "Valve" or an empty one.
							item.DisplayItem	= 0 == string.Compare( strFilter, item.Category, true );
						}
					}
				}
			}
			catch( System.Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Places every displayed item in left-to-right rows that wrap at the client width, storing
		/// each item's Bounds, IconBounds and TitleTextBounds in content coordinates. It then sets
		/// the scroll area to fit all rows and scrolls the selected item into view if the owner
		/// asked for that.
		/// </summary>
		protected void LayoutItems( Graphics dc, Font fontText, StringFormat sfText )
		{
			int nItemWidthDefault				= 30;
			int nItemHeightDefault				= 80;
			int nTabOffsetX						= 10;
			int nRightMargin					= 5; // Space kept free at the right of a row
			int nTabOffsetY						= 10;
			int nBottomClient					= 7;
			int nItemGapX						= 5; // Horizontal gap between the left and right item rects
			int nItemGapY						= 5; // Vertical gap between the top and bottom item rects
			int nIconOffsetY					= 3; // The gap between the icon and the text
			int nBottomPadding					= 5; // Space below the item content
			int nTextHeight						= 35; // Height available for the description
			// Every icon is fitted into a 66x40 box regardless of view, so icons line up in
			// columns across rows.
			int nTestMaxWidth					= 66; // Max width of an icon
			int nTestMaxHeight					= 40; // Max height of an icon
			int nTextMaxWidth					= 60; // Width of text beside an icon
			int nBorderWidth					= 1; // Border around the icon
			Size sizMinScroll;
			Rectangle r							= new Rectangle( 0, 0, 10, 10 );
			SizeF  sizeFText, sizeFTest;
			int nX								= 0;
			int nY								= 0;
			int nItemWidth						= 0;
			int nTextBottom						= 0;
			int nIconWidth						= 0;
			int nIconHeight						= 0;
			int nRowBottomMost					= 0;
			int nItemCountInRow					= 0;
			ToolBox tb							= null;
			Image icon							= null;
			ToolBoxItem itemSelected			= null;
			ToolBox.ItemViewType ivtItemViewType= ToolBox.ItemViewType.eNamesUnderIcons;
			bool bResizeIcon					= false;
			Image HierTypeImage					= null;
			bool bDisplayTypeIconOverlay		= true;

			try
			{
				// Determine item view type
				tb	= ToolBox.ToolBoxControl;
				if( tb != null )
				{
					ivtItemViewType	= tb.ItemViewTypeProp;
					if( tb.Document != null )
					{
						bDisplayTypeIconOverlay	= tb.Document.DisplayTypeIconOverlay;
					}
				}

				// Determine item size
				if( ToolBox.ItemViewType.eIconsAndNames == ivtItemViewType )
				{
					nItemHeightDefault	= 30;
					nIconOffsetY		= 5;
					nBottomPadding		= 5;
					nTextHeight			= 20;
				}
				else if( ToolBox.ItemViewType.eNamesUnderIcons == ivtItemViewType )
				{
					nItemWidthDefault	= 60;
					nItemHeightDefault	= 80;
					nIconOffsetY		= 5;
					nBottomPadding		= 5;
					nTextHeight			= 35;
				}
				else if( ToolBox.ItemViewType.eIconsOnly == ivtItemViewType )
				{
					nItemWidthDefault	= 60;
					nItemHeightDefault	= 30;
					nIconOffsetY		= 0;
					nBottomPadding		= 5;
					nTextHeight			= 0;
				}
				else if( ToolBox.ItemViewType.eNamesOnly == ivtItemViewType )
				{
					nItemWidthDefault	= 60;
					nItemHeightDefault	= 30;
					nIconOffsetY		= 0;
					nBottomPadding		= 10;
					nTextHeight			= 0;
				}
				nX			= nTabOffsetX;
				nY			= nTabOffsetY;

				// Layout items
				foreach( ToolBoxItem item in m_owner.ItemList )
				{
					// Shouldn't display, so set to zero size
					item.Bounds	= new System.Drawing.Rectangle( 0, 0, 0, 0 );
				}
				foreach( ToolBoxItem item in m_owner.DisplayedItemList )
				{
					//
					// Item content
					//

					// Track selected item
					if( item.Selected )
					{
						itemSelected	= item;
					}

					// Get actual icon
					icon	= item.Icon;
					if( icon == null )
					{
						icon	= item.GetDefaultIcon();
					}

					// Get default icon if necessary
					if( icon == null )
					{
						icon	= ToolBox.DefaultIcon;
					}

					// Determine icon size
					if( ToolBox.ItemViewType.eNamesOnly == ivtItemViewType )
					{
						nIconWidth		= 0;
						nIconHeight		= 0;
					}
					else if( icon != null )
					{
						nIconWidth		= icon.Width;
						nIconHeight		= icon.Height;
						bResizeIcon		= false;
						// Width and height are fitted in place to the 66x40 box; the returned flag
						// tells OnPaint to draw a resized copy instead of the raw icon.
						item.IconResized	= UtilsImage.FitImage( ref nIconWidth, ref nIconHeight, nTestMaxWidth, nTestMaxHeight, bResizeIcon );
					}
					else
					{
						nIconWidth		= nTestMaxWidth;
						nIconHeight		= nTestMaxHeight;
					}

					//
					// Icon and text layout
					//
					if( ToolBox.ItemViewType.eIconsAndNames == ivtItemViewType )
					{
						// Rows of icons and titles beside eachother
						nItemWidth	= nTestMaxWidth + nBorderWidth * 2 + nIconOffsetY + nTextMaxWidth;
						// The first item of a row is never wrapped, so an item wider than the
						// client still gets a row of its own instead of looping.
						if( nItemCountInRow > 0 )
						{
							// Would the row be too wide if this item is added to it ?
							if( nX + nItemWidth + nRightMargin > this.ClientRectangle.Width )
							{
								// Move to next row
								nX				= nTabOffsetX;
								// The next row starts below the tallest item of the current row
								// plus the vertical gap.
								nY				= nY + nRowBottomMost + nItemGapY;
								nRowBottomMost	= 0;
								nItemCountInRow	= 0;
							}
						}

						// Icon
						item.IconBounds	= new Rectangle(	nX + nBorderWidth + ( nTestMaxWidth - nIconWidth ) / 2,// Icon
															nY + nBorderWidth + ( nTestMaxHeight - nIconHeight ) / 2,
															nIconWidth,
															nIconHeight );
						// Title
						item.TitleTextBounds= new Rectangle(	nX + nTestMaxWidth + nIconOffsetY,// Text
																nY,
																nTextMaxWidth,
																nTestMaxHeight );
						nTextBottom			= nTestMaxHeight + nBottomPadding;
					}

					else
					{
						//
						// Work out text
						//

						// Get item width
						if( ToolBox.ItemViewType.eNamesOnly != ivtItemViewType )
						{
							// Under-icons and icons-only items are 66 + 2 = 68 wide. Example: in a
							// 200-wide client, items start at x=10, 83 and 156, and a fourth wraps
							// because 229+68+5 > 200.
							nItemWidth	= nTestMaxWidth + nBorderWidth * 2;
						}
						else
						{
							nItemWidth	= nItemWidthDefault;
						}

						// Move to next row down if necessary
						if( nItemCountInRow > 0 )
						{
							// Would the row be too wide if this item is added to it ?
							if( nX + nItemWidth + nRightMargin > this.ClientRectangle.Width )
							{
								// Move to next row
								nX				= nTabOffsetX;
								nY				= nY + nRowBottomMost + nItemGapY;
								nRowBottomMost	= 0;
								nItemCountInRow	= 0;
							}
						}

						// Icon
						item.IconBounds	= new Rectangle(	nX + ( nItemWidth - nIconWidth ) / 2,
															nY + ( nTestMaxHeight - nIconHeight ) / 2 + nBorderWidth,
															nIconWidth,
															nIconHeight );

						// Text
						sizeFTest	= new SizeF( nItemWidth, nTextHeight );
						// Measures wrapped title height within the item width and the view's text
						// height; the result sets the title rectangle height in the text views.
						sizeFText	= dc.MeasureString( item.Description, fontText, sizeFTest, sfText );
						if( ToolBox.ItemViewType.eIconsOnly == ivtItemViewType )
						{
							item.TitleTextBounds= new Rectangle(	nX,// No text
																	nY,
																	0,
																	0 );
							// Item height counts from the row top to the icon bottom plus padding,
							// then is raised to the 30-pixel minimum below.
							nTextBottom			= item.IconBounds.Bottom - nY + nBottomPadding;
						}
						else if( ToolBox.ItemViewType.eNamesOnly == ivtItemViewType )
						{
							bool	bTextPositioned	= false;

							// With the type overlay shown, the title is pushed below the overlay
							// image so the two do not overlap.
							if( bDisplayTypeIconOverlay )
							{
								HierTypeImage		= ToolBox.ToolBoxControl.GetHierTypeImage( (GUI32.HierTypeConstants)item.TypeID );
								if( HierTypeImage != null )
								{
									item.TitleTextBounds= new Rectangle(	nX,// Text
																		nY + HierTypeImage.Height + nIconOffsetY,
																		nItemWidth,
																		(int)sizeFText.Height );
									bTextPositioned	= true;
								}
							}

							if( !bTextPositioned )
							{
								item.TitleTextBounds= new Rectangle(	nX,// Text
																		nY,
																		nItemWidth,
																		(int)sizeFText.Height );
							}

							// Height runs from the row top to the text bottom plus 10 pixels of
							// padding.
							nTextBottom			= item.TitleTextBounds.Bottom - nY + nBottomPadding;
						}
						else
						{
							item.TitleTextBounds= new Rectangle(	nX,// Text
																	item.IconBounds.Bottom + nIconOffsetY,
																	nItemWidth,
																	(int)sizeFText.Height );
							// Here the height counts from the icon bottom, not the row top.
							// Example: 22 pixels of text gives 22+5+5 = 32, which the 80-pixel
							// minimum then overrides.
							nTextBottom			= item.TitleTextBounds.Bottom - item.IconBounds.Bottom + nBottomPadding;
						}
					}

					// Force item to a minimum height
					nTextBottom	= Math.Max( nTextBottom, nItemHeightDefault );
					
					// Determine item rect
					r			= new Rectangle( nX, nY, nItemWidth, nTextBottom);
					item.Bounds	= r;
					// Tracks the tallest item so the next row and the scroll height clear it.
					if( nTextBottom > nRowBottomMost )
					{
						nRowBottomMost	= nTextBottom;
					}
					nX				+= nItemWidth + nItemGapX;
					nItemCountInRow++;
				}

				// Update auto scroll region
				sizMinScroll			= new Size( this.ClientRectangle.Width, nY + nRowBottomMost + nBottomClient );
				this.AutoScrollMinSize	= sizMinScroll;
				this.AutoScroll			= true;

				// Ensure selected item is visible
				if( m_owner.SelectedEnsureVisibleOnNextLayout )
				{
					m_owner.SelectedEnsureVisibleOnNextLayout	= false;
					if( itemSelected != null )
					{
						EnsureVisible( itemSelected );
					}
				}
}
			catch( System.Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Scrolls vertically just enough to show the item with a 5-pixel margin, leaving
		/// horizontal scroll alone. Example: viewport top 200, height 300, item bottom 560 gives a
		/// new position of 560-300+5 = 265; an item with top 150 gives 145.
		/// </summary>
		public void EnsureVisible( ToolBoxItem item )
		{
			try
			{
				if( item != null )
				{
					Rectangle rectItem	= item.Bounds;
					if( rectItem.Top < Math.Abs( this.AutoScrollPosition.Y ) )
					{
						this.AutoScrollPosition	= new Point( this.AutoScrollPosition.X, rectItem.Top - 5 );
					}
					else if( rectItem.Bottom > ( Math.Abs( this.AutoScrollPosition.Y ) + this.ClientSize.Height ) )
					{
						this.AutoScrollPosition	= new Point( this.AutoScrollPosition.X, rectItem.Bottom - this.ClientSize.Height + 5 );
					}
				}
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

        /// <summary>
        /// Returns the first item whose bounds contain the point, in content coordinates, or null;
        /// filtered-out items have empty bounds and never match.
        /// </summary>
        protected ToolBoxItem HitTest( Point ptHit )
		{
			ToolBoxItem	itemTest	= null;

			try
			{
				foreach( ToolBoxItem item in m_owner.ItemList )
				{
					if( item.Bounds.Contains( ptHit ) )
					{
						itemTest	= item;
						break;
					}
				}
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}

			return itemTest;
		}

		/// <summary>
		/// Find the item nearest to a point
		/// </summary>
		/// <returns>ToolBoxItem nearest to the point, null if there are no items</returns>
		protected ToolBoxItem HitTestNearest( Point ptHit )
		{
			ToolBoxItem itemNearest		= null;
			int nTest;
			int nNearestDistance		= int.MaxValue;
			// Starts at zero and only grows, so in pass 1 it ends as the lowest bottom edge over
			// all items.
			int nBottomMost				= 0;// Bottom most point in an item. In case the drop occurs below this point, the item needs to be put at the end
			bool bFindDropEnd			= true;
			List<ToolBoxItem> itemList	= null;

			try
			{
				// Try to hit test in rows, then in columns
				for( int nPass = 0; nPass < 2; nPass++ )
				{
					// Find items in pass 0
					itemList	= new List<ToolBoxItem>();
					foreach( ToolBoxItem item in m_owner.DisplayedItemList )
					{
						// Find items in same row
						if( nPass == 0 )
						{
							// Row above
							if( ptHit.Y > item.Bounds.Bottom )
							{
								continue;
							}
							// Row below
							if( ptHit.Y < item.Bounds.Top )
							{
								continue;
							}
						}

						// Add the item
						itemList.Add( item );
					}

					// Test items
					foreach( ToolBoxItem item in itemList )
					{
						// Hit
						if( item.Bounds.Contains( ptHit ) )
						{
							itemNearest	= item;
							bFindDropEnd= false;
							break;
						}

						// Find bottom most item
						if( item.Bounds.Bottom > nBottomMost )
						{
							nBottomMost	= item.Bounds.Bottom;
						}

						// Track item with smallest distance
						nTest	= item.Bounds.DistanceFromCentre( ptHit );
						if( nTest < nNearestDistance )
						{
							itemNearest			= item;
							nNearestDistance	= nTest;
						}
					}

					// Check if dragging to end of items
					if( bFindDropEnd && nPass == 1 )
					{
						if( ptHit.Y > nBottomMost )
						{
							if( m_owner.ItemList.Count > 0 )
							{
								itemNearest	= m_owner.ItemList[ m_owner.ItemList.Count - 1 ];
							}
						}
					}

					// No need to try passes if hit is found
					if( itemNearest != null )
					{
						break;
					}
				}
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}

			return itemNearest;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			try
			{
				// Store where we've clicked on the control
				m_ptLastClick	= e.Location;
				// AutoScrollPosition is zero or negative when scrolled, so subtracting it converts
				// to content coordinates. Example: scrolled down 120 (Y = -120), a click at y=30
				// becomes 150.
				m_ptLastClick.Offset( -this.AutoScrollPosition.X, -this.AutoScrollPosition.Y );

                // Find the item under the mouse, if any
				ToolBoxItem	itemHit	= HitTest( m_ptLastClick );

				ToolBox.FireOnGotFocusEvent();
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			ToolBoxItem itemHit	= null;

			try
			{
				// Store where we've clicked on the control
				m_ptLastClick	= e.Location;
				m_ptLastClick.Offset( -this.AutoScrollPosition.X, -this.AutoScrollPosition.Y );

				// Select item under cursor, if any
				itemHit	= HitTest( m_ptLastClick );
                // A miss passes null to SelectItem, which also clears m_itemDrag below, so no drag
                // can start from empty space.
                m_owner.SelectItem( itemHit );

                m_itemDrag		= itemHit;
				if( itemHit != null )
				{
					m_rectDrag	= itemHit.Bounds;
				}

				// Redraw
				OnTabSelected();

				ToolBox.FireOnGotFocusEvent();
			}
			catch( System.Exception ex ) 
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
		}

		protected override void OnMouseHover(EventArgs e)
		{
			try
			{
				base.OnMouseHover( e );
			}
			catch( System.Exception )
			{}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point ptMouse	= new Point( e.X, e.Y );

			try
			{
				// Pass to base
				base.OnMouseMove(e);

				// Hide tooltip
				m_tooltip.Hide( this );

				// Get item under cursor, if any
				m_itemHover	= null;
				ptMouse.Offset( -this.AutoScrollPosition.X, -this.AutoScrollPosition.Y );

				// Drag
				if( ( e.Button & MouseButtons.Left ) == MouseButtons.Left || ( e.Button & MouseButtons.Right ) == MouseButtons.Right )
				{
					// If this is an item drag
					if( m_itemDrag != null && m_rectDrag != Rectangle.Empty && !m_rectDrag.Contains( ptMouse ) )
					{
						// Get the payload that is transferred during the drag'n'drop
						string strPayload	= m_itemDrag.XMLPayloadForceLoad;

                        // Place the item in our custom clip format on the clipboard
                        DataObject dataObj = new DataObject();
                        dataObj.SetData("CYLATRO Toolbox Clip Format V1", strPayload);
                        dataObj.SetData(DataFormats.UnicodeText, strPayload);
                        dataObj.SetData(m_itemDrag);
                        if (m_itemDrag.Icon != null)
                        {
                            if (m_itemDrag.Icon is Metafile)
                            {
                                dataObj.SetData(DataFormats.MetafilePict, m_itemDrag.Icon);
                            }
                            else if (m_itemDrag.Icon is Bitmap)
                            {
                                dataObj.SetData(DataFormats.Bitmap, m_itemDrag.Icon);
                            }
                        }

                        // Copy is true, so the data stays on the clipboard after this program
                        // exits.
                        Clipboard.SetDataObject(dataObj, true);
                        
						// Drag
						this.DoDragDrop( dataObj, DragDropEffects.All );
						m_bRightButtonDrag		= ( e.Button & MouseButtons.Right ) == MouseButtons.Right;

						// Save XML to file
						string strPath	= (string)ToolBox.LocalUserRegistry.GetValue( "DebugDragXMLPath", "" );
						if( !string.IsNullOrEmpty( strPath ) )
						{
							if( File.Exists( strPath ) )
							{
								File.Delete( strPath );
							}
							using( StreamWriter sw = File.CreateText( strPath ) )
							{
								sw.WriteLine( strPayload );
							}
						}
					}
				}
				else
				{
					// Hover tracking happens only when no button is held.
					m_itemHover	= HitTest( ptMouse );
				}
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace, ToolBox.ProductName );
			}
		}
			
		protected override void OnQueryContinueDrag(System.Windows.Forms.QueryContinueDragEventArgs qcdevent)
		{
			int nKeyState	= qcdevent.KeyState;

			// Escape cancels; in every other case the action is left as the framework set it.
			if( qcdevent.EscapePressed )
			{
				qcdevent.Action	= DragAction.Cancel;
			}
		}

        protected override void OnDragLeave(EventArgs e)
        {
            try
            {
                // Clearing the drag hover and repainting removes the focus rectangle drop hint.
                m_itemDragHover = null;
                m_itemHover = null;
                m_tooltip.Hide(this);
                Invalidate();
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
        }

		/// <summary>
		/// Chooses the drag effect and cursor for what is being dragged: tabs may move onto another
		/// tab, external payloads are copied, and toolbox items move or, with Ctrl, copy. It also
		/// tracks the item under the pointer for the drop hint.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			bool	bIsItem	= true;
			ToolBoxItem item= null;

			try
			{
				Point ptDrop	= new Point( drgevent.X, drgevent.Y );
				ptDrop	= this.PointToClient( ptDrop );
				ptDrop.Offset( -this.AutoScrollPosition.X, -this.AutoScrollPosition.Y );
				item	= HitTest( ptDrop );

				// A tab dragged onto its own surface is refused; from another tab it shows a move
				// with the cursor the source tab creates.
				if( drgevent.Data as DataObject != null && drgevent.Data.GetDataPresent( typeof( ToolBoxTab ) ) )
				{
					bIsItem	= false;
					ToolBoxTab tabSource = drgevent.Data.GetData( typeof( ToolBoxTab ) ) as ToolBoxTab;
					if( tabSource != Owner )
					{
						drgevent.Effect	= DragDropEffects.Move;
						Cursor.Current	= tabSource.CreateCursor();
					}
					else
					{
						drgevent.Effect	= DragDropEffects.None;
						Cursor.Current	= Cursors.No;
					}
				}

			// Disallow pre-installed catalogue
			else if( m_owner.ReadOnly )
			{
				// A Copy effect still lets the drop reach OnDragDrop, which shows the read-only
				// message, while the No cursor warns the user first.
				drgevent.Effect = DragDropEffects.Copy;
				Cursor.Current = Cursors.No;
			}

			// Allow paste from clipboard
			else if( drgevent.Data as DataObject != null && drgevent.Data.GetDataPresent( "CYLATRO XML Clip Format V1" ) )
			{
				drgevent.Effect	= DragDropEffects.Copy;
                GC.Collect();		// http://stackoverflow.com/questions/2046444/cannot-clipboard-setdataobject-copy-true-from-a-background-thread
				Cursor.Current	= Cursors.Arrow;
			}
			else if( drgevent.Data as DataObject != null && drgevent.Data.GetDataPresent( typeof( ToolBoxItem ) ) )
			{
				ToolBoxItem dragItem = drgevent.Data.GetData( typeof( ToolBoxItem ) ) as ToolBoxItem;
				if( dragItem != null )
				{
					// Hovering over the very item being dragged refuses the drop, since it would
					// land on itself.
					if( item == m_itemDrag && m_itemDrag != null )
					{
						drgevent.Effect	= DragDropEffects.None;
						Cursor.Current	= Cursors.No;
					}
					else
					{
						drgevent.Effect	= Utils.IsCtrlPressed( drgevent ) ? DragDropEffects.Copy : DragDropEffects.Move;
						Cursor.Current	= dragItem.CreateCursor( drgevent.Effect );
					}
				}
			}

			// Invalidate to show item location hint
			if( !bIsItem )
			{
				item = null;
			}
			// Repaints only when the hinted item changes, not on every drag-over event.
			if( m_itemDragHover != item )
			{
				m_itemDragHover	= item;
				this.Invalidate();
			}
}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );

				// Prevent drop
				drgevent.Effect	= DragDropEffects.None;
				Cursor.Current	= Cursors.No;
			}
		}

		/// <summary>
		/// Turns dropped or pasted data into an item change, checking formats in a fixed order:
		/// custom XML, in-process ToolBoxItem, custom toolbox payload, metafile, bitmap, then a
		/// dragged tab. A new item is placed before or after the item at or near ptDrop; an image
		/// dropped on an item replaces its icon. Changes are saved and repainted, and the category
		/// combo is refreshed afterwards in every case.
		/// </summary>
		protected void DoDrop( IDataObject dataObject, Point ptDrop, bool bCtrlPressed )
		{
			ToolBoxItem itemNew	= null;
			ToolBoxItem itemDrop= null;
			ToolBoxTab tabTarget= null;
			ToolBoxTab tabSource= null;
			bool bDropAbove		= true;
			Point ptTest;
			bool bClone			= false;
			// Marks an item that came from outside: the XML format or a metafile dropped on empty
			// space. Such items are never cloned and may trigger the category filter prompt.
			bool bDropFilter	= false;
			bool	bModified	= false;

			try
			{
				// Determine if this is a new item or not
				if( dataObject.GetDataPresent( "CYLATRO XML Clip Format V1" ) || dataObject.GetDataPresent( typeof( ToolBoxItem ) ) ||
					dataObject.GetDataPresent( "CYLATRO Toolbox Clip Format V1" ) ||
					dataObject.GetDataPresent( DataFormats.EnhancedMetafile ) || dataObject.GetDataPresent( DataFormats.MetafilePict ) || dataObject.GetDataPresent( DataFormats.Bitmap ) )
				{
					if( dataObject.GetDataPresent( "CYLATRO XML Clip Format V1" ) )
					{
						string strXMLPayload	= "";

                        if (GUI32.GetDataFromClipboard(dataObject, ref strXMLPayload))
                        {
                            // Capture XML
                            itemNew = m_owner.GenerateItemFromXML(strXMLPayload, false);
                            // bDropFilter is set only when the payload was read, so an unreadable
                            // XML drop adds nothing.
                            bDropFilter = true;
                        }
                        GC.Collect();
					}
					else if( dataObject.GetDataPresent( typeof( ToolBoxItem ) ) )
					{
						// In-process drags hand over the very item instance, so moving it also
						// moves it out of its source tab below.
						itemNew	= dataObject.GetData( typeof( ToolBoxItem ) ) as ToolBoxItem;
					}
					else if( dataObject.GetDataPresent( "CYLATRO Toolbox Clip Format V1" ) )
					{
						string strXMLPayload	= (string)dataObject.GetData( "CYLATRO Toolbox Clip Format V1" );
						itemNew	= m_owner.GenerateItemFromXML( strXMLPayload, false );
					}
					else if( dataObject.GetDataPresent( DataFormats.EnhancedMetafile ) || dataObject.GetDataPresent( DataFormats.MetafilePict ) )
					{
						Metafile meta	= null;
						// The enhanced metafile is read with the Win32 clipboard API instead of
						// through the data object; it is taken from the clipboard even for a drag.
						if( Win32.OpenClipboard( this.Handle ) )
						{
							if( Win32.IsClipboardFormatAvailable( CF_ENHMETAFILE ) )
							{
								IntPtr	hGlobalMetafile	= Win32.GetClipboardData( CF_ENHMETAFILE );
								if( IntPtr.Zero != hGlobalMetafile )
								{
									// CopyEnhMetaFile with no file name makes an in-memory copy,
									// and the Metafile built from it owns and deletes that copy,
									// keeping it valid after the clipboard closes.
									IntPtr pEmf	= Win32.CopyEnhMetaFile( hGlobalMetafile, IntPtr.Zero );
									if( IntPtr.Zero != pEmf )
									{
										meta	= new Metafile( pEmf, true );
										if( meta != null )
										{
											// Unblock other app
											Win32.CloseClipboard();

											// Prompt for metafile name
											FrmIconName frm	= new FrmIconName();
											itemDrop		= HitTest( ptDrop );
											if( itemDrop != null )
											{
												frm.IconName	= itemDrop.Description;
											}
											frm.ShowDialog();

											// Drop onto item
											if( itemDrop != null )
											{
												itemDrop.IconExternal	= meta;
												itemDrop.IconName		= frm.IconName;
												if( string.IsNullOrEmpty( itemDrop.Description ) )
												{
													itemDrop.Description	= frm.IconName;
												}
												bModified			= true;
											}

											// Drop pasted item on tab
											else
											{
												bDropFilter	= true;
												itemNew	= m_owner.AddItemFromMetaFile( meta, frm.IconName );
												itemNew.Description	= frm.IconName;
												itemNew.Name		= frm.IconName;
											}
											frm.Dispose();
										}
									}
								}
								else
								{
									Marshal.GetLastWin32Error();
								}
							}

							// Unblock other apps
							Win32.CloseClipboard();
						}
					}
					else if( dataObject.GetDataPresent( DataFormats.Bitmap ) )
					{
						Image	image	= dataObject.GetData( DataFormats.Bitmap ) as Image;
						if( image != null )
						{
							itemDrop	= HitTest( ptDrop );
							if( itemDrop != null )
							{
								itemDrop.IconExternal	= image;
								bModified			= true;
							}
						}
					}

					// Drop recognised item
					if( itemNew != null )
					{
						// Clone if ctrl-dragging
						bClone	= !bDropFilter & bCtrlPressed;

						// Find item, if any, that this will be inserted above
						itemDrop	= HitTest( ptDrop );
						if( itemDrop == null )
						{
							itemDrop	= HitTestNearest( ptDrop );
							if( itemDrop != null )
							{
								// Is before ?
								ptTest	= itemDrop.Bounds.RectCentre();
								if( ptDrop.Y < itemDrop.Bounds.Top )
								{
									bDropAbove	= true;
								}
								else if( ptDrop.Y > itemDrop.Bounds.Bottom )
								{
									bDropAbove	= false;
								}
								else if( ptDrop.X < itemDrop.Bounds.Left )
								{
									bDropAbove	= true;
								}
								else if( ptDrop.X > itemDrop.Bounds.Right )
								{
									bDropAbove	= false;
								}
								else if( ptDrop.X < ptTest.X )
								{
									bDropAbove	= true;
								}
								else if( ptDrop.X > ptTest.X )
								{
									bDropAbove	= false;
								}
							}
						}

						// Move item
						tabTarget	= m_owner;
						tabSource	= itemNew.Owner;
						// Outside items are inserted into this tab and selected.
						if( bDropFilter )
						{
							// Drag'n'drop onto filter
							tabTarget.MoveItemWithinTab( itemNew, itemDrop, bDropAbove, true );
							tabTarget.SelectItem( itemNew );
						}
						else if( bClone || itemDrop != itemNew )
						{
							if( bClone )
							{
								itemNew	= itemNew.Clone();
							}
							if( tabTarget == tabSource )
							{
								tabTarget.MoveItemWithinTab( itemNew, itemDrop, bDropAbove, bClone );
							}
							else
							{
								// A move across tabs removes the item from its source first, so it
								// is never in two tabs; a clone leaves the source unchanged.
								if( !bClone )
								{
									tabSource.RemoveItemFromTab( itemNew );
								}
								itemNew.Owner	= tabTarget;
								tabTarget.MoveItemWithinTab( itemNew, itemDrop, bDropAbove, true );
								tabSource.SelectItem( null );
								tabTarget.SelectItem( itemNew );
							}
						}
						bModified	= true;
					}

					// Redraw
					if( bModified )
					{
						SaveData();
						OnTabSelected();
						// The flag is consumed by the next layout, which scrolls the selected item
						// into view.
						m_owner.SelectedEnsureVisibleOnNextLayout	= true;
					}
				}

				// Move tab
				else if( dataObject.GetDataPresent( typeof( ToolBoxTab ) ) )
				{
					ToolBoxTab tab	= dataObject.GetData( typeof( ToolBoxTab ) ) as ToolBoxTab;
					if( tab != Owner )
					{
						// Move tab
						ToolBoxDocument doc	= tab.Document;
						if( doc != null )
						{
							doc.MoveTab( tab, m_owner );
						}
					}
				}

				//
				// Update filter options
				//
				bool	bClearFilter= false;
				string	strFilter	= m_owner.GetCategoryFilter();
				// The prompt is offered only for outside items, and only when an active filter
				// would hide the new item at once.
				if( strFilter.Length > 0 & bDropFilter )
				{
					// A catagory filter is in use
					// Give the user the option to remove the filter string
					if( itemNew != null )
					{
						bool bShownAsNoCategory	= 0 == string.Compare( "!<=!!!NOCATEGORYFILTER!!!}}#", strFilter ) && string.IsNullOrEmpty( itemNew.Category );
						if( !bShownAsNoCategory && string.Compare( itemNew.Category, strFilter, true ) != 0 )
						{
							string msg	= "";
							if( string.IsNullOrEmpty( itemNew.Category ) )
							{
								msg	= string.Format( "This item doesn't have a category defined.  The currently selected category filter of '{0}' means that this item will not be displayed.  Do you want to remove the filter ?", strFilter );
							}
							else
							{
								msg	= string.Format( "This item has a category '{0}'.  The currently selected category filter of '{1}' means that this item will not be displayed.  Do you want to remove the filter ?", itemNew.Category, strFilter );
							}
							bClearFilter	= DialogResult.Yes == MessageBox.Show( msg, ToolBox.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Information );
						}
					}
				}
				// Runs after every drop, so the category list picks up any category the new item
				// brought.
				m_owner.PopulateCategoryCombo( bClearFilter, true, "" );

			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
			finally
			{
				// Clears the drop hint whether the drop worked or failed.
				m_itemDragHover	= null;
			}
		}

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            try
            {
                // Drops on a read-only catalogue are refused here with a message, after OnDragOver
                // let them through.
                if (m_owner != null && m_owner.ReadOnly)
                {
                    MessageBox.Show("An item cannot be dropped on a pre-installed system catalogue." + "\n" + "Please see the on-line help for details on creating a Local or Shared user Catalogue.", ToolBox.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Drag event coordinates are in screen space: they go to client space, then to
                // content space by removing the scroll offset.
                Point ptDrop = new Point(drgevent.X, drgevent.Y);
                ptDrop = PointToClient(ptDrop);
                ptDrop.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

                IDataObject dataObject = drgevent.Data;
                bool bCtrlPressed = Utils.IsCtrlPressed(drgevent);
                DoDrop(dataObject, ptDrop, bCtrlPressed);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
        }

		// A tab has been selected
        protected void OnTabSelected()
        {
            if (m_owner != null)
            {
                m_owner.OnTabSelected();
            }
            Invalidate();
        }

		// Save data to disk
		protected void SaveData()
		{
			try
			{
				if( m_owner == null )
				{
					throw new System.ApplicationException("Unable to SaveData in ToolBoxTabInternal as it doesn't have an owner.");
				}

				// Update data
				m_owner.SaveData();
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		// Delete currently selected item, on confirmation
		protected void OnDeleteItem()
		{
			string msg	= "";
			string strItemName;

			try
			{
				if( m_owner != null && m_owner.ItemSelected != null )
				{
					strItemName	= string.IsNullOrEmpty( m_owner.ItemSelected.Description ) ? "Unnamed" : m_owner.ItemSelected.Description;
					msg			= string.Format( "Are you sure that you want to permanently delete '{0}' ?", strItemName );
					if( DialogResult.Yes == MessageBox.Show( msg, "Deleting Item", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ) )
					{
						m_owner.RemoveItemFromTab( m_owner.ItemSelected );

						SaveData();

						this.Invalidate();
					}
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		private void m_miDeleteItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				OnDeleteItem();
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// The dialog gets the read-only flag. Data is saved whatever the dialog returns.
		/// </summary>
		private void m_miItemProperties_Click(object sender, System.EventArgs e)
		{
			try
			{
				if( m_owner != null && m_owner.ItemSelected != null )
				{
                    FrmItemProperties frm	= new FrmItemProperties(m_owner.ItemSelected, m_owner.ReadOnly);

                    frm.ShowDialog();
                    frm.Dispose();

                    SaveData();

					this.Invalidate();
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Sets each menu entry from the current selection and read-only state just before the menu
		/// shows; Paste is enabled by checking the clipboard.
		/// </summary>
		private void m_contextItemMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool bItem			= false;
			ToolBoxItem item	= null;
			bool bIcon			= false;

			try
			{
				if( m_owner != null )
				{
					item		= m_owner.ItemSelected;
				}
				bItem			= item != null;
				if( item != null  )
				{
					bIcon		= item.Icon != null;
					if( bIcon)
					{
						bool bDefaultIcon	= ( item.Icon == ToolBox.ToolBoxControl.Document.DefaultIcon );
					}
				}

				m_miDeleteItem.Enabled	= bItem && !m_owner.ReadOnly;
				m_miItemProperties.Enabled	= bItem;
				m_miCopyItem.Enabled		= bItem;
				m_miPaste.Enabled			= AcceptPaste();
				m_miSymbol.Enabled			= bItem;
				m_miScaleSymbol.Enabled		= bIcon && !m_owner.ReadOnly;
				// The Scale entry shows the selected item's icon as its menu image.
				m_miScaleSymbol.Image		= bItem ? item.Icon : null;
				m_miSaveSymbolAsFile.Enabled= bIcon;
                m_miSelectSymbol.Enabled    = !m_owner.ReadOnly;
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// True only for a writable tab whose clipboard holds one of the formats DoDrop can handle;
		/// the bitwise ORs query every format.
		/// </summary>
		protected bool AcceptPaste()
		{
			bool	bAccept	= false;

			try
			{
				// Check that the clipboard contains compatible data
				if( !m_owner.ReadOnly )
				{
					DataObject	dataObj	= (DataObject)Clipboard.GetDataObject();
					bAccept				= dataObj.GetDataPresent( "CYLATRO XML Clip Format V1" ) | dataObj.GetDataPresent( "CYLATRO Toolbox Clip Format V1" )
										| dataObj.GetDataPresent( DataFormats.EnhancedMetafile )
										| dataObj.GetDataPresent( DataFormats.MetafilePict )
										| dataObj.GetDataPresent( DataFormats.Bitmap );
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}

			return bAccept;
		}

		/// <summary>
		/// Puts only the payload text on the clipboard, in the custom format and as Unicode text,
		/// without the icon a drag would also carry.
		/// </summary>
		private void m_miCopyItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Copy currently selected item to the clipboard
				DataObject	dataObj	= new DataObject();
				string strPayload	= m_owner.ItemSelected.XMLPayloadForceLoad;
				dataObj.SetData( "CYLATRO Toolbox Clip Format V1", strPayload );
				dataObj.SetData( DataFormats.UnicodeText, strPayload );
				Clipboard.SetDataObject( dataObj, true );
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		private void m_miPaste_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Paste the clipboard contents at the last clicked point
				if( AcceptPaste() )
				{
					// Pastes at the last press point, usually where the context menu was opened;
					// Ctrl is passed as pressed so existing toolbox items are inserted as copies.
					DoDrop( Clipboard.GetDataObject(), m_ptLastClick, true );
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		private void ToolBoxTabInternal_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// Delete follows the same confirmed path as the menu entry.
				if( e.KeyCode == Keys.Delete && m_owner != null && !m_owner.ReadOnly )
				{
					OnDeleteItem();
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Rescales the selected item's icon through ScaleIcon, then saves and redraws; items
		/// without an icon are left as they are.
		/// </summary>
		private void m_miScaleIcon_Click(object sender, EventArgs e)
		{
			ToolBoxItem itemHit	= null;

			try
			{
				if( m_owner != null )
				{
					itemHit	= m_owner.ItemSelected;
				}
				if( itemHit != null )
				{
					if( itemHit.Icon != null )
					{
						// Scale up icon and center on current icon
						itemHit.ScaleIcon();

						// Save data to disk
						SaveData();

						// Redraw tab
						OnTabSelected();
					}
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

		/// <summary>
		/// Exports the selected item's icon: metafiles are offered as .emf, other images as .bmp,
		/// .jpg, .png or .gif, chosen from the file extension.
		/// </summary>
		private void m_miSaveIconAsFile_Click(object sender, EventArgs e)
		{
			ToolBoxItem itemHit		= null;
			bool bMetafile			= false;
			ImageFormat format		= ImageFormat.Png;
			string strExt			= "";
			byte[] rgBinary;

			try
			{
				if( m_owner != null )
				{
					itemHit		= m_owner.ItemSelected;
				}
				if( itemHit != null )
				{
					if( itemHit.Icon != null )
					{
						// Prompt for save path
						bMetafile			= itemHit.Icon as Metafile != null;
						SaveFileDialog sfd	= new SaveFileDialog();
						if( bMetafile )
						{
							sfd.Filter		= "Metafile (*.emf)|*.emf";
							format			= ImageFormat.Emf;
						}
						else
						{
							sfd.Filter		= "Image Files (*.bmp, *.jpg, *.png, *.gif)|*.bmp;*.jpg;*.png;*.gif|All Files (*.*)|*.*";
						}
						if( DialogResult.OK == sfd.ShowDialog() )
						{
							// Determine image format
							if( !bMetafile )
							{
								// The extension is lower-cased before the match. Unknown
								// extensions, for example ".tif", keep the PNG default; ".jpeg"
								// also maps to JPEG.
								strExt	= Path.GetExtension( sfd.FileName ).ToLower();
								if( 0 == string.Compare( strExt, ".bmp" ) )
								{
									format	= ImageFormat.Bmp;
								}
								else if( 0 == string.Compare( strExt, ".jpg" ) || 0 == string.Compare( strExt, ".jpeg" ) )
								{
									format	= ImageFormat.Jpeg;
								}
								else if( 0 == string.Compare( strExt, ".gif" ) )
								{
									format	= ImageFormat.Gif;
								}
								else if( 0 == string.Compare( strExt, ".png" ) )
								{
									format	= ImageFormat.Png;
								}
							}

							// Extract image as binary array
							rgBinary	= UtilsImage.ConvertImageToByteArray( itemHit.Icon, format );

							// Create file from binary data
							if( rgBinary != null )
							{
								// FileMode.Create overwrites an existing file of the same name.
								using( FileStream file = File.Open( sfd.FileName, FileMode.Create ) )
								{
									file.Write( rgBinary, 0, rgBinary.Length );
								}
							}
						}
						sfd.Dispose();
					}
				}
			}
			catch( System.Exception ex )
			{
				Trace.WriteLine( ex.Message + ex.StackTrace );
				MessageBox.Show( ex.Message, ToolBox.ProductName );
			}
		}

        /// <summary>
        /// Replaces the selected item's icon and icon name with the dialog's choice, but only on OK
        /// and when an icon was actually picked, then saves and redraws.
        /// </summary>
        private void m_miSelectSymbol_Click(object sender, EventArgs e)
        {
            ToolBoxItem itemHit = null;

            try
            {
                // Get selected item
                if (m_owner != null)
                {
                    itemHit = m_owner.ItemSelected;
                }

                // Only select if item exists
                if (itemHit != null)
                {
                    FrmIconSelection frm = new FrmIconSelection();
                    if (DialogResult.OK == frm.ShowDialog())
                    {
                        if (frm.IconPackage.Icon != null)
                        {
                            // Apply selected icon
                            itemHit.Icon = frm.IconPackage.Icon;
                            itemHit.IconName = frm.IconPackage.IconName;

                            // Save
                            SaveData();

                            // Redraw
                            OnTabSelected();
                        }
                    }
                    frm.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBoxTabInternal));
			this.m_contextItemMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_miCopyItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSymbol = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miScaleSymbol = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSaveSymbolAsFile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_miSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.m_miItemProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tooltip = new System.Windows.Forms.ToolTip(this.components);
			this.m_miSelectSymbol = new System.Windows.Forms.ToolStripMenuItem();
			this.m_contextItemMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_contextItemMenu
			// 
			this.m_contextItemMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_miCopyItem,
			this.m_miPaste,
			this.m_miDeleteItem,
			this.m_miSymbol,
			this.m_miSeparator,
			this.m_miItemProperties});
			this.m_contextItemMenu.Name = "m_contextItemMenu";
			this.m_contextItemMenu.Size = new System.Drawing.Size(153, 142);
			this.m_contextItemMenu.Text = "Delete Item";
			this.m_contextItemMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextItemMenu_Opening);
			// 
			// m_miCopyItem
			// 
			this.m_miCopyItem.Image = global::ToolBoxCtrl.Properties.Resources.Copy;
			this.m_miCopyItem.Name = "m_miCopyItem";
			this.m_miCopyItem.Size = new System.Drawing.Size(152, 22);
			this.m_miCopyItem.Text = "&Copy";
			this.m_miCopyItem.Click += new System.EventHandler(this.m_miCopyItem_Click);
			// 
			// m_miPaste
			// 
			this.m_miPaste.Image = global::ToolBoxCtrl.Properties.Resources.Paste;
			this.m_miPaste.Name = "m_miPaste";
			this.m_miPaste.Size = new System.Drawing.Size(152, 22);
			this.m_miPaste.Text = "Paste";
			this.m_miPaste.Click += new System.EventHandler(this.m_miPaste_Click);
			// 
			// m_miDeleteItem
			// 
			this.m_miDeleteItem.Image = global::ToolBoxCtrl.Properties.Resources.Delete;
			this.m_miDeleteItem.Name = "m_miDeleteItem";
			this.m_miDeleteItem.Size = new System.Drawing.Size(152, 22);
			this.m_miDeleteItem.Text = "&Delete Item";
			this.m_miDeleteItem.Click += new System.EventHandler(this.m_miDeleteItem_Click);
			// 
			// m_miSymbol
			// 
			this.m_miSymbol.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_miSelectSymbol,
			this.m_miScaleSymbol,
			this.m_miSaveSymbolAsFile});
			this.m_miSymbol.Name = "m_miSymbol";
			this.m_miSymbol.Size = new System.Drawing.Size(152, 22);
			this.m_miSymbol.Text = "Symbol";
			// 
			// m_miScaleSymbol
			// 
			this.m_miScaleSymbol.Name = "m_miScaleSymbol";
			this.m_miScaleSymbol.Size = new System.Drawing.Size(168, 22);
			this.m_miScaleSymbol.Text = "Scale Symbol";
			this.m_miScaleSymbol.Click += new System.EventHandler(this.m_miScaleIcon_Click);
			// 
			// m_miSaveSymbolAsFile
			// 
			this.m_miSaveSymbolAsFile.Name = "m_miSaveSymbolAsFile";
			this.m_miSaveSymbolAsFile.Size = new System.Drawing.Size(168, 22);
			this.m_miSaveSymbolAsFile.Text = "Save Symbol as File";
			this.m_miSaveSymbolAsFile.Click += new System.EventHandler(this.m_miSaveIconAsFile_Click);
			// 
			// m_miSeparator
			// 
			this.m_miSeparator.Name = "m_miSeparator";
			this.m_miSeparator.Size = new System.Drawing.Size(149, 6);
			// 
			// m_miItemProperties
			// 
			this.m_miItemProperties.Image = ((System.Drawing.Image)(resources.GetObject("m_miItemProperties.Image")));
			this.m_miItemProperties.Name = "m_miItemProperties";
			this.m_miItemProperties.Size = new System.Drawing.Size(152, 22);
			this.m_miItemProperties.Text = "&Properties";
			this.m_miItemProperties.Click += new System.EventHandler(this.m_miItemProperties_Click);
			// 
			// m_miSelectSymbol
			// 
			this.m_miSelectSymbol.Name = "m_miSelectSymbol";
			this.m_miSelectSymbol.Size = new System.Drawing.Size(168, 22);
			this.m_miSelectSymbol.Text = "&Select Symbol";
			this.m_miSelectSymbol.Click += new System.EventHandler(this.m_miSelectSymbol_Click);
			// 
			// ToolBoxTabInternal
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.m_contextItemMenu;
			this.DoubleBuffered = true;
			this.Name = "ToolBoxTabInternal";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ToolBoxTabInternal_KeyDown);
			this.m_contextItemMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
