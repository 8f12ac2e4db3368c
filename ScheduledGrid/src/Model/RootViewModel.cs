/*
 * Keeps the scheduling control's toolbar state: the current view, the values derived from it and
 * four lazily created commands. Setting ViewType first switches the owning control. It then raises
 * notifications for every derived property and re-queries the view-dependent commands. Commands
 * are cached after their first getter call, so refreshes reach only commands that bindings have
 * already fetched. Properties hands off to the owner's grid view model and turns any exception
 * into a trace entry and a message box.
 */
namespace ScheduledGrid.Model
{
    using OBBEBEX.Shared.MVVMHelper;

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;

    public class RootViewModel : INotifyPropertyChanged
    {
        #region [ Member Variables ]

        /// <summary>
        /// Must be non-null, because the ViewType setter calls into it without a null check, and
        /// the constructor runs that setter.
        /// </summary>
        private ScheduledGridCtrl m_ownerCtrl = null;

        /// <summary>
        /// The constructor assigns this again through the setter, so the owner and the bindings
        /// start in step with it.
        /// </summary>
        private ScheduledGridCtrl.ViewType _viewType = ScheduledGridCtrl.ViewType.eGrid;

        /// <summary>
        /// These stay null until the matching property getter first runs, so the null-conditional
        /// calls elsewhere rely on that.
        /// </summary>
        private DelegateCommand _cmdCmdBarToggleChartGrid = null;
        private DelegateCommand _cmdCmdBarProperties = null;
        private DelegateCommand _cmdCmdBarDefaults = null;
        private DelegateCommand _cmdCmdBarUp = null;
        #endregion // end of [ Member Variables ]

        #region [ Properties ]

        public ScheduledGridCtrl.ViewType ViewType
        {
            get
            {
                return this._viewType;
            }

            set
            {
                this._viewType = value;

                // The owner switches first, so anything reacting to the notifications below
                // already sees the new view.
                this.m_ownerCtrl.SetViewType(this._viewType);

                // Every assignment notifies, even when the value has not changed.
                this.OnNotifyPropertyChanged("ViewType");

                // The derived properties have no setters, so they are refreshed only from here.
                this.OnNotifyPropertyChanged("BtnToggleImgSrc");
                this.OnNotifyPropertyChanged("DisplayGrid");
                this.OnNotifyPropertyChanged("DisplayChart");

                this.OnNotifyPropertyChanged("CmdBarOpacity");

                // At construction both fields are still null, so nothing is raised then.
                this._cmdCmdBarProperties?.RaiseCanExecuteChanged();
                this._cmdCmdBarDefaults?.RaiseCanExecuteChanged();
            }
        }

        public string BtnToggleImgSrc
        {
            get
            {
                // Grid view yields the graphs icon and chart view yields the table icon.
                return (this.DisplayGrid) ?
                    "pack://application:,,,/ScheduledGridCtrl;component/res/toolbar_graphs.ico" :
                    "pack://application:,,,/ScheduledGridCtrl;component/res/toolbar_table.ico";
            }
        }

        public int CmdBarOpacity
        {
            get
            {
                // 255 in grid view and 0 in chart view.
                return (this.DisplayGrid) ? 255 : 0;
            }
        }

        public bool DisplayGrid
        {
            get
            {
                // If ViewType held any value other than these two, both DisplayGrid and
                // DisplayChart would be false.
                return ViewType == ScheduledGridCtrl.ViewType.eGrid;
            }
        }

        public bool DisplayChart
        {
            get
            {
                return ViewType == ScheduledGridCtrl.ViewType.eGanttChartCtrl;
            }
        }

        public Visibility VisibleOnlyForSyvenorTaroMode
        {
            get
            {
                return ScheduledGridCtrl.VisibleOnlyForSyvenorTaroMode;
            }
        }

        public ScheduledGridViewModel GridViewModel
        {
            get
            {
                // Null when either the owner or its grid view model is null.
                return this.m_ownerCtrl?.GridViewModel;
            }
        }

        #endregion // end of [ Properties ]

        #region [ Public methods ]

