namespace ParallelBlockGrid.Model
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;

    using ParallelBlockGrid.Model.FlowTable;

    /// <summary>
    /// BusinessObject (For DataGrid, etc) representing one row of
    /// the transient table.
    /// </summary>
    public class TransientRow : BusinessEntity,
        ICloneable
    {
        /// <summary>
        /// Strings for the DataGrid column bindings
        /// </summary>
        public const string DateProperty = "Date";
        public const string ActivePercentageProperty = "ActivePercentage";
        public const string ActiveRateProperty = "ActiveRate";

        /// <summary>
        /// The GridViewModel that owns this row list
        /// </summary>
        protected TransientGridViewModel _vmOwner;

        /// <summary>
        /// Get the ParallelBlock of this row.
        /// </summary>
        protected ParallelBlock _block;
        public ParallelBlock Block
        {
            get
            {
                return _block;
            }
        }

        /// <summary>
        /// Get the TransientGridViewModel of this row.
        /// </summary>
        public TransientGridViewModel GridViewModel
        {
            get
            {
                return _vmOwner;
            }
        }

        /// <summary>
        /// Denotes whether this row is at the block start time.
        /// </summary>
        protected bool _bIsStartTimeRow;
        /// <summary>
        /// Only the start-time row pushes edits back into the ParallelUnit, and its date cannot be
        /// edited.
        /// </summary>
        public bool IsStartTimeRow { 
            get
            {
                return _bIsStartTimeRow;
            }
            set
            {
                _bIsStartTimeRow = value;
            }
        }

        public bool AllowDateEdit
        {
            get
            {
                return !IsStartTimeRow;
            }
        }

        /// <summary>
        /// Date of this row.
        /// </summary>
        [DisplayName("Date")]
        public DateTime Date
        {
            get
            {
                return this._dtDate;
            }
            set
            {
                // Changing a date can alter the next transient time of other rows, so every row's
                // ActiveRate is refreshed, plus the block's.
                if (value != this.Date)
                {
                    this._dtDate = value;

                    this.OnNotifyPropertyChanged(DateProperty);

                    // notify ActiveRate changes on all rows to handle a lookbehind
                    foreach (TransientRow row in this._vmOwner)
                    {
                        row.OnNotifyPropertyChanged(ActiveRateProperty);
                    }
                    this._block.OnNotifyPropertyChanged(ActiveRateProperty);
                }
            }
        }
        protected DateTime _dtDate = DateTime.Now;

        /// <summary>
        /// Reads only; collection of TransientUnitEntry objects
        /// </summary>
        private BindingList<TransientRowUnit> _childUnits = new BindingList<TransientRowUnit>();
        public BindingList<TransientRowUnit> ParallelUnits
        {
            get
            {
                return this._childUnits;
            }
            set
            {
                // Compares references only; assigning the same list object raises no notification.
                if (object.ReferenceEquals(value, this._childUnits) == false)
                {
                    this._childUnits = value;
                    this.OnNotifyPropertyChanged("ParallelUnits");
                }
            }
        }

        /// <summary>
        /// ReadOnly string representing what percent this _block is active in this _row.
        /// </summary>
        public string ActivePercentage
        {
            get
            {
                // Computed on every read; error text is set only as a side effect of reading
                // ActiveRate.
                return CalculateActivePercentage();
            }
        }

        /// <summary>
        /// ReadOnly calculation represent what rate this block is actively seeing.
        /// </summary>
        public string ActiveRate
        {
            get
            {
                return CalculateActiveRate();
            }
        }

        // private members
        protected string _strActiveRateErr = "";
        protected string _strActivePerErr = "";

        /// <summary>
        /// Default Ctor.
        /// </summary>
        public TransientRow()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="vmOwner">The GridViewModel that owns this row (setting readonly props on this library object gets messy)</param>
        /// <param name="bIsStartTimeRow">An initialized value for IsStartTimeRow</param>
        /// <param name="block">The ParallelBlock this row will represent.</param>
        public TransientRow(TransientGridViewModel vmOwner, bool bIsStartTimeRow, ParallelBlock block)
        {
            // The two-argument style owner and block must be set; the default constructor leaves
            // them null, and Date, ActivePercentage and ActiveRate then throw.
            this._vmOwner = vmOwner;
            this._block = block;
            this._bIsStartTimeRow = bIsStartTimeRow;
        }

        /// <summary>
        /// Triggers the IPropertyChanged for the date.
        /// </summary>
        public void TriggerUpdateToGUI()
        {
            this.OnNotifyPropertyChanged("Date");
        }

        /// <summary>
        /// Clones this row and its children.
        /// </summary>
        /// <returns>Returns a deep copy of this row and its child rows.</returns>
        public object Clone()
        {
            TransientRow newRow = new TransientRow(_vmOwner, _bIsStartTimeRow, this._block);
            // Setting Date on the clone notifies every row of the owner, even though the clone is
            // not in the list yet.
            newRow.Date = Date;

            // Populate the new TransientRow with a deep copy of the UnitEntries
            foreach (TransientRowUnit unitEntry in ParallelUnits)
            {
                TransientRowUnit newEntry = unitEntry.Clone() as TransientRowUnit;

                // Child units are relinked to the new row, otherwise their Rate setter would
                // update the source row.
                newEntry.Row = newRow;
                newRow.ParallelUnits.Add(newEntry);

                // The Datagrid data binding for the Column will update on the active PU,
                // but nothing will appear on the dragged clone.  
                newEntry.Unit.GridTransients.Add(newEntry);
            }

            return newRow;
        }

        /// <summary>
        /// Used in conjunction with GetColumnErrorString(string) to disply to the user why there might be an error with
        /// the data they have entered.  Can return an empty/nothing to throw no error string.
        /// </summary>
        /// <param name="strColumnName">The name of the column we want to inspect for an error.</param>
        /// <returns></returns>
        public override string GetColumnErrorString(string strColumnName)
        {
            string result = "";
            if (ActivePercentageProperty == strColumnName)
            {
                return _strActivePerErr;
            }
            if (ActiveRateProperty == strColumnName)
            {
                return _strActiveRateErr;
            }
            return result;
        }

        /// <summary>
        /// Returns an error for the row when no unit is active,
        /// or the error found for the active rate.
        /// </summary>
        /// <returns></returns>
        public override string GetRowErrorString()
        {
            string result = "";

            // Only units in Active mode count; a row where all are Passive is an error.
            int nActiveUnits = (from u in ParallelUnits
                                where (int)(ParallelUnit.UnitModeType.eActive) == u.ModeTypeInt
                                select u).Count();

            if (nActiveUnits < 1)
            {
                result = "A parallel block requires at least one active unit at all times.";
            }
            else if (!string.IsNullOrWhiteSpace(_strActiveRateErr))
            {
                result = _strActiveRateErr;
            }
            return result;
        }

        /// <summary>
        /// Calculates the total PC value for this TransientRow
        /// </summary>
        /// <returns>A calculation of the total ActivePercentage value in a TransientRow Object</returns>
        protected string CalculateActivePercentage()
        {
            string result = "";

            double dTotalPercentage = 0;
            double dRate = 0;
            double parallelCapPer = 0;

            //Determine how much 1 Percent is when block is at its capacity
            if (0.0 != _block.VolumetricCapacity)
            {
                parallelCapPer = 100 / (_block.VolumetricCapacity);
            }

            var getAllActive = (from u in this.ParallelUnits
                                where (int)(ParallelUnit.UnitModeType.eActive) == u.ModeTypeInt
                                select u);

            foreach (var o in getAllActive)
            {
                //R1 (PC)
                dRate = o.Rate;

                // Rates already in percent are added as they are; any other format is treated as
                // an amount and scaled.
                if ((ParallelUnit.RateFormatType.ePercentage) != (o.Unit.RateFormat))
                {
                    dRate = dRate * parallelCapPer;
                }

                dTotalPercentage += dRate;
            }
            // Up to four decimals, e.g. 37.5 shows "37.5%".
            result = dTotalPercentage.ToString("0.####") + "%";
            return result;
        }

        /// <summary>
        /// Calculates the total Active Rate for this given time step
        /// </summary>
        /// <returns>A string representing block capacity in units at this time.</returns>
        protected string CalculateActiveRate()
        {
            string result = "";
            double dTotalBlockRateActive = 0.0;
            double tempBlockRate = 0.0;
            double capPer = 0.0;

            // Errors are cleared on each read and set again only if the check below fails, so they
            // reflect the last ActiveRate read.
            _strActiveRateErr = "";
            _strActivePerErr = "";

            // One percent of capacity in block units, e.g. capacity 200 gives 2, so a 30% rate
            // adds 60.
            capPer = _block.VolumetricCapacity / 100.0;

            var getAllActive = (from u in this.ParallelUnits
                                where (int)(ParallelUnit.UnitModeType.eActive) == u.ModeTypeInt
                                select u);

            foreach (var o in getAllActive)
            {
                //Convert percentage to BBL/Day
                tempBlockRate = o.Rate;

                // Only eVolume rates are taken as-is here, while CalculateActivePercentage tests
                // for ePercentage; any third format is scaled in one method and not the other.
                if (ParallelUnit.RateFormatType.eVolume != o.Unit.RateFormat)
                {
                    tempBlockRate = (tempBlockRate * capPer);
                }

                dTotalBlockRateActive = dTotalBlockRateActive + tempBlockRate;
            }

            //dTotalBlockRateActive == Block Capacity in this time step
            result = string.Format("{0} {1}/{2}", dTotalBlockRateActive.ToString("0.####"), this._block.VolumeUnits, this._block.TimeUnits);

            // The check covers the interval from this row's date up to the next row's time.
            DateTime dtNextBlockChange = _vmOwner.GetNextTransientTime(this);

            #region determine what unit rate to compare against 

            string strName = "";
            FlowProductVM flow = null;
            int nFlowProductCol = 0;
            // Nested blocks are checked against column 0 of the enclosing unit's table, others
            // against the block's referenced phase column.
            if (this._block.IsNested == true)
            {
                flow = _block.EnclosingUnitRatesTable;
                strName = "enclosing unit";
                nFlowProductCol = 0;
            }
            else
            {
                flow = _block.PhaseFlowTable;
                strName = "phase";
                nFlowProductCol = this._block.PhaseFlowTableRefCol;
            }

            #endregion

            if (null != flow)
            {
                double dThresholdBlockRate;

                // Tolerance is applied to the total before comparison so small rounding
                // differences do not count as errors.
                double dAdjustedTotalBlockRateActive = ParallelBlock.GetBlockCapacityWithValidationTolerance(dTotalBlockRateActive);
                bool bDoesValueExceedThreshold = flow.DoesValueExceedThreshold(Date, dtNextBlockChange, nFlowProductCol, dAdjustedTotalBlockRateActive, out dThresholdBlockRate);

                // Retries the same interval shifted one hour earlier; an error is reported only if
                // both windows fail.
                if (bDoesValueExceedThreshold == true)
                {
                    // one more opportunity to find the error, looking back
                    DateTime dateStart = Date + new TimeSpan(-1, 0, 0);  // look back 1 hour
                    DateTime dtNextBlockChange2 = dtNextBlockChange + new TimeSpan(-1, 0, 0);  // look back 1 hour
                    bDoesValueExceedThreshold = flow.DoesValueExceedThreshold(dateStart, dtNextBlockChange2, nFlowProductCol, dAdjustedTotalBlockRateActive, out dThresholdBlockRate);
                }
                if (true == bDoesValueExceedThreshold)
                {
                    this._strActiveRateErr = string.Format("Error: Active Block Capacity appears to be below the {0} capacity of {1} {2}/{3} on or after this time.",
                                                            strName,
                                                            string.Format("{0:0.#####}", dThresholdBlockRate),
                                                            this._block.VolumeUnits,
                                                            this._block.TimeUnits);

                    double dThresholdBlockPercent = 0.0;
                    // A zero capacity leaves the percent threshold at 0 instead of dividing by
                    // zero.
                    if (0.0 != capPer)
                    {
                        dThresholdBlockPercent = dThresholdBlockRate / capPer ;
                    }

                    this._strActivePerErr = string.Format("Error: Active Block Capacity appears to be below the {0} capacity of {1}% on or after this time.",
                                                            strName,
                                                            string.Format("{0:0.#####}", dThresholdBlockPercent));

                    // Notifies the percentage column so its error message is shown too.
                    this.OnNotifyPropertyChanged(ActivePercentageProperty, false);
                }
            }
            return result;
        }
    }
}
