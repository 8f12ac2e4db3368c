/*
 * Hosts a conditional-element grid, a trigger grid and a trigger tree in one WPF control and links
 * them to a native host application, which drives the control through its public methods and
 * listens on two events. The host calls the static InitializeExternalSiting first, which fills the
 * shared static settings, builds the user registry accessor and opens the trace log. It then calls
 * Initialize with its command source, then SetData to build the view models from XML. Edit and
 * pane commands from the host's menus go to whichever grid holds keyboard focus. In the other
 * direction, view-model events and view requests become GridUpdatedEvent or GridRequestEvent,
 * raised synchronously, and the handler's answers (XML, Tag, RetVal) are read back from the same
 * argument object once it returns. Most host-facing methods catch every exception, write it to
 * Trace and show it in a message box instead of rethrowing.
 */
namespace ConditionalGrid
{
    using ConditionalGrid.Model;
    using ConditionalGrid.Shared;
    using ConditionalGrid.View;
    using Microsoft.VisualC.MFC;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Xml;

    /// <summary>
    /// Interaction logic for ConditionalGridCtrl.xaml
    /// </summary>
    public partial class ConditionalGridCtrl : UserControl, IView, ICommandTarget
    {
        #region Public methods and properties.

        /// <summary>
        /// Command IDs registered with the host's command source in Initialize. Each must equal the
        /// ID the host posts for that menu or toolbar command, or the matching handler here is
        /// never reached.
        /// </summary>
        public const uint ID_EDIT_COPY = 57634u;
        public const uint ID_EDIT_CUT = 57635u;
        public const uint ID_EDIT_PASTE = 57637u;
        public const uint ID_EDIT_CLEAR = 57632u;
        public const uint ID_NEXT_PANE = 57680u;
        public const uint ID_PREV_PANE = 57681u;
        public const uint ID_EDIT_UNDO = 57643u;
        public const uint ID_EDIT_REDO = 57644u;
        public const uint ID_EDIT_SELECT_ALL = 57642u;
        public const uint ID_EDIT_SEARCH = 32937u;

        /// <summary>
        /// Family code of the hosting application, stored by InitializeExternalSiting through a
        /// plain cast from int, so any integer is accepted, including values with no named member.
        /// eUnknown doubles as the "not yet sited" marker: a siting call that still finds it treats
        /// itself as the first and sets up the trace log.
        /// </summary>
        public enum AppFamilyIDCodes
        {
            eUnknown,                   //0
            eTaro,                      //1 old aates taro
            eSyvenor,                     //2
            eCLIB32,                    //3
            eTrail,                     //4
            eOffOp,                     //5
            eOldACE,                    //6
            eRefinery,                  //7
            eDefence,                   //8
            eOldACEPlus,                //9
            /// <summary>
            /// The explicit value breaks the running sequence, so codes 10 to 998 have no name; a
            /// host passing 999 gets e16BitFile.
            /// </summary>
            e16BitFile = 999            //999
        };

        /// <summary>
        /// Layout of the three views. m_orientationType starts at eVertical, the default value of
        /// this enum, until DisplayOrientationToggle changes it.
        /// </summary>
        public enum OrientationType
        {
            eVertical,
            eHorizontal
        };

        /// <summary>
        /// Handle of the native window hosting the control. The setter and SetWin32Hwnd both write
        /// the same field, which starts as zero.
        /// </summary>
        public nint Win32Hwnd
        {
            get { return(m_hwndWin32); }
            set { m_hwndWin32 = value; }
        }

        /// <summary>
        /// Null until CreateRegistryAccessors succeeds inside InitializeExternalSiting. It is
        /// static, so every instance of the control shares one accessor and each successful siting
        /// call replaces it.
        /// </summary>
        public static RegistryAccess LocalUserRegistry
        {
            get { return(s_LocalUserRegistry); }
        }

        /// <summary>
        /// Product name.
        /// </summary>
        public static string ProductName
        {
            get
            {
                // Also used as the caption of every error message box this class shows.
                return("Conditional Activity Grid");
            }
        }

        /// <summary>
        /// Is product using Taro/REPP or Syvenor probability of failure data.
        /// </summary>
        public static AppFamilyIDCodes AppFamilyCode
        {
            // Holds eUnknown until InitializeExternalSiting has run with a nonzero family code.
            get { return (s_appFamilyCode); }
        }

        /// <summary>
        /// Shared user registry app folder.
        /// </summary>
        public static string UserStorageFolderForHostingApp
        {
            get { return (s_strUserStorageFolderForHostingApp); }
        }

        /// <summary>
        /// User registry app name.
        /// </summary>
        public static string UserRegistryForHostingAppName
        {
            // Chosen by InitializeExternalSiting from the storage folder name.
            // CreateRegistryAccessors refuses to run while it is still empty.
            get { return (s_strUserRegistryForHostingAppName); }
        }

        /// <summary>
        /// Company name
        /// </summary>
        public static string CompanyNameForRegistryPath
        {
            // The caller-supplied company name, or a built-in fallback when the caller passes
            // null, empty or white space.
            get { return (s_strCompanyNameForRegistryPath); }
        }

        /// <summary>
        /// The static app display name of the hosting app, i.e. the
        /// app that is hosting this control and providing access to its
        /// functionality via the Python/IView/ICommandTarget interfaces.
        /// </summary>
        protected static string HostingAppDisplayName
        {
            // Set together with the registry app name from the same folder match; for one folder
            // name the two differ.
            get { return (s_strHostingAppDisplayName); }
        }

        /// <summary>
        /// Path of the doc to display in the external doc viewer.
        /// </summary>
        public static string ExternalSitedDocPath
        {
            // Stored exactly as passed to InitializeExternalSiting, with no check that the path
            // exists.
            get { return (s_strExternalSitedDocPath); }
        }

