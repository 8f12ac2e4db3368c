// Stand-in for the commercial WinForms chart (UltraChart) types that the 014 Gantt chart view uses:
// the Gantt series data, the scene-graph primitives, the chart events and the style enums. Written from
// its callers only; the chart control itself is in UltraChart.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType { GanttChart }

    public enum TooltipStyle { None, Custom }

    public enum TooltipOverflow { None, FitToChart }

    public enum PaintElementType { None, SolidFill }

    public enum AxisLabelLayoutBehaviors { None, Auto }

    public enum TextOrientation { Horizontal, VerticalRightFacing }

    public enum LineDrawStyle { Solid, Dot }

    public enum AxisIntervalType { Percentage }

    public enum AxisTickStyle { Percentage, Smart }

    public enum ColorModels { CustomLinear }

    public enum LineCapStyle { NoAnchor, DiamondAnchor }
}

namespace Infragistics.UltraChart.Data
{
    /// <summary>
    /// A data series held by the chart.
    /// </summary>
    public interface ISeries
    {
        string Key { get; set; }
        string Label { get; set; }
    }

    public class SeriesCollection : List<ISeries>
    {
    }
}

namespace Infragistics.UltraChart.Data.Series
{
    /// <summary>
    /// Column bindings of a Gantt series; the items below are used when they are left null.
    /// </summary>
    public class GanttSeriesData
    {
        public string EndTimeColumn { get; set; }
        public string LinkToIDColumn { get; set; }
        public string OwnerColumn { get; set; }
        public string PercentCompleteColumn { get; set; }
        public string StartTimeColumn { get; set; }
        public string TimeEntryIDColumn { get; set; }
    }

    public class GanttTimeEntry
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public double PercentComplete { get; set; }
    }

    public class GanttItem
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public List<GanttTimeEntry> Times { get; } = new List<GanttTimeEntry>();
    }

    public class GanttSeries : Infragistics.UltraChart.Data.ISeries
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public GanttSeriesData Data { get; } = new GanttSeriesData();
        public List<GanttItem> Items { get; } = new List<GanttItem>();
    }
}

namespace Infragistics.UltraChart.Core.Primitives
{
    /// <summary>
    /// One drawn element of the chart. Row, Column and TimeEntryIndex locate the data it stands for.
    /// </summary>
    public abstract class Primitive
    {
        public ChartType Chart;
        public object DataPoint;
        public int Row = -1;
        public int Column = -1;
        public int TimeEntryIndex = -1;

        public abstract void Paint(Graphics g, Color fill, Color outline);

        public abstract bool HitTest(Point pt);
    }

    public class Box : Primitive
    {
        public Rectangle rect;
        public double PercentComplete = 100;

        public Box(Rectangle rect)
        {
            this.rect = rect;
        }

        public override void Paint(Graphics g, Color fill, Color outline)
        {
            using (Brush brush = new SolidBrush(fill))
            {
                g.FillRectangle(brush, new Rectangle(rect.X, rect.Y, (int)(rect.Width * PercentComplete / 100.0), rect.Height));
            }
            using (Pen pen = new Pen(outline))
            {
                g.DrawRectangle(pen, rect);
            }
        }

        public override bool HitTest(Point pt)
        {
            // Zero-width boxes are still hit within two pixels, so they can be double-clicked.
            Rectangle rectHit = rect;
            rectHit.Inflate(2, 0);
            return rectHit.Contains(pt);
        }
    }

    public class Line : Primitive
    {
        public Point p1;
        public Point p2;

        public Line(Point p1, Point p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }

        public override void Paint(Graphics g, Color fill, Color outline)
        {
            using (Pen pen = new Pen(outline, 2))
            {
                g.DrawLine(pen, p1, p2);
            }
        }

        public override bool HitTest(Point pt)
        {
            return false;
        }
    }
}

namespace Infragistics.UltraChart.Core
{
    /// <summary>
    /// The primitives of one rendering, in drawing order.
    /// </summary>
    public class SceneGraph : List<Primitive>
    {
    }
}

namespace Infragistics.UltraChart.Resources
{
    /// <summary>
    /// Supplies label or tooltip text for a "&lt;KEY&gt;" token registered in the chart's LabelHash.
    /// </summary>
    public interface IRenderLabel
    {
        string ToString(Hashtable context);
    }
}

namespace Infragistics.UltraChart.Shared.Events
{
    public class ChartDataEventArgs : EventArgs
    {
        public ChartDataEventArgs(Primitive primitive)
        {
            Primitive = primitive;
        }

        public Primitive Primitive { get; }
    }

    public class FillSceneGraphEventArgs : EventArgs
    {
        public FillSceneGraphEventArgs(SceneGraph sceneGraph)
        {
            SceneGraph = sceneGraph;
        }

        public SceneGraph SceneGraph { get; }
    }

    public delegate void ChartDataClickedEventHandler(object sender, ChartDataEventArgs e);

    public delegate void FillSceneGraphEventHandler(object sender, FillSceneGraphEventArgs e);
}
