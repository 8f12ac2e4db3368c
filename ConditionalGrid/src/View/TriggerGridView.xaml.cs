/*
 * Code-behind of the trigger set grid: its view model and the edit commands the control routes to it
 * while the focus is inside it.
 */
using ConditionalGrid.Model;
using Infragistics.Windows.DataPresenter;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace ConditionalGrid.View
{
    public partial class TriggerGridView : UserControl
    {
        public TriggerGridView()
        {
            InitializeComponent();
        }

        public TriggerGridViewModel ViewModel
        {
            // Gives null when the DataContext is unset or of another type, so callers must check
            // for null before using the view model.
            get { return DataContext as TriggerGridViewModel; }
            set { DataContext = value; }
        }

        public void OnEditUndo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Undo);
        }

        public bool OnUpdateEditUndo()
        {
            // Asks the grid's Undo command whether it can run with m_grid as its target, so the
            // caller can enable or disable Undo to match. OnUpdateEditRedo does the same for Redo.
            return DataPresenterCommands.Undo.CanExecute(null, m_grid);
        }

        public void OnEditRedo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Redo);
        }

        public bool OnUpdateEditRedo()
        {
            return DataPresenterCommands.Redo.CanExecute(null, m_grid);
        }

        public void OnEditSelectAllCells()
        {
            // Cells of every data record are gathered first, so the old selection is cleared and
            // the new one is added in one AddRange call.
            List<Cell> listCells = new List<Cell>();
            try
            {
                // The wait cursor shows while the cells are collected; the finally block resets
                // Cursor to null even if selecting throws.
                Cursor = Cursors.Wait;
                foreach (Record record in m_grid.Records)
                {
                    // Records that are not DataRecord give null here and add no cells.
                    DataRecord dataRecord = record as DataRecord;
                    if (dataRecord != null)
                    {
                        listCells.AddRange(dataRecord.Cells);
                    }
                }
                m_grid.SelectedItems.Cells.Clear();
                m_grid.SelectedItems.Cells.AddRange(listCells.ToArray());
            }
            finally
            {
                Cursor = null;
            }
        }

        public void OnNextPane()
        {
            // Moves to the next cell as the Tab key would; OnPrevPane moves back the same way.
            m_grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
        }

        public void OnPrevPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
        }
    }
}