        /// <summary>
        /// Request from the View.
        /// </summary>
        public event GridRequestEventHandler GridRequestEvent;
        /// <summary>
        /// Handlers run synchronously inside the raising method, so whatever they write into the
        /// arguments is visible to the caller straight after the invoke.
        /// </summary>
        public delegate void GridRequestEventHandler(Object sender, GridRequestEventArgs e);
        /// <summary>
        /// Argument bag for every request to the host. Request holds the request name and Tag the
        /// tag of the element concerned, or 0 where none applies. The remaining fields carry
        /// request-specific data in both directions, and the host may overwrite XML, Tag and RetVal
        /// for the caller to read back. Several requests reuse XML for other text, such as a
        /// properties tab name or user customization XML.
        /// </summary>
        public class GridRequestEventArgs : EventArgs
        {
            public string Request
            {
                get { return m_strRequest; }
                set { m_strRequest = value; }
            }

            public int Tag
            {
                get { return m_tag; }
                set { m_tag = value; }
            }

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            public string Info
            {
                get { return m_strInfo; }
                set { m_strInfo = value; }
            }

            public string Param1
            {
                get { return m_strParam1; }
                set { m_strParam1 = value; }
            }

            public string Param2
            {
                get { return m_strParam2; }
                set { m_strParam2 = value; }
            }

            public string Param3
            {
                get { return m_strParam3; }
                set { m_strParam3 = value; }
            }

            public string Param4
            {
                get { return m_strParam4; }
                set { m_strParam4 = value; }
            }

            public bool RetVal
            {
                get { return m_bRetVal; }
                set { m_bRetVal = value; }
            }

            /// <summary>
            /// String fields start as empty strings, never null, so a caller reading XML or Info
            /// after a handler that set nothing gets "" rather than null.
            /// </summary>
            protected string m_strRequest = "";
            protected int m_tag;
            protected string m_strXML = "";
            protected string m_strInfo = "";
            protected string m_strParam1 = "";
            protected string m_strParam2 = "";
            protected string m_strParam3 = "";
            protected string m_strParam4 = "";
            /// <summary>
            /// Defaults to false, so a request the host does not answer reports failure.
            /// </summary>
            protected bool m_bRetVal;

            /// <summary>
            /// Info and Param1 to Param4 stay empty here; callers set them after construction when
            /// the request needs them.
            /// </summary>
            public GridRequestEventArgs(string strRequest, int tagConditionalActivity, string strXML)
            {
                m_strRequest = strRequest;
                m_tag = tagConditionalActivity;
                m_strXML = strXML;
            }
        }
        
        /// <summary>
        /// Update from the View.
        /// </summary>
        public event GridUpdatedEventHandler GridUpdatedEvent;
        public delegate void GridUpdatedEventHandler(Object sender, GridUpdatedEventArgs e);
        /// <summary>
        /// Argument object for GridUpdatedEvent, describing an add, update or delete of one
        /// conditional element together with its XML. On eAdding the host can write the element's
        /// new tag into Tag, and OnGridUpdated copies it back onto the element.
        /// </summary>
        public class GridUpdatedEventArgs : EventArgs
        {
            public enum ActionType
            {
                eNone,
                eAdding,
                eUpdating,
                eDeleting
            }

            public ActionType Action
            {
                get { return m_actionType; }
                set { m_actionType = value; }
            }

            public int Tag
            {
                get { return m_tagCE; }
                set { m_tagCE = value; }
            }

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            protected string m_strXML = "";
            protected ActionType m_actionType;
            protected int m_tagCE;

            public GridUpdatedEventArgs(ActionType action, int tagCE, string strXML)
            {
                m_actionType = action;
                m_tagCE = tagCE;
                m_strXML = strXML;
            }
        }

        #endregion
        #region IView/ICommandTarget methods.

        public void OnActivateView(bool bActivate)
        {
        }

        public void OnInitialUpdate()
        {
        }

        public void OnUpdate()
        {
        }

        /// <summary>
        /// Stores the command source for PostCommandToCommandSource and registers this control's
        /// handlers with it; until this runs, no menu or toolbar command reaches the control.
        /// </summary>
        public void Initialize(Microsoft.VisualC.MFC.ICommandSource cmdSource)
        {
            m_cmdSource = cmdSource;

            // Each editing command gets a pair: a handler that runs the command and a UI handler
            // that the source calls to ask whether the command is enabled.
            cmdSource.AddCommandHandler(ID_EDIT_CLEAR, new CommandHandler(this.OnEditClear));
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR, new CommandUIHandler(this.OnUpdateEditClear));

            cmdSource.AddCommandHandler(ID_EDIT_UNDO, new CommandHandler(OnEditUndo));
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO, new CommandUIHandler(OnUpdateEditUndo));

