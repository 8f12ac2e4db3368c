/*
 * Hosts a Windows Forms user control that shows an equipment catalogue as a vertical stack of
 * tabs, loaded from a master database through a ToolBoxDocument, with tool strip commands to
 * create, open, move, export, import and refresh tabs. The host must call InitalizeExternalSiting
 * before initialization runs: that call fills the static settings and opens the per-user registry.
 * The constructor loads the shared default icons. The Load event posts a message, and WndProc
 * handles it by calling Initialize, which creates the document, loads it and reveals the tab
 * panel. Layout gives minimized tabs their minimum height and shares the rest of the panel among
 * open tabs; opening or minimizing a tab moves height between open neighbours and saves the
 * document. Static members act on the most recently constructed control, and most methods show
 * exceptions in a message box instead of throwing them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Summary description for CToolBox.
	/// </summary>
	public class ToolBox : System.Windows.Forms.UserControl
	{
		// constants
		public const int kCURRENT_SCHEMA_NUMBER                     = 3;    // start from 1 for the ZIP win less payload version
		/// <summary>
		/// Schema numbers run 1, 2, 3, and the current schema equals the additional-info number, so
		/// a new schema needs its own constant and an updated current value.
		/// </summary>
		public const int kSCHEMA_NUMBER_ORIGINAL                    = 1;
		public const int kSCHEMA_NUMBER_ZIPPEDPAYLOAD               = 2;
		public const int kSCHEMA_NUMBER_ADDITIONALINFO              = 3;
		//

		// caller specifies appfamily code
		public enum AppFamilyIDCodes
		{
			/// <summary>
			/// Zero is the unsited state. InitalizeExternalSiting casts whatever integer the host
			/// passes to this enum without a range check. It treats a call made while the code is
			/// still eUnknown as the first one, and only that call starts the trace log.
			/// </summary>
			eUnknown = 0, 
			eTaro = 1,
			eSyvenor = 2,
			eCLIB32 = 3,
			eTrail = 4,
			eOffOp = 5,
			eOldACE = 6,
			eRefinery = 7,
			eDefence = 8,
			eOldACEPlus = 9,
			e16BitFile = 999
			// any other app that uses this control must have an appID issued by
			// 	MasterDB control which will mean editing the cMasterdb.trl file.
		};

		// This control can be used in one of 2 modes
		// 1) Full database edit mode
		//	makes sure that appFamilyCode is eUnknown
		// 2) locked version mode
		// 	sets the toolbox into locked mode
		protected static ToolBox s_Toolbox = null;

		/// <summary>
		/// Set only by InitalizeExternalSiting and read through AppFamilyCode; until that call it
		/// stays eUnknown.
		/// </summary>
		protected static AppFamilyIDCodes s_appFamilyCode = AppFamilyIDCodes.eUnknown;
		// user registries are stored in subfolders of this registry folder
		protected static string s_strRegistryCompanyName = "";
		// user registries for each user are stored in this subfolder
		protected static string s_strUserStorageFolderForHostingApp = "";
		/// <summary>
		/// Both names are chosen together from the hosting-app folder name in
		/// InitalizeExternalSiting. The registry name feeds CreateRegistryAccessors, which refuses
		/// to run while it is empty.
		/// </summary>
		protected static string s_strUserRegistryForHostingAppName = "";
		protected static string s_strHostingAppDisplayName = "";


		protected static string s_strExternalSitedDocPath = ""; // required when appFamilyCode != eUnknown


		/// <summary>
		/// Selects which gradient pair BackgroundColourFrom and BackgroundColourTo return; nothing
		/// in this class assigns it after start-up.
		/// </summary>
		protected static bool s_bUseVisio2007ColourScheme = true;	// false = OffOps green

		/// <summary>
		/// These defaults hold until CreateRegistryAccessors reads the stored per-user values,
		/// where compaction defaults to on and transparency to off.
		/// </summary>
		protected static bool s_bCompactMasterDatabase = true;
		protected static bool s_bBitmapTransparencyOn = false;

		// library icons
		protected static Image s_iconDefault = null;
		protected static Image s_iconDefaultTransportBarge = null;
		protected static Image s_iconDefaultTransportRailCar = null;
		protected static Image s_iconDefaultTransportRoadCar = null;
		protected static Image s_iconDefaultTransportShip = null;
		protected static Image s_iconDefaultTransportMisc = null;
		protected static Image s_iconDefaultBerth = null;
		protected static Image s_iconDefaultSubnetExport = null;
		protected static Image s_iconDefaultSubnetFeed = null;
		protected static Image s_iconDefaultSubnetProcess = null;
		protected static Image s_iconDefaultSubnetStorage = null;
		protected static Image s_iconDefaultShadowTank = null;

		protected static bool s_bSchema1To2Conversion = false;
		protected static bool s_bIsSyvenor9 = false;

		/// <summary>
		/// Null until Initialize creates it. Toolbar handlers use it freely because the busy flag
		/// blocks their clicks until Initialize has loaded the document.
		/// </summary>
		protected ToolBoxDocument m_document;
		protected bool m_bDisplayFilterToolStrip;
		/// <summary>
		/// Mirrors the checked entry of the View drop-down; SetItemViewType updates both together
		/// and persists the value.
		/// </summary>
		protected ItemViewType m_itemViewType;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_panelBars;
		private System.Windows.Forms.Panel m_panelToolStrip;
		private System.Windows.Forms.Panel m_panelBorder;
		private System.Windows.Forms.ToolStrip m_toolStripMain;
		private System.Windows.Forms.ToolStripButton m_tsItem_Refresh;
		private System.Windows.Forms.ToolStripDropDownButton m_tsViewDropDownButton;
		private System.Windows.Forms.ToolStripMenuItem m_tsViewBtnIconsAndNames;
		private System.Windows.Forms.ToolStripMenuItem m_tsViewBtnNamesUnderIcons;
		private System.Windows.Forms.ToolStripMenuItem m_tsViewBtnIconsOnly;
		private System.Windows.Forms.ToolStripButton m_tsFilter;
		private System.Windows.Forms.ToolStripPanel m_toolStripPanel;
		private System.Windows.Forms.ToolStrip m_toolStripFilter;
		private System.Windows.Forms.ToolStripTextBox m_tsFilterText;
		private System.Windows.Forms.ToolStripButton m_tsFolderNew;
		private System.Windows.Forms.ToolStripButton m_tsFolderOpen;
		private System.Windows.Forms.PictureBox m_loadingGif;
		private System.Windows.Forms.ToolStripButton m_tsProperties;
		private System.Windows.Forms.ToolStripMenuItem m_tsViewBtnNamesOnly;
		private System.Windows.Forms.ToolStripButton m_tsFolderMove;
		private System.Windows.Forms.ToolStripButton m_tsFolderExport;
		private System.Windows.Forms.ToolStripButton m_tsFolderImport;
		private System.Windows.Forms.ToolStripButton m_tsFolderShowHide;
		private System.Windows.Forms.ToolStrip m_toolStripTop;
		private System.Windows.Forms.ToolStripButton m_tsCloseToolBox;

		#region PublicPropGets

		public static bool Schema1To2Conversion
		{
			get { return s_bSchema1To2Conversion; }
			set { s_bSchema1To2Conversion = value; }
		}
		
		/// <summary>
		/// Used as the caption of the error message boxes throughout this class.
		/// </summary>
		public static string ProductName
		{
			get { return "Equipment Catalogue"; }
		}
		
		/// <summary>
		/// Returns the most recently constructed control, because each constructor overwrites the
		/// static field; FireOnGotFocusEvent and the BitmapTransparencyOn setter act on this
		/// instance.
		/// </summary>
		public static ToolBox ToolBoxControl
		{
			get { return s_Toolbox; }
		}
		
		public static AppFamilyIDCodes AppFamilyCode
		{
			get { return s_appFamilyCode; }
		}


		public static string RegistryCompanyName
		{
			get { return s_strRegistryCompanyName; }
		}
		public static string UserStorageFolderForHostingApp
		{
			get { return s_strUserStorageFolderForHostingApp; }
		}
		public static string UserRegistryForHostingAppName
		{
			get { return s_strUserRegistryForHostingAppName; }
		}
		protected static string HostingAppDisplayName
		{
			get { return s_strHostingAppDisplayName; }
		}
		

		public static string ExternalSitedDocPath
		{
			get { return s_strExternalSitedDocPath; }
		}

		public ToolBoxDocument Document
		{
			get { return m_document; }
		}

		/// <summary>
		/// Setting this stores the flag only. The filter strip's visibility changes when
		/// SetDisplayFilterToolStrip is called with it, as the constructor and the filter button
		/// do.
		/// </summary>
		public bool DisplayFilterToolStrip
		{
			get { return m_bDisplayFilterToolStrip; }
			set { m_bDisplayFilterToolStrip = value; }
		}

		
		/// <summary>
		/// The setter goes through SetItemViewType, so an assignment also checks the matching menu
		/// entry, redraws the tabs and writes the value to the user registry.
		/// </summary>
		public ItemViewType ItemViewTypeProp
		{
			get { return m_itemViewType; }
			set { SetItemViewType(value); }
		}

		public static Image DefaultIcon
		{
			get { return s_iconDefault; }
		}

		public static Image DefaultIconTransportBarge
		{
			get { return s_iconDefaultTransportBarge; }
		}

		public static Image DefaultIconTransportRailCar
		{
			get { return s_iconDefaultTransportRailCar; }
		}

		public static Image DefaultIconTransportRoadCar
		{
			get { return s_iconDefaultTransportRoadCar; }
		}

		public static Image DefaultIconTransportShip
		{
			get { return s_iconDefaultTransportShip; }
		}

		public static Image DefaultIconTransportMisc
		{
			get { return s_iconDefaultTransportMisc; }
		}

		public static Image DefaultIconBerth
		{
			get { return s_iconDefaultBerth; }
		}
		
		public static Image DefaultIconSubnetExport
		{
			get { return s_iconDefaultSubnetExport; }
		}
		
		public static Image DefaultIconSubnetFeed
		{
			get { return s_iconDefaultSubnetFeed; }
		}
		
		public static Image DefaultIconSubnetProcess
		{
			get { return s_iconDefaultSubnetProcess; }
		}
		
		public static Image DefaultIconSubnetStorage
		{
			get { return s_iconDefaultSubnetStorage; }
		}
		
		public static Image DefaultIconShadowTank
		{
			get { return s_iconDefaultShadowTank; }
		}
		
		/// <summary>
		/// Setting this enables or disables the main and filter tool strips immediately; the
		/// toolbar click handlers also ignore clicks while it is true.
		/// </summary>
		public bool Busy
		{
			get { return m_bBusy; }
			set { m_bBusy = value; EnableWindows(); }
		}

		/// <summary>
		/// Stored in the registry as 1 or 0, the same encoding CreateRegistryAccessors reads back
		/// by comparing with 1. The setter needs LocalUserRegistry, so it must run after
		/// InitalizeExternalSiting.
		/// </summary>
		public static bool CompactMasterDatabase
		{
			get { return s_bCompactMasterDatabase; }
			set
			{
				s_bCompactMasterDatabase = value;
				LocalUserRegistry.SetValue("CompactMasterDatabase", (s_bCompactMasterDatabase ? 1 : 0));
			}
		}

		/// <summary>
		/// Besides persisting 1 or 0, the setter redraws every tab of the current control, so both
		/// the registry accessor and a constructed control must exist before it is set.
		/// </summary>
		public static bool BitmapTransparencyOn
		{
			get { return s_bBitmapTransparencyOn; }
			set
			{
				s_bBitmapTransparencyOn = value;
				LocalUserRegistry.SetValue("BitmapTransparencyOn", (s_bBitmapTransparencyOn ? 1 : 0));
				s_Toolbox.InvalidateAll();
			}
		}
		#endregion


		/// <summary>
		/// Top and bottom colours of a gradient pair chosen by the colour-scheme flag. The
		/// constructor uses the first as the control's back colour, and the loading picture's
		/// designer colour equals the first colour of the default scheme.
		/// </summary>
		public static Color BackgroundColourFrom
		{
			get {
				if (s_bUseVisio2007ColourScheme)
					return Color.FromArgb(237, 244, 252);
				else
					return Color.FromArgb(130, 209, 180);
			}

		}
		public static Color BackgroundColourTo
		{
			get {
				if (s_bUseVisio2007ColourScheme)
					return Color.FromArgb(247, 250, 252);
				else
					return Color.FromArgb(116, 194, 172);
			}
		}
		
		// this is the RegistryAccess object for the currently logged on user
		public static RegistryAccess s_LocalUserRegistry = null;

		/// <summary>
		/// Null until CreateRegistryAccessors runs during InitalizeExternalSiting. Any call through
		/// it before then throws a null reference, which methods such as SetItemViewType catch and
		/// show.
		/// </summary>
		public static RegistryAccess LocalUserRegistry
		{
			get { return s_LocalUserRegistry; }
		}



		public static bool IsSyvenor9
		{
			set { s_bIsSyvenor9 = value; }
			get { return s_bIsSyvenor9; }
		}
		


		#region CustomEvents
		public delegate void CustomGotFocusEventHandler(object sender, EventArgs e);
		public event CustomGotFocusEventHandler CustomGotFocusEvent;
		/// <summary>
		/// Raises CustomGotFocusEvent with empty arguments and swallows any exception a handler
		/// throws, so a failing subscriber does not stop the toolbar action that raised it.
		/// </summary>
		public void OnGotFocusEvent()
		{
			try
			{
				if(CustomGotFocusEvent != null)
				{
					CustomGotFocusEvent(this, new EventArgs());
				}
			}
			catch(Exception)
			{
			}	
		}
		

		/// <summary>
		/// Static route to the focus event: toolbar handlers and OnProperties call it before
		/// acting, and it does nothing when no control has been constructed.
		/// </summary>
		public static void FireOnGotFocusEvent()
		{
			if(s_Toolbox != null)
			{
				s_Toolbox.OnGotFocusEvent();
			}
		}
		#endregion


		#region CustomRequestCloseEvent
		public delegate void CustomRequestCloseEventHandler(object sender, EventArgs e);
		public event CustomRequestCloseEventHandler CustomRequestCloseEvent;
		/// <summary>
		/// Raised by the close button. Initialize shows that button only if a handler was attached
		/// before it ran, and any exception from the handler is swallowed.
		/// </summary>
		public void OnRequestCloseEvent()
		{
			try
			{
				if (CustomRequestCloseEvent != null)
				{
					CustomRequestCloseEvent(this, new EventArgs());
				}
			}
			catch (Exception)
			{
			}	
		}
		#endregion

		public ToolBox()
		{
			// Assigned before anything else so that static helpers, including
			// CreateRegistryAccessors, can reach this instance; a later construction replaces it.
			s_Toolbox = this;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Box_MouseWheel);

			if (m_toolStripMain != null)
			{
				m_toolStripMain.Renderer = new CustomToolStripRenderer();
			}
			if(m_toolStripTop != null)
			{
				m_toolStripTop.Renderer = new CustomToolStripRenderer();
			}

			// The control starts busy, which disables the tool strips through EnableWindows until
			// Initialize has loaded the data.
			Busy = true;
			if (!this.DesignMode)
			{
				// register Ccliboard Format
				Win32.RegisterClipboardFormat("CYLATRO XML Clip Format V1");

				// initialise the library icons
				s_iconDefault                  = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefaultSymbol);
				// Each default icon is decoded from an embedded byte-array resource into a static
				// Image shared by all instances; constructing another control decodes them again
				// and replaces them.
				s_iconDefaultTransportBarge    = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconTransportBarge);
				s_iconDefaultTransportRailCar  = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconTransportRailCar);
				s_iconDefaultTransportRoadCar  = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconTransportRoadCar);
				s_iconDefaultTransportShip     = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconTransportShip);
				s_iconDefaultBerth             = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconBerth);
				s_iconDefaultSubnetExport      = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconSubnetExport);
				s_iconDefaultSubnetFeed        = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconSubnetFeed);
				s_iconDefaultSubnetProcess     = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconSubnetProcess);
				s_iconDefaultSubnetStorage     = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconSubnetStorage);
				s_iconDefaultShadowTank        = UtilsImage.ConvertByteArrayToImage(ToolBoxCtrl.Properties.Resources.DefIconShadowTank);

				// display the filter toolstrip, if required
				SetDisplayFilterToolStrip(m_bDisplayFilterToolStrip);

				// ensure that the button shape displays the correct state
				m_tsFilter.Checked = m_bDisplayFilterToolStrip;

				m_panelBars.Visible = false;	// make sure nothing shows up until LoadData()!
				// cannot command the user to load the registry entry until 
				// the toolbox object is created which you cannot do if the
				// toolbox constructor calls it!


				this.BackColor = BackgroundColourFrom;
			}
		}

		/// <summary>
		/// Short form for hosts with no additional information. The null dictionary makes the full
		/// overload pick the other company registry folder and leave the flag behind IsSyvenor9
		/// untouched.
		/// </summary>
		public static void InitalizeExternalSiting(
			 string strExternalDocPath
			,int nAppFamily
			,string strUserStorageFolderForHostingApp
			)
		{
			InitalizeExternalSiting
				(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, null);
		}

		public static void InitalizeExternalSiting(
			 string strExternalDocPath
			,int nAppFamily
			,string strUserStorageFolderForHostingApp
			,Dictionary<string, string> dictAdditionalInfo
			)
		{
			// True only when no app family was set yet. The trace log is therefore recreated on
			// the first siting, not on later calls that change the family or the paths.
			bool bInitialTime = false;
			try
			{
				if (AppFamilyCode == AppFamilyIDCodes.eUnknown)
					bInitialTime = true;

				// initialize the global members for external siting
				s_appFamilyCode							= (AppFamilyIDCodes)nAppFamily;
				s_strExternalSitedDocPath				= strExternalDocPath;

				s_strUserStorageFolderForHostingApp     = strUserStorageFolderForHostingApp;

				// The company folder for user registries depends only on whether a dictionary was
				// passed, so even an empty dictionary selects the first name.
				s_strRegistryCompanyName = (dictAdditionalInfo != null ? "OBBEBEX" : "GALDALOR");

				if (dictAdditionalInfo != null)
				{
					// The flag becomes true only for the exact value "1". Any other value makes it
					// false, and a missing key leaves the previous value in place.
					if (dictAdditionalInfo.ContainsKey("IsSyvenor9"))
						s_bIsSyvenor9 = dictAdditionalInfo["IsSyvenor9"] == "1";
				}

				// The hosting-app folder is compared case-insensitively and as a whole string
				// against six known names, so their order does not matter. Each match sets a
				// registry folder name and a display name, and only one pair differs. Any other
				// folder throws. The catch below reports it after the app family and document path
				// are already stored, and no registry accessor is created.
				if      (0 == string.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true))
				{
					s_strUserRegistryForHostingAppName  = "SYVENOR Lite";
					s_strHostingAppDisplayName			= "SYVENOR Lite";
				}
				else if (0 == string.Compare(strUserStorageFolderForHostingApp, "ACE", true))
				{
					s_strUserRegistryForHostingAppName  = "ACE";
					s_strHostingAppDisplayName			= "ACE";
				}
				else if (0 == string.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true))
				{
					s_strUserRegistryForHostingAppName  = "SYVENOR";
					s_strHostingAppDisplayName			= "SYVENOR";
				}
				else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true))
				{
					s_strUserRegistryForHostingAppName  = "TARO LITE";
					s_strHostingAppDisplayName			= "TARO LITE";
				}
				else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TARO", true))
				{
					s_strUserRegistryForHostingAppName  = "TARO (Refinery & Petro Chem)";
					s_strHostingAppDisplayName			= "TARO";
				}
				else if (0 == string.Compare(strUserStorageFolderForHostingApp, "TRAIL", true))
				{
					s_strUserRegistryForHostingAppName  = "TRAIL";
					s_strHostingAppDisplayName			= "TRAIL";
				}
				else
				{
					throw new Exception("Unable to determine the registry folder to use for this hosting app!");
				}


				//create the path for the user registry which cannot be done in the constructor
				// because it uses the values that were set above!!
                CreateRegistryAccessors();

				if (bInitialTime)
				{
					// start tracing
					String strTracePath = FileUtils.GetApplicationCurrentUserDataDir(true) + "Toolbox.log";
					// The old log is deleted first because the stream opens with
					// FileMode.CreateNew. If the delete fails, that open throws, the empty catch
					// swallows it, and tracing stays off.
					if (File.Exists(strTracePath))
					{
						try
						{
							File.Delete(strTracePath);
						}
						catch (Exception) { }
					}

					FileStream objStream = null;
					try
					{
						objStream = new FileStream(strTracePath, FileMode.CreateNew);
					}
					catch (Exception) { }

					if (objStream != null)
					{
						objStream.Seek(0, SeekOrigin.End); // seek to the end
						// The listener joins the process-wide Trace listeners with AutoFlush on,
						// so every Trace.WriteLine in the process is written to this file at once.
						TextWriterTraceListener twtlTraceListener = new TextWriterTraceListener(objStream);
						Trace.Listeners.Add(twtlTraceListener);
						Trace.AutoFlush = true;
					}
				}
			}
			catch (Exception exc)
			{
				// don't use nMessageBox for this case because it is the exception
				// while the program is initailizing itself.
				MessageBox.Show(exc.Message, ProductName);
			}
		}


		#region box scrolling

		protected void Box_MouseWheel(object sender, MouseEventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Cached hierarchy images are disposed after the base class, so any Image that
			// GetHierTypeImage returned earlier becomes unusable once the control is disposed.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
			//  Dispose the Drawing.Image objects here
			foreach (Image image in m_dictHierTypeImages.Values)
			{
				image.Dispose();
			}
		}

		/// <summary>
		/// The load handler only pumps messages and posts WM_USER_INITIALIZE. The real work is deferred to
		/// WndProc so that dialogs shown while loading do not block the host.
		/// </summary>
		private void ToolBox_Load(object sender, EventArgs e)
		{
			Utils.MessagePump();

			// post this event, because anything done in here and anything that calls CodeMessageBox()
			// will cause the application hosting this control to hang!
			Win32.PostMessage(Handle, CustomMsgs.WM_USER_INITIALIZE, 0, 0);	// WM_USER + 2
		}
		
		/// <summary>
		/// WM_USER_INITIALIZE is the message posted from ToolBox_Load. Initialization runs here, once the
		/// load event has returned, and every message still goes on to the base class.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message msg)
		{
			int hr = 0;	// return from handling message
			// captured the posted event

			if (CustomMsgs.WM_USER_INITIALIZE == msg.Msg)
			{
				// this message is a result of calling Win32.PostMessage() in response to load event
				Initialize();
			}


			// send all messages to the base class
			if (hr == 0)
			{
				base.WndProc(ref msg);
			}
		}

		/// <summary>
		/// Runs on the master database path before Initialize creates the ToolBoxDocument. Failures
		/// are shown but not thrown, so initialization continues with the database as it is.
		/// </summary>
		public void DoMasterDBDatabaseRegionalSettingsFix()
		{
			//fix any problems with the regional settings that can affect master db reads / writes
			try
			{
				UtilsData.DatabaseRegionalSettingsFix(ToolBoxDocument.GetMasterDatabasePath(false));
			}
			catch (Exception exc)
			{
				// don't use nMessageBox for this case because it is the exception
				// while the program is initailizing itself.
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Runs after the host has called InitalizeExternalSiting, because the document reads paths
		/// and registry values that call sets. If the master database file is missing, the control
		/// stays in its loading state; the host application carries on.
		/// </summary>
		public void Initialize()
		{
			try
			{
				DoMasterDBDatabaseRegionalSettingsFix();
				m_document = new ToolBoxDocument(this);
				if (m_document != null)
				{
					if (!File.Exists(m_document.MasterDBPath))
					{
						return;
					}
					// The close button appears only when the host subscribed to
					// CustomRequestCloseEvent before this point; a later subscription does not
					// reveal it.
					m_tsCloseToolBox.Visible = CustomRequestCloseEvent != null;
					LoadData();

					// display toolbox after it is populated with the data
					m_loadingGif.Visible = false;
					m_panelBars.Visible = true;
					Busy = false;
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Subscribes to the document's loaded event before loading, so the tab layout runs when
		/// the document reports completion. Returns the document's result, or false when there is
		/// no document or an exception was shown.
		/// </summary>
		protected bool LoadData()
		{
			bool bLoaded = false;
			try
			{
				if (m_document != null)
				{
					m_document.DocumentLoadedEvent += new EventHandler(DocumentLoadedEvent);
					bLoaded = m_document.LoadData();
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
			return bLoaded;
		}

		/// <summary>
		/// Only the main and filter strips follow Busy. The top strip with the close button stays
		/// enabled, and its handler checks the busy flag itself.
		/// </summary>
		protected void EnableWindows()
		{
			try
			{
				m_toolStripMain.Enabled   = !Busy;
				m_toolStripFilter.Enabled = !Busy;
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Called by the document when loading finishes. Rebuilds the panel's controls from the
		/// document's tabs, then redraws them.
		/// </summary>
		protected void DocumentLoadedEvent(Object sender, EventArgs e)
		{
			try
			{
				LayoutTabs(true);
				InvalidateAll();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		public void InvalidateAll()
		{
			try
			{
				if (m_document != null && m_document.Tabs != null)
				{
					foreach (ToolBoxTab tab in m_document.Tabs)
					{
						tab.InvalidateAll();
					}
				}
				Invalidate();	// this is needed when there are no tabs (all the items have been deleted)
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Docks the document's tabs in m_panelBars, giving minimized tabs their minimum height and
		/// sharing the rest among open tabs. With bAddRemoveTabs set, the panel's controls are
		/// cleared and added again. Without it, only docking, splitters and heights change, which
		/// is the mode panel resizes use.
		/// </summary>
		protected void LayoutTabs(bool bAddRemoveTabs)
		{
			int nTabCount = 0;

			// maintain a lists of the the minimized (closed == !open) and open tabs
			List<int> nlOpenTabs = new List<int>(); // open == !closed
			List<int> nlMinimizedTabs = new List<int>();

			// determine how much size and number of open tabs
			int nTabMinimumHeight  = 0;
			int nWorkHeight            = 0;
			int nDisplayHeightRoundup = 0;
			int nTabHeightAvailable = 0;

			try
			{
				if (m_document != null)
				{
					// suspend all layout events until we are finished with panel bars
					this.SuspendLayout();
					m_panelBars.SuspendLayout();

					if (bAddRemoveTabs)
					{
						m_panelBars.Controls.Clear();
					}

					// total display height
					int nTotalDisplayHeight = m_panelBars.ClientSize.Height;

					// With zero tabs neither branch runs, so the panel stays empty after a clear,
					// or untouched otherwise.
					nTabCount = m_document.Tabs.Count;

					// (nTabCount == 1) is easy
					if (nTabCount == 1)
					{
						// A single tab fills the panel without a splitter and is forced open,
						// whatever state it was saved in.
						if (bAddRemoveTabs)
						{
							m_panelBars.Controls.Add(m_document.Tabs[0]);
						}
						m_document.Tabs[0].Dock = System.Windows.Forms.DockStyle.Fill;
						m_document.Tabs[0].ShowSplitter = false;
						m_document.Tabs[0].WindowState = System.Windows.Forms.FormWindowState.Normal;
					}
					else if (nTabCount > 1)
					{
						// verify some stuff
						bool bAllMinimized = true;
						for (int nT = 0; nT < nTabCount; nT++)
						{
							ToolBoxTab tab = m_document.Tabs[nT];

							if (System.Windows.Forms.FormWindowState.Minimized != tab.WindowState)
							{
								bAllMinimized = false;
							}
						}

						// At least one tab must stay open: if all are minimized, the first is
						// reopened before the heights are worked out.
						if (bAllMinimized)
						{
							// unless all are closed no tabs should be closed!
							if (System.Windows.Forms.FormWindowState.Normal != m_document.Tabs[0].WindowState)
							{
								m_document.Tabs[0].WindowState = System.Windows.Forms.FormWindowState.Normal;
							}
						}


						// split the tabs into open and closed
						for (int nT = 0; nT < nTabCount; nT++)
						{
							ToolBoxTab tab = m_document.Tabs[nT];

							if (System.Windows.Forms.FormWindowState.Normal == tab.WindowState)
							{
								nlOpenTabs.Add(nT);
							}
							else
							{
								nlMinimizedTabs.Add(nT);

								// add the min height to the total height of all closed tabs
								nTabMinimumHeight += tab.GetMinimumHeight();
							}
						}


						// split the remaining display height between all of the open tabs!
						nWorkHeight = nTotalDisplayHeight - nTabMinimumHeight;

						if (nlOpenTabs.Count > 0)
						{
							nDisplayHeightRoundup = nWorkHeight / nlOpenTabs.Count;

							// calculate how to distribute the remainder because of roundup
							if (nlOpenTabs.Count > 1)
							{
								// add what has to be added back to the first open tab to compensate
								nTabHeightAvailable = nDisplayHeightRoundup + nWorkHeight % nlOpenTabs.Count;
							}
							else
							{
								nTabHeightAvailable = nDisplayHeightRoundup;
							}
						}

						int nOpenTabHeightAvailable = 0;

						int nHeight = 0;

						// Tabs are added in reverse order because WinForms docks the most recently
						// added control first; with Dock set to Top, this leaves tab 0 at the top
						// of the panel.
						for (int nT = nTabCount - 1; nT >= 0; nT--)
						{
							ToolBoxTab tab = m_document.Tabs[nT];

							tab.Dock = System.Windows.Forms.DockStyle.Top;

							// Every tab except the first shows a splitter, which matches
							// ResizeTab: it moves height only between a tab and an open tab above
							// it.
							tab.ShowSplitter = (nT > 0);

							// display all of the open tabs
							if (nlOpenTabs.Contains(nT))
							{
								nOpenTabHeightAvailable++;

								// The loop runs from the last tab upward, so the open tab with the
								// highest index is counted first and receives the height that
								// includes the remainder; the others get the rounded-down share.
								nHeight = nOpenTabHeightAvailable == 1
											? nTabHeightAvailable
											: nDisplayHeightRoundup;
							}
							else
							{
								nHeight = tab.GetMinimumHeight();
							}

							tab.Height = nHeight;

						    // add the tab
							if (bAddRemoveTabs)
							{
								m_panelBars.Controls.Add(tab);
							}
						}
					}
					m_panelBars.ResumeLayout();
					this.ResumeLayout();
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Opening or minimizing a tab moves height between it and its nearest open neighbours
		/// through AdjustHeightBetweenTabs, then records the new state and saves the document. If
		/// no open neighbour is available for the move, the state stays unchanged, so the only open
		/// tab cannot be minimized here.
		/// </summary>
		public void SetDisplayStateOfTab(ToolBoxTab tab, System.Windows.Forms.FormWindowState displayState, bool bRelayoutTabs)
		{
			int nTabIndex        = -1;
			int nTabAboveIndex   = -1;
			int nTabBelowIndex   = -1;
			int nHeightAdjustment = 0;

			ToolBoxTab tabAbove  = null;
			ToolBoxTab tabBelow  = null;

			bool bChanged = false;

			try
			{
				nTabIndex = m_document.Tabs.IndexOf(tab);
				if(displayState != tab.WindowState)
				{
					m_document.ToolboxTabsDisplayed.Dirty = true;

					// need to juggle the heights
					if(FormWindowState.Normal == displayState)
					{
						if (nTabIndex > 0)
						{
							if(m_document.GetTabAboveIndexWithState(nTabIndex, FormWindowState.Normal, out nTabAboveIndex))
							{
								tabAbove = m_document.Tabs[nTabAboveIndex];
								if(tabAbove != null)
								{
											// Opening takes half of each open neighbour's
											// displayed height, rounded down. An open tab above at
											// 200 pixels gives -100 for the pair (above, this); an
											// open tab below at 151 gives 75 for the pair (this,
											// below).
											nHeightAdjustment = -(tabAbove.GetDisplayHeight() / 2);
									m_document.AdjustHeightBetweenTabs(nTabAboveIndex, nTabIndex, nHeightAdjustment, false);
									bChanged = true;
								}
							}
							if (m_document.GetTabBelowIndexWithState(nTabIndex, FormWindowState.Normal, out nTabBelowIndex))
							{
								tabBelow = m_document.Tabs[nTabBelowIndex];
								if(tabBelow != null)
								{
											nHeightAdjustment = tabBelow.GetDisplayHeight() / 2;
									m_document.AdjustHeightBetweenTabs(nTabIndex, nTabBelowIndex, nHeightAdjustment, false);
									bChanged = true;
								}
							}
						}
						else
						{
							// there is never a tab above a 0'th tab!
							if(m_document.GetTabBelowIndexWithState(nTabIndex, FormWindowState.Normal, out nTabBelowIndex))
							{
								tabBelow = m_document.Tabs[nTabBelowIndex];
								if(tabBelow != null)
								{
											nHeightAdjustment = tabBelow.GetDisplayHeight() / 2;
									m_document.AdjustHeightBetweenTabs(nTabIndex, nTabBelowIndex, nHeightAdjustment, false);
									bChanged = true;
								}
							}
						}
					}
					else if(FormWindowState.Minimized == displayState)
					{
						if (nTabIndex > 0)
						{
							if(m_document.GetTabAboveIndexWithState(nTabIndex, FormWindowState.Normal, out nTabAboveIndex))
							{
								// Minimizing hands this tab's whole displayed height to the
								// nearest open tab above. If there is none, it goes to the nearest
								// open tab below, with the opposite sign because the pair becomes
								// (this, below). These calls pass true as the last argument, while
								// opening passes false.
								nHeightAdjustment = tab.GetDisplayHeight();
								m_document.AdjustHeightBetweenTabs(nTabAboveIndex, nTabIndex, nHeightAdjustment, true);
								bChanged = true;
							}
							else if(m_document.GetTabBelowIndexWithState(nTabIndex, FormWindowState.Normal, out nTabBelowIndex))
							{
								// no open tab is above this tab, so the tab below it
								// takes over the height of this tab
								nHeightAdjustment = -tab.GetDisplayHeight();
								m_document.AdjustHeightBetweenTabs(nTabIndex, nTabBelowIndex, nHeightAdjustment, true);
								bChanged = true;
							}
						}
						else
						{
							// there is never a tab above a 0'th tab!
							nHeightAdjustment = -tab.GetDisplayHeight();
							if(m_document.GetTabBelowIndexWithState(nTabIndex, FormWindowState.Normal, out nTabBelowIndex))
							{
								m_document.AdjustHeightBetweenTabs(nTabIndex, nTabBelowIndex, nHeightAdjustment, true);
								bChanged = true;
							}
						}
					}

					// The state changes and the data is saved only after a height move, so a
					// rejected change leaves the tab and the stored data as they were, apart from
					// the dirty flag already set.
					if (bChanged)
					{
						tab.WindowState = displayState;
						m_document.SaveData();
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Receives a vertical drag delta. Only tabs below the first have a splitter, and the delta
		/// goes to the pair formed with the nearest open tab above, so a tab with no open tab above
		/// is not resized.
		/// </summary>
		public void ResizeTab(ToolBoxTab tab, int nYDelta)
		{
			int nTabIndex      = -1;
			int nTabAboveIndex = -1;

			try
			{
				this.SuspendLayout();

				nTabIndex = m_document.Tabs.IndexOf(tab);
				if(nTabIndex > 0 && nYDelta != 0)
				{
					if(m_document.GetTabAboveIndexWithState(nTabIndex, FormWindowState.Normal, out nTabAboveIndex))
					{
						m_document.AdjustHeightBetweenTabs(nTabAboveIndex, nTabIndex, nYDelta,false);
					}
				}

				this.ResumeLayout();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// Builds the layout from nested horizontal SplitContainers. Each container holds one tab
		/// in Panel1 and, in Panel2, either the next container or the last tab, so n tabs need n -
		/// 1 containers. For three tabs, container A holds tab 0 and container B, and B holds tabs
		/// 1 and 2.
		/// </summary>
		protected void LoadControlsOld()
		{
			const int nMinimumTabHeight = 21;

			SplitContainer splitContainerA = null;
			SplitContainer splitContainerB = null;

			List<SplitContainer> boxContainers = new List<SplitContainer>();

			int nTabs = 0;
			int nTabMaximized = -1;

			List<int> nlTabClosedIndex = new List<int>();
			List<int> nlTabLeaveOpenIndex = new List<int>();

			try
			{
				this.SuspendLayout();

				// clear nested containers to avoid UI hanging on server
				m_panelBars.Controls.Clear();

				nTabs = m_document.Tabs.Count;


				if (nTabs == 1)
				{
					m_panelBars.Controls.Add(m_document.Tabs[0]);
					m_document.Tabs[0].Dock = System.Windows.Forms.DockStyle.Fill;
					nTabMaximized = 0;
				}
				else if (nTabs > 1)
				{
					splitContainerA = new SplitContainer();
					splitContainerA.Orientation = System.Windows.Forms.Orientation.Horizontal;
					splitContainerA.Dock = System.Windows.Forms.DockStyle.Fill;
					splitContainerA.SplitterWidth = 2;
					splitContainerA.Panel1MinSize = nMinimumTabHeight;
					splitContainerA.Panel2MinSize = nMinimumTabHeight;
					boxContainers.Add(splitContainerA);
					m_panelBars.Controls.Add(boxContainers[0]);

					for (int nT = 0; nT < nTabs; nT++)
					{
						ToolBoxTab tab = m_document.Tabs[nT];

						if (FormWindowState.Maximized == tab.WindowState)
						{
							nTabMaximized = nT;
						}
						else if (FormWindowState.Minimized == tab.WindowState)
						{
							nlTabClosedIndex.Add(nT);
						}
						else
						{
							nlTabLeaveOpenIndex.Add(nT);
						}

						tab.Dock = System.Windows.Forms.DockStyle.Fill;

						if (nT < nTabs - 1)
						{
							splitContainerA.Panel1.Controls.Add(tab);

							if (nT < nTabs - 2)
							{
								splitContainerB = new SplitContainer();
								splitContainerB.Orientation = System.Windows.Forms.Orientation.Horizontal;
								splitContainerB.Dock = System.Windows.Forms.DockStyle.Fill;
								splitContainerB.SplitterWidth = 2;
								splitContainerB.Panel1MinSize = nMinimumTabHeight;
								splitContainerB.Panel2MinSize = nMinimumTabHeight;
								splitContainerB.Panel1Collapsed = false;
								splitContainerA.Panel2.Controls.Add(splitContainerB);
								splitContainerA = splitContainerB;
								boxContainers.Add(splitContainerA);
							}
						}
						else
						{
							splitContainerA.Panel2.Controls.Add(tab);
						}
					}

					// Maximized example: a panel 400 high with three tabs gives 400 - 2 × 21 - 2 ×
					// 2 = 354 to the container whose index equals the maximized tab's index, with
					// Panel1 fixed. The other containers get 21 with Panel2 fixed, which leaves
					// room for 21-pixel tabs and 2-pixel splitters.
					int nPanelHeight = m_panelBars.ClientSize.Height;

					if (-1 != nTabMaximized)
					{
						int nDisplayHeightRoundup = nPanelHeight - ((nTabs - 1) * nMinimumTabHeight) - ((nTabs - 1) * 2);

						for (int nC = 0; nC < boxContainers.Count; nC++)
						{
							splitContainerA = boxContainers[nC];
							splitContainerA.SplitterDistance = nC == nTabMaximized ? nDisplayHeightRoundup : nMinimumTabHeight;
							splitContainerA.FixedPanel = nC == nTabMaximized
								? System.Windows.Forms.FixedPanel.Panel1
								: System.Windows.Forms.FixedPanel.Panel2;
						}
					}
					else
					{
						// Otherwise each closed tab takes 21 pixels, and the rest is divided among
						// the open ones when more than one is open. Example: 400 with four tabs,
						// one closed, gives (400 - 21) / 3 = 126. Containers whose index is in the
						// closed list get 21 as their splitter distance.
						int nDisplayHeightRoundup = nPanelHeight;

						nDisplayHeightRoundup = nDisplayHeightRoundup - ((nlTabClosedIndex.Count) * nMinimumTabHeight);

						if (nTabs > nlTabClosedIndex.Count + 1)
						{
							nDisplayHeightRoundup = nDisplayHeightRoundup / (nTabs - nlTabClosedIndex.Count);
						}

						for (int nC = 0; nC < boxContainers.Count; nC++)
						{
							splitContainerA = boxContainers[nC];
							splitContainerA.SplitterDistance = nlTabClosedIndex.Contains(nC) 
								? nMinimumTabHeight 
								: nDisplayHeightRoundup;
						}
					}
				}
				this.ResumeLayout();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}

		/// <summary>
		/// A panel resize only recomputes docking and heights; the tab controls are not removed and
		/// added again.
		/// </summary>
		private void m_panelBars_Resize(object sender, EventArgs e)
		{
			LayoutTabs(false);
			Invalidate();
		}

		/// <summary>
		/// Clicks are ignored while busy. Otherwise the focus event fires before the close request
		/// reaches the host.
		/// </summary>
		private void m_toolStripTop_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			if (!m_bBusy)
			{
				FireOnGotFocusEvent();

				if (e.ClickedItem == m_tsCloseToolBox)
				{
					OnRequestCloseEvent();
				}
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Sends main tool strip clicks to document commands. Nothing happens while busy, and each
		/// accepted click first raises the focus event. Holding Ctrl while clicking the
		/// new-catalogue button starts a zip import with the file chosen in the dialog, instead of
		/// creating an empty tab.
		/// </summary>
		private void m_toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			if (!m_bBusy)
			{
				FireOnGotFocusEvent();

				if (e.ClickedItem == m_tsFolderNew)
				{
					if (Keys.Control == Control.ModifierKeys)
					{
						ImportScrapbookXMLFilesFromZipFile("");
					}
					else
					{
						// save the database first, otherwise the changes
						// the user has made are ignored
						m_document.SaveData();

						// make a new tab
						using (FrmTabNew frmTabNew = new FrmTabNew(m_document))
						if (DialogResult.OK == frmTabNew.ShowDialog(this))
						{
							// Saved again after the dialog so the new tab is stored; the panel is
							// then rebuilt to include it.
							m_document.SaveData();
							LayoutTabs(true);
							InvalidateAll();
						}
					}
				}
				else if (e.ClickedItem == m_tsFolderOpen)
				{
					m_document.OpenTabsFromDatabase();
				}
				else if (e.ClickedItem == m_tsFolderShowHide)
				{
					m_document.ShowHideSelectedTabs();
				}
				else if (e.ClickedItem == m_tsFolderMove)
				{
					m_document.MoveTabsToAnotherDatabase(null);
				}
				else if (e.ClickedItem == m_tsFolderExport)
				{
					m_document.ExportTabs(null);
				}
				else if (e.ClickedItem == m_tsFolderImport)
				{
					m_document.ImportTabs();
				}
				else if (e.ClickedItem == m_tsItem_Refresh)
				{
					OnRefresh();
				}
				else if (e.ClickedItem == m_tsProperties)
				{
					OnProperties();
				}
				else if (e.ClickedItem == m_tsFilter)
				{
					m_bDisplayFilterToolStrip = !m_tsFilter.Checked;
					SetDisplayFilterToolStrip(m_bDisplayFilterToolStrip);
				}
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Reloads the document's data and redraws every tab. Unlike the control's LoadData, this
		/// calls the document directly with no catch, so an exception reaches the caller.
		/// </summary>
		public void OnRefresh()
		{
			// reload the database and invalidate all tabs
			m_document.LoadData();
			InvalidateAll();
		}

		/// <summary>
		/// The properties dialog edits a ToolBoxProperties built on this control. The document is
		/// saved and the control redrawn after the dialog closes, whatever the dialog returns.
		/// </summary>
		public void OnProperties()
		{
			try
			{
				FireOnGotFocusEvent();

				using (FrmProperties frmTabProperties = new FrmProperties(new ToolBoxProperties(this)))
				frmTabProperties.ShowDialog();
				m_document.SaveData();
				Invalidate();
			}
			catch (Exception exc)
			{
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
				MessageBox.Show(exc.Message, ProductName);
			}
		}
		/// <summary>
		/// Shows or hides the filter strip and redraws the tabs; m_bDisplayFilterToolStrip itself
		/// is left for the caller to set.
		/// </summary>
		protected void SetDisplayFilterToolStrip(bool bDisplayFilterToolStrip)
		{
			m_toolStripFilter.Visible = bDisplayFilterToolStrip;
			InvalidateAll();
		}

		/// <summary>
		/// Each View menu entry's Tag holds the integer of its ItemViewType (0 to 3), which is cast
		/// back here to choose the view.
		/// </summary>
		private void ItemViewBtn_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
			SetItemViewType((ItemViewType)menuItem.Tag);
		}

		/// <summary>
		/// The view value doubles as the index into the View drop-down, so the order of
		/// ItemViewType must match the order of the drop-down entries. Example: eIconsOnly is 2 and
		/// selects the third entry, whose image then becomes the button's image. A value outside 0
		/// to 3 throws on the index and is shown as an error.
		/// </summary>
		public void SetItemViewType(ItemViewType itemViewType)
		{
			ToolStripMenuItem menuItem = null;

			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				m_itemViewType = itemViewType;
				menuItem = (ToolStripMenuItem)m_tsViewDropDownButton.DropDownItems[(int)itemViewType];

				foreach (ToolStripMenuItem item in m_tsViewDropDownButton.DropDownItems)
				{
					if (item != menuItem)
					{
						item.Checked = false;
						item.CheckState = CheckState.Unchecked;
					}
				}

				menuItem.Checked = true;
				menuItem.CheckState = CheckState.Checked;
				m_tsViewDropDownButton.Image = menuItem.Image;

				// Persisted per user; CreateRegistryAccessors reads it back at siting, with icons
				// and names as the default.
				LocalUserRegistry.SetValue("ItemViewType", (int)m_itemViewType);

				InvalidateAll();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}


		/// <summary>
		/// Imports items from a zip archive into a new tab created through FrmTabNew. With an empty
		/// path, the dialog picks the archive and decides whether to delete it afterwards. Entries
		/// with a non-empty third '^' field are icons; all other entries are item XML.
		/// </summary>
		public void ImportScrapbookXMLFilesFromZipFile(
			string strZipPath
			)
		{
			ToolBoxTab newTab                                = null;
			string strXMLDoc                                 = "";
			bool bFileSelectionMode                          = false;
			bool bDeleteArchiveFileAtEnd                     = false;
			List<string> lstFilePaths                        = null;
			ToolBoxItem item                                 = null;
			Dictionary<string, ToolBoxItem> dictItems        = new Dictionary<string, ToolBoxItem>();
			Dictionary<string, Image> dictItemIconFilePaths  = new Dictionary<string, Image>();
			Dictionary<string, string> dictItemIconFileNames = new Dictionary<string, string>();
			string strPseudoZipFilePath                      = "";

			Image icon = null;
			string strIconFileName                           = "";
			string strItemTypeUUID                           = "";
			string strItemNameUUID                           = "";

			try
			{
				m_document.SaveData();

				// determine the type of the import to do
				bFileSelectionMode = String.IsNullOrEmpty(strZipPath);

				FrmTabNew dialogTabNew = new FrmTabNew(m_document, bFileSelectionMode);
				if (DialogResult.OK == dialogTabNew.ShowDialog(this))
				{
					Cursor.Current = Cursors.WaitCursor;
					newTab = dialogTabNew.NewTab;
					if (newTab != null)
					{
						// get the import type after the user does the dialog
						if (bFileSelectionMode)
						{
							// The archive can be deleted at the end only in file-selection mode; a
							// path passed in by the caller is never deleted.
							bDeleteArchiveFileAtEnd = dialogTabNew.ScrapbookDirImport;
							strZipPath = dialogTabNew.ZipPath;
						}

						// use a new library call to do the uncompression as a wrapper for the MS library
						// stream classes needed to convert all of the XML files to strings which can then be imported
						ZipLib.ArchiveReader zipReader = new ZipLib.ArchiveReader();
						if (zipReader != null)
						{
							zipReader.Open(strZipPath);
							try
							{
							if (ZipLib.ArchiveReader.m_cnExtractSuccess == zipReader.GetFileList(out lstFilePaths))
							{
								foreach (string strFilePath in lstFilePaths)
								{
									// Example: an entry named T^N^pump.png is an icon stored under
									// the key T^N with the name pump. An entry named T^N, with no
									// third field, is an item keyed by its full name, so the icon
									// and the item meet at T^N.
									strIconFileName = Utils.ExtractDelimitedString(strFilePath, '^', 2, false, true);
									if (strIconFileName.Length > 0)
									{
										// add it to the icon file path list for assigning later!
										strItemTypeUUID = Utils.ExtractDelimitedString(strFilePath, '^', 0, false, true);
										strItemNameUUID = Utils.ExtractDelimitedString(strFilePath, '^', 1, false, true);

										strPseudoZipFilePath = strItemTypeUUID + "^" + strItemNameUUID;

										System.IO.MemoryStream msIconBuffer = null;
										try
										{
											msIconBuffer = new System.IO.MemoryStream();

											int hr = zipReader.Extract(strFilePath, ref msIconBuffer);
											if (hr == ZipLib.ArchiveReader.m_cnExtractSuccess)
											{
												// have to manually figure out the image type!
												icon = UtilsImage.ConvertStreamToImage(msIconBuffer);

												strIconFileName = Path.GetFileNameWithoutExtension(strIconFileName);
												// A second icon entry for the same type and name
												// makes Add throw; the outer catch reports it, and
												// the finally block still closes the archive.
												dictItemIconFilePaths.Add(strPseudoZipFilePath, icon);
												dictItemIconFileNames.Add(strPseudoZipFilePath, strIconFileName);
											}
										}
										finally
										{
											if (msIconBuffer != null)
											{
												msIconBuffer.Dispose();
											}
										}
										continue;
									}

									strItemTypeUUID = Utils.ExtractDelimitedString(strFilePath, '^', 0, false, true);
									System.IO.MemoryStream msBuffer = null;
									try
									{
										msBuffer = new System.IO.MemoryStream();
										int hr = zipReader.Extract(strFilePath, ref msBuffer);
										if (hr == ZipLib.ArchiveReader.m_cnExtractSuccess)
										{
											// have to use Unicode because its UTF16 of .NET
											strXMLDoc = "";
											// Item entries are decoded as UTF-16 little-endian,
											// the default for UnicodeEncoding, and an empty result
											// adds no item. The first field becomes the item type
											// passed to GenerateItemFromXML.
											strXMLDoc = (new UnicodeEncoding()).GetString(msBuffer.ToArray());

											if (!String.IsNullOrEmpty(strXMLDoc))
											{
												item = newTab.GenerateItemFromXML(strXMLDoc, true, true, strItemTypeUUID);
												dictItems.Add(strFilePath, item);
											}
										}
									}
									finally
									{
										if (msBuffer != null)
										{
											msBuffer.Dispose();
										}
									}
								}

								// add the icons for the items imported during this import
								foreach (KeyValuePair<string, string> kvp in dictItemIconFileNames)
								{
									strPseudoZipFilePath = kvp.Key;
									strIconFileName = kvp.Value;

									if (dictItemIconFilePaths.ContainsKey(strPseudoZipFilePath))
									{
										icon = dictItemIconFilePaths[strPseudoZipFilePath];
									}
									else
									{
										icon = null;
									}

									if (dictItems.ContainsKey(strPseudoZipFilePath))
									{
										item = dictItems[strPseudoZipFilePath];
									}
									else
									{
										item = null;
									}

									if (icon != null && item != null)
									{
										item.IconExternal = icon;
										item.IconName = strIconFileName;
									}
								}
							}
							}
							finally
							{
								zipReader.Close();
							}
						}
						// Saves the new items, refreshes the tab's category list and rebuilds the
						// layout before the archive is optionally deleted.
						m_document.SaveData();
						newTab.PopulateCategoryCombo(true, true, "");
						LayoutTabs(true);
						InvalidateAll();

						// optional deletion of the zip file after import
						if (bDeleteArchiveFileAtEnd)
						{
							FileUtils.DeleteFile(strZipPath);
						}
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}


		/// <summary>
		/// Imports loose XML files chosen in FrmScrapbookImport after running Initialize again,
		/// which creates a fresh document. The text of each file becomes an item through
		/// GenerateItemFromXML with no type identifier, and the document is saved once at the end.
		/// </summary>
		protected void ImportScrapbook()
		{
			string tabName              = "";
			ToolBoxTab newTab           = null;
			string xmlStr               = "";

			try
			{
				// pick some xml files or a directory
				FrmScrapbookImport dialogImport = new FrmScrapbookImport();
				if (DialogResult.OK == dialogImport.ShowDialog())
				{
					Initialize(); // re-initialise toolbox

					if (FrmScrapbookImport.ImportType.eByFolder == dialogImport.ImportTypeProp)
					{
						foreach (string strFile in FileUtils.GetFilesRecursive(dialogImport.ImportRootFolder, "*.xml"))
						{
							tabName = Path.GetDirectoryName(strFile);

							tabName = new DirectoryInfo(tabName).Name;
                            // In folder mode, every file's item goes into the tab that
                            // GetTabWithName returns for the name Scrapbook, which is created when
                            // missing.
                            newTab = m_document.GetTabWithName("Scrapbook", true);
							if (newTab == null)
							{
								throw new Exception("Failed to access or create a tab with name " + tabName);
							}

							xmlStr = "";
							// StreamReader takes the encoding from a byte order mark and otherwise
							// reads UTF-8, unlike the zip import, which always decodes UTF-16.
							using (System.IO.StreamReader sr = new System.IO.StreamReader(strFile))
							{
								xmlStr = sr.ReadToEnd();
							}

							if (!String.IsNullOrEmpty(xmlStr))
							{
								newTab.GenerateItemFromXML(xmlStr, true, true, "");
							}
						}
					}
					else
					{
						tabName = dialogImport.TabName;

						newTab = m_document.GetTabWithName(tabName, true);
						if (newTab == null)
						{
							throw new Exception("Failed to access or create a tab with name " + tabName);
						}

						foreach (string strFile in dialogImport.XMLFiles)
						{
							xmlStr = "";
							using (System.IO.StreamReader sr = new System.IO.StreamReader(strFile))
							{
								xmlStr = sr.ReadToEnd();
							}

							if (!String.IsNullOrEmpty(xmlStr))
							{
								newTab.GenerateItemFromXML(xmlStr, true, true, "");
							}
						}
					}
					m_document.SaveData();
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
		}


		// Return an image associated with this type of hierarchy
		public Image GetHierTypeImage(GUI32.HierTypeConstants nTypeID)
		{
			// Images are cached per hierarchy type and owned by this control, which disposes them
			// in Dispose. A null from GUI32 is not cached, so the next call asks again.
			Image image = null;
			try
			{
				// First see if this image is in our cache
				if (m_dictHierTypeImages.ContainsKey(nTypeID))
				{
					image = m_dictHierTypeImages[nTypeID];
				}
				if (image == null)
				{
					// Load this image
					image = GUI32.GetHierTypeImage(nTypeID);
					if (image != null)
					{
						// Cache this for next time
						m_dictHierTypeImages.Add(nTypeID, image);
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, ProductName);
			}
			return image;
		}


		/// <summary>
		/// Reads the per-user settings with their defaults: icons and names, compact database on
		/// (1), transparency off (0); the view type is applied to the toolbox control when one has
		/// been created. Errors are traced and shown but not rethrown, so siting carries on.
		/// </summary>
		protected static void CreateRegistryAccessors()
		{
			try
			{
				// Only InitalizeExternalSiting sets the registry folder name, so an empty name
				// means siting has not happened and nothing is read.
				if (String.IsNullOrEmpty(s_strUserRegistryForHostingAppName))
				{
					throw new Exception("Unable to create registry accessors as InitalizeExternalSiting has not been called.");
				}

				s_LocalUserRegistry               = new RegistryAccess(false, RegistryCompanyName, s_strUserRegistryForHostingAppName, true);
				// The stored values are cast to int and compared with 1, so any value other than 1
				// reads as false.
				s_bCompactMasterDatabase          = ((int)LocalUserRegistry.GetValue("CompactMasterDatabase", 1) == 1);
				s_bBitmapTransparencyOn			= ((int)LocalUserRegistry.GetValue("BitmapTransparencyOn", 0) == 1);

				if (s_Toolbox != null)
				{
					// The stored view applies only to a control that already exists. A control
					// constructed later keeps its default view until SetItemViewType is called.
					s_Toolbox.SetItemViewType((ItemViewType)LocalUserRegistry.GetValue("ItemViewType", ItemViewType.eIconsAndNames));
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Exception occurred in CreateRegistryAccessors() - " + exc.Message);
				MessageBox.Show(exc.Message);
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBox));
			this.m_toolStripMain = new System.Windows.Forms.ToolStrip();
			this.m_tsFolderNew = new System.Windows.Forms.ToolStripButton();
			this.m_tsFolderOpen = new System.Windows.Forms.ToolStripButton();
			this.m_tsFolderShowHide = new System.Windows.Forms.ToolStripButton();
			this.m_tsFolderMove = new System.Windows.Forms.ToolStripButton();
			this.m_tsFolderExport = new System.Windows.Forms.ToolStripButton();
			this.m_tsFolderImport = new System.Windows.Forms.ToolStripButton();
			this.m_tsItem_Refresh = new System.Windows.Forms.ToolStripButton();
			this.m_tsProperties = new System.Windows.Forms.ToolStripButton();
			this.m_tsViewDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.m_tsViewBtnIconsAndNames = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tsViewBtnNamesUnderIcons = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tsViewBtnIconsOnly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tsViewBtnNamesOnly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tsFilter = new System.Windows.Forms.ToolStripButton();
			this.m_panelBars = new System.Windows.Forms.Panel();
			this.m_panelToolStrip = new System.Windows.Forms.Panel();
			this.m_toolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.m_toolStripFilter = new System.Windows.Forms.ToolStrip();
			this.m_toolStripTop = new System.Windows.Forms.ToolStrip();
			this.m_tsCloseToolBox = new System.Windows.Forms.ToolStripButton();
			this.m_tsFilterText = new System.Windows.Forms.ToolStripTextBox();
			this.m_panelBorder = new System.Windows.Forms.Panel();
			this.m_loadingGif = new System.Windows.Forms.PictureBox();
			this.m_toolStripMain.SuspendLayout();
			this.m_panelToolStrip.SuspendLayout();
			this.m_toolStripPanel.SuspendLayout();
			this.m_toolStripTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingGif)).BeginInit();
			this.SuspendLayout();
			// 
			// m_toolStripMain
			// 
			this.m_toolStripMain.BackColor = System.Drawing.Color.Transparent;
			this.m_toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
			this.m_toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.m_toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsFolderNew,
            this.m_tsFolderOpen,
            this.m_tsFolderShowHide,
            this.m_tsFolderMove,
            this.m_tsFolderExport,
            this.m_tsFolderImport,
            this.m_tsItem_Refresh,
            this.m_tsProperties,
            this.m_tsViewDropDownButton,
            this.m_tsFilter});
			this.m_toolStripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.m_toolStripMain.Location = new System.Drawing.Point(0, 27);
			this.m_toolStripMain.Name = "m_toolStripMain";
			this.m_toolStripMain.Size = new System.Drawing.Size(258, 25);
			this.m_toolStripMain.Stretch = true;
			this.m_toolStripMain.TabIndex = 0;
			this.m_toolStripMain.Text = "Main Tool Strip";
			this.m_toolStripMain.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolStrip_ItemClicked);
			// 
			// m_tsFolderNew
			// 
			this.m_tsFolderNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderNew.Image = global::ToolBoxCtrl.Properties.Resources.NewFolderHS;
			this.m_tsFolderNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsFolderNew.Name = "m_tsFolderNew";
			this.m_tsFolderNew.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderNew.ToolTipText = "Create a new catalogue and " +
				"add it to the equipment catalogue";
			// 
			// m_tsFolderOpen
			// 
			this.m_tsFolderOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderOpen.Image = global::ToolBoxCtrl.Properties.Resources.openfolderHS;
			this.m_tsFolderOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsFolderOpen.Name = "m_tsFolderOpen";
			this.m_tsFolderOpen.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderOpen.ToolTipText = "Add an existing catalogue to the equipment catalogue";
			// 
			// m_tsFolderShowHide
			// 
			this.m_tsFolderShowHide.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderShowHide.Image = global::ToolBoxCtrl.Properties.Resources.ShowHideFolder;
			this.m_tsFolderShowHide.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsFolderShowHide.Name = "m_tsFolderShowHide";
			this.m_tsFolderShowHide.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderShowHide.ToolTipText = "Show/Hide an equipment catalogue";
			// 
			// m_tsFolderMove
			// 
			this.m_tsFolderMove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderMove.Image = global::ToolBoxCtrl.Properties.Resources.MoveFolderHS;
			this.m_tsFolderMove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsFolderMove.Name = "m_tsFolderMove";
			this.m_tsFolderMove.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderMove.ToolTipText = "Move catalogues to another database";
			// 
			// m_tsFolderExport
			// 
			this.m_tsFolderExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderExport.Image = global::ToolBoxCtrl.Properties.Resources.Archive;
			this.m_tsFolderExport.ImageTransparentColor = System.Drawing.Color.White;
			this.m_tsFolderExport.Name = "m_tsFolderExport";
			this.m_tsFolderExport.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderExport.ToolTipText = "Export catalogues";
			// 
			// m_tsFolderImport
			// 
			this.m_tsFolderImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFolderImport.Image = global::ToolBoxCtrl.Properties.Resources.Restore;
			this.m_tsFolderImport.ImageTransparentColor = System.Drawing.Color.White;
			this.m_tsFolderImport.Name = "m_tsFolderImport";
			this.m_tsFolderImport.Size = new System.Drawing.Size(23, 22);
			this.m_tsFolderImport.ToolTipText = "Import catalogues from an archive";
			// 
			// m_tsItem_Refresh
			// 
			this.m_tsItem_Refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsItem_Refresh.Image = ((System.Drawing.Image)(resources.GetObject("m_tsItem_Refresh.Image")));
			this.m_tsItem_Refresh.ImageTransparentColor = System.Drawing.Color.White;
			this.m_tsItem_Refresh.Name = "m_tsItem_Refresh";
			this.m_tsItem_Refresh.Size = new System.Drawing.Size(23, 22);
			this.m_tsItem_Refresh.Text = "Refresh";
			this.m_tsItem_Refresh.ToolTipText = "Refresh";
			// 
			// m_tsProperties
			// 
			this.m_tsProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsProperties.Image = ((System.Drawing.Image)(resources.GetObject("m_tsProperties.Image")));
			this.m_tsProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsProperties.Name = "m_tsProperties";
			this.m_tsProperties.Size = new System.Drawing.Size(23, 22);
			this.m_tsProperties.Text = "Toolbox Properties";
			this.m_tsProperties.ToolTipText = "Equipment Catalogue Properties";
			// 
			// m_tsViewDropDownButton
			// 
			this.m_tsViewDropDownButton.DropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
			this.m_tsViewDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsViewBtnIconsAndNames,
            this.m_tsViewBtnNamesUnderIcons,
            this.m_tsViewBtnIconsOnly,
            this.m_tsViewBtnNamesOnly});
			this.m_tsViewDropDownButton.Image = global::ToolBoxCtrl.Properties.Resources.ImgIconTextRelationIconsAndNames;
			this.m_tsViewDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_tsViewDropDownButton.Name = "m_tsViewDropDownButton";
			this.m_tsViewDropDownButton.Size = new System.Drawing.Size(58, 22);
			this.m_tsViewDropDownButton.Text = "View";
			this.m_tsViewDropDownButton.ToolTipText = "Change how items are displayed";
			// 
			// m_tsViewBtnIconsAndNames
			// 
			this.m_tsViewBtnIconsAndNames.CheckOnClick = true;
			this.m_tsViewBtnIconsAndNames.Image = global::ToolBoxCtrl.Properties.Resources.ImgIconTextRelationIconsAndNames;
			this.m_tsViewBtnIconsAndNames.Name = "m_tsViewBtnIconsAndNames";
			this.m_tsViewBtnIconsAndNames.Size = new System.Drawing.Size(167, 22);
			this.m_tsViewBtnIconsAndNames.Tag = ((object)(0));
			this.m_tsViewBtnIconsAndNames.Text = "Icons and Names";
			this.m_tsViewBtnIconsAndNames.ToolTipText = "View Items with Icons and then Names";
			this.m_tsViewBtnIconsAndNames.Click += new System.EventHandler(this.ItemViewBtn_Click);
			// 
			// m_tsViewBtnNamesUnderIcons
			// 
			this.m_tsViewBtnNamesUnderIcons.Image = global::ToolBoxCtrl.Properties.Resources.ImgIconTextRelationNamesUnderIcons;
			this.m_tsViewBtnNamesUnderIcons.Name = "m_tsViewBtnNamesUnderIcons";
			this.m_tsViewBtnNamesUnderIcons.Size = new System.Drawing.Size(167, 22);
			this.m_tsViewBtnNamesUnderIcons.Tag = ((object)(1));
			this.m_tsViewBtnNamesUnderIcons.Text = "Names Under Icons";
			this.m_tsViewBtnNamesUnderIcons.ToolTipText = "View Items with Names under Icons";
			this.m_tsViewBtnNamesUnderIcons.Click += new System.EventHandler(this.ItemViewBtn_Click);
			// 
			// m_tsViewBtnIconsOnly
			// 
			this.m_tsViewBtnIconsOnly.Image = global::ToolBoxCtrl.Properties.Resources.ImgIconTextRelationIconsOnly;
			this.m_tsViewBtnIconsOnly.Name = "m_tsViewBtnIconsOnly";
			this.m_tsViewBtnIconsOnly.Size = new System.Drawing.Size(167, 22);
			this.m_tsViewBtnIconsOnly.Tag = ((object)(2));
			this.m_tsViewBtnIconsOnly.Text = "Icons Only";
			this.m_tsViewBtnIconsOnly.ToolTipText = "View Items with Icons only";
			this.m_tsViewBtnIconsOnly.Click += new System.EventHandler(this.ItemViewBtn_Click);
			// 
			// m_tsViewBtnNamesOnly
			// 
			this.m_tsViewBtnNamesOnly.Image = global::ToolBoxCtrl.Properties.Resources.ImgIconTextRelationNamesOnly;
			this.m_tsViewBtnNamesOnly.Name = "m_tsViewBtnNamesOnly";
			this.m_tsViewBtnNamesOnly.Size = new System.Drawing.Size(167, 22);
			this.m_tsViewBtnNamesOnly.Tag = ((object)(3));
			this.m_tsViewBtnNamesOnly.Text = "Names Only";
			this.m_tsViewBtnNamesOnly.ToolTipText = "View Items with Names only";
			this.m_tsViewBtnNamesOnly.Click += new System.EventHandler(this.ItemViewBtn_Click);
			// 
			// m_tsFilter
			// 
			this.m_tsFilter.CheckOnClick = true;
			this.m_tsFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsFilter.Image = global::ToolBoxCtrl.Properties.Resources.Filter;
			this.m_tsFilter.ImageTransparentColor = System.Drawing.Color.White;
			this.m_tsFilter.Name = "m_tsFilter";
			this.m_tsFilter.Size = new System.Drawing.Size(23, 20);
			this.m_tsFilter.ToolTipText = "Display Filter Toolbar";
			this.m_tsFilter.Visible = false;
			// 
			// m_panelBars
			// 
			this.m_panelBars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panelBars.Location = new System.Drawing.Point(5, 55);
			this.m_panelBars.Name = "m_panelBars";
			this.m_panelBars.Size = new System.Drawing.Size(253, 445);
			this.m_panelBars.TabIndex = 2;
			this.m_panelBars.Resize += new System.EventHandler(this.m_panelBars_Resize);
			// 
			// m_panelToolStrip
			// 
			this.m_panelToolStrip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_panelToolStrip.BackgroundImage")));
			this.m_panelToolStrip.Controls.Add(this.m_toolStripPanel);
			this.m_panelToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelToolStrip.Location = new System.Drawing.Point(0, 0);
			this.m_panelToolStrip.Name = "m_panelToolStrip";
			this.m_panelToolStrip.Size = new System.Drawing.Size(258, 55);
			this.m_panelToolStrip.TabIndex = 0;
			// 
			// m_toolStripPanel
			// 
			this.m_toolStripPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_toolStripPanel.Controls.Add(this.m_toolStripFilter);
			this.m_toolStripPanel.Controls.Add(this.m_toolStripTop);
			this.m_toolStripPanel.Controls.Add(this.m_toolStripMain);
			this.m_toolStripPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_toolStripPanel.Location = new System.Drawing.Point(0, 2);
			this.m_toolStripPanel.Name = "m_toolStripPanel";
			this.m_toolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_toolStripPanel.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
			this.m_toolStripPanel.RowMargin = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_toolStripPanel.Size = new System.Drawing.Size(258, 53);
			// 
			// m_toolStripFilter
			// 
			this.m_toolStripFilter.Dock = System.Windows.Forms.DockStyle.None;
			this.m_toolStripFilter.Location = new System.Drawing.Point(0, 0);
			this.m_toolStripFilter.Name = "m_toolStripFilter";
			this.m_toolStripFilter.Size = new System.Drawing.Size(111, 25);
			this.m_toolStripFilter.Stretch = true;
			this.m_toolStripFilter.TabIndex = 0;
			this.m_toolStripFilter.Text = "Filter Tool Strip";
			this.m_toolStripFilter.Visible = false;
			// 
			// m_toolStripTop
			// 
			this.m_toolStripTop.BackColor = System.Drawing.Color.Transparent;
			this.m_toolStripTop.Dock = System.Windows.Forms.DockStyle.None;
			this.m_toolStripTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.m_toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsCloseToolBox});
			this.m_toolStripTop.Location = new System.Drawing.Point(0, 1);
			this.m_toolStripTop.Name = "m_toolStripTop";
			this.m_toolStripTop.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.m_toolStripTop.Size = new System.Drawing.Size(258, 25);
			this.m_toolStripTop.Stretch = true;
			this.m_toolStripTop.TabIndex = 3;
			this.m_toolStripTop.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolStripTop_ItemClicked);
			// 
			// m_tsCloseToolBox
			// 
			this.m_tsCloseToolBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_tsCloseToolBox.Image = ((System.Drawing.Image)(resources.GetObject("m_tsCloseToolBox.Image")));
			this.m_tsCloseToolBox.ImageTransparentColor = System.Drawing.Color.White;
			this.m_tsCloseToolBox.Name = "m_tsCloseToolBox";
			this.m_tsCloseToolBox.Size = new System.Drawing.Size(23, 19);
			this.m_tsCloseToolBox.ToolTipText = "Close Equipment Catalogue";
			this.m_tsCloseToolBox.Visible = false;
			// 
			// m_tsFilterText
			// 
			this.m_tsFilterText.Name = "m_tsFilterText";
			this.m_tsFilterText.Size = new System.Drawing.Size(100, 25);
			// 
			// m_panelBorder
			// 
			this.m_panelBorder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_panelBorder.BackgroundImage")));
			this.m_panelBorder.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_panelBorder.Location = new System.Drawing.Point(0, 55);
			this.m_panelBorder.Name = "m_panelBorder";
			this.m_panelBorder.Size = new System.Drawing.Size(5, 445);
			this.m_panelBorder.TabIndex = 1;
			// 
			// m_loadingGif
			// 
			this.m_loadingGif.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(252)))));
			this.m_loadingGif.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.m_loadingGif.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_loadingGif.Image = ((System.Drawing.Image)(resources.GetObject("m_loadingGif.Image")));
			this.m_loadingGif.Location = new System.Drawing.Point(5, 55);
			this.m_loadingGif.Name = "m_loadingGif";
			this.m_loadingGif.Size = new System.Drawing.Size(253, 445);
			this.m_loadingGif.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_loadingGif.TabIndex = 0;
			this.m_loadingGif.TabStop = false;
			// 
			// ToolBox
			// 
			this.Controls.Add(this.m_loadingGif);
			this.Controls.Add(this.m_panelBars);
			this.Controls.Add(this.m_panelBorder);
			this.Controls.Add(this.m_panelToolStrip);
			this.MinimumSize = new System.Drawing.Size(200, 100);
			this.Name = "ToolBox";
			this.Size = new System.Drawing.Size(258, 500);
			this.Load += new System.EventHandler(this.ToolBox_Load);
			this.m_toolStripMain.ResumeLayout(false);
			this.m_toolStripMain.PerformLayout();
			this.m_panelToolStrip.ResumeLayout(false);
			this.m_panelToolStrip.PerformLayout();
			this.m_toolStripPanel.ResumeLayout(false);
			this.m_toolStripPanel.PerformLayout();
			this.m_toolStripTop.ResumeLayout(false);
			this.m_toolStripTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingGif)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region FormWindowStates
		protected delegate bool LoadDataDelegate();
		
		/// <summary>
		/// Values 0 to 3 match the View menu Tags and the drop-down order. They are also the
		/// integers stored in the user registry, so reordering them changes how saved settings are
		/// read.
		/// </summary>
		public enum ItemViewType
		{
			eIconsAndNames,
			eNamesUnderIcons,
			eIconsOnly,
			eNamesOnly
		}

		#endregion




		/// <summary>
		/// Starts true, so toolbar clicks are ignored and the strips stay disabled until Initialize
		/// finishes loading; set it through Busy to keep the strips in step.
		/// </summary>
		protected bool m_bBusy = true;
      /// <summary>
      /// Filled by GetHierTypeImage; its images are released only in Dispose.
      /// </summary>
      protected Dictionary<GUI32.HierTypeConstants, Image> m_dictHierTypeImages = new Dictionary<GUI32.HierTypeConstants, Image>();
	}
}
