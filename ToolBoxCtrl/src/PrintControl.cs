/*
 * Renders a control tree onto a GDI+ surface by hand and uses that picture for printing, print
 * preview and the clipboard. Print, PrintPreview and EditCopy all go through the private
 * DrawControl(Graphics, Point). That method paints a white backdrop and, when the root is a Form,
 * a drawn title bar. It then walks the child controls recursively and passes each known type to a
 * painter that imitates its look with ControlPaint and DrawString. Printing runs through
 * PrintDocument events: PrintPage redraws the control into a bitmap and stretches it over the
 * page's margin area, while PaintControlToGraphics instead asks the window itself to paint via
 * WM_PRINT.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Provides print and print preview functionality for any UI control.
	/// </summary>
	/// <remarks>
	/// Creates a simple print document object if none is provided in the
	/// overloaded constructors.
	/// 
	/// The control is rendered to a memory bitmap, because the Control.Draw
	/// method doesn't work correctly in always.  Unfortunately, this limits
	/// the output to the size of the bitmap created.  Anything that draws
	/// outside the bitmap boundaries will be clipped.
	/// </remarks>
	public class PrintControl
	{
		/// <summary>
		/// Root of the tree that every draw pass starts from; its Width and Height also size the
		/// bitmaps made for copying and printing.
		/// </summary>
		protected Control m_parentControl;
		/// <summary>
		/// Print job whose BeginPrint and PrintPage events drive both printing and preview; the
		/// two-argument constructor replaces this default instance.
		/// </summary>
		protected PrintDocument m_printDocument = new PrintDocument();
		
		/// <summary>
		/// Initializes a new instance of the PrintControl class
		/// </summary>
        /// <param name="parentControl">The control to be printed</param>
		public PrintControl(Control parentControl)
		{
			m_parentControl = parentControl;
		}

		/// <summary>
		/// Initializes a new instance of the PrintControl class
		/// </summary>
        /// <param name="printDocument">Contains information about the print job.</param>
        /// <param name="parentControl">The control to be printed.</param>
		public PrintControl(PrintDocument printDocument, Control parentControl)
		{
			// A fresh document is built and only the printer and page settings are copied over, so
			// handlers attached later are never added to the caller's document.
			m_printDocument = new PrintDocument();
			m_printDocument.PrinterSettings = printDocument.PrinterSettings;
			m_printDocument.DefaultPageSettings = printDocument.DefaultPageSettings;
			m_parentControl = parentControl;
		}

		/// <summary>
		/// Initializes the printing event handlers and  prints parent control.
		/// </summary>
		public void Print()
		{
			// Handlers must be attached before Print is called, since Print raises BeginPrint and
			// then PrintPage, where the control is actually drawn.
			m_printDocument.BeginPrint += new PrintEventHandler(PrintDocument_BeginPrint);
			m_printDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
			PrintDialog oPopUpPrintDialog = new PrintDialog();
			oPopUpPrintDialog.Document = m_printDocument;
			// Printing starts only when the user confirms; the printer chosen in the dialog is
			// kept in the document's PrinterSettings because the dialog edits that document.
			if (oPopUpPrintDialog.ShowDialog() == DialogResult.OK)
				m_printDocument.Print();
		}

        /// <summary>
        /// Initializes the print preview event handlers and shows print preview
        /// on the parent control.
        /// </summary>
        public void PrintPreview()
        {
            m_printDocument.BeginPrint += new PrintEventHandler(PrintDocument_BeginPrint);
            m_printDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = m_printDocument;
            // The preview dialog builds its pages by raising the same PrintPage handler, so
            // preview and printout come from the same drawing code.
            ppd.ShowDialog();
        }

		/// <summary>
		/// Puts bitmap of the parent control on the clipboard.
		/// </summary>
		public void EditCopy()
		{
			// The bitmap matches the control's size, so anything drawn beyond Width by Height is
			// clipped, including the lowest rows of a form that DrawControl pushes down by its
			// drawn title bar.
			Bitmap bm = new Bitmap(m_parentControl.Width, m_parentControl.Height);
			Graphics dc = Graphics.FromImage(bm);
			DrawControl(dc, new Point(0, 0));
			dc.Dispose();
			// The data object is tagged with the "Bitmap" format name so other programs can paste
			// it as an image.
			Clipboard.SetDataObject(new DataObject("Bitmap", bm));
		}

        //#####################################################################
        //                      Output Methods
        //
        // The following method are called to perform the actual rendering for
        // each type of .NET Framework control.  They use GDI+ commands to draw
        // the controls using the parent control's device context.
        //
        // Needing a special handler function for each type of control is not
        // good.  Ideally, all controls would override a suitable base method,
        // but such a method doesn't exist, so we are stuck.
        // ####################################################################

        /// <summary>
        /// Called by external users to draw output to graphics surface.
        /// </summary>
        /// <param name="control">Control to be printed</param>
        /// <param name="g">Graphics surface where control is to be printed Graphics surface where control is to be printed</param>
        public static void DrawControl(Control control, Graphics g)
        {
            // A temporary instance carries the control into the instance drawing code; the picture
            // starts at the surface origin.
            PrintControl pc = new PrintControl(control);
            pc.DrawControl(g, new Point(0, 0));
        }

        /// <summary>
        /// Draw the control to graphics surface with offset specified.
        /// </summary>
        /// <param name="g">Surface where control is to be written.</param>
        /// <param name="ptOffset">Offset from top left corner of surface.</param>
        void DrawControl(Graphics g, Point ptOffset)
        {
            // Clears the control's full area at the surface origin, not at ptOffset, before
            // anything else is painted.
            g.FillRectangle(Brushes.White, 0, 0, m_parentControl.Width, m_parentControl.Height);
            if (m_parentControl is Form)
            {
                //offset and draw all child controls
                Form f = (Form)m_parentControl;
                // The drawn caption is as tall as the form's text measured in its font, plus 2
                // pixels; a 13-pixel text height gives a 15-pixel bar.
                int nTitleHeight = (int)g.MeasureString(m_parentControl.Text, m_parentControl.Font).Height;
                Rectangle rectTitle = new Rectangle(ptOffset.X, ptOffset.Y, m_parentControl.Width, nTitleHeight + 2);
                // From here on ptOffset marks the top of the client area just below the caption,
                // so the form background and child controls are shifted down by the caption
                // height.
                ptOffset.Offset(0, rectTitle.Height);
                //draw the form
                using (SolidBrush brBack = new SolidBrush(m_parentControl.BackColor))
                    g.FillRectangle(brBack, ptOffset.X, ptOffset.Y, m_parentControl.Width, m_parentControl.Height);
                // Children are drawn from the shifted offset because their Left and Top are
                // measured from the form's client area.
                DrawControl(m_parentControl, ptOffset, g);
                //draw the icon and text
                Bitmap bm = Bitmap.FromHicon(f.Icon.Handle);
                g.FillRectangle(SystemBrushes.ActiveCaption, rectTitle);
                g.DrawImage(bm, rectTitle.X, rectTitle.Y, rectTitle.Height, rectTitle.Height);
                g.DrawString(f.Text, f.Font, SystemBrushes.ActiveCaptionText, rectTitle.X + rectTitle.Height, rectTitle.Y + (rectTitle.Height / 2) - g.MeasureString(f.Text, f.Font).Height / 2);
                //draw the window controls
                Size sizeControlBox = new Size(16, 14);
                // Caption buttons are 16 by 14 and laid out leftward from the right edge.
                // ptOffset.Y already includes the caption height, so subtracting it returns to the
                // caption row: with a 15-pixel caption, y = 15 + 7 - 7 - 15 = 0.
                ControlPaint.DrawCaptionButton(g, ptOffset.X + f.Width - sizeControlBox.Width, ptOffset.Y + rectTitle.Height / 2 - sizeControlBox.Height / 2 - rectTitle.Height, sizeControlBox.Width, sizeControlBox.Height, CaptionButton.Close, ButtonState.Normal);
                ControlPaint.DrawCaptionButton(g, ptOffset.X + f.Width - sizeControlBox.Width * 2 - 1, ptOffset.Y + rectTitle.Height / 2 - sizeControlBox.Height / 2 - rectTitle.Height, sizeControlBox.Width, sizeControlBox.Height, CaptionButton.Restore, ButtonState.Normal);
                ControlPaint.DrawCaptionButton(g, ptOffset.X + f.Width - sizeControlBox.Width * 3 - 2, ptOffset.Y + rectTitle.Height / 2 - sizeControlBox.Height / 2 - rectTitle.Height, sizeControlBox.Width, sizeControlBox.Height, CaptionButton.Minimize, ButtonState.Normal);
                //draw the outline
                g.DrawRectangle(Pens.Black, ptOffset.X, ptOffset.Y - rectTitle.Height, m_parentControl.Width, m_parentControl.Height + rectTitle.Height);
            }
            else
            {
                DrawControl(m_parentControl, ptOffset, g);
                // The outline is drawn one pixel inside the control's size so its right and bottom
                // edges still land on a bitmap of exactly Width by Height.
                g.DrawRectangle(Pens.Black, ptOffset.X, ptOffset.Y, m_parentControl.Width - 1, m_parentControl.Height - 1);
            }
        }

        /// <summary>
        /// Draws a single control using its handler function.
        /// </summary>
        /// <param name="ctl">Control to be drawn.</param>
        /// <param name="ptOffset">Displacement from the top left corner of the surface.</param>
        /// <param name="dc">Surface where to draw the control.</param>
        private void DrawControl(Control ctl, Point ptOffset, Graphics dc)
        {
            //drawing the controls in reverse order accounts for stacking -- OK it's a hack
            for (int i = ctl.Controls.Count - 1; i >= 0; i--)
            {
                // Children are visited from the last index to the first. The Controls collection
                // lists the front-most control first, so drawing backwards paints front controls
                // over the ones behind them.
                Control c = ctl.Controls[i];
                // Hidden controls are skipped together with all their children, because the
                // recursive call below is never reached for them.
                if (!c.Visible)
                    continue;
                // Child positions are relative to the parent, so the parent's absolute offset is
                // added to get surface coordinates.
                Point ptTopLeft = new Point(c.Left, c.Top);
                ptTopLeft.Offset(ptOffset.X, ptOffset.Y);
                // Only the listed types get a painter; any other control paints nothing of its
                // own, but its children are still reached by the recursive call below. CheckBox
                // and RadioButton do not derive from Button, and RichTextBox does not derive from
                // TextBox, so each reaches its own branch.
                if (c is GroupBox)
                    //Do a special GroupBox
                    DrawGroupBox((GroupBox)c, ptTopLeft, dc);
                else if (c is System.Windows.Forms.Button)
                    DrawButton((System.Windows.Forms.Button)c, ptTopLeft, dc);
                else if (c is TextBox)
                    DrawTextBox((TextBox)c, ptTopLeft, dc);
                else if (c is CheckBox)
                    DrawCheckBox((CheckBox)c, ptTopLeft, dc);
                else if (c is Label)
                    DrawLabel((Label)c, ptTopLeft, dc);
                else if (c is ComboBox)
                    DrawComboBox((ComboBox)c, ptTopLeft, dc);
                else if (c is RadioButton)
                    DrawRadioButton((RadioButton)c, ptTopLeft, dc);
                else if (c is PictureBox)
                    DrawPictureBox((PictureBox)c, ptTopLeft, dc);
                else if (c is RichTextBox)
                    DrawRichTextBox((RichTextBox)c, ptTopLeft, dc);
                // Recursion descends into every visible control, handled or not, using the child's
                // absolute top-left as the new offset, so offsets add up at each nesting level.
                DrawControl(c, ptTopLeft, dc);
            }
        }

        /// <summary>
        /// Drawing function called for pictureboxes and their images.
        /// </summary>
        /// <param name="pb">Contains properties of the content.</param>
        /// <param name="ptTopLeft">Displacement from the top leftTopLeft corner of the surface.</param>
        /// <param name="dc">Surface where to draw the control</param>
        private void DrawPictureBox(PictureBox pb, Point ptTopLeft, Graphics dc)
        {
            // An empty picture box draws nothing, not even a background.
            if (pb.Image == null)
                return;
            // StretchImage scales the image to fill the box exactly, ignoring its aspect ratio.
            if (pb.SizeMode == PictureBoxSizeMode.StretchImage)
            {
                dc.DrawImage(pb.Image, new Rectangle(ptTopLeft, pb.Size));
                return;
            }
            else if (pb.SizeMode == PictureBoxSizeMode.CenterImage)
            {
                // Centering splits the spare space evenly: a 100 by 80 box with a 60 by 40 image
                // gives x = 20 and y = 20. An image larger than the box gives negative offsets and
                // spills past the box on every side.
                int x = (int)((pb.Size.Width - pb.Image.PhysicalDimension.Width)/2f);
                int y = (int)((pb.Size.Height - pb.Image.PhysicalDimension.Height)/2f);
                ptTopLeft = new Point(ptTopLeft.X + x, ptTopLeft.Y + y);
                dc.DrawImage(pb.Image, ptTopLeft);
                return;
            }
            // Every other size mode draws the image unscaled from the box's top-left corner.
            dc.DrawImage(pb.Image, ptTopLeft);
        }

        /// <summary>
        /// Drawing function called for rich text boxes.
        /// </summary>
        /// <param name="rtb">RichTextBox to be drawn.</param>
        /// <param name="ptTopLeft">Displacement from the top left topleft corner of the surface.</param>
        /// <param name="dc">Surface where to draw the control</param>
        private void DrawRichTextBox(RichTextBox rtb, Point ptTopLeft, Graphics dc)
        {
            StringFormat sf = null;
            using (SolidBrush brBack = new SolidBrush(rtb.BackColor))
                dc.FillRectangle(brBack, ptTopLeft.X, ptTopLeft.Y, rtb.Width, rtb.Height);
            // The typographic format drops GDI+'s extra padding; with ellipsis trimming, text that
            // does not fit the control's rectangle ends in an ellipsis.
            sf = (StringFormat)(StringFormat.GenericTypographic).Clone();
            sf.Trimming = StringTrimming.EllipsisCharacter;
            sf.Alignment = StringAlignment.Near;
            Rectangle rect = new Rectangle(ptTopLeft, rtb.Size);
            // Only the plain Text is drawn, in the control's single Font and ForeColor, so rich
            // formatting is not reproduced.
            using (SolidBrush brText = new SolidBrush(rtb.ForeColor))
                dc.DrawString(rtb.Text, rtb.Font, brText, rect, sf);
        }

        /// <summary>
        /// Drawing function called for group boxes.
        /// </summary>
        /// <param name="grp">GroupBox to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawGroupBox(GroupBox grp, Point p, Graphics g)
        {
            //do the text and the label
            using (SolidBrush brBack = new SolidBrush(grp.BackColor))
                g.FillRectangle(brBack, p.X, p.Y, grp.Width, grp.Height);
            // The frame's top edge runs through the middle of the caption text, so half the
            // measured text height gives its y.
            int nTextHeight = (int)g.MeasureString(grp.Text, grp.Font).Height;
            Point[] ap = new Point[6];
            // The six points trace one open polyline: from 10 pixels right of the left edge, left
            // to the corner, down, across the bottom, up the right side and back left to just past
            // the caption, which leaves a gap for the text. With text 50 wide and 14 high, the top
            // edge sits at p.Y + 7 and the gap runs from p.X + 10 to p.X + 62.
            ap[0].X = p.X + 10;
            ap[0].Y = p.Y + nTextHeight / 2;
            ap[1].X = p.X;
            ap[1].Y = p.Y + nTextHeight / 2;
            ap[2].X = p.X;
            ap[2].Y = p.Y + grp.Height;
            ap[3].X = p.X + grp.Width;
            ap[3].Y = p.Y + grp.Height;
            ap[4].X = p.X + grp.Width;
            ap[4].Y = p.Y + nTextHeight / 2;
            ap[5].X = p.X + (int)g.MeasureString(grp.Text, grp.Font).Width + 10 + 2;
            if (ap[5].X < p.X) ap[5].X = p.X;
            ap[5].Y = p.Y + nTextHeight / 2;
            using (SolidBrush brLine = new SolidBrush(grp.ForeColor))
            using (Pen penLine = new Pen(brLine, 1))
                g.DrawLines(penLine, ap);
            // Caption text starts 12 pixels in, 2 past where the line stops, so it sits inside the
            // gap.
            using (SolidBrush brText = new SolidBrush(grp.ForeColor))
                g.DrawString(grp.Text, grp.Font, brText, p.X + 10 + 2, p.Y, new StringFormat());
        }

        /// <summary>
        /// Drawing function called for text boxes.
        /// </summary>
        /// <param name="txt">Textbox to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawTextBox(TextBox txt, Point p, Graphics g)
        {
            int nBorder = 2;
            // The 2-pixel inset border takes the outer ring of the control; the fill below starts
            // inside it.
            ControlPaint.DrawBorder(g, new Rectangle(p.X, p.Y, txt.Width, txt.Height), SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset); ;
            // The interior is 4 pixels narrower and 5 pixels shorter than the control, leaving
            // room for the border.
            using (SolidBrush brBack = new SolidBrush(txt.BackColor))
                g.FillRectangle(brBack, p.X + nBorder, p.Y + nBorder, txt.Width - 4, txt.Height - 5);
            // Text is drawn on one line from the left inner edge and centered vertically by
            // subtracting half its measured height from the middle; it is not clipped, so long
            // text runs past the box.
            using (SolidBrush brText = new SolidBrush(txt.ForeColor))
                g.DrawString(txt.Text, txt.Font, brText, p.X + nBorder, p.Y + txt.Height / 2 - g.MeasureString(txt.Text, txt.Font).Height / 2);
        }

        /// <summary>
        /// Drawing function called for comboboxes.
        /// </summary>
        /// <param name="cbo">Combobox to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawComboBox(ComboBox cbo, Point p, Graphics g)
        {
            int nBorder = 2;
            ControlPaint.DrawBorder(g, new Rectangle(p.X, p.Y, cbo.Width, cbo.Height), SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset, SystemColors.Control, nBorder, ButtonBorderStyle.Inset);
            using (SolidBrush brBack = new SolidBrush(cbo.BackColor))
                g.FillRectangle(brBack, p.X + nBorder, p.Y + nBorder, cbo.Width - 4, cbo.Height - 4);
            using (SolidBrush brText = new SolidBrush(cbo.ForeColor))
                g.DrawString(cbo.Text, cbo.Font, brText, p.X + nBorder, p.Y + cbo.Height / 2 - g.MeasureString(cbo.Text, cbo.Font).Height / 2);
            // The drop-down button is 16 wide and 17 high, placed 2 pixels in from the right edge
            // and roughly centered: for a combo 21 pixels high, y = p.Y + 10 - 8 = p.Y + 2.
            ControlPaint.DrawComboButton(g, p.X + cbo.Width - 16 - nBorder, p.Y + cbo.Height / 2 - 8, 16, 17, ButtonState.Normal);
        }

        /// <summary>
        /// Drawing function called for labels.
        /// </summary>
        /// <param name="lbl">Label to be drawn.</param>
        /// <param name="ptTopLeft">Displacement from the top left corner of the surface.</param>
        /// <param name="dc">Surface where to draw the control.</param>
        private void DrawLabel(Label lbl, Point ptTopLeft, Graphics dc)
        {
            StringFormat sf = null;
            using (SolidBrush brBack = new SolidBrush(lbl.BackColor))
                dc.FillRectangle(brBack, ptTopLeft.X, ptTopLeft.Y, lbl.Width, lbl.Height);
            // The typographic format avoids extra padding, and ellipsis trimming shortens text
            // that overflows the label's rectangle.
            sf = (StringFormat)(StringFormat.GenericTypographic).Clone();
            sf.Trimming = StringTrimming.EllipsisCharacter;
            // Only the horizontal part of TextAlign is mapped. LineAlignment keeps its default, so
            // labels set to Middle or Bottom alignment are still drawn from the top of their
            // rectangle.
            switch (lbl.TextAlign)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    {
                        sf.Alignment = StringAlignment.Near;
                        break;
                    }
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    {
                        sf.Alignment = StringAlignment.Center;
                        break;
                    }
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    {
                        sf.Alignment = StringAlignment.Far;
                        break;
                    }
            }
            Rectangle rect = new Rectangle(ptTopLeft, lbl.Size);
            using (SolidBrush brText = new SolidBrush(lbl.ForeColor))
                dc.DrawString(lbl.Text, lbl.Font, brText, rect, sf);
        }

        /// <summary>
        /// Drawing function called for pushbuttons.
        /// </summary>
        /// <param name="btn">Button to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawButton(System.Windows.Forms.Button btn, Point p, Graphics g)
        {
            // Buttons always appear in the normal raised state, whatever their focus, default or
            // enabled state.
            ControlPaint.DrawButton(g, p.X, p.Y, btn.Width, btn.Height, ButtonState.Normal);
            // Text is centered on both axes by subtracting half its measured width and height from
            // the button's center.
            using (SolidBrush brText = new SolidBrush(btn.ForeColor))
                g.DrawString(btn.Text, btn.Font, brText, p.X + btn.Width / 2 - g.MeasureString(btn.Text, btn.Font).Width / 2, p.Y + btn.Height / 2 - g.MeasureString(btn.Text, btn.Font).Height / 2);
        }

        /// <summary>
        /// Drawing function called for checkboxes.
        /// </summary>
        /// <param name="chk">Checkbox to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawCheckBox(CheckBox chk, Point p, Graphics g)
        {
            // The check square is a fixed 13 by 13, vertically centered at the left: for a
            // checkbox 17 pixels high its top is p.Y + 8 - 6 = p.Y + 2, and the text starts at p.X
            // + 14.
            Rectangle rectChk = new Rectangle(p.X, p.Y, 13, 13);
            ControlPaint.DrawCheckBox(g, p.X, p.Y + chk.Height / 2 - rectChk.Height / 2, rectChk.Width, rectChk.Height, chk.Checked ? ButtonState.Checked : ButtonState.Normal);
            using (SolidBrush brText = new SolidBrush(chk.ForeColor))
                g.DrawString(chk.Text, chk.Font, brText, rectChk.Right + 1, p.Y + chk.Height / 2 - g.MeasureString(chk.Text, chk.Font).Height / 2);
        }

        /// <summary>
        /// Drawing function called for radiobuttons.
        /// </summary>
        /// <param name="rdo">RadioButton to be drawn.</param>
        /// <param name="p">Displacement from the top left corner of the surface.</param>
        /// <param name="g">Surface where to draw the control.</param>
        private void DrawRadioButton(RadioButton rdo, Point p, Graphics g)
        {
            // Same layout as the checkbox with a 12-pixel circle, so the text starts at p.X + 13.
            Rectangle rectRdo = new Rectangle(p.X, p.Y, 12, 12);
            ControlPaint.DrawRadioButton(g, p.X, p.Y + rdo.Height / 2 - rectRdo.Height / 2, rectRdo.Width, rectRdo.Height, rdo.Checked ? ButtonState.Checked : ButtonState.Normal);
            using (SolidBrush brText = new SolidBrush(rdo.ForeColor))
                g.DrawString(rdo.Text, rdo.Font, brText, rectRdo.Right + 1, p.Y + rdo.Height / 2 - g.MeasureString(rdo.Text, rdo.Font).Height / 2);
        }

        /// <summary>
        /// Print document event handler. Nothing special done yet.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">PrintEventArgs data.</param>
        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
        }

        /// <summary>
        /// Print document event handler. This function does the actual printing
        /// or preview work.  It draws the control to a memory bitmap and then sends
        /// the bitmap to the printer or preview dialog.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">PrintPageEventArgs data.</param>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PageSettings settings = m_printDocument.DefaultPageSettings;
            // Each PrintPage call redraws the control into a new bitmap of the control's size, so
            // the page shows the control as it is at print time.
            Bitmap bm = new Bitmap(m_parentControl.Width, m_parentControl.Height);
            Graphics dc = Graphics.FromImage(bm);
            DrawControl(dc, new Point(0, 0));
            // MarginBounds is in hundredths of an inch, so dividing by 100 gives inches to match
            // the Inch page unit set below. With 1-inch margins on an 8.5 by 11 page, the image is
            // placed at (1, 1) and is 6.5 by 9 inches.
            float XMarg = (e.MarginBounds.Left / 100.0f);
            float YMarg = (e.MarginBounds.Top / 100.0f);
            float XSize = (e.MarginBounds.Width / 100.0f);
            float YSize = (e.MarginBounds.Height / 100.0f);
            e.Graphics.PageUnit = GraphicsUnit.Inch;
            // The bitmap is stretched over the whole margin area, so its aspect ratio follows the
            // page rather than the control. HasMorePages is never set, so every job has one page.
            e.Graphics.DrawImage(bm, XMarg, YMarg, XSize, YSize);
            dc.Dispose();
            bm.Dispose();
        }


        /// <summary>
        /// Paints the specified .NET Framework control, together with its
        /// children, onto the provided graphics object.
        /// </summary>
        public static void PaintControlToGraphics(Control control, Graphics graphics)
        {
            // The constant names the WM_PRINT message; the flags below ask the window to paint its
            // client area, its non-client frame and its child windows.
            const int WM_PRINT = 791;
            const int PRF_CHILDREN = 0x0010;
            const int PRF_CLIENT = 0x0004;
            const int PRF_NONCLIENT = 0x0002;

            int flags = PRF_CHILDREN | PRF_CLIENT | PRF_NONCLIENT;

            // Reading Handle creates the window handle if the control does not have one yet.
            IntPtr hWnd = control.Handle;

            // The device context is borrowed from the Graphics and must be released before the
            // Graphics is used again, which is why ReleaseHdc directly follows the send.
            IntPtr hDc = graphics.GetHdc();
            Win32.SendMessage(hWnd, WM_PRINT, (int)hDc, flags);
            graphics.ReleaseHdc(hDc);
        }
    }
}