            cmdSource.AddCommandHandler(ID_EDIT_REDO, new CommandHandler(OnEditRedo));
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO, new CommandUIHandler(OnUpdateEditRedo));

            // Pane switching, select all and search get no UI handler, so this control does not
            // set their enabled state.
            cmdSource.AddCommandHandler(ID_NEXT_PANE, new CommandHandler(OnNextPane));
            cmdSource.AddCommandHandler(ID_PREV_PANE, new CommandHandler(OnPrevPane));

            cmdSource.AddCommandHandler(ID_EDIT_COPY, new CommandHandler(OnEditCopy));
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY, new CommandUIHandler(OnUpdateEditCopy));

            cmdSource.AddCommandHandler(ID_EDIT_CUT, new CommandHandler(OnEditCut));
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT, new CommandUIHandler(OnUpdateEditCut));

            cmdSource.AddCommandHandler(ID_EDIT_PASTE, new CommandHandler(OnEditPaste));
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE, new CommandUIHandler(OnUpdateEditPaste));

            cmdSource.AddCommandHandler(ID_EDIT_SELECT_ALL, new CommandHandler(OnEditSelectAll));

            cmdSource.AddCommandHandler(ID_EDIT_SEARCH, new CommandHandler(OnEditSearch));
        }

        /// <summary>
        /// Does nothing before Initialize has supplied a command source.
        /// </summary>
        public void PostCommandToCommandSource(uint cmdID)
        {
            if (m_cmdSource != null)
            {
                m_cmdSource.PostCommand(cmdID);
            }
        }

        /// <summary>
        /// Process the 'Clear' command from the edit menu or toolbar
        /// </summary>
        protected void OnEditClear(uint cmdID)
        {
            // Clear deletes the selected conditionals, or the active cell's text, and so acts only
            // in the conditional grid.
            IInputElement elementFocus = Keyboard.FocusedElement;
            // Only a FrameworkElement can be walked up the visual tree here. When nothing has
            // focus, or a content element has it, the command has no effect.
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                // Walks up from the focused element looking for a ConditionalGridView ancestor.
                // The instance found serves only as the test; the command itself goes to the
                // m_viewConditionalGrid field.
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementFocus as FrameworkElement);
                if (gridDerived != null)
                {
                    m_viewConditionalGrid.OnEditClear();
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Clear command
        /// </summary>
        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI)
        {
            // Disabled by default, so focus anywhere outside the conditional grid, including the
            // trigger grid and tree, greys the command out.
            cmdUI.Enabled = false;

            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementFocus as FrameworkElement);
                if (gridDerived != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditClear();
                }
            }
        }

        /// <summary>
        /// Process the 'Copy' command from the edit menu or toolbar
        /// </summary>
        protected void OnEditCopy(uint cmdID)
        {
            // Copy, like clear, cut and paste, reaches only the conditional grid; with focus in
            // any other view nothing happens.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView> (elementParentDerivedFrom);
                if (gridDerived != null)
                {
                    m_viewConditionalGrid.OnEditCopy();
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Copy commands.
        /// </summary>
        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;

            // The conditional grid decides the enabled state only while focus is inside it;
            // otherwise the false set above stands.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridDerived != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditCopy();
                }
            }
        }

        /// <summary>
        /// Process the 'Cut' command from the edit menu or toolbar.
        /// </summary>
        protected void OnEditCut(uint cmdID)
        {
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementFocus as FrameworkElement);
                if (gridDerived != null)
                {
                    m_viewConditionalGrid.OnEditCut();
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Cut commands.
        /// </summary>
        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI)
        {
            // Like copy, cut is offered only while the focus is inside the conditional grid.
            cmdUI.Enabled = false;

            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementFocus as FrameworkElement);
                if (gridDerived != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditCut();
                }
            }
        }

        /// <summary>
        /// Process the 'Paste' command from the edit menu or toolbar
        /// </summary>
        protected void OnEditPaste(uint cmdID)
        {
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridDerived != null)
                {
                    m_viewConditionalGrid.OnEditPaste();
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Paste commands.
        /// </summary>
        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;

            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridDerived != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditPaste();
                }
            }
        }

        /// <summary>
        /// Process the select all command from the edit menu
        /// </summary>
        protected void OnEditSelectAll(uint cmdID)
        {
            // Select all is routed in two steps. The conditional grid ancestor is tested first,
            // and only when there is none is a TriggerGridView ancestor looked for; focus inside
            // neither grid does nothing.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridDerived = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridDerived != null)
                {
                    m_viewConditionalGrid.OnEditSelectAllConditionals();
                }
                else
                {
                    // The trigger grid is asked to select all cells, whereas the conditional grid
                    // is asked to select all conditionals.
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger!=null)
                    {
                        m_viewTriggerGrid.OnEditSelectAllCells();
                    }
                }
            }
        }

        /// <summary>
        /// Process the 'Edit/Undo' command event.
        /// </summary>
        protected void OnEditUndo(uint cmdID)
        {
            // Undo uses the same two-step routing, calling the undo of whichever grid contains the
            // focus and checking the conditional grid first.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    m_viewConditionalGrid.OnEditUndo();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        m_viewTriggerGrid.OnEditUndo();
                    }
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Undo commands.
        /// </summary>
        protected void OnUpdateEditUndo(uint cmdID, ICommandUI cmdUI)
        {
            // The enabled state comes from the grid holding focus; outside both grids it stays
            // false.
            cmdUI.Enabled = false;

            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditUndo();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        cmdUI.Enabled = m_viewTriggerGrid.OnUpdateEditUndo();
                    }
                }
            }
        }

        /// <summary>
        /// Process the 'Edit/Redo' command event.
        /// </summary>
        protected void OnEditRedo(uint cmdID)
        {
            // Redo follows exactly the routing used for undo.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    m_viewConditionalGrid.OnEditRedo();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        m_viewTriggerGrid.OnEditRedo();
                    }
                }
            }
        }

        /// <summary>
        /// Update the enabled status of the Edit/Redo commands.
        /// </summary>
        protected void OnUpdateEditRedo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;

            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    cmdUI.Enabled = m_viewConditionalGrid.OnUpdateEditRedo();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        cmdUI.Enabled = m_viewTriggerGrid.OnUpdateEditRedo();
                    }
                }
            }
        }

        /// <summary>
        /// Process the Next Pane command event.
        /// Shortcut key is Ctrl-1.
        /// </summary>
        protected void OnNextPane(uint cmdID)
        {
            // The grid holding focus decides which pane comes next; focus outside both grids
            // ignores the key.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    m_viewConditionalGrid.OnNextPane();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        m_viewTriggerGrid.OnNextPane();
                    }
                }
            }
        }

        /// <summary>
        /// Process the previous Pane command event.
        /// Shortcut key is Ctrl-2.
        /// </summary>
        protected void OnPrevPane(uint cmdID)
        {
            // Mirrors OnNextPane, with the grids asked for the previous pane instead.
            IInputElement elementFocus = Keyboard.FocusedElement;
            if (elementFocus != null && elementFocus is FrameworkElement)
            {
                FrameworkElement elementParentDerivedFrom = elementFocus as FrameworkElement;
                ConditionalGridView gridCE = UtilsWPF.FindVisualParent<ConditionalGridView>(elementParentDerivedFrom);
                if (gridCE != null)
                {
                    m_viewConditionalGrid.OnPrevPane();
                }
                else
                {
                    TriggerGridView gridTrigger = UtilsWPF.FindVisualParent<TriggerGridView>(elementParentDerivedFrom);
                    if (gridTrigger != null)
                    {
                        m_viewTriggerGrid.OnPrevPane();
                    }
                }
            }
        }

        /// <summary>
        /// Process the search command event.
        /// </summary>
        protected void OnEditSearch(uint cmdID)
        {
            // Only the conditional grid can be searched, so the find window opens for it wherever
            // the focus is.
            m_viewConditionalGrid.OnEditSearch();
        }


        #endregion
        #region Protected methods and properties.

        /// <summary>
        /// Shared by all instances and written by InitializeExternalSiting.
        /// </summary>
        protected static AppFamilyIDCodes s_appFamilyCode = AppFamilyIDCodes.eUnknown;
        protected nint m_hwndWin32 = IntPtr.Zero;
        /// <summary>
        /// Replaced on every SetData call and null until the first, which is why the selection
        /// methods test it before use.
        /// </summary>
        protected ConditionalGridViewModel m_vmConditionals;
        protected static string s_strUserStorageFolderForHostingApp = "";
        protected static string s_strCompanyNameForRegistryPath = "";
        protected static string s_strUserRegistryForHostingAppName = "";
        protected static string s_strHostingAppDisplayName = "";
        protected static string s_strExternalSitedDocPath = "";
        /// <summary>
        /// Built on top of m_vmConditionals in SetData and shared by the trigger grid and the
        /// trigger tree.
        /// </summary>
        protected TriggerGridViewModel m_vmTriggers;
        protected static RegistryAccess s_LocalUserRegistry = null;
        /// <summary>
        /// Starts at eVertical by default, so the first toggle produces the horizontal layout.
        /// </summary>
        protected OrientationType m_orientationType;
        /// <summary>
        /// These two fields hold the LastChangeGuid last forwarded to the host for an element and
        /// for a trigger set. Notifications carrying the same stamp are therefore sent once. Each
        /// starts from a fresh Guid, so the first real change is practically certain to differ.
        /// </summary>
        protected System.Guid m_guidLastChange = Guid.NewGuid();
        protected System.Guid m_guidLastTriggerSetChange = Guid.NewGuid();
        /// <summary>
        /// Set by Initialize; PostCommandToCommandSource checks it for null.
        /// </summary>
        private Microsoft.VisualC.MFC.ICommandSource m_cmdSource = null;

        /// <summary>
        /// Initialise the object.
        /// </summary>
        public ConditionalGridCtrl()
        {
            //Set the grid/datapresenter (and anything else that ends up in a grid cell e.g. SliderIMEMasked)
            //culture so that grid numbers are not formatted for the local culture and are then converted back to numbers.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            // Clearing the group separators means a value such as 1234567.5 formats as 1234567.5
            // instead of 1,234,567.5, so the text shown in a cell parses back to the same number.
            // Culture and UI culture are separate writable CultureInfo instances, which is why
            // each is edited in place on its own. The settings apply to the whole thread that
            // creates the control, not only to this control.
            Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            // The culture is set before InitializeComponent, so it is already in place when the
            // XAML child controls are created.
            InitializeComponent();

            Initialize();

            this.Unloaded += new RoutedEventHandler(ConditionalGridCtrl_Unloaded);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        protected void Initialize()
        {
        }

        /// <summary>
        /// Control being unloaded from the user interface.
        /// </summary>
        private void ConditionalGridCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set the hwnd of the Window hosting the associated .NET control
        /// </summary>
        public void SetWin32Hwnd(nint hwndWin32)
        {
            m_hwndWin32 = hwndWin32;
        }

        /// <summary>
        /// Set the external document path, the hosting app family and the user
        /// storage folder.
        /// </summary>
        /// <param name="strExternalDocPath"></param>
        /// <param name="nAppFamily"></param>
        /// <param name="strUserStorageFolderForHostingApp"></param>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily,
                                                    string strUserStorageFolderForHostingApp)
        {
            // Passing an empty company name makes the four-argument overload fall back to its
            // built-in company name.
            InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, "");
        }

        /// <summary>
        /// Set the external document path, the hosting app family, the user
        /// storage folder and the registry/company folder.
        /// </summary>
        /// <param name="strExternalDocPath"></param>
        /// <param name="nAppFamily"></param>
        /// <param name="strUserStorageFolderForHostingApp"></param>
        /// <param name="strCompanyNameForRegistryPath"></param>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily,
                                                    string strUserStorageFolderForHostingApp,
                                                    string strCompanyNameForRegistryPath)
        {
            // Worked out before s_appFamilyCode is overwritten; only a call that finds eUnknown
            // sets up the trace log. A host that passes 0 as the family leaves eUnknown in place,
            // so its next call also counts as the first.
            bool bFirstTimeInit = false;
            try
            {
                if (AppFamilyIDCodes.eUnknown == s_appFamilyCode)
                {
                    bFirstTimeInit = true;
                }

                // No range check: the integer is cast straight to the enum.
                s_appFamilyCode = (ConditionalGridCtrl.AppFamilyIDCodes)nAppFamily;
                s_strExternalSitedDocPath = strExternalDocPath;
                s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;

                if (!string.IsNullOrWhiteSpace(strCompanyNameForRegistryPath))
                {
                    s_strCompanyNameForRegistryPath = strCompanyNameForRegistryPath;
                }
                else
                {
                    s_strCompanyNameForRegistryPath = "Jalroro Technology Ltd";
                }

                // A case-insensitive comparison of the storage folder name against six known names
                // picks both the registry app name and the display name. Each test compares whole
                // strings, so a longer name never matches a shorter one and the order of the tests
                // does not change the result.
                if (0 == string.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true))
                {
                    s_strUserRegistryForHostingAppName = "SYVENOR Lite";
                    s_strHostingAppDisplayName = "SYVENOR Lite";
                }
                else if (0 == string.Compare(strUserStorageFolderForHostingApp, "ACE", true))
                {
                    s_strUserRegistryForHostingAppName = "ACE";
                    s_strHostingAppDisplayName = "ACE";
                }
                else if (0 == string.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true))
                {
                    s_strUserRegistryForHostingAppName = "SYVENOR";
                    s_strHostingAppDisplayName = "SYVENOR";
                }
                else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true))
                {
                    s_strUserRegistryForHostingAppName = "TARO LITE";
                    s_strHostingAppDisplayName = "TARO LITE";
                }
                else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TARO", true))
                {
                    // The only branch in which the registry app name and the display name differ.
                    s_strUserRegistryForHostingAppName = "TARO (Refinery & Petro Chem)";
                    s_strHostingAppDisplayName = "TARO";
                }
                else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TRAIL", true))
                {
                    s_strUserRegistryForHostingAppName = "TRAIL";
                    s_strHostingAppDisplayName = "TRAIL";
                }
                else
                {
                    // Thrown after the family, document path, storage folder and company name have
                    // already been stored. The catch below shows the message; the registry
                    // accessor is not rebuilt and the trace log is not set up.
                    throw new System.Exception("Unable to determine the registry folder to use for this hosting app!");
                }

                // Needs the registry app name chosen above. It catches and reports its own
                // failures, so tracing setup below still runs even when the accessor could not be
                // built.
                CreateRegistryAccessors();

                if (bFirstTimeInit == true)
                {
                    //Set up tracing
                    {
                        // The data directory and the file name are joined by plain concatenation,
                        // so the directory must already end with a path separator.
                        string strLogFile = FileUtils.GetApplicationCurrentUserDataDir(true) + "ConditionalGridCtrl.log";

                        // An earlier log is deleted so that tracing starts with a fresh file. If
                        // the delete fails, the file stays, CreateNew below fails too, and no file
                        // listener is added.
                        if (File.Exists(strLogFile))
                        {
                            try
                            {
                                File.Delete(strLogFile);
                            }
                            catch (System.Exception)
                            {
                                //e.g. read only file
                            }
                        }

                        FileStream expFile = null;
                        try
                        {
                            expFile = new FileStream(strLogFile, System.IO.FileMode.CreateNew);
                        }
                        catch (System.Exception)
                        {
                        }

                        if (expFile != null)
                        {
                            // On a newly created file the end is position 0, so this seek does not
                            // move the stream.
                            expFile.Seek(0, System.IO.SeekOrigin.End);
                            // The stream is not closed here; the listener keeps writing to it
                            // while it stays registered. AutoFlush makes every Trace.WriteLine in
                            // this class reach the file at once.
                            TextWriterTraceListener listener = new TextWriterTraceListener(expFile);
                            Trace.Listeners.Add(listener);
                            Trace.AutoFlush = true;
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Any siting failure, including an unknown folder name, ends here as a message box
                // captioned with the product name; nothing is rethrown to the host.
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Process toggle button click to switch orientation.
        /// </summary>
        private void _btnToggleOrientation_Click(object sender, RoutedEventArgs e)
        {
            DisplayOrientationToggle();
        }

        /// <summary>
        /// Switch the orientation of the layout
        /// </summary>
        protected void DisplayOrientationToggle()
        {
            try
            {
                // Switches between the two layouts. Because m_orientationType starts at eVertical,
                // the first call takes the else branch and builds the horizontal layout.
                if (OrientationType.eHorizontal == m_orientationType)
                {
                    // Vertical layout: the first two main columns collapse to zero width, so the
                    // third column takes all the width and the side-by-side splitter is hidden.
                    _gridMain.ColumnDefinitions[0].Width = new GridLength(0);
                    _gridMain.ColumnDefinitions[1].Width = new GridLength(0);
                    _gridMain.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    _splitterHorizontal.Visibility = Visibility.Collapsed;
                    // A WPF element can have only one parent, so the conditional grid must leave
                    // _gridMain before it is added to _gridInternal; adding it first would throw.
                    _gridMain.Children.Remove(m_viewConditionalGrid);
                    _gridInternal.Children.Add(m_viewConditionalGrid);
                    _gridInternal.RowDefinitions.Clear();
                    // Star heights 2, 1 and 2 split the space left after the two auto splitter
                    // rows as 40%, 20% and 40%. Row 0 receives the conditional grid, row 2 the
                    // trigger grid and row 4 the trigger tree, as set below.
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }); //Tree
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //Trigger grid
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }); //Trigger tree
                    Grid.SetColumn(m_viewConditionalGrid, 0);
                    Grid.SetRow(m_viewConditionalGrid, 0);
                    // The two splitters sit in the auto rows 1 and 3, between the three stacked
                    // views.
                    _splitterVerticalTop.Visibility = Visibility.Visible;
                    Grid.SetRow(_splitterVerticalTop, 1);
                    Grid.SetRow(m_viewTriggerGrid, 2);
                    Grid.SetRow(_splitterVerticalBottom, 3);
                    Grid.SetRow(m_viewTriggerTree, 4);
                    m_orientationType = OrientationType.eVertical;
                }
                else
                {
                    // Horizontal layout: star widths 1.5 and 1 give column 0, now holding the
                    // conditional grid, 60% and the third column 40% of the width left after the
                    // auto splitter column. For example, 1000 px with a 5 px splitter gives about
                    // 597 and 398.
                    _gridMain.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
                    _gridMain.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Auto);
                    _gridMain.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    _splitterHorizontal.Visibility = Visibility.Visible;
                    // The reverse move, again removing the grid before adding it so that it never
                    // has two parents.
                    _gridInternal.Children.Remove(m_viewConditionalGrid);
                    _gridMain.Children.Add(m_viewConditionalGrid);
                    _gridInternal.RowDefinitions.Clear();
                    // Three rows remain in _gridInternal. Star heights 1 and 4 give the trigger
                    // grid 20% and the trigger tree 80% of the space left after the auto splitter
                    // row.
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }); //spacer
                    _gridInternal.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
                    Grid.SetColumn(m_viewConditionalGrid, 0);
                    Grid.SetRow(m_viewConditionalGrid, 0);
                    // The top splitter is collapsed and parked in row 0; only the bottom splitter
                    // in row 1 separates the trigger grid from the trigger tree.
                    _splitterVerticalTop.Visibility = Visibility.Collapsed;
                    Grid.SetRow(_splitterVerticalTop, 0);
                    Grid.SetRow(m_viewTriggerGrid, 0);
                    Grid.SetRow(_splitterVerticalBottom, 1);
                    Grid.SetRow(m_viewTriggerTree, 2);
                    // The flag changes after the layout and before the button image loads, so a
                    // failure loading the image still leaves the new layout recorded.
                    m_orientationType = OrientationType.eHorizontal;
                }

                //Display the resulting orientation toggle button
                string strImageRes = (OrientationType.eHorizontal != m_orientationType) ? "ViewExplorer" : "ViewVertical";
                // The image follows the new state: ViewVertical while horizontal, ViewExplorer
                // otherwise. It is loaded by pack URI from the Resources folder of the
                // ConditionalGridCtrl assembly, so the PNG must exist there under that name.
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(string.Format(@"pack://application:,,,/ConditionalGridCtrl;component/Resources/{0}.png", strImageRes), UriKind.Absolute);
                image.EndInit();
                _imgToggleOrientationButton.Source = image;
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Call this to create the local and shared registry readers/writers.
        /// </summary>
        protected static void CreateRegistryAccessors()
        {
            try
            {
                // Guards against a call made before InitializeExternalSiting has chosen a registry
                // app name. The exception is caught just below and shown, and s_LocalUserRegistry
                // keeps its earlier value.
                if (string.IsNullOrEmpty(s_strUserRegistryForHostingAppName))
                {
                    throw new Exception("Unable to create registry accessors as InitalizeExternalSiting has not been called.");
                }

                // Replaces any previous accessor, so a later siting call with a different folder
                // name moves every instance to the new registry path.
                s_LocalUserRegistry = new RegistryAccess(false,
                                                         s_strCompanyNameForRegistryPath,
                                                         s_strUserRegistryForHostingAppName,
                                                         true);
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }
        #endregion

        #region Python/Win32 interface functions.

        /// <summary>
        /// Python Interface function
        /// </summary>
        public void SetData(string strXML, int tagSelectCE, string strUserCustomizationsXML)
        {
            try
            {
                // The debug dump runs only when the user registry holds 1 under
                // DebugDumpXMLDataToDisk. A missing value reads as the default 0, and a missing
                // accessor skips the test entirely.
                if (LocalUserRegistry != null && 1 == ((int)LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0)))
                {
                    // The dump goes to a fixed path and replaces any earlier dump, so only the
                    // most recent XML is kept.
                    string strFilePath = @"c:\temp\ConditionalGrid.xml";

                    if (File.Exists(strFilePath))
                    {
                        File.Delete(strFilePath);
                    }

                    // If the folder of that path does not exist this throws, and the catch below
                    // then skips building the view models.
                    using (StreamWriter file = System.IO.File.CreateText(strFilePath))
                    {
                        file.WriteLine(strXML);
                    }
                }

                // A fresh view model is built from the XML on every call. It is handed to the
                // conditional grid before the trigger view model is built on top of it.
                m_vmConditionals = new ConditionalGridViewModel(this, strXML, strUserCustomizationsXML);
                m_viewConditionalGrid.ViewModel = m_vmConditionals;
                
                m_vmTriggers = new TriggerGridViewModel(this, m_vmConditionals);

                // Handlers are attached after construction, so loading the XML cannot reach them.
                // The selection below happens afterwards, so any change it reports does pass
                // through them.
                m_vmConditionals.AddingNew += new AddingNewEventHandler(m_vmConditionals_AddingNew);
                m_vmConditionals.ListChanged += new ListChangedEventHandler(m_vmConditionals_ListChanged);
                m_vmConditionals.ConditionalElementDeleted += new ConditionalGridViewModel.ConditionalElementDeletedEventHandler(m_vmConditionals_ConditionalElementDeleted);

                m_vmConditionals.SelectConditionalElementInGrid(tagSelectCE);

                // The trigger grid and tree share one view model and are bound last, once the
                // selection is set.
                m_viewTriggerGrid.ViewModel = m_vmTriggers;
                m_viewTriggerTree.ViewModel = m_vmTriggers;
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Python Interface function, call when the hosting app is being activated.
        /// </summary>
        public void OnActivateView()
        {
            try
            {
                // Only the conditional grid is told; the trigger views get no call.
                m_viewConditionalGrid.OnActivateView();
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Python Interface function
        /// </summary>
        public void OnDeactivateView()
        {
            try
            {
                m_viewConditionalGrid.OnDeactivateView();
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Python Interface function
        /// </summary>
        public void SetSelectedConditionalElement(int tagSelectCE)
        {
            try
            {
                // Ignored until SetData has built a view model, and ignored when the tag equals
                // the host's null-tag constant.
                if (m_vmConditionals != null && OBBEBEX.Shared.GUI32.kNULLTAG != tagSelectCE)
                {
                    m_vmConditionals.SelectConditionalElementInGrid(tagSelectCE);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Python Interface function
        /// </summary>
        public bool RequestTriggerInformation(ConditionalElement conditionalEvent, ref string strTriggerXML)
        {
            bool bResult = false;

            GridRequestEventArgs request = null;
            try
            {
                // Returns false and leaves strTriggerXML unchanged when nobody handles requests or
                // the element is null.
                if (GridRequestEvent != null && conditionalEvent != null)
                {
                    request = new GridRequestEventArgs("RequestTriggerInformation", conditionalEvent.Tag, "");
                    GridRequestEvent(this, request);
                    // The host answers by writing the trigger XML into request.XML and its success
                    // into RetVal. If it writes nothing, the caller gets an empty string and
                    // false.
                    strTriggerXML = request.XML;
                    bResult = request.RetVal;
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }

            return(bResult);
        }

        /// <summary>
        /// Pass a trigger set that has been changed in the grid on to the hosting app.
        /// </summary>
        public void TriggerSetUpdatedInGrid(TriggerSet triggerSet)
        {
            try
            {
                // Forwards only when the set's stamp differs from the last one forwarded. For
                // example, two calls with stamp g1 send one request, and a later call with g2
                // sends another.
                if (triggerSet.LastChangeGuid != m_guidLastTriggerSetChange)
                {
                    OnTriggerSetUpdated(triggerSet);
                    // Recorded even when the host round trip failed, because OnTriggerSetUpdated
                    // catches its own exceptions.
                    m_guidLastTriggerSetChange = triggerSet.LastChangeGuid;
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Request to have the trigger set updated by the hosting app, i.e.
        /// get the updated XML back.
        /// </summary>
        public void OnTriggerSetUpdated(TriggerSet triggerSet)
        {
            GridRequestEventArgs request = null;
            HierItem ceParent = null;
            int tagCE = 0;
            string strXML = "";

            try
            {
                //Get the parent conditional tag
                ceParent = triggerSet.ParentEntity as HierItem;
                // A set whose parent is not a HierItem is sent with tag 0.
                if (ceParent != null)
                {
                    tagCE = ceParent.Tag;
                }
                if (GridRequestEvent != null)
                {
                    // Round trip: the set's XML goes out with its index in Param1, and the XML in
                    // request.XML after the event is parsed and loaded back into the same set. If
                    // the host leaves request.XML as sent, the set reloads its own XML.
                    strXML = triggerSet.SaveToXML();
                    request = new GridRequestEventArgs("UpdateTriggerSet", tagCE, strXML);
                    request.Param1 = triggerSet.SetIndex.ToString();
                    GridRequestEvent(this, request);
                    strXML = request.XML;
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources referenced by the returned XML are not
                    // resolved.
                    doc.XmlResolver = null;
                    doc.Load(new StringReader(strXML));
                    XmlNamespaceManager namespaces = new XmlNamespaceManager(doc.NameTable);
                    // Uses the first TriggerSet element anywhere in the reply and leaves the set
                    // unchanged if there is none. An empty or malformed reply makes Load throw,
                    // and the catch below reports it.
                    XmlNode xmlTriggerSet = doc.SelectSingleNode("//TriggerSet");
                    if (xmlTriggerSet != null)
                    {
                        triggerSet.LoadFromXML(xmlTriggerSet, true);
                    }
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Python Interface function
        /// </summary>
        public int GetSelectedConditionalElement()
        {
            int tagCE = 0;

            try
            {
                // Returns 0 before SetData has run or when no row is active.
                if (m_vmConditionals!=null && m_vmConditionals.ActiveRecord != null)
                {
                    tagCE = m_vmConditionals.ActiveRecord.Tag;
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }

            return (tagCE);
        }

        #endregion
        #region Event handlers.

        /// <summary>
        /// Item changed event from the grid, i.e. the user has changed a grid value.  Call the on changed event
        /// so that the calling API/COM can reach back into the model.
        /// </summary>
        private void m_vmConditionals_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                // Only ItemChanged is acted on. Additions and deletions arrive through the
                // AddingNew and ConditionalElementDeleted handlers, and other change types are
                // ignored.
                if (e.ListChangedType == ListChangedType.ItemChanged)
                {
                    // NewIndex picks the edited element out of the view model's list.
                    ConditionalElement changedConditionalEvent = m_vmConditionals[e.NewIndex];
                    // If several ItemChanged events carry the same LastChangeGuid, only the first
                    // is forwarded. Only the most recent stamp is remembered, so edits that
                    // alternate between two elements are each forwarded.
                    if (changedConditionalEvent != null && changedConditionalEvent.LastChangeGuid != m_guidLastChange)
                    {
                        OnGridUpdated(GridUpdatedEventArgs.ActionType.eUpdating, changedConditionalEvent);
                        // Set after OnGridUpdated returns; that method catches its own errors, so
                        // the stamp is recorded even when the host failed.
                        m_guidLastChange = changedConditionalEvent.LastChangeGuid;
                    }
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

		/// <summary>
		/// Adding new row event from the grid.
		/// </summary>
		private void m_vmConditionals_AddingNew(object sender, AddingNewEventArgs e)
		{
			try
			{
                // The new element is created against the view model and handed to the list through
                // e.NewObject, so the list adds this instance rather than building its own.
                ConditionalElement condEvent = new ConditionalElement(m_vmConditionals, true);
                if (condEvent != null)
                {
                    e.NewObject = condEvent;
                    // The host is told of the addition at once, and OnGridUpdated writes the tag
                    // the host assigns back onto this element.
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eAdding, condEvent);
                }
			}
			catch (System.Exception exc)
			{
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
			}
		}

        /// <summary>
        /// Row deleted event from the grid.
        /// </summary>
        private void m_vmConditionals_ConditionalElementDeleted(object sender, ConditionalGridViewModel.ConditionalElementEventArgs e)
        {
            ConditionalElement conElement = null;

            try
            {
                conElement = e.ConditionalElementTarget;
                // A delete notification with no target element is not forwarded.
                if (conElement != null)
                {
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eDeleting, conElement);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Raise on grid updated event i.e. update from the View.
        /// </summary>
        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, ConditionalElement ce)
        {
            string strXML = "";

            try
            {
                // With no subscriber, nothing is serialized and the element keeps its tag.
                if (GridUpdatedEvent != null)
                {
                    // The element's XML comes from the view model's serializer rather than from
                    // the element itself.
                    strXML = m_vmConditionals.SaveToXML(ce);
                    GridUpdatedEventArgs updateEvent = new GridUpdatedEventArgs(actionType, ce.Tag, strXML);
                    GridUpdatedEvent(this, updateEvent);

                    // Only for additions is the Tag returned by the host written back, giving the
                    // new element the host's identity. For updates and deletes, any change the
                    // host makes to Tag is ignored. For example, a new element whose Tag comes
                    // back as 512 is sent as 512 in every later update.
                    if (GridUpdatedEventArgs.ActionType.eAdding == actionType)
                    {
                        ce.Tag = updateEvent.Tag;
                    }
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Call the python interface to set selection in the UI display element.
        /// </summary>
        public void SetSelection(List<int> listTags)
        {
            GridRequestEventArgs request = null;
            StringBuilder sbTags = new StringBuilder();

            try
            {
                if (GridRequestEvent != null)
                {
                    // Joins the tags with commas and no spaces, so 12, 7 and 30 become "12,7,30".
                    // An empty list still raises the request, with an empty Info.
                    foreach (int tag in listTags)
                    {
                        if (sbTags.Length > 0)
                        {
                            sbTags.Append(",");
                        }

                        sbTags.Append(tag.ToString());
                    }

                    // Tag is 0 because the selection travels in Info.
                    request = new GridRequestEventArgs("SetSelection", 0, "");
                    request.Info = sbTags.ToString();
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Request to have the conditional element selected in the underlying app's component tree display
        /// </summary>
        /// <param name="conditionalEvent"></param>
        public void DisplaySelectConditionalElement(ConditionalElement conditionalEvent)
        {
            GridRequestEventArgs request = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    // The host receives only the element's tag and looks the element up in its own
                    // display.
                    request = new GridRequestEventArgs("DisplaySelectConditional", conditionalEvent.Tag, "");
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Find the item within the hierarchy (if it exists)
        /// </summary>
        public void FindInHierarchy(int tagItem)
        {
            GridRequestEventArgs request = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    // The tag is passed as given, so any item tag can be sent, not only a
                    // conditional element's.
                    request = new GridRequestEventArgs("FindInHierarchy", tagItem, "");
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Call the python interface set the ConditionalElement's associated view properties panel to active.
        /// </summary>
        public void ShowProperties(ConditionalElement conditionalEvent, string strTab = "")
        {
            GridRequestEventArgs request = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    // The tab name travels in the XML slot of the arguments; the default empty
                    // string leaves the choice of tab to the host.
                    request = new GridRequestEventArgs("ShowProperties", conditionalEvent.Tag, strTab);
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Select the trigger set in the parent app display element (and trigger set index for app's trigger grid)
        /// and display the properties for it.
        /// </summary>
        public void ShowProperties(TriggerSet triggerSet, string strTab = "")
        {
            GridRequestEventArgs request = null;
            HierItem ceParent = null;
            int tagCE = 0;

            try
            {
                //Get the parent conditional tag
                ceParent = triggerSet.ParentEntity as HierItem;
                if (ceParent != null)
                {
                    tagCE = ceParent.Tag;
                }

                if (GridRequestEvent != null)
                {
                    // Named ShowTriggerProperties and carrying the parent element's tag, or 0 if
                    // the parent is not a HierItem, with the set index in Param1.
                    request = new GridRequestEventArgs("ShowTriggerProperties", tagCE, strTab);
                    request.Param1 = triggerSet.SetIndex.ToString();
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Request to have the trigger set deleted.
        /// </summary>
        public void DeleteTriggerSet(TriggerSet triggerSet)
        {
            GridRequestEventArgs request = null;
            HierItem ceParent = null;
            int tagCE = 0;

            try
            {
                //Get the parent conditional tag
                ceParent = triggerSet.ParentEntity as HierItem;
                if (ceParent != null)
                {
                    tagCE = ceParent.Tag;
                }

                if (GridRequestEvent != null)
                {
                    // The set is identified to the host only by its parent's tag and its index in
                    // Param1.
                    request = new GridRequestEventArgs("DeleteTriggerSet", tagCE, "");
                    request.Param1 = triggerSet.SetIndex.ToString();
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Ask for a new trigger set to be created in the parent event item.
        /// </summary>
        public void CreateTriggerSet(HierItem conditionalEvent)
        {
            GridRequestEventArgs request = null;
            int tagCE = 0;

            try
            {
                // A null element is sent as tag 0.
                if (conditionalEvent != null)
                {
                    tagCE = conditionalEvent.Tag;
                }

                if (GridRequestEvent != null)
                {
                    request = new GridRequestEventArgs("CreateTriggerSet", tagCE, "");
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Ask the parent app to add a trigger.
        /// </summary>
        public void AddTrigger(TriggerSet triggerSet, ConditionalGrid.Model.TriggerInfo triggerInfo, int tagTrigger, ConditionalElement ceSelect)
        {
            GridRequestEventArgs request = null;
            HierItem ceParent = null;
            int tagCE = 0;

            try
            {
                //Get the parent conditional tag
                ceParent = triggerSet.ParentEntity as HierItem;
                if (ceParent != null)
                {
                    tagCE = ceParent.Tag;
                }

                if (GridRequestEvent != null)
                {
                    request = new GridRequestEventArgs("AddTrigger", tagCE, "");
                    // Four string parameters, each an int turned to text: set index, trigger info
                    // index, trigger tag and the tag of the element to select. For example, set 2,
                    // info 0, trigger 415 and element 88 give "2", "0", "415" and "88".
                    request.Param1 = triggerSet.SetIndex.ToString();
                    request.Param2 = triggerInfo.SetIndex.ToString();
                    request.Param3 = tagTrigger.ToString();
                    request.Param4 = ceSelect.Tag.ToString();
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Ask the parent app to remove a trigger.
        /// </summary>
        public void DeleteTrigger(TriggerSet triggerSet, TriggerInfo triggerInfo, HierItem hierTrigger, ConditionalElement ceSelect)
        {
            GridRequestEventArgs request = null;
            HierItem ceParent = null;
            int tagCE = 0;

            try
            {
                //Get the parent conditional tag
                ceParent = triggerSet.ParentEntity as HierItem;
                if (ceParent != null)
                {
                    tagCE = ceParent.Tag;
                }

                if (GridRequestEvent != null)
                {
                    request = new GridRequestEventArgs("DeleteTrigger", tagCE, "");
                    request.Param1 = triggerSet.SetIndex.ToString();
                    request.Param2 = triggerInfo.SetIndex.ToString();
                    // Same layout as AddTrigger, except that Param3 comes from the trigger item's
                    // tag.
                    request.Param3 = hierTrigger.Tag.ToString();
                    request.Param4 = ceSelect.Tag.ToString();
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        /// <summary>
        /// Ask for a node maintenace profile to be added to the component and linked with this event.
        /// </summary>
        public bool CreateMaintenanceProfileRequest(ConditionalElement condElement, ref int tagMaintProfile, ref string strXML)
        {
            bool bSuccess = false;
            GridRequestEventArgs request = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    request = new GridRequestEventArgs("CreateMaintenanceProfileRequest", condElement.Tag, "");
                    GridRequestEvent(this, request);
                    // Tag starts as the element's own tag, so a host that sets no new profile tag
                    // hands the element's tag back through tagMaintProfile. strXML receives ""
                    // unless the host fills XML.
                    tagMaintProfile = request.Tag;
                    strXML = request.XML;
                    // RetVal defaults to false, so only an explicit true from the host reports
                    // success. With no subscriber, both ref arguments are left unchanged and false
                    // is returned.
                    bSuccess = request.RetVal;
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }

            return (bSuccess);
        }

        /// <summary>
        /// Ask the hosting app to save the user customizations.
        /// </summary>
        public void SaveUserCustomizationRequest(string strUserCustomizationsXML)
        {
            GridRequestEventArgs request = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    // The customization XML rides in the XML slot with tag 0, and nothing is read
                    // back.
                    request = new GridRequestEventArgs("UserCustomization", 0, strUserCustomizationsXML);
                    GridRequestEvent(this, request);
                }
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ProductName);
            }
        }

        #endregion
    }
}
