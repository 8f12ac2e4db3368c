/*
 * The adorners a drop handler can ask for: Highlight draws a frame around the target item.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        /// <summary>
        /// This returns a type, not an instance; DragDrop creates the adorner around the target
        /// item when a handler picks it.
        /// </summary>
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }
    }

    public class DropTargetHighlightAdorner : Adorner
    {
        private static readonly Pen s_pen = new Pen(SystemColors.HighlightBrush, 2.0);

        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Not hit-testable, so the frame never takes the mouse from the item below it and the
            // drag keeps reaching that item.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The 2-pixel pen is centred on the element's edge, so half of the stroke falls
            // outside its bounds.
            drawingContext.DrawRectangle(null, s_pen, new Rect(AdornedElement.RenderSize));
        }
    }
}
