// Stand-in for the commercial WinForms chart (UltraChart) appearance objects that the 014 Gantt chart
// view's designer code fills in. Written from its callers only; the stand-in chart draws with Fill
// colours, label fonts, the tick interval and the tooltip settings, and keeps the rest as set.
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
    /// <summary>
    /// Holds chart appearance settings as plain properties with no behaviour: axis, label,
    /// gridline, Gantt, colour and tooltip settings are set by callers and read back unchanged.
    /// Nested settings such as AxisAppearance.X or AxisItem.Labels are get-only and created with
    /// their owner, so callers fill in their members rather than replace them. The PaintElement
    /// settings, such as AxisAppearance.PE and GanttChartAppearance.CompletePercentagesPE, have
    /// setters and can be replaced whole.
    /// </summary>
    public class PaintElement
    {
        public PaintElementType ElementType { get; set; } = PaintElementType.SolidFill;
        public Color Fill { get; set; } = Color.White;
    }

    public abstract class Effect
    {
    }

    public class GradientEffect : Effect
    {
    }

    public class ShadowEffect : Effect
    {
        public double Angle { get; set; }
    }

    public class StrokeEffect : Effect
    {
        public byte StrokeOpacity { get; set; }
    }

    public class EffectsAppearance
    {
        public List<Effect> Effects { get; } = new List<Effect>();
    }

    public class LineStyle
    {
        public LineCapStyle EndStyle { get; set; }
    }

    public class LabelStyle
    {
        public Font Font { get; set; }
        public bool WrapText { get; set; }
    }

    public class GanttChartAppearance
    {
        public PaintElement CompletePercentagesPE { get; set; } = new PaintElement { Fill = Color.Yellow };
        public PaintElement EmptyPercentagesPE { get; set; } = new PaintElement();
        public LineStyle LinkLineStyle { get; } = new LineStyle();
        public LabelStyle OwnersLabelStyle { get; } = new LabelStyle();
    }

    public class LabelLayoutAppearance
    {
        public AxisLabelLayoutBehaviors Behavior { get; set; }
    }

    public class SeriesLabelAppearance
    {
        public Font Font { get; set; } = new Font("Verdana", 7F);
        public Color FontColor { get; set; } = Color.Black;
        public string FormatString { get; set; } = "";
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public LabelLayoutAppearance Layout { get; } = new LabelLayoutAppearance();
        public TextOrientation Orientation { get; set; }
    }

    public class AxisLabelAppearance : SeriesLabelAppearance
    {
        public string ItemFormatString { get; set; } = "";
        public bool Visible { get; set; } = true;
        public SeriesLabelAppearance SeriesLabels { get; } = new SeriesLabelAppearance();
    }

    public class GridlinesAppearance
    {
        public byte AlphaLevel { get; set; } = 255;
        public Color Color { get; set; } = Color.Gray;
        public LineDrawStyle DrawStyle { get; set; }
        public bool Visible { get; set; }
    }

    public class ScrollScaleAppearance
    {
        public bool Visible { get; set; }
        public double Scale { get; set; } = 1.0;
    }

    public class AxisItem
    {
        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();
        public int LineThickness { get; set; } = 1;
        public GridlinesAppearance MajorGridLines { get; } = new GridlinesAppearance();
        public GridlinesAppearance MinorGridLines { get; } = new GridlinesAppearance();
        public double TickmarkInterval { get; set; }
        public AxisIntervalType TickmarkIntervalType { get; set; }
        public AxisTickStyle TickmarkStyle { get; set; }
        public bool Visible { get; set; } = true;
        public ScrollScaleAppearance ScrollScale { get; } = new ScrollScaleAppearance();
    }

    public class AxisAppearance
    {
        public Color BackColor { get; set; } = Color.White;
        public PaintElement PE { get; set; } = new PaintElement();
        public AxisItem X { get; } = new AxisItem();
        public AxisItem X2 { get; } = new AxisItem();
        public AxisItem Y { get; } = new AxisItem();
        public AxisItem Y2 { get; } = new AxisItem();
        public AxisItem Z { get; } = new AxisItem();
        public AxisItem Z2 { get; } = new AxisItem();
    }

    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; } = 255;
        public Color ColorBegin { get; set; } = Color.LightBlue;
        public Color ColorEnd { get; set; } = Color.DarkBlue;
        public ColorModels ModelStyle { get; set; }
    }

    public class TooltipAppearance
    {
        public TooltipStyle Format { get; set; }
        public string FormatString { get; set; } = "";
        public TooltipOverflow Overflow { get; set; }
        public Color HighlightFillColor { get; set; }
        public Color HighlightOutlineColor { get; set; }
    }
}
