/*
 * Tells the hosting view model which tree item has become selected.
 */
using System.Windows;


namespace ConditionalGrid.Model
{
    public interface ITreeHostingViewModel
    {
        void NewSelectedTreeItem(TreeCompatibleBusinessEntity selectedItem);
    }
}
