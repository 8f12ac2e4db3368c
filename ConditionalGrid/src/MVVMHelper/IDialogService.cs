/*
 * Lets a view model show a dialog for a data object and get its result.
 */
namespace ConditionalGrid.MVVMHelper
{
    public interface IDialogService
    {
        // ViewModel passes an object as a parameter
        bool? ShowDialog<T>(T data) where T : class;
    }
}
