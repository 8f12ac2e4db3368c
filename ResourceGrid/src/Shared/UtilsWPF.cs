/*
 * Walks up the WPF visual tree from an element and returns the nearest ancestor of type T, or null
 * once the root is passed without a match; the starting element itself is never tested.
 */
using System.Windows;
using System.Windows.Media;

namespace ResourceGrid.Shared
{
    public class UtilsWPF
    {
        #region Methods

        #region Other

        #region FindVisualParent

        public static T FindVisualParent<T> ( DependencyObject child ) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent ( child );

            // Not found
            if ( parent == null )
            {
                return null;
            }

            // Found
            if ( parent is T foundParent )
            {
                return foundParent;
            }

            return FindVisualParent<T> ( parent );
        }

        #endregion FindVisualParent

        #endregion Other

        #endregion Methods
    }
}
