/*
 * Hosts an editable grid of delivery schedules inside a host application and reports every edit
 * back to that application as XML. SetData parses the incoming XML into a
 * DeliveryScheduleCollection and binds it to the grid. Binding fires InitializeLayout, which needs
 * that collection for its drop-down lists and default dates. Later list changes raise
 * ScheduleUpdatedEvent with the whole collection serialized again. Edit commands arrive either
 * from the host's command source (Initialize) or from the grid's context menu, and both paths
 * share the same protected copy, cut and paste helpers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices ;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualC.MFC;
using System.Diagnostics;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using System.Threading;

namespace DeliveryScheduleCtrl
{
	/// <summary>
	/// Acts as the host's view and command target, and wraps a single UltraGrid that fills the
	/// control.
	/// </summary>
	public class DeliveryScheduleCtrl : System.Windows.Forms.UserControl , IView, ICommandTarget
	{
        /// <summary>
        /// Holds the most recently constructed instance; each constructor call overwrites it, so
        /// with several controls only the last one is reachable through Ctrl.
        /// </summary>
        static protected DeliveryScheduleCtrl m_ctrl ;
        public static DeliveryScheduleCtrl Ctrl
        {
            get { return m_ctrl; }
        }

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinGrid.UltraGrid m_grid;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_miCopy;
        private System.Windows.Forms.ToolStripMenuItem m_miPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem m_miDeleteSelectedRows;

        /// <summary>
        /// Imported from User32 for posting window messages.
        /// </summary>
        [DllImport("User32.Dll", EntryPoint = "PostMessageA")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        public static string ProductName { get { return "Delivery Schedule Grid"; } }

        /// <summary>
        /// Holds the collection bound to the grid; it stays null until SetData succeeds, and the
        /// layout, cell and paste handlers all read it.
        /// </summary>
        protected DeliveryScheduleCollection m_deliverySchedules = null;

        /// <summary>
        /// Carries the full serialized schedule collection to ScheduleUpdatedEvent subscribers.
        /// </summary>
        public class ScheduleUpdatedEventArgs : System.EventArgs
        {
            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            protected string m_strXML = "";

            public ScheduleUpdatedEventArgs(string strXML) 
            { 
                m_strXML = strXML;
            }

        }

        public delegate void ScheduleUpdatedEventHandler(object sender, ScheduleUpdatedEventArgs e);

        public event ScheduleUpdatedEventHandler ScheduleUpdatedEvent;



        /// <summary>
        /// Carries one cargo acceptance policy as XML, plus the action being taken on it;
        /// subscribers can write Tag to send an integer back to the control.
        /// </summary>
        public class UpdateCargoAcceptancePolicyEventArgs : System.EventArgs
        {
            public enum ActionType
            {
                eCreating,
                eEditing,
                eDeleting
            }

            protected ActionType m_action;

            protected int m_docTag;

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            public ActionType Action
            {
                get { return m_action; }
                set { m_action = value; }
            }

            public int Tag
            {
                get { return m_docTag; }
                set { m_docTag = value; }
            }


            protected string m_strXML = "";

            public UpdateCargoAcceptancePolicyEventArgs(string strXML, ActionType action)
            {
                m_strXML = strXML;
                m_action = action;
                m_docTag = 0;
            }

        }

        /// <summary>
        /// Takes the event arguments by ref so a handler can change Tag on the same object, or swap
        /// in a new one, and OnUpdateCargoAcceptancePolicy reads the result after the call.
        /// </summary>
        public delegate void UpdateCargoAcceptancePolicyEventHandler(object sender, ref UpdateCargoAcceptancePolicyEventArgs e);

        public event UpdateCargoAcceptancePolicyEventHandler UpdateCargoAcceptancePolicyEvent;


        #region Windows Form Designer generated code
        /// <summary>
        /// Registers the grid event handlers that the designer code does not wire: click,
        /// double-click, key, mouse-down and cell-change.
        /// </summary>
        public DeliveryScheduleCtrl()
		{
            // Sets the culture of the whole calling thread, not just of this control, so date and
            // number parsing and formatting on the UI thread follow en-GB from here on.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Publishes this instance through the static Ctrl property.
            m_ctrl = this;

            // Add any initialization after the InitializeComponent() call
            m_grid.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(m_grid_ClickCell);
            m_grid.DoubleClickCell += new DoubleClickCellEventHandler(m_grid_DoubleClickCell);
            m_grid.KeyDown += new System.Windows.Forms.KeyEventHandler(m_grid_KeyDown);
            m_grid.MouseDown += new MouseEventHandler(m_grid_MouseDown);
            m_grid.CellChange += new CellEventHandler(m_grid_CellChange);
        }

        static DeliveryScheduleCtrl()
        {
        }

        /// <summary>
        /// Static and shared by all instances; it stays null until some instance's Load runs
        /// CreateRegistryAccessors.
        /// </summary>
        protected static RegistryAccess s_LocalUserRegistry;
        public static RegistryAccess LocalUserRegistry { get { return s_LocalUserRegistry; } }

        /// <summary>
        /// Creates the registry accessor and then starts a fresh trace log in the user's data
        /// folder, so each load replaces the previous log.
        /// </summary>
        private void DeliveryScheduleCtrl_Load(object sender, System.EventArgs e)
        {
            try
            {
                CreateRegistryAccessors();

                // The file name is appended directly to the returned folder path, so the log only
                // lands inside that folder if the path ends with a separator.
                string strFileName = FileUtils.GetApplicationCurrentUserDataDir(true) + "DeliveryScheduleCtrl.log";

                // A failed delete is ignored; CreateNew below then throws because the file still
                // exists, and outfile stays null.
                if (File.Exists(strFileName))
                {
                    try
                    {
                        File.Delete(strFileName);
                    }
                    catch (System.Exception ex)
                    {
                    }
                }

                System.IO.FileStream outfile = null;
                try
                {
                    outfile = new System.IO.FileStream(strFileName, System.IO.FileMode.CreateNew);
                }
                catch (System.Exception ex)
                {
                }
                // When the file could not be created, no file listener is added and tracing goes
                // only to the listeners that already exist.
                if (outfile != null)
                {
                    // The stream was just created empty, so this seek leaves the position at 0.
                    outfile.Seek(0, System.IO.SeekOrigin.End);
                    System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener(outfile));
                    System.Diagnostics.Trace.AutoFlush = true;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Failures are traced and shown but not rethrown, which leaves s_LocalUserRegistry null.
        /// </summary>
        protected void CreateRegistryAccessors()
        {
            try
            {
                s_LocalUserRegistry = new RegistryAccess(false, "Jalroro Technology Ltd", "DeliveryScheduleCtrl", true);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Raw Win32 values: the key-down message and the Delete virtual key code, compared against
        /// the message in WndProc.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int VK_DELETE = 0x2E;

        /// <summary>
        /// Drops key-down messages for Delete and Tab that reach this control's own window, so the
        /// base class never acts on them; every other message is passed on unchanged.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            bool bInterceptMessage = false;

            if (msg.Msg == WM_KEYDOWN) {
                if (((int)msg.WParam == VK_DELETE || (int)msg.WParam == 0x09 /* tab */) )
                {
                    bInterceptMessage = true;
                }
            }

            if (!bInterceptMessage) {
                base.WndProc(ref msg);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeliveryScheduleCtrl));
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            this.m_grid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_miCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_miPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_miDeleteSelectedRows = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).BeginInit();
            this.m_contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_grid
            // 
            this.m_grid.AlphaBlendMode = Infragistics.Win.AlphaBlendMode.Disabled;
            this.m_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grid.ContextMenuStrip = this.m_contextMenu;
            appearance1.BackColor = System.Drawing.Color.White;
            appearance1.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            this.m_grid.DisplayLayout.AddNewBox.Appearance = appearance1;
            this.m_grid.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance2.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
            appearance2.ImageBackgroundAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance2.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance2.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.m_grid.DisplayLayout.AddNewBox.ButtonAppearance = appearance2;
            this.m_grid.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            this.m_grid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            appearance3.BackColor = System.Drawing.Color.White;
            this.m_grid.DisplayLayout.Appearance = appearance3;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance4.FontData.Name = "Trebuchet MS";
            appearance4.FontData.SizeInPoints = 9F;
            appearance4.ForeColor = System.Drawing.Color.White;
            appearance4.TextHAlignAsString = "Right";
            this.m_grid.DisplayLayout.CaptionAppearance = appearance4;
            this.m_grid.DisplayLayout.FixedHeaderOffImage = ((System.Drawing.Image)(resources.GetObject("m_grid.DisplayLayout.FixedHeaderOffImage")));
            this.m_grid.DisplayLayout.FixedHeaderOnImage = ((System.Drawing.Image)(resources.GetObject("m_grid.DisplayLayout.FixedHeaderOnImage")));
            this.m_grid.DisplayLayout.FixedRowOffImage = ((System.Drawing.Image)(resources.GetObject("m_grid.DisplayLayout.FixedRowOffImage")));
            this.m_grid.DisplayLayout.FixedRowOnImage = ((System.Drawing.Image)(resources.GetObject("m_grid.DisplayLayout.FixedRowOnImage")));
            appearance5.FontData.BoldAsString = "True";
            appearance5.FontData.Name = "Trebuchet MS";
            appearance5.FontData.SizeInPoints = 10F;
            appearance5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(127)))), ((int)(((byte)(177)))));
            appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
            appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
            appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.m_grid.DisplayLayout.GroupByBox.Appearance = appearance5;
            this.m_grid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.m_grid.DisplayLayout.MaxColScrollRegions = 1;
            this.m_grid.DisplayLayout.MaxRowScrollRegions = 1;
            this.m_grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.m_grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.m_grid.DisplayLayout.Override.AllowMultiCellOperations = Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.All;
            this.m_grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.m_grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.m_grid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.None;
            this.m_grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.m_grid.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            appearance6.BackColor = System.Drawing.Color.Transparent;
            this.m_grid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = System.Drawing.Color.Transparent;
            appearance7.FontData.Name = "Verdana";
            this.m_grid.DisplayLayout.Override.CellAppearance = appearance7;
            appearance8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance8.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance8.ImageBackground")));
            appearance8.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance8.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.m_grid.DisplayLayout.Override.CellButtonAppearance = appearance8;
            appearance9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(251)))));
            this.m_grid.DisplayLayout.Override.FilterCellAppearance = appearance9;
            appearance10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance10.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance10.ImageBackground")));
            appearance10.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            this.m_grid.DisplayLayout.Override.FilterClearButtonAppearance = appearance10;
            appearance11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            appearance11.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            this.m_grid.DisplayLayout.Override.FilterRowPromptAppearance = appearance11;
            appearance12.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance12.FontData.BoldAsString = "True";
            appearance12.FontData.Name = "Trebuchet MS";
            appearance12.FontData.SizeInPoints = 10F;
            appearance12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            appearance12.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance12.ImageBackground")));
            appearance12.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Tiled;
            appearance12.TextHAlignAsString = "Left";
            appearance12.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.m_grid.DisplayLayout.Override.HeaderAppearance = appearance12;
            this.m_grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.m_grid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance13.BorderColor = System.Drawing.Color.Transparent;
            this.m_grid.DisplayLayout.Override.RowAppearance = appearance13;
            appearance14.BackColor = System.Drawing.Color.White;
            this.m_grid.DisplayLayout.Override.RowSelectorAppearance = appearance14;
            appearance15.BorderColor = System.Drawing.Color.Transparent;
            appearance15.ForeColor = System.Drawing.Color.Black;
            this.m_grid.DisplayLayout.Override.SelectedCellAppearance = appearance15;
            appearance16.BorderColor = System.Drawing.Color.Transparent;
            appearance16.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance16.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance16.ImageBackground")));
            appearance16.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(1, 1, 1, 4);
            appearance16.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.m_grid.DisplayLayout.Override.SelectedRowAppearance = appearance16;
            appearance17.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
            appearance17.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook1.Appearance = appearance17;
            appearance18.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance18.ImageBackground")));
            appearance18.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
            scrollBarLook1.AppearanceHorizontal = appearance18;
            appearance19.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance19.ImageBackground")));
            appearance19.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
            appearance19.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook1.AppearanceVertical = appearance19;
            appearance20.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance20.ImageBackground")));
            appearance20.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
            scrollBarLook1.TrackAppearanceHorizontal = appearance20;
            appearance21.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance21.ImageBackground")));
            appearance21.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
            appearance21.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook1.TrackAppearanceVertical = appearance21;
            this.m_grid.DisplayLayout.ScrollBarLook = scrollBarLook1;
            this.m_grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.m_grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.m_grid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.m_grid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.m_grid.Location = new System.Drawing.Point(0, 0);
            this.m_grid.Name = "m_grid";
            this.m_grid.Size = new System.Drawing.Size(1297, 870);
            this.m_grid.TabIndex = 0;
            this.m_grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.m_grid_InitializeLayout);
            this.m_grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.m_grid_InitializeRow);
            this.m_grid.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.m_grid_BeforeCellActivate);
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_miCopy,
            this.m_miPaste,
            this.toolStripMenuItem1,
            this.m_miDeleteSelectedRows});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.Size = new System.Drawing.Size(179, 98);
            this.m_contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextMenu_Opening);
            // 
            // m_miCopy
            // 
            this.m_miCopy.Name = "m_miCopy";
            this.m_miCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.m_miCopy.Size = new System.Drawing.Size(178, 22);
            this.m_miCopy.Text = "&Copy";
            this.m_miCopy.Click += new System.EventHandler(this.m_miCopy_Click);
            // 
            // m_miPaste
            // 
            this.m_miPaste.Name = "m_miPaste";
            this.m_miPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.m_miPaste.Size = new System.Drawing.Size(178, 22);
            this.m_miPaste.Text = "&Paste";
            this.m_miPaste.Click += new System.EventHandler(this.m_miPaste_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(175, 6);
            // 
            // m_miDeleteSelectedRows
            // 
            this.m_miDeleteSelectedRows.Name = "m_miDeleteSelectedRows";
            this.m_miDeleteSelectedRows.Size = new System.Drawing.Size(178, 22);
            this.m_miDeleteSelectedRows.Text = "Delete Selected Rows";
            this.m_miDeleteSelectedRows.Click += new System.EventHandler(this.m_miDeleteSelectedRows_Click);
            // 
            // DeliveryScheduleCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grid);
            this.Name = "DeliveryScheduleCtrl";
            this.Size = new System.Drawing.Size(1297, 870);
            this.Load += new System.EventHandler(this.DeliveryScheduleCtrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).EndInit();
            this.m_contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        /// <summary>
        /// Replaces the grid's data with a new collection built from the XML. LocalUserRegistry
        /// must already exist, so some instance's Load has to run first; otherwise the call on null
        /// throws, and the error is caught and shown in a message box.
        /// </summary>
        public void SetData(string strXML)
        {
            try
            {
                // Debug switch: when the registry value is 1, the raw incoming XML is written to a
                // fixed file on disk, replacing any earlier dump. The default is 0.
                if (LocalUserRegistry != null && 1 == (int)LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0))
                {
                    string strFilePath = @"c:\output.xml";
                    if (File.Exists(strFilePath))
                    {
                        File.Delete(strFilePath);
                    }

                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(strFilePath))
                    {
                        sw.WriteLine(strXML);
                    }
                }

                //
                // Convert the xml as passed in into a DeliveryScheduleCollection
                //
                m_deliverySchedules = new DeliveryScheduleCollection(strXML);

                // Both handlers are attached before binding, so changes the grid makes later are
                // reported to the host through OnScheduleUpdated.
                m_deliverySchedules.AddingNew += new AddingNewEventHandler(m_deliverySchedules_AddingNew);
                m_deliverySchedules.ListChanged += new ListChangedEventHandler(m_deliverySchedules_ListChanged);

                // Assigning the data source makes the grid raise InitializeLayout, which reads
                // m_deliverySchedules, so the field must be set before this line.
                m_grid.DataSource = m_deliverySchedules;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Fires for every item change, addition, removal or reset in the bound list and passes
        /// each one on as a full XML refresh.
        /// </summary>
        private void m_deliverySchedules_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                OnScheduleUpdated();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Fires when the grid asks the collection for a new row, before that row holds any values,
        /// so the host receives XML without the new row first.
        /// </summary>
        private void m_deliverySchedules_AddingNew(object sender, AddingNewEventArgs e)
        {
            try
            {
                OnScheduleUpdated();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Serializes the whole collection on each call, not just the changed row. With no
        /// subscriber the XML is not built at all.
        /// </summary>
        public void OnScheduleUpdated()
        {
            string strXML = "";
            try
            {
                if (ScheduleUpdatedEvent != null)
                {
                    strXML = m_deliverySchedules.SaveToXML();
                    ScheduleUpdatedEvent(this, new ScheduleUpdatedEventArgs(strXML));
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Returns the Tag the host's handler left on the event arguments. It returns 0 when nobody
        /// is subscribed, when the handler sets nothing, or when serializing or raising the event
        /// throws.
        /// </summary>
        public int OnUpdateCargoAcceptancePolicy(CargoAcceptancePolicy policy, UpdateCargoAcceptancePolicyEventArgs.ActionType action)
        {
            int tag = 0; // Used to get info back from app
            UpdateCargoAcceptancePolicyEventArgs eventArgs = null;

            try
            {
                if (UpdateCargoAcceptancePolicyEvent != null)
                {
                    eventArgs = new UpdateCargoAcceptancePolicyEventArgs(policy.SaveToXML(), action);
                    UpdateCargoAcceptancePolicyEvent(this, ref eventArgs);
                    tag = eventArgs.Tag;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message +ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
            return tag;
        }


        #region IView Members

        public void OnActivateView(bool bActivate)
        {
        }

        public void OnInitialUpdate()
        {
        }

        public void OnUpdate()
        {
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Binds the host's numeric command IDs to handlers in this class. Only copy, cut and paste
        /// also get UI-update handlers that compute their enabled state; the other commands have no
        /// UI handler registered here.
        /// </summary>
        public void Initialize(ICommandSource cmdSource)
        {
            cmdSource.AddCommandHandler(57632u, new CommandHandler(this.OnEditClear));
            cmdSource.AddCommandHandler(57643u, new CommandHandler(this.OnEditUndo));
            cmdSource.AddCommandHandler(57644u, new CommandHandler(this.OnEditRedo));
            cmdSource.AddCommandHandler(57680u, new CommandHandler(this.OnNextPane));
            cmdSource.AddCommandHandler(57681u, new CommandHandler(this.OnPrevPane));

            //
            // Edit Copy
            //
            cmdSource.AddCommandHandler(57634u, new CommandHandler(this.OnEditCopy));
            cmdSource.AddCommandUIHandler(57634u, new CommandUIHandler(this.OnUpdateEditCopy));
            //
            // Edit Cut
            //
            cmdSource.AddCommandHandler(57635u, new CommandHandler(this.OnEditCut));
            cmdSource.AddCommandUIHandler(57635u, new CommandUIHandler(this.OnUpdateEditCut));
            //
            // Edit Paste
            //
            cmdSource.AddCommandHandler(57637u, new CommandHandler(this.OnEditPaste));
            cmdSource.AddCommandUIHandler(57637u, new CommandUIHandler(this.OnUpdateEditPaste));

        }

        /// <summary>
        /// Clears by sending a Delete keystroke to whatever window has focus and waiting for it to
        /// be processed, instead of calling a grid action.
        /// </summary>
        protected void OnEditClear(uint cmdID)
        {
            SendKeys.SendWait("{DEL}");
        }

        /// <summary>
        /// Undo and redo use the grid's own history, so they cover only changes the grid recorded,
        /// not changes made straight to the collection.
        /// </summary>
        protected void OnEditUndo(uint cmdID)
        {
            m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.Undo);
        }

        protected void OnEditRedo(uint cmdID)
        {
            m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.Redo);
        }

        protected void OnNextPane(uint cmdID)
        {
            m_grid.PerformAction(UltraGridAction.NextRegion);
        }

        protected void OnPrevPane(uint cmdID)
        {
            m_grid.PerformAction(UltraGridAction.PrevRegion);
        }

        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = true;
        }

        protected void OnEditCopy(uint cmdID)
        {
            OnEditCopy();
        }

        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = OnUpdateEditCopy();
        }

        protected void OnEditCut(uint cmdID)
        {
            OnEditCut();
        }

        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = OnUpdateEditCut();
        }

        protected void OnEditPaste(uint cmdID)
        {
            OnEditPaste();
        }

        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = OnUpdateEditPaste();
        }

        /// <summary>
        /// Recomputes the menu state each time the menu opens, using the same checks the host's
        /// menu bar uses for copy and paste.
        /// </summary>
        private void m_contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_miCopy.Enabled = OnUpdateEditCopy();
            m_miPaste.Enabled = OnUpdateEditPaste();
            // Deleting rows is offered only when whole rows are selected; selected cells alone do
            // not count.
            m_miDeleteSelectedRows.Enabled = (m_grid.Selected.Rows.Count > 0);
        }

        private void m_miCopy_Click(object sender, System.EventArgs e)
        {
            OnEditCopy();
        }

        private void m_miPaste_Click(object sender, System.EventArgs e)
        {
            OnEditPaste();
        }
        #endregion

        //
        // Common functions used by both MenuBar and context menu off a grid
        //
        protected void OnEditCopy()
        {
            m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.Copy);
        }
        /// <summary>
        /// Asks the grid's key-action mappings whether Copy is allowed in the grid's current state
        /// flags, so the menu follows the same rule as the Ctrl+C shortcut.
        /// </summary>
        protected bool OnUpdateEditCopy()
        {
            return m_grid.KeyActionMappings.IsActionAllowed(UltraGridAction.Copy, (long)m_grid.CurrentState);
        }
        protected void OnEditCut()
        {
            m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.Cut);
        }
        protected bool OnUpdateEditCut()
        {
            return m_grid.KeyActionMappings.IsActionAllowed(UltraGridAction.Cut, (long)m_grid.CurrentState);
        }
        /// <summary>
        /// Adds enough rows below the active cell for the clipboard block to fit, then lets the
        /// grid paste it starting at the active cell. Checks that fail throw, and the catch shows
        /// the message. The finally block always ends the update batch.
        /// </summary>
        protected void OnEditPaste()
        {
            int columnCount = 0;
            int curCol = 0;
            int curRow = 0;
            int lastRow = 0;
            string strClpbrdData = "";
            string[] aryRows;
            UltraGridCell cell = null;
            UltraGridColumn column = null;
            DataObject dataObject;

            try
            {
                // Suspends grid painting while rows are appended; it is ended before the paste
                // because the paste has to run on a live grid.
                m_grid.BeginUpdate();

                dataObject = Clipboard.GetDataObject() as DataObject;

                if (!dataObject.GetDataPresent(DataFormats.Text))
                {
                    throw new Exception("The grid does not recognize this format so this operation has been cancelled.");
                }


                // Reads the clipboard as plain text with automatic conversion on; tab-separated
                // rows from a spreadsheet or from this grid's own copy look the same here.
                strClpbrdData = (string)dataObject.GetData(DataFormats.Text, true);

                if (strClpbrdData.Length == 0)
                {
                    throw new Exception("There is no data to paste onto the grid.");
                }

                cell = m_grid.ActiveCell;
                column = cell?.Column;
                // Uses the visible position, not the column index, because visible positions are
                // reassigned in InitializeLayout and the paste fills columns in the order they
                // appear.
                curCol = (null != cell) ? cell.Column.Header.VisiblePosition : 0;
                columnCount = m_grid.DisplayLayout.Bands[0].Columns.Count;

                curRow = (null != cell) ? cell.Row.Index : 0;
                lastRow = m_grid.Rows.Count;

                // Removing every line feed turns CRLF row breaks into single CRs, so the split
                // below works on CR alone; a lone LF inside a cell is removed too.
                strClpbrdData = strClpbrdData.Replace("\n", "");
                // Strip off last empty row
                if (strClpbrdData.EndsWith("\r"))
                {
                    // A single trailing CR marks the end of the last row; cutting it off stops
                    // Split from producing an empty extra row.
                    strClpbrdData = strClpbrdData.Substring(0, strClpbrdData.LastIndexOf("\r"));
                }
                // Split always returns at least one element, so the length check below never fires
                // with this input.
                aryRows = strClpbrdData.Split("\r".ToCharArray());

                if (aryRows.Length == 0)
                {
                    throw new Exception("The grid does not recognize this format so this operation has been cancelled.");
                }

                // Counts the columns from the active one to the last. Example: with 15 columns and
                // the active cell at visible position 12, there is room for 3, so a first
                // clipboard row with 4 tab-separated fields is refused. Only the first row is
                // checked.
                if (aryRows[0].Split("\t".ToCharArray()).Length > Math.Abs(curCol - columnCount))
                {
                    throw new Exception("There are too many columns in the data to paste onto the grid at this column.");
                }

                // Example: with the active row at index 8 of 10 rows there is room for 2, so a
                // 5-row clipboard block adds 3 new rows through the band before pasting.
                if (aryRows.Length > Math.Abs(curRow - m_grid.Rows.Count))
                {
                    for (int i = 0, rowsToAdd = aryRows.Length - Math.Abs(curRow - m_grid.Rows.Count); i < rowsToAdd; i++)
                    {
                        m_grid.DisplayLayout.Bands[0].AddNew();
                    }
                }

                // Painting resumes here so the new rows exist on screen before a cell in them is
                // activated and the paste runs.
                m_grid.EndUpdate();

                // The grid pastes at the active, selected cell, so this puts the anchor back on
                // the original cell after the rows were added.
                m_grid.Rows[curRow].Cells[column].Activate();

                m_grid.Rows[curRow].Cells[column].Selected = true;

                // Paste and UpdateData run as a pair: the pasted values are written into the bound
                // schedules, which raises ListChanged and so sends the XML to the host.
                m_grid.PerformAction(UltraGridAction.Paste);
                m_grid.UpdateData();

                // Re-anchors on the starting cell after the paste has moved the selection, so the
                // user sees where the block begins.
                m_grid.Rows[curRow].Cells[column].Activate();
                m_grid.Rows[curRow].Cells[column].Selected = true;
                return;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                m_grid.EndUpdate();
            }
        }
        /// <summary>
        /// Same check as copy and cut, so the command state depends only on the grid state, not on
        /// what the clipboard holds.
        /// </summary>
        protected bool OnUpdateEditPaste()
        {
            return m_grid.KeyActionMappings.IsActionAllowed(UltraGridAction.Paste, (long)m_grid.CurrentState);
        }

        /// <summary>
        /// Runs each time the data source is set. It finishes the grid setup from the bound
        /// collection: drop-down lists, date columns, nullability and column order. Any failure is
        /// traced and shown, and the rest of the setup is then skipped.
        /// </summary>
        private void m_grid_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            try
            {
                // Pushes each cell edit into the bound object as it changes, so the host sees
                // edits without the user having to leave the row.
                m_grid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;

                m_grid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
                m_grid.DisplayLayout.Override.SelectTypeCell = SelectType.ExtendedAutoDrag;
                m_grid.DisplayLayout.Override.SelectTypeCol = SelectType.Extended;
                m_grid.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
                m_grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
                m_grid.DisplayLayout.Override.AllowMultiCellOperations = AllowMultiCellOperation.All;
                // Clears the header flag from the multi-cell operations, so copied text contains
                // data rows only and can be pasted straight back at a cell with OnEditPaste.
                m_grid.DisplayLayout.Override.AllowMultiCellOperations &= ~Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.CopyWithHeaders;

                //
                // If we turn this off then we would see un editable rows!
                //
                e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
                // Lets the grid show row and cell errors reported by the bound schedule objects.
                e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

                // These lists are fixed for the whole column. Columns that depend on another field
                // in the same row get their list per cell in BeforeCellActivate.
                e.Layout.Bands[0].Columns["Supplier"].ValueList = m_deliverySchedules.SuppliersUG;
                e.Layout.Bands[0].Columns["OutboundRoute"].ValueList = m_deliverySchedules.RoutesUG;
                e.Layout.Bands[0].Columns["InboundRoute"].ValueList = m_deliverySchedules.RoutesUG;

                // A drop-down list style means the policy can only be picked from its value list,
                // not typed; the list itself is set when a cell is activated or changed.
                e.Layout.Bands[0].Columns["CargoAcceptancePolicyString"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;

                // Default for new rows: 1 January of the collection's start year at 01:01:01, so
                // each new row starts with a valid date inside that year.
                DateTime varDate = new DateTime(m_deliverySchedules.SystemStartYear, 1, 1, 1, 1, 1);
                e.Layout.Bands[0].Columns["EarliestArriveSupplier"].DefaultCellValue = varDate;
                e.Layout.Bands[0].Columns["EarliestArriveSupplier"].Style = ColumnStyle.DateTime;
                e.Layout.Bands[0].Columns["EarliestArriveSupplier"].Format = "dd MMM yyyy HH:mm";
                e.Layout.Bands[0].Columns["LatestArriveSupplier"].DefaultCellValue = varDate;
                e.Layout.Bands[0].Columns["LatestArriveSupplier"].Style = ColumnStyle.DateTime;
                e.Layout.Bands[0].Columns["LatestArriveSupplier"].Format = "dd MMM yyyy HH:mm";

                e.Layout.Bands[0].Columns["EarliestArriveCustomer"].DefaultCellValue = varDate;
                e.Layout.Bands[0].Columns["EarliestArriveCustomer"].Style = ColumnStyle.DateTime;
                e.Layout.Bands[0].Columns["EarliestArriveCustomer"].Format = "dd MMM yyyy HH:mm";
                e.Layout.Bands[0].Columns["LatestArriveCustomer"].DefaultCellValue = varDate;
                e.Layout.Bands[0].Columns["LatestArriveCustomer"].Style = ColumnStyle.DateTime;
                e.Layout.Bands[0].Columns["LatestArriveCustomer"].Format = "dd MMM yyyy HH:mm";


                // Applies to every band, not just band 0, because all columns may be left empty
                // while rows are added and pasted.
                foreach (UltraGridBand  scheduleBand in m_grid.DisplayLayout.Bands)
                {
                    string strKey = scheduleBand.Key;
                    foreach (UltraGridColumn column in scheduleBand.Columns)
                    {
                        // we are dynamically adding all the operations and all values must be nullable
                        column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                    }
                }
                // Set grid position
                m_grid.DisplayLayout.Bands[0].Columns["Supplier"].Header.VisiblePosition = 0;
                // Fixes the left-to-right order of the columns; OnEditPaste measures the room for
                // pasting from these visible positions.
                m_grid.DisplayLayout.Bands[0].Columns["Customer"].Header.VisiblePosition = 1;
                m_grid.DisplayLayout.Bands[0].Columns["Fleet"].Header.VisiblePosition = 2;
                m_grid.DisplayLayout.Bands[0].Columns["LoadDock"].Header.VisiblePosition = 3;
                m_grid.DisplayLayout.Bands[0].Columns["UnloadDock"].Header.VisiblePosition = 4;
                m_grid.DisplayLayout.Bands[0].Columns["OutboundRoute"].Header.VisiblePosition = 5;
                m_grid.DisplayLayout.Bands[0].Columns["InboundRoute"].Header.VisiblePosition = 6;
                m_grid.DisplayLayout.Bands[0].Columns["EarliestArriveSupplier"].Header.VisiblePosition = 7;
                m_grid.DisplayLayout.Bands[0].Columns["LatestArriveSupplier"].Header.VisiblePosition = 8;
                m_grid.DisplayLayout.Bands[0].Columns["EarliestArriveCustomer"].Header.VisiblePosition = 9;
                m_grid.DisplayLayout.Bands[0].Columns["LatestArriveCustomer"].Header.VisiblePosition = 10;
                m_grid.DisplayLayout.Bands[0].Columns["UnloadWindowInHours"].Header.VisiblePosition = 11;
                m_grid.DisplayLayout.Bands[0].Columns["ExpectedCargoSize"].Header.VisiblePosition = 12;
                m_grid.DisplayLayout.Bands[0].Columns["LostCargoTank"].Header.VisiblePosition = 13;
                m_grid.DisplayLayout.Bands[0].Columns["CargoAcceptancePolicyString"].Header.VisiblePosition = 14;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Fires on every keystroke or pick in a cell, not just when editing ends.
        /// </summary>
        private void m_grid_CellChange(object sender, CellEventArgs e)
        {
            try
            {
                // Writes the in-progress edit into the bound schedule at once, which raises
                // ListChanged and so a full XML update to the host.
                m_grid.UpdateData();
                if ("CargoAcceptancePolicyString" == e.Cell.Column.Key)
                {
                    // Reattaches the policy list after each change, so the drop-down keeps
                    // offering the collection's policies.
                    e.Cell.ValueList = m_deliverySchedules.CargoAcceptancePoliciesUG;
                }
            }
            catch (System.Exception ex)
            {
                // Errors here are neither traced nor shown; the message is read into a local and
                // then dropped.
                string strResult = ex.Message;
            }
        }

        /// <summary>
        /// Makes Up and Down move between rows while a cell is being edited: the edit is closed,
        /// the active cell moves, and editing restarts in the new cell.
        /// </summary>
        private void m_grid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case (System.Windows.Forms.Keys.Up):
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode, false, false);
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.AboveCell, false, false);
                    // Marks the key as handled, so the grid does not also run its default arrow
                    // action and move a second time.
                    e.Handled = true;
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode, false, false);
                    break;
                case (System.Windows.Forms.Keys.Down):
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode, false, false);
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.BelowCell, false, false);
                    e.Handled = true;
                    m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode, false, false);
                    break;
                case (System.Windows.Forms.Keys.F):
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set by m_grid_MouseDown, which the grid raises before ClickCell, so the click handler
        /// can tell whether the click was a right click.
        /// </summary>
        protected bool m_bLastClickWasRightMouse = false;

        private void m_grid_ClickCell(object sender, Infragistics.Win.UltraWinGrid.ClickCellEventArgs e)
        {
            // Correct key for multiple select is CTRL but if use hits CTRL we
            // then want to do noting because we want edit mode to CTRL away
            // i.e. use CTRL+C for copy+paste or CTRL+LEFT ARROW for jump to
            // begining of the next word etc. So multiselect is SHIFT key
            bool bShiftKeyPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

            // Right clicks and Shift-clicks leave edit mode off, so the context menu and extended
            // selection work on the selection; any other click starts editing at once.
            if (m_bLastClickWasRightMouse || bShiftKeyPressed) {
                // do nothing 
            }
            else {
                m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode, false, false);
            }
        }

        /// <summary>
        /// Double-clicking a policy cell opens the policy list dialog for that row's policy. After
        /// the dialog closes, every row's displayed policy text is brought back in line with its
        /// policy object.
        /// </summary>
        private void m_grid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
        {
            try
            {
                if (e.Cell.Column.Key == "CargoAcceptancePolicyString")
                {
                    // New template rows may not hold a DeliverySchedule yet; for them nothing
                    // happens.
                    DeliverySchedule deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        // Modal: the following lines run only after the user closes the dialog,
                        // and the dialog may have edited or added policies in the shared
                        // collection.
                        DlgAcceptingCargoPolicyList dlg = new DlgAcceptingCargoPolicyList(m_deliverySchedules, deliverySchedule.CargoAcceptancePolicyProp);
                        dlg.ShowDialog();
                        dlg.Hide();
                        dlg.Dispose();

                        // Scans every row, because the policy edited in the dialog can be shared
                        // by other schedules.
                        for (int i = 0; i < m_grid.Rows.Count; i++)
                        {
                            DeliverySchedule ds = m_grid.Rows[i].ListObject as DeliverySchedule;
                            if (ds != null && ds.CargoAcceptancePolicyProp != null)
                            {
                                if (ds.CargoAcceptancePolicyProp.Description.CompareTo(ds.CargoAcceptancePolicyString) != 0)
                                {
                                    // Test to see if value has changed - if we don't do this then it marks
                                    // the row as edited and reposts it back back to the ADO
                                    m_grid.Rows[i].Cells["CargoAcceptancePolicyString"].SetValue(ds.CargoAcceptancePolicyProp.Description, false);
                                }
                            }
                        }

                        // Reattaches the policy list so this cell's drop-down shows the policies
                        // as they stand after the dialog.
                        e.Cell.ValueList = m_deliverySchedules.CargoAcceptancePoliciesUG;
                        m_grid.Refresh();
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }

        /// <summary>
        /// Records which button went down, for ClickCell. A right click on a column header also
        /// selects that column's cells in every data row, so copy from the context menu works on
        /// the whole column.
        /// </summary>
        private void m_grid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_bLastClickWasRightMouse = (e.Button == MouseButtons.Right);
            if (m_bLastClickWasRightMouse)
            {
                // Converts the mouse point to the grid element under it; GetContext then finds the
                // column header, if there is one.
                Infragistics.Win.UIElement obj = m_grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                if (obj != null)
                {
                    Infragistics.Win.UltraWinGrid.ColumnHeader columnHeader = obj.GetContext(typeof(Infragistics.Win.UltraWinGrid.ColumnHeader)) as Infragistics.Win.UltraWinGrid.ColumnHeader;
                    if (columnHeader != null)
                    {
                        UltraGridBand ultraBand = columnHeader.Band;
                        if (ultraBand != null)
                        {
                            m_grid.Selected.Cells.Clear();
                            // Only data rows are enumerated, so the add-new template row at the
                            // bottom is not selected.
                            foreach (UltraGridRow row in ultraBand.GetRowEnumerator(GridRowType.DataRow))
                            {
                                row.Cells[columnHeader.Column].Selected = true;
                            }
                        }
                    }
                }
            }
        }

        private void m_grid_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
        }

        /// <summary>
        /// Sets a cell's drop-down just before it becomes active, from choices that depend on the
        /// same row. Customers come from the row's supplier, fleets from its customer, and docks
        /// from its fleet. When the parent value is null, the cell's current value list is left
        /// unchanged.
        /// </summary>
        private void m_grid_BeforeCellActivate(object sender, Infragistics.Win.UltraWinGrid.CancelableCellEventArgs e)
        {
            string strKey = e.Cell.Column.Key;
            DeliverySchedule deliverySchedule = null;

            switch (strKey)
            {
                case ("Customer"):
                    deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        if (deliverySchedule.SupplierProp != null)
                        {
                            e.Cell.ValueList = deliverySchedule.SupplierProp.CustomersUG;
                        }
                    }
                    break;
                case ("Fleet"):
                    deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        if (deliverySchedule.CustomerProp != null)
                        {
                            e.Cell.ValueList = deliverySchedule.CustomerProp.FleetsUG;
                        }
                    }
                    break;
                case ("LoadDock"):
                    deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        if (deliverySchedule.FleetProp != null)
                        {
                            e.Cell.ValueList = deliverySchedule.FleetProp.LoadDocksUG;
                        }
                    }
                    break;
                case ("UnloadDock"):
                    deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        if (deliverySchedule.FleetProp != null)
                        {
                            e.Cell.ValueList = deliverySchedule.FleetProp.UnloadDocksUG;
                        }
                    }
                    break;
                case ("LostCargoTank"):
                    deliverySchedule = e.Cell.Row.ListObject as DeliverySchedule;
                    if (deliverySchedule != null)
                    {
                        if (deliverySchedule.SupplierProp != null)
                        {
                            e.Cell.ValueList = deliverySchedule.SupplierProp.CustomersUG;
                        }
                    }
                    break;
                case ("CargoAcceptancePolicyString"):
                    // Policies are not tied to the row, so this always uses the collection-wide
                    // list.
                    e.Cell.ValueList = m_deliverySchedules.CargoAcceptancePoliciesUG;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Searches the given grid row by row, left to right, for the first cell whose text
        /// contains s. The match is case-sensitive. It activates that cell, selects the match in
        /// the editor and scrolls its row to the top. If nothing matches, the grid is left as it
        /// was.
        /// </summary>
        public static void FindPhrase(Infragistics.Win.UltraWinGrid.UltraGrid grid, string s) {
            foreach (UltraGridRow row in grid.Rows) {
                foreach (UltraGridCell cell in row.Cells) {
                    if (cell.Text.Contains(s)) {
                        cell.Activate();
                        grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode);

                        // The selection is set after entering edit mode, because SelStart and
                        // SelLength act on the cell's editor text.
                        cell.SelStart = cell.Text.IndexOf(s);
                        cell.SelLength = s.Length;

                        // Makes the matched row the first visible row of the first scroll region.
                        grid.DisplayLayout.RowScrollRegions[0].FirstRow = row;

                        return; //We are done, exit.
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected rows through the grid. The grid's own deletion handling runs, and
        /// the bound list's ListChanged then sends the updated XML to the host.
        /// </summary>
        private void m_miDeleteSelectedRows_Click(object sender, System.EventArgs e)
        {
            try
            {
                m_grid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.DeleteRows);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ProductName);
            }
        }
    }

}
