/*
 * Holds one row per distinct change date of the selected parallel block, and each row has one cell
 * per unit giving that unit's rate, mode and status at that date. A reload comes from the grid
 * view model's block-selected event, which is hooked in the constructor, or from a direct call to
 * InitializeFromParallelBlock. The reload clears the list, has each unit pull its transient data,
 * and rebuilds the rows. Each cell object is shared between its row and its unit's GridTransients
 * list, so editing code must keep both in step. System start and end dates are read through the
 * grid view model and default to 0 when there is none.
 */
namespace ParallelBlockGrid.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Being a BindingList, it reports row additions and removals through ListChanged, while
    /// PropertyChanged carries whole-model refreshes.
    /// </summary>
    public class TransientGridViewModel : BindingList<TransientRow>, INotifyPropertyChanged
    {
        protected ParallelBlockGridCtrl _ownerCtrl;
        protected ParallelBlockGridViewModel _vmParallelBlockGrid;
        protected ParallelBlock _block;
        /// <summary>
        /// Set true for the whole of a reload and cleared in its finally block.
        /// </summary>
        protected bool _bSuppressGUIUpdates;
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged Members
        public ParallelBlock Block { get { return _block; } }
        public bool SuppressGUIUpdates { get { return _bSuppressGUIUpdates; } set { _bSuppressGUIUpdates = value; } }
        public bool SingleParallelBlockViewMode
        {
            get
            {
                // A missing grid view model gives null, and null == 1 is false, so the result is
                // true only when exactly one block is present.
                return (_vmParallelBlockGrid?.Count == 1);
            }
        }
        public int NumUnitColsRequired
        {
            get
            {
                return (_vmParallelBlockGrid?.NumUnitColsRequired ?? 0);
            }
        }
        public int SystemStartYear
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemStartYear ?? 0);
            }
        }
        public int SystemStartMonth
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemStartMonth ?? 0);
            }
        }
        public int SystemStartDay
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemStartDay ?? 0);
            }
        }
        public int SystemEndYear
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemEndYear ?? 0);
            }
        }
        public int SystemEndMonth
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemEndMonth ?? 0);
            }
        }
        public int SystemEndDay
        {
            get
            {
                return (_vmParallelBlockGrid?.SystemEndDay ?? 0);
            }
        }
        public DateTime SystemEndTime
        {
            get
            {
                // The fallback is January 1, one hundred years after the start year; a start year
                // of 2020 gives 2120-01-01.
                return _vmParallelBlockGrid?.SystemEndTime ?? new DateTime(SystemStartYear + 100, 1, 1);
            }
        }
        public List<string> UnitModes { get { return UnitModeCollection.GetUnitModes(); } }

        #region Construction
        public TransientGridViewModel(ParallelBlockGridCtrl ownerCtrl, ParallelBlockGridViewModel vmParallelBlockGrid)
        {
            // Add, Remove and Clear then raise ListChanged for the bound grid, and AllowNew lets
            // the grid create rows.
            RaiseListChangedEvents = true;
            AllowNew = true;

            _ownerCtrl = ownerCtrl;
            _vmParallelBlockGrid = vmParallelBlockGrid;
            if (_vmParallelBlockGrid != null)
            {
                // Selecting a block in the grid view model now rebuilds this list through the
                // handler below.
                _vmParallelBlockGrid.HookUpTheSingletonParallelBlockSelectedHandler(new Action<object, ParallelBlockGridViewModel.ParallelBlockEventArgs>(m_vmParallelBlockGrid_ParallelBlockSelected));
            }
        }
        #endregion Construction

        #region Event Handlers
        private void m_vmParallelBlockGrid_ParallelBlockSelected(object sender, ParallelBlockGridViewModel.ParallelBlockEventArgs e)
        {
            try
            {
                // A selection with no target leaves the current rows untouched.
                if (e.ParallelBlockTarget != null)
                {
                    InitializeFromParallelBlock(e.ParallelBlockTarget);
                }
            }
            catch (Exception exc)
            {
                // Errors are traced and shown but never rethrown, so a failed reload does not
                // escape the selection event.
                Trace.WriteLine(exc.Message + exc.StackTrace);
                System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            }
        }
        #endregion Event Handlers

        #region Methods
        protected void OnPropertyChanged(string strPropertyName)
        {
            // An empty property name tells WPF bindings that every property of this model has
            // changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }
        public void InitializeFromParallelBlock(ParallelBlock block)
        {
            try
            {
                _bSuppressGUIUpdates = true;
                _block = block;
                // The block's rates table is refreshed before any unit state is read from it.
                _block.RefreshEnclosingUnitRatesTableIfAncestorPBInternal();

                Clear();

                // Initialize each unit contained in the parallelblock by retrieving its configuration and transient data from the GUI.
                foreach (ParallelUnit unit in block.ParallelUnits)
                {
                    // Each unit pulls its data before GetStateAtTime runs below, and its
                    // GridTransients is replaced so cells from an earlier load are dropped.
                    unit.RequestTransientDataFromGUI();
                    // Populate the ParallelUnit's GridTransients with all transients data for that unit in this block
                    unit.GridTransients = new List<TransientRowUnit>();
                }

                // Without a grid view model the year, month and day are 0, which DateTime rejects
                // with ArgumentOutOfRangeException, ending in the catch below.
                DateTime dtStartTime = new DateTime(SystemStartYear, SystemStartMonth, SystemStartDay, 0, 0, 0);
                // Rows are added in the order of this list, one per returned date.
                List<DateTime> pblockinfluenceTimes = block.GetDistinctTransientTimesAcrossAllUnits(dtStartTime);
                bool bFirstRow = true;
                foreach (DateTime pblockChangeDate in pblockinfluenceTimes)
                {
                    // Only the first row is built with the start-time flag set.
                    TransientRow row = new TransientRow(this, bFirstRow, block)
                    {
                        Date = pblockChangeDate
                    };

                    foreach (ParallelUnit unit in block.ParallelUnits)
                    {
                        TransientRowUnit rowUnit = new TransientRowUnit(unit)
                        {
                            Row = row
                        };
                        double rate;
                        ParallelUnit.UnitModeType modeType;
                        ParallelUnitTransient.StatusType status;
                        // Each unit's state is taken as of this row's date, measured from the
                        // system start.
                        unit.GetStateAtTime(pblockChangeDate, dtStartTime, out rate, out modeType, out status);
                        rowUnit.Rate = rate;
                        rowUnit.Status = status;
                        rowUnit.ModeType = modeType;

                        // The same cell object goes into the row and into the unit's list, so an
                        // edit made through either one is seen by both.
                        row.ParallelUnits.Add(rowUnit);

                        // Populate the ParallelUnit's GridTransients with all transients data for that unit in this block (may be used by other GUIs, e.g. unit transients GUI).
                        unit.GridTransients.Add(rowUnit);
                    }
                    if (bFirstRow)
                    {
                        bFirstRow = false;
                    }

                    Add(row);
                }

                _block.TransientsModel = this;  // *before* triggers changed notification for "ActiveRate" below
                // After this model has been populated, ensure that the parallelblock dependancy properties are notified to update the GUI
                Task.Factory.StartNew(() =>
                {
                    // This runs in a task queued on the caller's synchronization context, so it
                    // fires only after this method returns and after the finally block has cleared
                    // the suppress flag.
                    _block.OnNotifyPropertyChanged("ActiveRate", true);  // The active rate must be notified as it is the value displayed/edited by the parallel block props editor
                    OnPropertyChanged(string.Empty);
                }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            }
            finally
            {
                // The flag is cleared even when the reload throws, so later edits are not left
                // suppressed.
                _bSuppressGUIUpdates = false;
            }
        }
        #region Transient Row Editing
        public TransientRow InitializeNewTransientRow()
        {
            TransientRow newRow = null;
            TransientRow lastRow = null;

            try
            {
                // An empty list, or a null last row, makes this return null.
                if (Count > 0)
                {
                    lastRow = this[Count - 1];
                    if (lastRow != null)
                    {
                        // The clone keeps the last row's unit values, so the new row starts as a
                        // copy of the final state.
                        newRow = (TransientRow)lastRow.Clone();
                        newRow.IsStartTimeRow = false;  // The newly added row is never a start time row.
                        // The time of day is dropped and one year added, so 2030-06-15 14:00
                        // becomes 2031-06-15 00:00, and AddYears turns February 29 into February
                        // 28.
                        newRow.Date = lastRow.Date.Date.AddYears(1);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            }
            return newRow;
        }
        public TransientRow AddNewTransientRow()
        {
            TransientRow newRow = InitializeNewTransientRow();
            if (newRow != null)
            {
                Add(newRow);
            }
            return newRow;
        }
        public void PostCommandToCommandSource(uint cmdID)
        {
            try
            {
                // Does nothing when there is no owner control.
                _ownerCtrl?.PostCommandToCommandSource(cmdID);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            }
        }
        public DateTime GetNextTransientTime(TransientRow row)
        {
            // The next row's date ends this row's span; the last row, or a row not in the list,
            // runs until SystemEndTime. With rows dated 2020 and 2025, the 2020 row gets 2025 and
            // the 2025 row gets SystemEndTime.
            DateTime time = SystemEndTime;
            int idx = IndexOf(row);
            if (idx >= 0 && idx < Count - 1)
            {
                TransientRow nextRow = this[idx + 1];
                if (nextRow != null)
                {
                    time = nextRow.Date;
                }
            }
            return time;
        }
        public void TriggerPropertyChangedForUnitRates(ParallelUnit unit)
        {
            foreach (TransientRow row in this)
            {
                // Units are matched by reference, and rows without a cell for that unit are
                // skipped.
                TransientRowUnit rowUnit = row.ParallelUnits.FirstOrDefault(u => (u.Unit == unit));
                rowUnit?.OnNotifyPropertyChanged("Rate", true);
            }
        }
        // Remove a row from the model, and make sure all ParallelUnits no longer reference TransientRowUnits from that row.
        public void DeleteTransientRow(TransientRow transientRow)
        {
            try
            {
                // Cells are matched by row reference, and this walks the units of the block from
                // the last reload.
                foreach (ParallelUnit unit in _block.ParallelUnits)
                {
                    TransientRowUnit rowUnit = unit.GridTransients.FirstOrDefault(u => (u.Row == transientRow));
                    if (rowUnit != null)
                    {
                        unit.GridTransients.Remove(rowUnit);
                    }
                }
                // BindingList.Remove raises ListChanged when the row is present and does nothing
                // otherwise.
                Remove(transientRow);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            }
        }
        #endregion Transient Row Editing
        #endregion Methods
    }
}
