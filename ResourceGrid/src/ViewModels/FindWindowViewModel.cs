/*
 * Backs a find dialog with bindable search options, a Find Next command and a FindNextRequest
 * event that hands the search itself to a subscriber, which gets this view model as sender and
 * reads the options from it. Construction loads the options through
 * ResourceGridCtrl.LocalUserRegistry, and the command stores them before it raises the event. The
 * command is enabled only while SearchText is non-empty, and the SearchText setter refreshes that
 * state. Errors from loading, storing or raising the request are traced and shown in a message box
 * instead of being thrown.
 */
using OBBEBEX.Shared.MVVMHelper;
using System;
using System.Windows.Input;

namespace ResourceGrid.ViewModels
{
    /// <summary>
    /// Search options persist in the current user's registry; they are read on construction and
    /// written on each Find Next.
    /// </summary>
    class FindWindowViewModel : ViewModelBase
    {
        #region Properties

        #region Constants

        /// <summary>
        /// LoadSettingsFromRegistry and StoreSettingsInRegistry share these value names, so
        /// renaming one leaves values already stored under the old name unread.
        /// </summary>
        protected const string kstrRegistryMatchCase = "FindWindowMatchCase";
        protected const string kstrRegistryMatchEntireCellContents = "FindWindowMatchEntireCellContents";
        protected const string kstrRegistrySearchText = "FindWindowSearchText";
        protected const string kstrRegistrSearchHiddenFields = "FindWindowSearchHiddenFields";

        #endregion Constants

        #region Accessors

        /// <summary>
        /// Equal values are ignored, so setting the same text again raises no change notification
        /// and no command refresh.
        /// </summary>
        public string SearchText
        {
            get
            {
                return m_strSearchText;
            }
            set
            {
                if ( value != SearchText )
                {
                    m_strSearchText = value;
                    // The Find Next command is enabled only for non-empty text, so its state must
                    // refresh whenever the text changes.
                    OnNotifyPropertyChanged ( "SearchText" );
                    ( FindNextCommand as DelegateCommand ).RaiseCanExecuteChanged ();
                }
            }
        }

