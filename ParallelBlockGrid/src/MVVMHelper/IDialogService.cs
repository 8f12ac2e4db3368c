/*
 * Contract for showing a dialog for any reference-type data object, returning a nullable result.
 */
namespace ParallelBlockGrid.MVVMHelper
{
    public interface IDialogService
    {
        bool? ShowDialog<T>(T data) where T : class;
    }
}
