// Stand-in for the commercial WinForms chart control (Infragistics.Win.UltraWinChart.UltraChart), written
// from the 014 Gantt chart view's calls only. It is a plain renderer: each Gantt item is a row, each time
// entry a box laid out between the earliest start and the latest end. The scene graph is handed to
// FillSceneGraph before painting, a double-click on a box raises ChartDataDoubleClicked with that box, and
// hovering a box shows the tooltip built from Tooltips.FormatString and the LabelHash renderers. Axis
// scroll scales are kept but not drawn.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;

namespace Infragistics.Win.UltraWinChart
{
    public class UltraChart : Control, ISupportInitialize
    {
        private const int kLabelWidth = 150;
        private const int kAxisHeight = 20;

        private readonly ToolTip m_toolTip = new ToolTip();
        private string m_strToolTip = "";
        private bool m_bInitializing;

        public UltraChart()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>
        /// In this stub the value is only copied onto each box's Chart field and never changes the
        /// layout, which is always the Gantt one; the real UltraChart renders according to
        /// ChartType.
        /// </summary>
        public Infragistics.UltraChart.Shared.Styles.ChartType ChartType { get; set; }
        public AxisAppearance Axis { get; } = new AxisAppearance();
        public TooltipAppearance Tooltips { get; } = new TooltipAppearance();
        public Hashtable LabelHash { get; set; } = new Hashtable();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public ColorAppearance ColorModel { get; } = new ColorAppearance();
        public EffectsAppearance Effects { get; } = new EffectsAppearance();
        public GanttChartAppearance GanttChart { get; set; } = new GanttChartAppearance();

        public event ChartDataClickedEventHandler ChartDataDoubleClicked;
        public event FillSceneGraphEventHandler FillSceneGraph;

        public void BeginInit()
        {
            m_bInitializing = true;
        }

        public void EndInit()
        {
            m_bInitializing = false;
            Invalidate();
        }

        /// <summary>
        /// Lays out one box per time entry and lets FillSceneGraph handlers add their own primitives.
        /// </summary>
        public SceneGraph BuildSceneGraph()
        {
            SceneGraph sceneGraph = new SceneGraph();
            var entries = Series.OfType<GanttSeries>().SelectMany(s => s.Items).SelectMany(i => i.Times).ToList();
            int nRows = Series.OfType<GanttSeries>().Sum(s => s.Items.Count);
            if (nRows > 0 && entries.Count > 0)
            {
                DateTime dtMin = entries.Min(t => t.Start);
                DateTime dtMax = entries.Max(t => t.End);
                double fSpanTicks = Math.Max((dtMax - dtMin).Ticks, TimeSpan.TicksPerDay);
                Rectangle rectPlot = PlotRectangle;
                float fRowHeight = (float)rectPlot.Height / nRows;
                int nRow = 0;
                for (int iSeries = 0; iSeries < Series.Count; iSeries++)
                {
                    GanttSeries series = Series[iSeries] as GanttSeries;
                    if (series == null)
                        continue;
                    for (int iItem = 0; iItem < series.Items.Count; iItem++, nRow++)
                    {
                        GanttItem item = series.Items[iItem];
                        for (int iTime = 0; iTime < item.Times.Count; iTime++)
                        {
                            GanttTimeEntry entry = item.Times[iTime];
                            int x1 = rectPlot.Left + (int)((entry.Start - dtMin).Ticks / fSpanTicks * rectPlot.Width);
                            int x2 = rectPlot.Left + (int)((entry.End - dtMin).Ticks / fSpanTicks * rectPlot.Width);
                            int y = rectPlot.Top + (int)(nRow * fRowHeight + fRowHeight * 0.2f);
                            sceneGraph.Add(new Box(new Rectangle(x1, y, x2 - x1, Math.Max(1, (int)(fRowHeight * 0.6f))))
                            {
                                Chart = ChartType,
                                DataPoint = item,
                                Row = iSeries,
                                Column = iItem,
                                TimeEntryIndex = iTime,
                                PercentComplete = entry.PercentComplete,
                            });
                        }
                    }
                }
            }
            FillSceneGraph?.Invoke(this, new FillSceneGraphEventArgs(sceneGraph));
            return sceneGraph;
        }

        /// <summary>
        /// Returns the topmost primitive under the point that stands for data, or null.
        /// </summary>
        public Primitive HitTest(Point pt)
        {
            // Each call builds a new scene graph and so raises FillSceneGraph again, on every
            // mouse move and double-click as well as on paint, whereas the real chart raises it
            // while rendering. LastOrDefault picks the primitive drawn last, which is the topmost
            // one.
            return BuildSceneGraph().LastOrDefault(p => p.DataPoint != null && p.HitTest(pt));
        }

