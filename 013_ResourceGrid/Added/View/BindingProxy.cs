// Own code: hands the view's DataContext (the ResourceGridViewModel) to the grid's field labels, which
// are not in the visual tree and so have no DataContext of their own.
using System.Windows;

namespace ResourceGrid.View
{
    /// <summary>
    /// A Freezable in a resource dictionary inherits the DataContext of the element that holds it, so
    /// Data follows the view model set on the view.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "Data", typeof(object), typeof(BindingProxy));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
