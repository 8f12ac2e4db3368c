/*
 * Walks up the WPF visual tree from an element to find its nearest ancestor of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace ConditionalGrid.Shared
{
    public class UtilsWPF
    {
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Get parent element

            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // Reaching the root without a match returns null; the starting element itself is never
            // tested, only its ancestors.
            if (parentObject == null)
                return null;

            T parent = parentObject as T;
            if (parent != null)
                return parent;

            // We didn't find a parent of type T on this iteration, so continue to move up the visual tree

            return FindVisualParent<T>(parentObject);
        }
    }
}
