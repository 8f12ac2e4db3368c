/*
 * Holds the choices of an insert-series dialog: a start date, how many rows to insert, and a step
 * between rows given as a count of a time unit. The constructor builds the fixed list of unit
 * choices for a combo box. Each property setter notifies the view only when the value changes. The
 * OK command records that OK was pressed before asking the dialog to close, so a caller can tell
 * confirmation from any other close.
 */
namespace FlowGrid.ViewModel
{
    using System;
    using System.Collections.Generic;
    using FlowGrid.MVVMHelper;
    using System.Windows.Input;

    /// <summary>
    /// Entry of the step unit combo box
    /// </summary>
    public class StepUnitComboEntry
    {
        /// <summary>
        /// This is the enum value a combo box binds to, paired with the display text below.
        /// </summary>
        public InsertSeriesViewModel.StepUnits StepUnitValue
        {
            get;
            set;
        }

        public string StepUnitDisplay
        {
            get;
            set;
        }
    }

    /// <summary>
    /// View model for the insert series dialog
    /// </summary>
    public class InsertSeriesViewModel : ViewModelBase
    {
        /// <summary>
        /// Unit of time in which to insert data
        /// </summary>
        public enum StepUnits
        {
            eHour,
            eDay,
            eWeek,
            eMonth,
            eYear
        }

        #region DATA
        protected bool _bOKClicked = false;

        /// <summary>
        /// The defaults give one row stepped by one year; StartDate stays default(DateTime) until
        /// it is set.
        /// </summary>
        protected StepUnits _stepUnits = StepUnits.eYear;
        protected DateTime _dtStartDate;
        protected int _nNumRows = 1;
        protected int _nStepValue = 1;

        protected IList<StepUnitComboEntry> _listStepUnitEntries;
        #endregion

        #region PROPERTIES
        public DateTime StartDate
        {
            get
            {
                return (_dtStartDate);
            }
            set
            {
                if (StartDate != value)
                {
                    _dtStartDate = value;
                    OnNotifyPropertyChanged("StartDate");
                }
            }
        }

        public StepUnits StepUnitsProp
        {
            get
            {
                return (_stepUnits);
            }
            set
            {
                if (StepUnitsProp != value)
                {
                    _stepUnits = value;
                    OnNotifyPropertyChanged("StepUnitsProp");
                }
            }
        }

        public int NumRows
        {
            get
            {
                return (_nNumRows);
            }
            set
            {
                if (NumRows != value)
                {
                    _nNumRows = value;
                    OnNotifyPropertyChanged("NumRows");
                }
            }
        }

        public int StepValue
        {
            get
            {
                return (_nStepValue);
            }
            set
            {
                if (StepValue != value)
                {
                    _nStepValue = value;
                    OnNotifyPropertyChanged("StepValue");
                }
            }
        }

        public IList<StepUnitComboEntry> StepUnitEntries
        {
            get
            {
                return (_listStepUnitEntries);
            }
        }

        /// <summary>
        /// Only OnOK sets this, and nothing resets it, so it reads true after OK and false if the
        /// dialog was closed any other way.
        /// </summary>
        public bool OKClicked
        {
            get
            {
                return (_bOKClicked);
            }
        }
        #endregion

        #region Commands
        private DelegateCommand _cmdOK;
        public ICommand OKCommand
        {
            get
            {
                if (null == _cmdOK)
                {
                    // No can-execute predicate is given, so OK is enabled whatever values have
                    // been entered.
                    _cmdOK = new DelegateCommand((param) => OnOK());
                }
                return _cmdOK;
            }
        }

        protected void OnOK()
        {
            _bOKClicked = true;

            OnRequestClose();
        }
        #endregion

        #region ctor
        public InsertSeriesViewModel()
        {
            // Entries run from Year down to Hour, the reverse of the enum's declaration order, so
            // the combo follows this list order rather than the enum's numeric values.
            _listStepUnitEntries = new List<StepUnitComboEntry>();
            _listStepUnitEntries.Add(new StepUnitComboEntry { StepUnitValue = StepUnits.eYear, StepUnitDisplay = "Year" });
            _listStepUnitEntries.Add(new StepUnitComboEntry { StepUnitValue = StepUnits.eMonth, StepUnitDisplay = "Month" });
            _listStepUnitEntries.Add(new StepUnitComboEntry { StepUnitValue = StepUnits.eWeek, StepUnitDisplay = "Week" });
            _listStepUnitEntries.Add(new StepUnitComboEntry { StepUnitValue = StepUnits.eDay, StepUnitDisplay = "Day" });
            _listStepUnitEntries.Add(new StepUnitComboEntry { StepUnitValue = StepUnits.eHour, StepUnitDisplay = "Hour" });
        }
        #endregion
    }
}