        protected Rectangle PlotRectangle
        {
            get
            {
                return new Rectangle(kLabelWidth, 0, Math.Max(1, ClientSize.Width - kLabelWidth - 5), Math.Max(1, ClientSize.Height - kAxisHeight));
            }
        }

        /// <summary>
        /// This stub paints only the plot background, the row labels, the date labels and the scene
        /// graph's primitives; unlike the real UltraChart, it draws no axis lines, tick marks or
        /// grid lines.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_bInitializing)
                return;
            Graphics g = e.Graphics;
            using (Brush brushBack = new SolidBrush(Axis.PE.Fill))
            {
                g.FillRectangle(brushBack, PlotRectangle);
            }
            // Row labels on the Y axis.
            int nRows = Series.OfType<GanttSeries>().Sum(s => s.Items.Count);
            if (nRows > 0 && Axis.Y.Visible)
            {
                float fRowHeight = (float)PlotRectangle.Height / nRows;
                int nRow = 0;
                using (Brush brushText = new SolidBrush(Axis.Y.Labels.FontColor))
                {
                    foreach (GanttItem item in Series.OfType<GanttSeries>().SelectMany(s => s.Items))
                    {
                        g.DrawString(item.Label ?? item.Key ?? "", Axis.Y.Labels.Font, brushText, new RectangleF(0, nRow++ * fRowHeight, kLabelWidth - 4, fRowHeight));
                    }
                }
            }
            DrawTimeAxisLabels(g);
            foreach (Primitive primitive in BuildSceneGraph())
            {
                primitive.Paint(g, GanttChart.CompletePercentagesPE.Fill, ColorModel.ColorEnd);
            }
        }

        /// <summary>
        /// Writes the dates at each TickmarkInterval percent of the time axis, in the ITEM_LABEL format.
        /// </summary>
        protected void DrawTimeAxisLabels(Graphics g)
        {
            var entries = Series.OfType<GanttSeries>().SelectMany(s => s.Items).SelectMany(i => i.Times).ToList();
            if (entries.Count == 0 || !Axis.X.Visible || Axis.X.TickmarkInterval <= 0)
                return;
            DateTime dtMin = entries.Min(t => t.Start);
            double fSpanTicks = Math.Max((entries.Max(t => t.End) - dtMin).Ticks, TimeSpan.TicksPerDay);
            string strFormat = Axis.X.Labels.ItemFormatString;
            int iColon = strFormat.IndexOf(':');
            strFormat = iColon >= 0 ? strFormat.Substring(iColon + 1).TrimEnd('>') : "d";
            Rectangle rectPlot = PlotRectangle;
            using (Brush brushText = new SolidBrush(Axis.X.Labels.FontColor))
            {
                for (double fPercent = 0; fPercent <= 100.0; fPercent += Axis.X.TickmarkInterval)
                {
                    DateTime dtTick = dtMin + TimeSpan.FromTicks((long)(fSpanTicks * fPercent / 100.0));
                    float x = rectPlot.Left + (float)(rectPlot.Width * fPercent / 100.0);
                    g.DrawString(dtTick.ToString(strFormat), Axis.X.Labels.Font, brushText, Math.Min(x, ClientSize.Width - 60), rectPlot.Bottom + 4);
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Primitive primitive = HitTest(e.Location);
            if (primitive != null)
                ChartDataDoubleClicked?.Invoke(this, new ChartDataEventArgs(primitive));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string strText = GetToolTipText(HitTest(e.Location));
            if (strText != m_strToolTip)
            {
                m_strToolTip = strText;
                m_toolTip.SetToolTip(this, strText);
            }
        }

        /// <summary>
        /// With a custom tooltip format, each "&lt;KEY&gt;" token is replaced by the text of the
        /// IRenderLabel registered under KEY in LabelHash, given the box's data context.
        /// </summary>
        public string GetToolTipText(Primitive primitive)
        {
            GanttSeries series = primitive != null && primitive.Row >= 0 && primitive.Row < Series.Count ? Series[primitive.Row] as GanttSeries : null;
            if (series == null || Tooltips.Format != Infragistics.UltraChart.Shared.Styles.TooltipStyle.Custom)
                return "";
            GanttTimeEntry entry = series.Items[primitive.Column].Times[primitive.TimeEntryIndex];
            Hashtable context = new Hashtable
            {
                { "START_TIME", entry.Start },
                { "END_TIME", entry.End },
                { "DATA_ROW", primitive.Row },
                { "DATA_COLUMN", primitive.Column },
                { "TIME_ENTRY_INDEX", primitive.TimeEntryIndex },
            };
            string strText = Tooltips.FormatString;
            foreach (DictionaryEntry renderer in LabelHash)
            {
                string strToken = string.Format("<{0}>", renderer.Key);
                if (strText.Contains(strToken) && renderer.Value is IRenderLabel label)
                    strText = strText.Replace(strToken, label.ToString(context));
            }
            return strText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