        /// <summary>
        /// The option flags are only held here, bound and persisted; none of them is applied to a
        /// search in this class.
        /// </summary>
        public bool MatchCase
        {
            get
            {
                return m_bMatchCase;
            }
            set
            {
                if ( value != MatchCase )
                {
                    m_bMatchCase = value;
                    OnNotifyPropertyChanged ( "MatchCase" );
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
                if ( value != MatchEntireCellContents )
                {
                    m_bMatchEntireCellContents = value;
                    OnNotifyPropertyChanged ( "MatchEntireCellContents" );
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
                if ( value != SearchHiddenFields )
                {
                    m_bSearchHiddenFields = value;
                    OnNotifyPropertyChanged ( "SearchHiddenFields" );
                }
            }
        }
        #endregion Accessors

        #endregion Properties

        #region Methods

        #region Constructors

        /// <summary>
        /// Loading runs inside the constructor, so the setters raise their notifications before any
        /// view can have subscribed, and a newly bound view reads the stored values directly.
        /// </summary>
        public FindWindowViewModel ()
        {
            Initialize ();
        }

        #endregion Constructors

        #endregion Methods

        #region Event Raising

        public event System.EventHandler FindNextRequest;

        /// <summary>
        /// Subscribers run synchronously on the caller's thread, and any exception they throw
        /// reaches the catch in FindNext.
        /// </summary>
        public void RaiseFindNextRequest ()
        {
            // With no subscriber the request is dropped without effect.
            if ( FindNextRequest != null )
            {
                FindNextRequest ( this , new System.EventArgs () );
            }
        }

        #endregion Event Raising
        #region Commands
        private DelegateCommand m_findNextCommand;

        /// <summary>
        /// The command is created on first access, which can be the SearchText setter while
        /// registry loading runs in the constructor.
        /// </summary>
        public ICommand FindNextCommand
        {
            get
            {
                if ( m_findNextCommand == null )
                {
                    m_findNextCommand = new DelegateCommand ( param =>
                    {
                        FindNext ();
                    } ,
                param =>
                {
                    return CanFindNext;
                }
                    );
                }
                return m_findNextCommand;
            }
        }

        #endregion
        #region Fields

        protected bool m_bMatchCase;
        protected bool m_bMatchEntireCellContents;
        protected bool m_bSearchHiddenFields;

        /// <summary>
        /// Starting from "" rather than null leaves the command disabled until text is typed or
        /// loaded.
        /// </summary>
        protected string m_strSearchText = "";

        #endregion Fields

        #region Custom Code

        protected void Initialize ()
        {
            try
            {
                LoadSettingsFromRegistry ();
            }
            catch ( Exception exception )
            {
                System.Diagnostics.Trace.WriteLine ( exception.Message + exception.StackTrace );
                System.Windows.MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        protected void LoadSettingsFromRegistry ()
        {
            RegistryAccess registryAccess = null;

            try
            {
                // If LocalUserRegistry is null, nothing is loaded and the defaults stay: empty
                // text and every option false.
                registryAccess = ResourceGridCtrl.LocalUserRegistry;

                if ( registryAccess != null )
                {
                    // A missing value yields the empty default; a non-string stored value becomes
                    // null through the as cast.
                    SearchText = registryAccess.GetValue ( kstrRegistrySearchText , "" ) as string;

                    // Options are stored as 1 or 0; any other stored number reads as false, and a
                    // non-int value throws and stops loading the remaining options.
                    MatchCase = (int)registryAccess.GetValue ( kstrRegistryMatchCase , 0 ) == 1;

                    MatchEntireCellContents = (int)registryAccess.GetValue ( kstrRegistryMatchEntireCellContents , 0 ) == 1;

                    SearchHiddenFields = (int)registryAccess.GetValue ( kstrRegistrSearchHiddenFields , 0 ) == 1;
                }
            }
            catch ( Exception exception )
            {
                System.Diagnostics.Trace.WriteLine ( exception.Message + exception.StackTrace );
                System.Windows.MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        protected void StoreSettingsInRegistry ()
        {
            RegistryAccess registryAccess = null;

            try
            {
                // If LocalUserRegistry is null, nothing is stored, so the options then last only
                // for the life of this instance.
                registryAccess = ResourceGridCtrl.LocalUserRegistry;

                if ( registryAccess != null )
                {
                    // Booleans are written as 1 or 0 to match how LoadSettingsFromRegistry reads
                    // them back.
                    registryAccess.SetValue ( kstrRegistrySearchText , SearchText );

                    registryAccess.SetValue ( kstrRegistryMatchCase , MatchCase ? 1 : 0 );

                    registryAccess.SetValue ( kstrRegistryMatchEntireCellContents , MatchEntireCellContents ? 1 : 0 );

                    registryAccess.SetValue ( kstrRegistrSearchHiddenFields , SearchHiddenFields ? 1 : 0 );
                }
            }
            catch ( Exception exception )
            {
                System.Diagnostics.Trace.WriteLine ( exception.Message + exception.StackTrace );
                System.Windows.MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        /// <summary>
        /// Callers that invoke this directly skip the CanFindNext check, so an empty search text
        /// can be stored and the request still raised.
        /// </summary>
        public void FindNext ()
        {
            try
            {
                // Settings are saved before the event is raised, so the search options persist
                // even if the search handler fails.
                StoreSettingsInRegistry ();

                RaiseFindNextRequest ();
            }
            catch ( Exception exception )
            {
                System.Diagnostics.Trace.WriteLine ( exception.Message + exception.StackTrace );
                System.Windows.MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        /// <summary>
        /// Both null and "" disable the command, while whitespace-only text such as " " still
        /// enables it.
        /// </summary>
        bool CanFindNext
        {
            get
            {
                return !string.IsNullOrEmpty ( SearchText );
            }
        }

        #endregion Custom Code

    }
}