        /// <summary>
        /// Lets callers refresh all four commands' enabled state. Commands not yet created are
        /// skipped.
        /// </summary>
        public void EvaluateCommandStates()
        {
            this._cmdCmdBarToggleChartGrid?.RaiseCanExecuteChanged();
            this._cmdCmdBarProperties?.RaiseCanExecuteChanged();
            this._cmdCmdBarDefaults?.RaiseCanExecuteChanged();
            this._cmdCmdBarUp?.RaiseCanExecuteChanged();
        }
        #endregion // end of [ Public methods ]

        #region [ Commands ]

        public ICommand CmdBarToggleChartGridCommand
        {
            get
            {
                // Created once on first access and then cached, so every binding gets the same
                // instance.
                this._cmdCmdBarToggleChartGrid = this._cmdCmdBarToggleChartGrid ??
                         new DelegateCommand(
                             (param) =>
                              {
                                  ToggleChartGrid();
                              },
                              (param) =>
                              {
                                  return CanToggleChartGrid();
                              });

                return this._cmdCmdBarToggleChartGrid;
            }
        }

        public ICommand CmdBarPropertiesCommand
        {
            get
            {
                this._cmdCmdBarProperties = this._cmdCmdBarProperties ??
                         new DelegateCommand(
                             (param) =>
                              {
                                  Properties();
                              },
                              (param) =>
                              {
                                  return CanProperties();
                              });

                return this._cmdCmdBarProperties;
            }
        }

        public ICommand CmdBarDefaultsCommand
        {
            get
            {
                this._cmdCmdBarDefaults = this._cmdCmdBarDefaults ??
                         new DelegateCommand(
                             (param) =>
                              {
                                  Defaults();
                              },
                              (param) =>
                              {
                                  return CanDefaults();
                              });

                return this._cmdCmdBarDefaults;
            }
        }

        public ICommand CmdBarUpCommand
        {
            get
            {
                this._cmdCmdBarUp = this._cmdCmdBarUp ??
                         new DelegateCommand(
                             (param) =>
                              {
                                  Up();
                              },
                              (param) =>
                              {
                                  return CanUp();
                              });

                return this._cmdCmdBarUp;
            }
        }

        #endregion // end of [ Commands ]

        #region [ Command Execution and CanExecute methods ]

        public void ToggleChartGrid()
        {
            // Any view other than grid switches to grid. Going through the setter updates the
            // owner and raises all the notifications.
            if (this.DisplayGrid)
            {
                this.ViewType = ScheduledGridCtrl.ViewType.eGanttChartCtrl;
            }
            else
            {
                this.ViewType = ScheduledGridCtrl.ViewType.eGrid;
            }
        }

        public bool CanToggleChartGrid()
        {
            return true;
        }

        public void Properties()
        {
            try
            {
                // Does nothing if the owner or its grid view model is null.
                this.m_ownerCtrl?.GridViewModel?.ShowActiveRecordActivityProperties();
            }
            catch (Exception ex)
            {
                // The message and stack are traced, and only the message is shown, titled with the
                // product name. The exception is not rethrown.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        public bool CanProperties()
        {
            // Example: in chart view the result is false. In grid view it follows the grid view
            // model's flag, and is false when the owner or that model is null.
            return this.DisplayGrid ? 
                this.m_ownerCtrl?.GridViewModel?.CanShowActiveRecordActivityProperties ?? false : 
                false;
        }

        public void Defaults()
        {
        }

        public bool CanDefaults()
        {
            return false;
        }

        public void Up()
        {
        }

        public bool CanUp()
        {
            return false;
        }

        #endregion // end of [ Command Execution and CanExecute methods ]

        #region [ Construction ]
        public RootViewModel(ScheduledGridCtrl ownerCtrl)
        {
            this.m_ownerCtrl = ownerCtrl;

            // Uses the setter, which calls ownerCtrl.SetViewType, so a null ownerCtrl throws here.
            this.ViewType = ScheduledGridCtrl.ViewType.eGrid;
        }
        #endregion // end of [ Construction ]

        #region [ INotifyPropertyChanged Members ]

        /// <summary>
        /// Starts with an empty handler, so the list is non-null from the beginning.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        protected void OnNotifyPropertyChanged(string strPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        #endregion
    }
}
