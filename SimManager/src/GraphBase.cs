/*
 * Base of the batch run's WinForms charts: a chart with one chart area and a default legend, no
 * built-in palette, and a colour list from which ApplySeriesColors colours the series in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace SimManager.WindowsForms
{
  public class GraphBase : Chart
  {
    protected List<Color> m_colDataArray = new List<Color>
    {
      Color.FromArgb(0, 128, 0),      // Dark green.
      Color.FromArgb(0, 0, 255),      // Blue.
      Color.FromArgb(128, 0, 128),    // Dark magenta.
      Color.FromArgb(0, 255, 0),      // Bright green.
      Color.FromArgb(255, 0, 255),    // Pink.
      Color.FromArgb(0, 128, 128),    // Dark cyan.
      Color.FromArgb(255, 255, 0),    // Bright yellow.
      Color.FromArgb(128, 128, 128),  // Dark gray.
      Color.FromArgb(0, 255, 255),    // Bright cyan.
      Color.FromArgb(0, 0, 128),      // Dark blue.
      Color.FromArgb(128, 0, 0),      // Dark red.
      Color.FromArgb(255, 0, 0),      // Bright red.
      Color.FromArgb(128, 128, 0),    // Dark yellow.
      Color.FromArgb(192, 192, 192),  // Silver.
    };

    public GraphBase()
    {
      Palette = ChartColorPalette.None;
      ChartAreas.Add(new ChartArea("Default"));
      Legends.Add(new Legend("Default"));
    }

    /// <summary>
    /// Gives series i the colour list's entry i, wrapping round when there are more series than
    /// colours.
    /// </summary>
    public void ApplySeriesColors()
    {
      for (int i = 0; i < Series.Count; i++)
        Series[i].Color = m_colDataArray[i % m_colDataArray.Count];
    }

    public virtual void DrawGraph()
    {
      Invalidate();
    }
  }
}
