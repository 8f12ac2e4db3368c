namespace ParallelBlockGrid.Model
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    using ParallelBlockGrid.Model.FlowTable;

    /// <summary>
    /// BusinessEntity object representing one cell of the
    /// actual transient table.
    /// </summary>
    public class TransientRowUnit : BusinessEntity,
        ICloneable
    {
        public const string StatusProperty = "Status";
        public const string RateProperty = "Rate";
        public const string RateForegroundBrushProperty = "RateForegroundBrush";
        public const string RateFontStyleProperty = "RateFontStyle";
        public const string ModeTypePropProperty = "ModeTypeProp";
        public const string ModeTypeIntProperty = "ModeTypeInt";

        /// <summary>
        /// Not used in this file.
        /// </summary>
        protected bool _bLoadingFromXML;

        /// <summary>
        /// Reflects the ParallelUnit of this entry.
        /// </summary>
        protected ParallelUnit _unit;
        public ParallelUnit Unit
        {
            get
            {
                return this._unit;
            }
        }

        /// <summary>
        /// Reflects the correct row.
        /// </summary>
        protected TransientRow _row;
        public TransientRow Row
        {
            get
            {
                return this._row;
            }
            set
            {
                this._row = value;
            }
        }

        #region Properties
        /// <summary>
        /// Specifies the Status this Entry is in.
        /// </summary>
        protected ParallelUnitTransient.StatusType _status = ParallelUnitTransient.StatusType.eInvalid;
        [DisplayName("Status")]
        public ParallelUnitTransient.StatusType Status
        {
            get
            {
                return this._status;
            }
            set
            {
                if (value != this.Status)
                {
                    this._status = value;
                    this.OnNotifyPropertyChanged(TransientRowUnit.StatusProperty);
                }
            }
        }

        /// <summary>
        /// Sets the rate (which can be a percentage or actual amount)
        /// for this respective UnitTransient Entry
        /// </summary>
        protected double _fRate;
        [DisplayName("Rate")]
        public double Rate
        {
            get
            {
                return this._fRate;
            }
            set
            {
                if (value != this.Rate)
                {
                    this._fRate = value;

                    // only set the rate to the unit when this table entry is in the start time row.
                    if (this._row.IsStartTimeRow == true)
                    {
                        this._unit.Rate = value;
                    }
                    this.OnNotifyPropertyChanged(TransientRowUnit.RateProperty);
                    // Row totals and errors depend on every cell's rate, so both computed columns
                    // are refreshed.
                    this._row.OnNotifyPropertyChanged(TransientRow.ActiveRateProperty, false);
                    this._row.OnNotifyPropertyChanged(TransientRow.ActivePercentageProperty, false);

                    // The owner can be null for rows built with the default constructor; _row
                    // itself must be set before Rate is assigned or this throws.
                    if ( null != this._row.GridViewModel )
                    {
                        this._row.GridViewModel.TriggerPropertyChangedForUnitRates(this._unit);
                    }
                    this._row.TriggerUpdateToGUI();
                    if (this._row.IsStartTimeRow == true)
                    {
                        this._unit.Block.OnNotifyPropertyChanged( TransientRow.ActiveRateProperty);
                    }
                }
            }
        }

        /// <summary>
        /// To denote if an entry enter's a certain UnitModeType color it appears differently.
        /// </summary>
        public SolidColorBrush RateForegroundBrush
        {
            get
            {
                if (this._mode == ParallelUnit.UnitModeType.eActive)
                {
                    return Brushes.Black;
                }

                return Brushes.DarkGreen;
            }
        }

        /// <summary>
        /// To denote if an entry enter's a certain UnitModeType color it appears differently.
        /// </summary>
        public FontStyle RateFontStyle
        {
            get
            {
                if (this._mode == ParallelUnit.UnitModeType.eActive)
                {
                    return FontStyles.Normal;
                }

                return FontStyles.Italic;
            }
        }

        /// <summary>
        /// An export for the generic UnitModeType -- this gives a nice interface
        /// to a ComboBox Binding.
        /// </summary>
        protected string _strModeType = "";
        /// <summary>
        /// An export for the generic UnitModeType -- this gives a nice interface
        /// to a ComboBox Binding.
        /// </summary>
        protected ParallelUnit.UnitModeType _mode = ParallelUnit.UnitModeType.eActive;
        [DisplayName("Mode Type")]
        public string ModeTypeProp
        {
            get
            {
                return this._strModeType;
            }
            set
            {
                // Null becomes empty, which GetUnitModeByString maps to Active.
                if (value == null)
                {
                    value = "";
                }
                if (value != this.ModeTypeProp)
                {
                    this._strModeType = value;

                    // Must run before the notifications below, since brushes, font and row totals
                    // read _mode.
                    MatchModeName();                // keep _mode in sync with _strModeType
                    
                    // only set the mode type to the unit when this table entry is in the start time row.
                    if (this._row.IsStartTimeRow == true)
                    {
                        // Only the start-time row writes the mode back to the ParallelUnit.
                        _unit.ModeTypeProp = value;
                    }

                    this.OnNotifyPropertyChanged(TransientRowUnit.ModeTypePropProperty);
                    this.OnNotifyPropertyChanged(TransientRowUnit.ModeTypeIntProperty, false);
                    this.OnNotifyPropertyChanged(TransientRowUnit.RateForegroundBrushProperty, false);
                    this.OnNotifyPropertyChanged(TransientRowUnit.RateFontStyleProperty, false);

                    // If the mode changes, regenerate the PC and rate for the whole row.
                    this._row.OnNotifyPropertyChanged(TransientRow.ActiveRateProperty, false);
                    this._row.OnNotifyPropertyChanged(TransientRow.ActivePercentageProperty, false);
                    this._row.TriggerUpdateToGUI();
                }
            }
        }
        [Browsable(false)]
        public int ModeTypeInt
        {
            get
            {
                return (int)this._mode;
            }
            // Sets _mode directly without updating _strModeType or raising notifications, so the
            // two can diverge.
            set
            {
                this._mode = (ParallelUnit.UnitModeType)value;
            }
        }
        [Browsable(false)]
        public ParallelUnit.UnitModeType ModeType
        {
            get
            {
                return this._mode;
            }
            set
            {
                // Goes through the text property so mode, text, the unit and notifications stay in
                // sync; ePassiveTimed has no lookup entry and will read back as Active.
                this.ModeTypeProp = UnitModeCollection.GetUnitModeTypeText(value);
            }
        }
        #endregion

        #region Construction

        public TransientRowUnit()
        {
        }

        public TransientRowUnit(ParallelUnit unit)
        {
            this._unit = unit;
        }

        #endregion

        /// <summary>
        /// Based on whatever we typed in the _strModeType, find it in
        /// the UnitModeCollection and set our _mode to that. _mode is used
        /// for logic, strModeType is used for Views/Export.
        /// </summary>
        public void MatchModeName()
        {
            this._mode = UnitModeCollection.GetUnitModeByString(this._strModeType);
        }

        /// <summary>
        /// Ye olde, a clone.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies fields directly, skipping setters that need a row; the caller must set Row.
            // Rate 0 and a missing phase table skip all checks below.
            return new TransientRowUnit(this._unit)
            {
                _status = this._status,
                _fRate = this._fRate,
                _mode = this._mode,
                _strModeType = this._strModeType
            };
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
            if (TransientRowUnit.RateProperty == strColumnName)
            {
                FlowProductVM phaseFlow = null;
                if ((null != this._unit) && (null != this._unit.Block) )
                {
                    phaseFlow = this._unit.Block.PhaseFlowTable;
                }

                // _unit may be null for cells built with the default constructor.
                DateTime? dateOut = (null != this._unit) ? this._unit.PhaseOutTime : null;

                if ( 0 != this.Rate && null != phaseFlow )
                {
                    // Percentage rates must be at least 0.01; amount rates must meet the phase
                    // table minimum.
                    if (this._unit.RateFormat == ParallelUnit.RateFormatType.ePercentage &&
                        this.Rate < 0.01)
                    {
                         result = "Minimum allowed rate is 0.01%";
                    }
                    else if (ParallelUnit.RateFormatType.eVolume == this._unit.RateFormat &&
                            this.Rate < phaseFlow.MinAcceptableUnitRate)
                    {
                        result = string.Format("Minimum allowed rate is {0} {1}", phaseFlow.MinAcceptableUnitRate, phaseFlow.FlowStreamUnits);
                    }
                    else if (dateOut.HasValue && this._row.Date > dateOut.Value)
                    {
                        result = "A unit cannot phase out and then back in";
                    }
                }
            }
            return result;
        }
    }
}
