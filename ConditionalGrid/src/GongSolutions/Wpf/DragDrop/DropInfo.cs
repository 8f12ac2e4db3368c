/*
 * The part's own drop support for the IDropTarget/IDragSource interfaces beside it (the drag-and-drop
 * library they come from is not available here). DropInfo describes a drag over a drop target: the
 * dragged data, the item under the mouse, and what the handler answers (the effect and the adorner
 * that marks the target).
 */
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DropInfo
    {
        public DropInfo(object data, object targetItem)
        {
            Data = data;
            TargetItem = targetItem;
        }

        /// <summary>
        /// The dragged data object (a System.Windows.DataObject).
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// The data item of the tree or list item under the mouse, or null.
        /// </summary>
        public object TargetItem { get; private set; }

        /// <summary>
        /// Adorner type that marks the target item (see DropTargetAdorners); null marks nothing.
        /// </summary>
        public Type DropTargetAdorner { get; set; }

        /// <summary>
        /// Answer of the handler; None refuses the drop.
        /// </summary>
        public DragDropEffects Effects { get; set; } = DragDropEffects.None;
    }

    /// <summary>
    /// What IDragSource.StartDrag receives. No drag source in this part implements IDragSource.
    /// </summary>
    public class DragInfo
    {
    }
}
