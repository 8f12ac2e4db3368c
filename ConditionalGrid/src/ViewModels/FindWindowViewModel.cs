// Copied from ParallelBlockGrid/src/ViewModels/FindWindowViewModel.cs into this part's namespace; it reads
// ConditionalGridCtrl's registry and product name, so the file cannot be linked.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using ConditionalGrid.MVVMHelper;

namespace ConditionalGrid.ViewModels
{
    /// <summary>
    /// Holds the Find dialog's search text and three match options. It loads them from the per-user
    /// registry when constructed, and it saves them and raises FindNextRequest each time
    /// FindNextCommand runs. The search itself is done by whatever handles that event.
    /// </summary>
    class FindWindowViewModel : OBBEBEX.Shared.MVVMHelper.ViewModelBase
    {
        #region Constructors

        public FindWindowViewModel()
        {
            Initialize();  
        }

        /// <summary>
        /// Failures are written to the trace and shown in a message box titled with the product
        /// name, so a failed load does not stop construction.
        /// </summary>
        protected void Initialize()
        {
            try
            {
                LoadSettingsFromRegistry();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }
        #endregion

        #region Keys and Data Members

        /// <summary>
        /// Registry value names. The three options are stored as integers, 1 for true and 0 for
        /// false, and the search text is stored as a string.
        /// </summary>
        protected const string kstrRegistrySearchText = "FindWindowSearchText";
        protected const string kstrRegistryMatchCase = "FindWindowMatchCase";
        protected const string kstrRegistryMatchEntireCellContents = "FindWindowMatchEntireCellContents";
        protected const string kstrRegistrSearchHiddenFields = "FindWindowSearchHiddenFields";

        protected string m_strSearchText = "";
        protected bool m_bMatchCase;
        protected bool m_bMatchEntireCellContents;
        protected bool m_bSearchHiddenFields;

        DelegateCommand m_findNextCommand;

        #endregion

        #region Registry Functions

        /// <summary>
        /// Loads through the property setters, so change notifications fire and Find Next's enabled
        /// state is re-checked. If LocalUserRegistry is null, the defaults stay: empty text and all
        /// options false. Only a stored 1 reads as true, so a stored 2 gives false. Values are read
        /// in order, so a failure partway leaves the earlier ones loaded.
        /// </summary>
        protected void LoadSettingsFromRegistry()
        {
            RegistryAccess registry = null;

            try
            {
                registry = ConditionalGridCtrl.LocalUserRegistry;

                if (registry != null)
                {
                    SearchText = registry.GetValue(kstrRegistrySearchText, "") as String;
                    MatchCase = (int)registry.GetValue(kstrRegistryMatchCase, 0) == 1 ? true : false;
                    MatchEntireCellContents = (int)registry.GetValue(kstrRegistryMatchEntireCellContents, 0) == 1 ? true : false;
                    SearchHiddenFields = (int)registry.GetValue(kstrRegistrSearchHiddenFields, 0) == 1 ? true : false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Writes the options as 1 or 0, matching how LoadSettingsFromRegistry reads them. Errors
        /// are reported but not rethrown, so FindNext still goes on to raise its request.
        /// </summary>
        protected void StoreSettingsInRegistry()
        {
            RegistryAccess registry = null;

            try
            {
                registry = ConditionalGridCtrl.LocalUserRegistry;

                if (registry != null)
                {
                    registry.SetValue(kstrRegistrySearchText, SearchText);
                    registry.SetValue(kstrRegistryMatchCase, MatchCase ? 1 : 0);
                    registry.SetValue(kstrRegistryMatchEntireCellContents, MatchEntireCellContents ? 1 : 0);
                    registry.SetValue(kstrRegistrSearchHiddenFields, SearchHiddenFields ? 1 : 0);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        #endregion

        #region Public Properties

        public string SearchText
        {
            get
            {
                return m_strSearchText;
            }
            set
            {
                // Setting an equal value does nothing. A real change also re-raises
                // CanExecuteChanged, so the Find Next command turns on when the text goes from
                // empty to non-empty. The command is created on first use, so this also works
                // during the constructor's load.
                if (value != SearchText)
                {
                    m_strSearchText = value;
                    OnNotifyPropertyChanged("SearchText", true);
                    ((FindNextCommand as DelegateCommand)).RaiseCanExecuteChanged();
                }
            }
        }

        public bool MatchCase
        {
            get
            {
                return m_bMatchCase;
            }
            set
            {
                if (value != MatchCase)
                {
                    m_bMatchCase = value;
                    OnNotifyPropertyChanged("MatchCase", true);
                }
            }
        }

        public bool MatchEntireCellContents
        {
            get
            {
                return m_bMatchEntireCellContents;
            }
            set
            {
                if (value != MatchEntireCellContents)
                {
                    m_bMatchEntireCellContents = value;
                    OnNotifyPropertyChanged("MatchEntireCellContents", true);
                }
            }
        }

        public bool SearchHiddenFields
        {
            get
            {
                return m_bSearchHiddenFields;
            }
            set
            {
                if (value != SearchHiddenFields)
                {
                    m_bSearchHiddenFields = value;
                    OnNotifyPropertyChanged("SearchHiddenFields", true);
                }
            }
        }

        public event EventHandler FindNextRequest;

        /// <summary>
        /// The event is raised only if there is a subscriber; with none, Find Next only saves the
        /// settings.
        /// </summary>
        public void RaiseFindNextRequest()
        {
            if (FindNextRequest != null)
            {
                FindNextRequest(this, new EventArgs());
            }
        }

        public ICommand FindNextCommand
        {
            // Stores the search settings and raises the FindNextRequest event, whose handler searches for the next
            // location that matches what the user entered in the Find Window dialog

            get
            {
                // The command is created once and the same instance is returned every time, so
                // RaiseCanExecuteChanged in SearchText reaches the command the view is bound to.
                if (m_findNextCommand == null)
                {
                    m_findNextCommand = new DelegateCommand(x => FindNext(),
                                                            param => CanFindNext);
                }
                return m_findNextCommand;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// The settings are saved before the request is raised, so a Find dialog created later
        /// loads the options that were in effect for this search.
        /// </summary>
        public void FindNext()
        {
            try
            {
                StoreSettingsInRegistry();
                RaiseFindNextRequest();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Only the search text decides this, not the options: "" or null gives false and "abc"
        /// gives true.
        /// </summary>
        private bool CanFindNext
        {
            get { return !(string.IsNullOrEmpty(SearchText)); }
        }

        #endregion
    }
}
