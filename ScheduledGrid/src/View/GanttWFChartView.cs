/*
 * Shows a view model's scheduled activities as one Gantt series in an UltraChart, with one item
 * per activity and one time entry per occurrence. SetViewModel rebuilds three things together: the
 * series, the item-to-activity map and the two zoom factors. It then applies the zoom through
 * SetZoomState. The chart calls back into the control for tooltip text through the IRenderLabel
 * hook registered in the constructor. A double-click on a bar is turned back into its activity
 * through the map and raised as ScheduledActivitySelected. Every handler catches its own
 * exceptions, traces them and shows a message box instead of letting them propagate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using ScheduledGrid.Model;

namespace ScheduledGrid.View
{
    public class GanttWFChartView : UserControl, IRenderLabel
    {
        #region Class Members

        #region Constants
        /// <summary>
        /// Tag placed in the tooltip format string. LabelHash maps it to this control, so the chart
        /// asks IRenderLabel.ToString for each tooltip's text.
        /// </summary>
        public const string kCustomToolTipIdentifier = "CUSTOM_TOOLTIPS";
        #endregion

        #region Data Members
        protected ScheduledGridViewModel m_viewModel;
        /// <summary>
        /// Maps each chart item back to the activity it was built from. It is rebuilt on every
        /// SetViewModel, so a double-click only resolves items of the current series.
        /// </summary>
        protected Dictionary<GanttItem, ScheduledActivity> m_dictGanttItems;
        /// <summary>
        /// Whether the axis scroll scales are shown. It starts on, matching the toggle button's
        /// checked state.
        /// </summary>
        protected bool m_bZoom = true;
        /// <summary>
        /// Axis scale factors computed in SetViewModel and applied only while zoom is on. A value
        /// of 1.0 shows the whole axis.
        /// </summary>
        protected double m_fZoomX = 1.0;
        protected double m_fZoomY = 1.0;
        #endregion

        #endregion

        #region Class Interface

        #region Class Constructors / Destructors
        public GanttWFChartView()
        {
            InitializeComponent();
            m_chart.ChartDataDoubleClicked += m_chart_ChartDataDoubleClicked;
            m_chart.FillSceneGraph += m_ChartFillSceneGraph;
            DoubleBuffered = true;
            m_chart.Tooltips.Format = TooltipStyle.Custom;
            m_chart.Tooltips.FormatString = string.Format("<{0}>", kCustomToolTipIdentifier);
            var hashTable = new Hashtable() { { kCustomToolTipIdentifier, this } };
            m_chart.LabelHash = hashTable;
            m_chart.Tooltips.Overflow = TooltipOverflow.FitToChart;
            // Builds the placeholder series, so the chart has data and axes before a host sets a
            // view model.
            SetViewModel(null);
        }

        /// <summary>
        /// Zero-width Gantt boxes come from occurrences whose end equals their start. For each one,
        /// a line from top-left to bottom-right is added; because left and right are equal, the
        /// line is a vertical stroke, so such occurrences stay visible.
        /// </summary>
        void m_ChartFillSceneGraph(object sender, FillSceneGraphEventArgs e)
        {
            var newPrimitives = e.SceneGraph.OfType<Box>().Where(
                box => box.Chart == ChartType.GanttChart && box.rect.Width == 0).Select(
                    box=>new Line(new Point(box.rect.Left, box.rect.Top),new Point(box.rect.Right, box.rect.Bottom)));
            e.SceneGraph.AddRange(newPrimitives.ToArray());
        }

        /// <summary>
        /// Builds tooltip text from the chart's context: DATA_ROW picks the series, DATA_COLUMN the
        /// item and TIME_ENTRY_INDEX the occurrence, and the text gives the item label with its
        /// start and end. A missing key or an out-of-range index throws into the catch, which shows
        /// the error and returns an empty string.
        /// </summary>
        string IRenderLabel.ToString(Hashtable context)
        {
            string strResult = "";
            DateTime dtStart, dtEnd;
            int iRow = 0;
            try
            {
                dtStart = (DateTime)context["START_TIME"];
                dtEnd = (DateTime)context["END_TIME"];
                iRow = (int)context["DATA_ROW"];
                int iCol = (int)context["DATA_COLUMN"];
                int iTimeEntry = (int)context["TIME_ENTRY_INDEX"];

                GanttSeries pGanttSeries = m_chart.Series[iRow] as GanttSeries;
                if (pGanttSeries != null)
                {
                    GanttItem pGanttItem = pGanttSeries.Items[iCol];
                    if (pGanttItem != null)
                    {
                        GanttTimeEntry ganttEntry = pGanttItem.Times[iTimeEntry];
                        if (ganttEntry != null)
                        {
                            strResult = string.Format("({0}) {1:d MMM yyyy HH:mm} ... {2:d MMM yyyy HH:mm}", pGanttItem.Label, ganttEntry.Start, ganttEntry.End);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return strResult;
        }
        #endregion

        #region Class Properties
        public ScheduledGridViewModel ViewModel
        {
            get { return m_viewModel; }
            set { SetViewModel(value); }
        }
        #endregion

        #region Class Methods
        protected void SetViewModel(ScheduledGridViewModel viewModel)
        {
            GanttSeries chartSeries = new GanttSeries();
            GanttItem pGanttItem = null;

            try
            {
                m_viewModel = viewModel;

                // Defaults are used when there is no view model. The Math.Max clamps raise a month
                // or day below 1 to 1, so the DateTime constructor does not throw on zero.
                int iSys_Start_Year = ViewModel?.SystemStartYear ?? 2010;
                int iSys_Start_Month = Math.Max(ViewModel?.SystemStartMonth ?? 1, 1);
                int iSys_Start_Day = Math.Max(ViewModel?.SystemStartDay ?? 1, 1);

                DateTime dfStartDate = new DateTime(iSys_Start_Year, iSys_Start_Month, iSys_Start_Day);

                m_dictGanttItems = new Dictionary<GanttItem, ScheduledActivity>();

                // All column bindings are left null; the series gets its data only from the Items
                // added below.
                chartSeries.Data.EndTimeColumn = null;
                chartSeries.Data.LinkToIDColumn = null;
                chartSeries.Data.OwnerColumn = null;
                chartSeries.Data.PercentCompleteColumn = null;
                chartSeries.Data.StartTimeColumn = null;
                chartSeries.Data.TimeEntryIDColumn = null;

                m_fZoomY = 1.0;
                int iNumItems = ViewModel?.Count ?? 0;

                // Row zoom uses integer division. For example, 45 activities give 45/20 = 2 and a
                // scale of 0.5, while 11 to 19 activities give 0, which leaves the scale at 1.0.
                if (iNumItems > 10)
                {
                    double fYDiv = iNumItems / 20;
                    if (fYDiv != 0.0)
                    {
                        m_fZoomY = 1.0 / fYDiv;
                    }
                }

                m_fZoomX = 1.0;
                // Column zoom is one over the system life. A life of 5 gives a scale of 0.2, while
                // 1 or less keeps the whole axis in view.
                int iSystemLife = ViewModel?.SystemLife ?? 1;
                if (iSystemLife > 1)
                {
                    m_fZoomX = 1.0 / iSystemLife;
                }

                int iTotalTimeEntriesAdded = 0;
                GanttTimeEntry ganntEntry = null;
                // Activities are added from the last index down to the first, so the series item
                // order is the reverse of the view model order. Each item's Key is the activity ID
                // as text.
                for (int iActivityIndex = iNumItems - 1; iActivityIndex >= 0; iActivityIndex--)
                {
                    ScheduledActivity activity = ViewModel[iActivityIndex];
                    pGanttItem = new GanttItem
                    {
                        Key = activity.ActivityID.ToString(),
                    };
                    pGanttItem.Label = activity.Description;
                    chartSeries.Items.Add(pGanttItem);
                    m_dictGanttItems.Add(pGanttItem, activity);

                    // The duration is cast to int, divided by 60 in integer arithmetic and used as
                    // whole hours. For example, 150 gives a 2-hour bar, and anything under 60
                    // gives an entry whose end equals its start.
                    float fDurationMinutes = activity.CalculatedDuration;

                    foreach (DateTime dfOccurence in activity.Occurrences)
                    {
                        ganntEntry = new GanttTimeEntry
                        {
                            Start = dfOccurence,
                            End = dfOccurence + new TimeSpan((int)fDurationMinutes / 60, 0, 0),
                            PercentComplete = 100,
                        };
                        pGanttItem.Times.Add(ganntEntry);
                        iTotalTimeEntriesAdded++;
                    }
                }
                // With no activities, or no occurrences at all, one zero-length entry at the
                // system start date is added so the series is never empty. Both zoom factors also
                // return to 1.0.
                if (iNumItems < 1 || iTotalTimeEntriesAdded == 0)
                {
                    pGanttItem = new GanttItem
                    {
                        Key = 0.ToString()
                    };
                    chartSeries.Items.Add(pGanttItem);
                    ganntEntry = new GanttTimeEntry
                    {
                        Start = dfStartDate,
                        End = dfStartDate,
                        PercentComplete = 100
                    };
                    pGanttItem?.Times.Add(ganntEntry);

                    m_fZoomX = 1.0;
                    m_fZoomY = 1.0;
                }
                chartSeries.Key = @"seriesData";
                chartSeries.Label = "";

                // The old series is replaced, not merged. The zoom is reapplied because the
                // factors may have changed.
                m_chart.Series.Clear();
                m_chart.Series.Add(chartSeries);
                SetZoomState(m_bZoom);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Resolves the double-clicked primitive's data point to its GanttItem and looks it up in
        /// the map. Clicks on axes, on the placeholder item, or on anything else not in the map are
        /// ignored.
        /// </summary>
        void m_chart_ChartDataDoubleClicked(object sender, ChartDataEventArgs e)
        {
            ScheduledActivity selectedActivity = null;
            try
            {
                if (e.Primitive != null && e.Primitive.DataPoint != null)
                {
                    GanttItem pGanttItem = e.Primitive.DataPoint as GanttItem;

                    if (pGanttItem != null && m_dictGanttItems.ContainsKey(pGanttItem))
                    {
                        selectedActivity = m_dictGanttItems[pGanttItem];
                        if (selectedActivity != null)
                        {
                            OnActivitySelected(selectedActivity);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        #endregion

        #region Class Events

        #region Delegates and Events

        #region ScheduledActivitySelected Event
        /// <summary>
        /// Carries the activity a user double-clicked to ScheduledActivitySelected subscribers.
        /// </summary>
        public class ScheduledActivitySelectedEventArgs : EventArgs
        {
            #region Class Properties
            public ScheduledActivity SelectedActivity
            {
                get { return m_activitySelected; }
                set { m_activitySelected = value; }
            }
            #endregion

            #region Class Methods
            public ScheduledActivitySelectedEventArgs(ScheduledActivity activitySelected)
            {
                m_activitySelected = activitySelected;
            }
            #endregion

            #region Data Members
            protected ScheduledActivity m_activitySelected;
            #endregion
        }

        public delegate void ScheduledActivitySelectedEventHandler(object sender, ScheduledActivitySelectedEventArgs e);

        /// <summary>
        /// Raised through OnActivitySelected with the activity behind a double-clicked bar.
        /// </summary>
        public event ScheduledActivitySelectedEventHandler ScheduledActivitySelected;
        #endregion

        #endregion

        #region Event Handlers
        /// <summary>
        /// Keeps the scroll panel's minimum scroll area equal to this control's current size, then
        /// repaints the panel and its children.
        /// </summary>
        private void GanttWFChartView_Resize(object sender, EventArgs e)
        {
            try
            {
                m_panelScrollArea.AutoScrollMinSize = Size;
                m_panelScrollArea.Invalidate(true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        #endregion

        #region Event Invocator Methods
        /// <summary>
        /// Turning zoom off hides both scroll scales and resets them to 1.0. Turning it on shows
        /// them with the factors SetViewModel computed. Layout is suspended for the changes and is
        /// resumed in the finally block, even after an exception.
        /// </summary>
        protected void SetZoomState(bool bZoom)
        {
            try
            {
                m_bZoom = bZoom;
                SuspendLayout();                
                
                if (!m_bZoom)
                {
                    m_chart.Dock = DockStyle.Fill;                
                    m_chart.Axis.X.ScrollScale.Visible = false;
                    m_chart.Axis.Y.ScrollScale.Visible = false;
                    m_chart.Axis.X.ScrollScale.Scale = 1.0;
                    m_chart.Axis.Y.ScrollScale.Scale = 1.0;
                }
                else
                {
                    m_chart.Dock = DockStyle.Fill;
                    
                    m_chart.Axis.X.ScrollScale.Visible = true;
                    m_chart.Axis.X.ScrollScale.Scale = m_fZoomX;
                    
                    m_chart.Axis.Y.ScrollScale.Visible = true;
                    m_chart.Axis.Y.ScrollScale.Scale = m_fZoomY;
                }

                m_panelScrollArea.Invalidate(true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Flips zoom on or off. The button is created hidden and checked.
        /// </summary>
        private void m_btnToggleZoom_Click(object sender, EventArgs e)
        {
            SetZoomState(!m_bZoom);
        }

        /// <summary>
        /// Exceptions thrown by subscribers are caught here, so a failing handler shows a message
        /// box instead of breaking the double-click handler.
        /// </summary>
        protected void OnActivitySelected(ScheduledActivity activity)
        {
            try
            {
                ScheduledActivitySelected?.Invoke(this, new ScheduledActivitySelectedEventArgs(activity));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanttWFChartView));
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement1 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 = new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
            Infragistics.UltraChart.Resources.Appearance.ShadowEffect shadowEffect1 = new Infragistics.UltraChart.Resources.Appearance.ShadowEffect();
            Infragistics.UltraChart.Resources.Appearance.StrokeEffect strokeEffect1 = new Infragistics.UltraChart.Resources.Appearance.StrokeEffect();
            Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance ganttChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement2 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement3 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            m_panelScrollArea = new System.Windows.Forms.Panel();
            m_btnToggleZoom = new System.Windows.Forms.CheckBox();
            m_chart = new Infragistics.Win.UltraWinChart.UltraChart();
            m_panelScrollArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_chart)).BeginInit();
            SuspendLayout();
            // 
            // m_panelScrollArea
            // 
            m_panelScrollArea.Controls.Add(m_btnToggleZoom);
            m_panelScrollArea.Controls.Add(m_chart);
            m_panelScrollArea.Dock = System.Windows.Forms.DockStyle.Fill;
            m_panelScrollArea.Location = new System.Drawing.Point(0, 0);
            m_panelScrollArea.Name = "m_panelScrollArea";
            m_panelScrollArea.Size = new System.Drawing.Size(804, 480);
            m_panelScrollArea.TabIndex = 1;
            // 
            // m_btnToggleZoom
            // 
            m_btnToggleZoom.Appearance = System.Windows.Forms.Appearance.Button;
            m_btnToggleZoom.Checked = true;
            m_btnToggleZoom.CheckState = System.Windows.Forms.CheckState.Checked;
            m_btnToggleZoom.Image = (System.Drawing.Image)resources.GetObject("m_btnToggleZoom.Image");
            m_btnToggleZoom.Location = new System.Drawing.Point(3, 3);
            m_btnToggleZoom.Name = "m_btnToggleZoom";
            m_btnToggleZoom.Size = new System.Drawing.Size(27, 26);
            m_btnToggleZoom.TabIndex = 2;
            m_btnToggleZoom.UseVisualStyleBackColor = true;
            m_btnToggleZoom.Visible = false;
            m_btnToggleZoom.Click += m_btnToggleZoom_Click;
            // 
            // m_chart
            // 
            m_chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.GanttChart;
            m_chart.Axis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            paintElement1.ElementType = Infragistics.UltraChart.Shared.Styles.PaintElementType.None;
            paintElement1.Fill = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            m_chart.Axis.PE = paintElement1;
            m_chart.Axis.X.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            m_chart.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL:dd MMM yy>";
            m_chart.Axis.X.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            m_chart.Axis.X.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.X.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.X.Labels.SeriesLabels.FormatString = "";
            m_chart.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            m_chart.Axis.X.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            m_chart.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.X.LineThickness = 1;
            m_chart.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.X.MajorGridLines.Visible = true;
            m_chart.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.X.MinorGridLines.Visible = false;
            m_chart.Axis.X.TickmarkInterval = 50D;
            m_chart.Axis.X.TickmarkIntervalType = Infragistics.UltraChart.Shared.Styles.AxisIntervalType.Percentage;
            m_chart.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.X.Visible = true;
            m_chart.Axis.X2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL:dd MM yy>";
            m_chart.Axis.X2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.X2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            m_chart.Axis.X2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.X2.Labels.SeriesLabels.FormatString = "";
            m_chart.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.X2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.X2.Labels.Visible = false;
            m_chart.Axis.X2.LineThickness = 1;
            m_chart.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.X2.MajorGridLines.Visible = true;
            m_chart.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.X2.MinorGridLines.Visible = false;
            m_chart.Axis.X2.TickmarkInterval = 50D;
            m_chart.Axis.X2.TickmarkIntervalType = Infragistics.UltraChart.Shared.Styles.AxisIntervalType.Percentage;
            m_chart.Axis.X2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.X2.Visible = false;
            m_chart.Axis.Y.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y.Labels.ItemFormatString = "<ITEM_LABEL>";
            m_chart.Axis.Y.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Y.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Y.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            m_chart.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y.LineThickness = 1;
            m_chart.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Y.MajorGridLines.Visible = true;
            m_chart.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Y.MinorGridLines.Visible = false;
            m_chart.Axis.Y.TickmarkInterval = 2D;
            m_chart.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.Y.Visible = true;
            m_chart.Axis.Y2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Y2.Labels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            m_chart.Axis.Y2.Labels.ItemFormatString = "<ITEM_LABEL>";
            m_chart.Axis.Y2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Y2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Y2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Y2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            m_chart.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            m_chart.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Y2.Labels.Visible = false;
            m_chart.Axis.Y2.LineThickness = 1;
            m_chart.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Y2.MajorGridLines.Visible = true;
            m_chart.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Y2.MinorGridLines.Visible = false;
            m_chart.Axis.Y2.TickmarkInterval = 2D;
            m_chart.Axis.Y2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.Y2.Visible = false;
            m_chart.Axis.Z.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Z.Labels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.Z.Labels.ItemFormatString = "";
            m_chart.Axis.Z.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Z.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Z.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Z.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            m_chart.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.Z.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Z.Labels.Visible = false;
            m_chart.Axis.Z.LineThickness = 1;
            m_chart.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Z.MajorGridLines.Visible = true;
            m_chart.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Z.MinorGridLines.Visible = false;
            m_chart.Axis.Z.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.Z.Visible = false;
            m_chart.Axis.Z2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Z2.Labels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.Z2.Labels.ItemFormatString = "";
            m_chart.Axis.Z2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Z2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            m_chart.Axis.Z2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            m_chart.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            m_chart.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            m_chart.Axis.Z2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            m_chart.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            m_chart.Axis.Z2.Labels.Visible = false;
            m_chart.Axis.Z2.LineThickness = 1;
            m_chart.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            m_chart.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Z2.MajorGridLines.Visible = true;
            m_chart.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            m_chart.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            m_chart.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            m_chart.Axis.Z2.MinorGridLines.Visible = false;
            m_chart.Axis.Z2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            m_chart.Axis.Z2.Visible = false;
            m_chart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            m_chart.ColorModel.AlphaLevel = ((byte)(150));
            m_chart.ColorModel.ColorBegin = System.Drawing.Color.Pink;
            m_chart.ColorModel.ColorEnd = System.Drawing.Color.DarkRed;
            m_chart.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.CustomLinear;
            shadowEffect1.Angle = 45D;
            strokeEffect1.StrokeOpacity = ((byte)(255));
            m_chart.Effects.Effects.Add(gradientEffect1);
            m_chart.Effects.Effects.Add(shadowEffect1);
            m_chart.Effects.Effects.Add(strokeEffect1);
            paintElement2.Fill = System.Drawing.Color.Yellow;
            ganttChartAppearance1.CompletePercentagesPE = paintElement2;
            paintElement3.Fill = System.Drawing.Color.White;
            ganttChartAppearance1.EmptyPercentagesPE = paintElement3;
            ganttChartAppearance1.LinkLineStyle.EndStyle = Infragistics.UltraChart.Shared.Styles.LineCapStyle.DiamondAnchor;
            ganttChartAppearance1.OwnersLabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            ganttChartAppearance1.OwnersLabelStyle.WrapText = true;
            m_chart.GanttChart = ganttChartAppearance1;
            m_chart.Location = new System.Drawing.Point(0, 0);
            m_chart.Name = "m_chart";
            m_chart.Size = new System.Drawing.Size(804, 480);
            m_chart.TabIndex = 1;
            m_chart.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
            m_chart.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            // 
            // GanttWFChartView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoScroll = true;
            AutoSize = true;
            Controls.Add(m_panelScrollArea);
            Name = "GanttWFChartView";
            Size = new System.Drawing.Size(804, 480);
            Resize += GanttWFChartView_Resize;
            m_panelScrollArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_chart)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// These are the controls created in InitializeComponent. m_chart is the Gantt chart whose
        /// events and series the methods above manage, hosted in m_panelScrollArea together with
        /// the zoom toggle.
        /// </summary>
        private IContainer components;
        private Panel m_panelScrollArea;
        private UltraChart m_chart;
        private CheckBox m_btnToggleZoom;
        #endregion
        #endregion


    }
}
