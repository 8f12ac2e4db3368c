/*
 * Backs a chart-properties dialog in which the user picks which stream's data a product's chart
 * shows and whether contributors are drawn stacked or as lines. The constructor fills two combo
 * lists from the product and its owner model, then preselects the entries that match the product's
 * current settings without marking anything as changed. Changing either selection marks the model
 * dirty, which enables Apply. Apply and OK both copy the selections back to the product and ask it
 * to rebuild its chart; OK then asks the dialog to close. After the first Apply, Cancel is
 * disabled and the OK button reads Close, because the changes already sit on the product.
 */
namespace FlowGrid.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using FlowGrid.MVVMHelper;
    using System.Linq;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Forms.DataVisualization.Charting;

    /// <summary>
    /// Could go away and become just a combo
    /// </summary>
    public class ChartPropertiesStream
    {
        /// <summary>
        /// TableID is matched against the product's ChartSelectStreamTableID to preselect an entry;
        /// -1 marks the All Streams entry, and other values are product table IDs.
        /// </summary>
        public int TableID
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Returning Description lets a combo box that has no display template show the entry's
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// could go away and become just a combo
    /// </summary>
    public class ChartPropertiesChartType
    {
        /// <summary>
        /// Holds one of the two offered values, StackedArea or Line, which Apply or OK copies to
        /// the product's ChartTypeSeries.
        /// </summary>
        public SeriesChartType ChartType
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// View model class for chart properties dialog
    /// </summary>
    public class ChartPropertiesViewModel : ViewModelBase
    {
        #region Protected members
        /// <summary>
        /// Current product
        /// </summary>
        protected FlowProductVM _vmProduct;

        /// <summary>
        /// List of stream entries
        /// </summary>
        protected ObservableCollection<ChartPropertiesStream> _listStreams = new ObservableCollection<ChartPropertiesStream>();

        /// <summary>
        /// List of chart type entries
        /// </summary>
        protected ObservableCollection<ChartPropertiesChartType> _listChartTypes = new ObservableCollection<ChartPropertiesChartType>();

        /// <summary>
        /// currently selected Stream data
        /// </summary>
        protected ChartPropertiesStream _selectedStream;

        /// <summary>
        /// Currently selected chart type
        /// </summary>
        protected ChartPropertiesChartType _selectedChartType;

        /// <summary>
        /// Indicator that apply was clicked once
        /// </summary>
        protected bool _bApplied = false;

        /// <summary>
        /// Indicator of changes to property model that require an apply operation
        /// </summary>
        protected bool _bDirty = false;

        /// <summary>
        /// Indicator of whether or not we should display the combo.
        /// </summary>
        protected bool _bDisplayStreamsCombo = true;
        #endregion

        #region Public properties
        /// <summary>
        /// List of stream combo-box items
        /// </summary>
        public ObservableCollection<ChartPropertiesStream> StreamItems
        {
            // Holds All Streams first, then one entry per product sharing the current product's
            // phase, in the order the owner model returns them.
            get
            {
                return (_listStreams);
            }

            set
            {
                if (value != StreamItems)
                {
                    _listStreams = value;
                    OnNotifyPropertyChanged("StreamItems");
                }
            }
        }

        /// <summary>
        /// Selected stream item
        /// </summary>
        public ChartPropertiesStream SelectedStream
        {
            get
            {
                return (_selectedStream);
            }

            set
            {
                // Setting a different entry marks the dialog dirty so CanApply turns true, and the
                // Apply and OK commands are told to requery so the buttons update at once.
                // Initialize assigns the field directly, so the initial pick does not count as a
                // change.
                if (value != SelectedStream)
                {
                    _selectedStream = value;
                    _bDirty = true;
                    _cmdApplyCommand.RaiseCanExecuteChanged();
                    _cmdOKCommand.RaiseCanExecuteChanged();
                    OnNotifyPropertyChanged("SelectedStream");
                }
            }
        }

        /// <summary>
        /// List of chart type combo-box items
        /// </summary>
        public ObservableCollection<ChartPropertiesChartType> ChartTypeItems
        {
            get
            {
                return (_listChartTypes);
            }

            set
            {
                if (value != ChartTypeItems)
                {
                    _listChartTypes = value;
                    OnNotifyPropertyChanged("ChartTypeItems");
                }
            }
        }

        /// <summary>
        /// Selected chart type item
        /// </summary>
        public ChartPropertiesChartType SelectedChartType
        {
            get
            {
                return (_selectedChartType);
            }

            set
            {
                // Uses the same dirty marking as SelectedStream. OK and Apply read ChartType from
                // this entry, so they expect a non-null selection here.
                if (value != SelectedChartType)
                {
                    _selectedChartType = value;
                    _bDirty = true;
                    _cmdApplyCommand.RaiseCanExecuteChanged();
                    _cmdOKCommand.RaiseCanExecuteChanged();
                    OnNotifyPropertyChanged("SelectedChartType");
                }
            }
        }

        /// <summary>
        /// Indicatye whether to display the streams combo box.
        /// </summary>
        public bool DisplayStreamsCombo
        {
            get
            {
                // The constructor turns this off for the two older cap table IDs, whose streams
                // have no GUI, so the view can hide the stream combo.
                return _bDisplayStreamsCombo;
            }
            set
            {
                if (value != DisplayStreamsCombo)
                {
                    _bDisplayStreamsCombo = value;
                    OnNotifyPropertyChanged("DisplayStreamsCombo");
                }
            }
        }


        /// <summary>
        /// Text to display on the OK button
        /// </summary>
        public string OKButtonText
        {
            get
            {
                // Becomes Close once Apply has run, because the product already holds the applied
                // settings; Apply raises the change notification for this property.
                if (_bApplied)
                {
                    return ("Close");
                }
                else
                {
                    return ("OK");
                }
            }
        }
        #endregion

        #region Commands
        private DelegateCommand _cmdOKCommand;
        public ICommand OKCommand
        {
            get
            {
                // Commands are created on first read and then reused, so every binding shares the
                // same instance whose CanExecuteChanged the handlers raise.
                if (null == _cmdOKCommand)
                {
                    _cmdOKCommand = new DelegateCommand((param) => OK(),
                                                    (param) => CanOK);
                }
                return _cmdOKCommand;
            }
        }
        #endregion

        #region Commands
        private DelegateCommand _cmdCancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (null == _cmdCancelCommand)
                {
                    _cmdCancelCommand = new DelegateCommand((param) => Cancel(),
                        (param) => CanCancel);
                }
                return _cmdCancelCommand;
            }
        }
        #endregion

        #region Commands
        private DelegateCommand _cmdApplyCommand;
        public ICommand ApplyCommand
        {
            get
            {
                if (null == _cmdApplyCommand)
                {
                    _cmdApplyCommand = new DelegateCommand((param) => Apply(), 
                        (param) => CanApply);
                }
                return _cmdApplyCommand;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The product must be non-null and have an owner model, since Initialize reads both. Any
        /// exception Initialize meets is traced and shown in a message box rather than thrown.
        /// </summary>
        public ChartPropertiesViewModel(FlowProductVM productVM)
        {
            // Set the model object
            _vmProduct = productVM;

            // Go away and populate everything
            Initialize();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Initialize the combo box state
        /// </summary>
        protected void Initialize()
        {
            try
            {
                // The product's stored stream ID decides the preselected entry below. If no entry
                // matches, _selectedStream stays null, and OK or Apply leave the stored ID as it
                // is.
                int nStreamTableID = _vmProduct.ChartSelectStreamTableID;

                // Turn off this ability for the older cap tables that don't have GUI'ed streams
                if (FlowProductVM.CapTableID.eNormalCapPhaseOne == _vmProduct.TableID
                    || FlowProductVM.CapTableID.eNormalCapPhaseTwo == _vmProduct.TableID)
                {
                    DisplayStreamsCombo = false;
                }

                // Put in the all streams entry
                ChartPropertiesStream allStreams = new ChartPropertiesStream { TableID = -1, Description = "All Streams" };
                // Example: a stored ID of -1 selects All Streams. A stored ID of 3 leaves All
                // Streams unselected, and if a listed product has table ID 3, that product's entry
                // becomes the selection.
                if (allStreams.TableID == nStreamTableID)
                {
                    _selectedStream = allStreams;
                }
                _listStreams.Add(allStreams);

                // Populate the stream combo box items
                foreach (FlowProductVM product in _vmProduct.OwnerModel.GetProductsWithPhase(_vmProduct.Phase))
                {
                    // Only products in the same phase as the current one are offered, each keyed
                    // by its table ID cast to int.
                    ChartPropertiesStream chartStreamDesc = new ChartPropertiesStream { TableID = (int)product.TableID, Description = product.ProductName };
                    _listStreams.Add(chartStreamDesc);
                    if (chartStreamDesc.TableID == nStreamTableID)
                    {
                        _selectedStream = chartStreamDesc;
                    }
                }

                // Populate the chart type items
                _listChartTypes.Add(new ChartPropertiesChartType { ChartType = SeriesChartType.StackedArea, Description = "Stacked Contributors" });
                // Exactly two chart types are offered. The following line looks up the product's
                // ChartTypeSeries in these two entries with FirstOrDefault, so any other series
                // type leaves the selection null.
                _listChartTypes.Add(new ChartPropertiesChartType { ChartType = SeriesChartType.Line, Description = "Unstacked Contributors" });

                // Set selected chart type
                _selectedChartType = _listChartTypes.FirstOrDefault((c) => c.ChartType == _vmProduct.ChartTypeSeries);
            }
            catch (Exception ex)
            {
                // Failures are traced and shown to the user rather than rethrown, so the dialog
                // still opens with whatever entries were added before the failure.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }
        #endregion

        #region Command handlers
        /// <summary>
        /// Command handler
        /// </summary>
        public void OK()
        {
            try
            {
                // A null stream selection leaves the product's stream ID unchanged, while the
                // chart type is still written.
                if (null != _selectedStream)
                {
                    _vmProduct.ChartSelectStreamTableID = _selectedStream.TableID;
                }

                _vmProduct.ChartTypeSeries = _selectedChartType.ChartType;

                // Settings are written first so the rebuild uses them. Closing comes last, so an
                // exception from the rebuild is caught here and the dialog stays open.
                _vmProduct.ForceRebuildOfChart();

                OnRequestClose();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }
        public bool CanOK
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Command handler
        /// </summary>
        public void Cancel()
        {
            try
            {
                OnRequestClose();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }
        public bool CanCancel
        {
            get
            {
                // Cancel cannot undo an Apply, so it is disabled once Apply has run, and the user
                // leaves through OK, now labelled Close.
                return !_bApplied;
            }
        }

        /// <summary>
        /// Command handler
        /// </summary>
        public void Apply()
        {
            try
            {
                // Apply the changes and update the chart appropriately
                if (null != _selectedStream)
                {
                    // Performs the same write-back as OK but without closing, so the user sees the
                    // rebuilt chart and can keep editing.
                    _vmProduct.ChartSelectStreamTableID = _selectedStream.TableID;
                }

                _vmProduct.ChartTypeSeries = _selectedChartType.ChartType;

                _vmProduct.ForceRebuildOfChart();

                // Set applied
                _bApplied = true;
                // Clearing the dirty flag disables Apply until another selection changes. Cancel
                // and Apply requery here, while OK stays enabled because CanOK is always true.
                _bDirty = false;
                OnNotifyPropertyChanged("OKButtonText");

                _cmdCancelCommand.RaiseCanExecuteChanged();
                _cmdApplyCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }
        public bool CanApply
        {
            get
            {
                return _bDirty;
            }
        }
        #endregion
    }
}
