/*
 * Attached behaviour that makes an items control (the trigger tree) a drop target: while something
 * is dragged over it, the IDropTarget in its DataContext judges the item under the mouse (DragOver)
 * and takes the drop (Drop); the effect it answers is shown, and the adorner it asks for marks the
 * target item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        /// <summary>
        /// The default is false, and every change of the value runs OnIsDropTargetChanged, which
        /// turns the element into a drop target or back.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>
        /// A single adorner is shared by all drop targets, so at most one target item is marked at
        /// any time.
        /// </summary>
        private static Adorner s_adorner;

        public static bool GetIsDropTarget(UIElement element)
        {
            return (bool)element.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement element, bool value)
        {
            element.SetValue(IsDropTargetProperty, value);
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            // Detaching first means that setting true twice cannot subscribe the handlers twice.
            // DragEnter shares the DragOver handler, so the very first entry is judged as well.
            element.DragEnter -= DropTarget_DragOver;
            element.DragOver -= DropTarget_DragOver;
            element.DragLeave -= DropTarget_DragLeave;
            element.Drop -= DropTarget_Drop;
            if ((bool)e.NewValue)
            {
                element.DragEnter += DropTarget_DragOver;
                element.DragOver += DropTarget_DragOver;
                element.DragLeave += DropTarget_DragLeave;
                element.Drop += DropTarget_Drop;
            }
        }

        /// <summary>
        /// The item container under the mouse (the tree or list item), or null.
        /// </summary>
        private static FrameworkElement GetTargetContainer(DragEventArgs e)
        {
            DependencyObject d = e.OriginalSource as DependencyObject;
            while (d != null && !(d is TreeViewItem) && !(d is ListBoxItem))
            {
                // Non-visual elements such as text content are climbed through the logical tree,
                // because VisualTreeHelper only accepts visuals.
                d = (d is Visual) ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return d as FrameworkElement;
        }

        private static DropInfo CreateDropInfo(DragEventArgs e, out FrameworkElement container)
        {
            container = GetTargetContainer(e);
            // TargetItem is null when the mouse is not over any tree or list item.
            return new DropInfo(e.Data, container?.DataContext);
        }

        private static void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            // The handler is the DataContext of the element that carries the property, not of the
            // item under the mouse.
            IDropTarget handler = (sender as FrameworkElement)?.DataContext as IDropTarget;
            FrameworkElement container;
            DropInfo dropInfo = CreateDropInfo(e, out container);
            if (handler != null)
            {
                handler.DragOver(dropInfo);
            }
            // The old mark is cleared on every DragOver, so the adorner follows the mouse from
            // item to item.
            RemoveAdorner();
            if (dropInfo.DropTargetAdorner != null && container != null)
            {
                // A tree item adorns its header only, not its expanded children.
                TreeViewItem item = container as TreeViewItem;
                UIElement adorned = (item != null && item.Template != null)
                    ? (item.Template.FindName("PART_Header", item) as UIElement) ?? container
                    : container;
                // Without an adorner layer nothing is drawn, but the drop is still judged.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(adorned);
                if (layer != null)
                {
                    // The adorner type must have a constructor that takes one UIElement, or
                    // CreateInstance throws.
                    s_adorner = (Adorner)Activator.CreateInstance(dropInfo.DropTargetAdorner, adorned);
                    layer.Add(s_adorner);
                }
            }
            // Without a handler, Effects stays None, so the drop is refused.
            e.Effects = dropInfo.Effects;
            // Marking the event handled stops it from bubbling on to outer drop targets.
            e.Handled = true;
        }

        private static void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            e.Handled = true;
        }

        private static void DropTarget_Drop(object sender, DragEventArgs e)
        {
            // The mark is removed before the handler runs, so it is gone even if Drop throws.
            RemoveAdorner();
            IDropTarget handler = (sender as FrameworkElement)?.DataContext as IDropTarget;
            FrameworkElement container;
            DropInfo dropInfo = CreateDropInfo(e, out container);
            if (handler != null)
            {
                handler.Drop(dropInfo);
            }
            e.Handled = true;
        }

        private static void RemoveAdorner()
        {
            if (s_adorner != null)
            {
                // The null check on the layer covers an adorned element that has already left the
                // visual tree.
                AdornerLayer.GetAdornerLayer(s_adorner.AdornedElement)?.Remove(s_adorner);
                s_adorner = null;
            }
        }
    }
}
