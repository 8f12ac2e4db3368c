/*
 * Plots the running mean efficiency of each graph set against cycle number on a chart, optionally
 * with six dashed confidence-bound lines computed from the raw values of the efficiency set.
 * InitializeGraph builds one line series per set and a matching running-total list, and
 * SetNumCycles lays out the X axis. Each ProcessEfficiencyDataLine call then counts one cycle and
 * routes its per-subnet values through AddDataPoint, which extends the averages and the bounds and
 * tracks the Y extremes. DrawGraph rescales the Y axis only when those extremes have moved, while
 * SetPlotConfidenceLevels swaps between showing the non-efficiency set lines and the band lines.
 * ClearGraph resets counters and styling and empties the totals list that AddDataPoint indexes, so
 * InitializeGraph must follow it before data arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Globalization;

namespace SimManager.WindowsForms
{
    /// <summary>
    /// Chart control fed one cycle at a time; every Y value it plots is a cumulative average, so
    /// later points move less than early ones.
    /// </summary>
    public class GraphRunningEfficiency : GraphBase
    {
        /// <summary>
        /// Upper limit on the X axis maximum and on the custom labels SetNumCycles creates; longer
        /// runs get a title saying only the first 999999 cycles are shown.
        /// </summary>
        const int kMAXNUMSIMS = 999999;
        /// <summary>
        /// Cycle count up to which the band series are rebuilt with transparent points each cycle,
        /// and the cycle at which the elapsed-time check in AddDataPoint runs.
        /// </summary>
        public const int kConfidenceLevelTunnelThresholdNumCycles = 10;

        /// <summary>
        /// View model whose PlotConfidenceLevels is switched off by AddDataPoint when the first ten
        /// cycles arrive within two seconds.
        /// </summary>
        ViewModel.BatchRunViewModel _vm;

        /// <summary>
        /// Smallest Y span DrawGraph will display; narrower spreads are widened to this around
        /// their midpoint.
        /// </summary>
        float m_fMinimumRange = 1.0f;
        
        /// <summary>
        /// Total cycle count last given to SetNumCycles; it only chooses the X label spacing.
        /// </summary>
        int m_nNumCycles;
        /// <summary>
        /// Cycles received so far, incremented once per ProcessEfficiencyDataLine call; it is the
        /// divisor for every set's running mean, so each set is expected to receive one value per
        /// cycle.
        /// </summary>
        int m_nCycleNum = 0;
        /// <summary>
        /// Lowest plotted Y value among the visible series, or null before any has been seen;
        /// DrawGraph falls back to 0 when null.
        /// </summary>
        Nullable<float> m_fMinPoint = null;
        /// <summary>
        /// Highest plotted Y value among the visible series, or null before any has been seen;
        /// DrawGraph falls back to 100 when null.
        /// </summary>
        Nullable<float> m_fMaxPoint = null;
        /// <summary>
        /// Set whenever an extreme changes and cleared by DrawGraph once it has rescaled the Y
        /// axis, so unchanged data does not reset the axis on every point.
        /// </summary>
        bool m_bRedrawAxis = false;

        /// <summary>
        /// Graph sets in the order their running totals are stored; AddDataPoint reaches a set as
        /// SetNumber - 1, so set numbers must be 1-based positions in this collection.
        /// </summary>
        ObservableCollection<Model.GraphSet> _listSets;
        /// <summary>
        /// Raw per-cycle values of the efficiency set, handed by ref to the confidence calculator
        /// on every new point.
        /// </summary>
        protected List<double> m_listRawEfficiencies;

        /// <summary>
        /// Six dashed lines holding the lower (LessThan) and upper (GreaterThan) bounds at 99, 95
        /// and 90 percent; they are attached to the chart only while bands are being plotted.
        /// </summary>
        protected Series m_seriesLessThan99;
        protected Series m_seriesLessThan95;
        protected Series m_seriesLessThan90;
        protected Series m_seriesGreaterThan90;
        protected Series m_seriesGreaterThan95;
        protected Series m_seriesGreaterThan99;
        /// <summary>
        /// True only when InitializeGraph found the graph sets and cycle count eligible for
        /// confidence bands.
        /// </summary>
        public bool SupportsConfidenceLevels
        {
            get { return m_bSupportsConfidenceLevels; }
        }
        protected bool m_bSupportsConfidenceLevels = false;
        /// <summary>
        /// Whether the band lines, rather than the non-efficiency set lines, are currently attached
        /// to the chart.
        /// </summary>
        protected bool m_bPlottingConfidenceLevels = false;


        protected Model.ConfidenceCalculator m_confidCalculator;

        DateTime TimeAtFirstCycle;

        protected List<float> m_fSetTotals = new List<float>();

        /// <summary>
        /// Not read by any code shown here.
        /// </summary>
        protected int m_nNumCyclesToShow = 100; //Graph running efficiency when less than this number of samples is collected 
        protected float m_fGraphToWithinPrecentOfRunningAvg = 1.0f; 
        protected float m_fCenteredOnNearestPercent = 0.5f;

        protected bool m_bCentered = true;      //Show centered within centeredonnearestrange or graphtowitihnrange
        protected bool m_bAllPoints = true;     //Show each successful cycle, else show only every Nth point

        /// <summary>
        /// ClearGraph runs before the calculator is built, so the calculator receives the raw list
        /// that ClearGraph has just created.
        /// </summary>
        public GraphRunningEfficiency()
            : base()
        {
            ClearGraph();
            m_confidCalculator = new Model.ConfidenceCalculator(ref m_listRawEfficiencies);
        }
        /// <summary>
        /// Does nothing unless bands are supported and the requested state differs from the current
        /// one, so repeated calls with the same value leave the chart untouched. It holds the same
        /// lock as AddDataPoint so points are not added while series are being swapped.
        /// </summary>
        public void SetPlotConfidenceLevels(bool bPlotConfidenceLevels)
        {
            lock (this.m_fSetTotals)
            {
                if (m_bSupportsConfidenceLevels && m_bPlottingConfidenceLevels != bPlotConfidenceLevels)
                {
                    m_bPlottingConfidenceLevels = bPlotConfidenceLevels;
                    if (m_bPlottingConfidenceLevels)
                    {
                        // Turning bands on hides every set line except the efficiency set, whose
                        // mean stays visible between its bounds.
                        foreach (var s in _listSets)
                        {
                            if (!s.IsEfficiencySet && Series.Contains(s.GraphSeries))
                                Series.Remove(s.GraphSeries);
                        }
                        if (!Series.Contains(m_seriesLessThan99))
                            Series.Add(m_seriesLessThan99);
                        if (!Series.Contains(m_seriesLessThan95))
                            Series.Add(m_seriesLessThan95);
                        if (!Series.Contains(m_seriesLessThan90))
                            Series.Add(m_seriesLessThan90);
                        if (!Series.Contains(m_seriesGreaterThan90))
                            Series.Add(m_seriesGreaterThan90);
                        if (!Series.Contains(m_seriesGreaterThan95))
                            Series.Add(m_seriesGreaterThan95);
                        if (!Series.Contains(m_seriesGreaterThan99))
                            Series.Add(m_seriesGreaterThan99);
                    }
                    else
                    {
                        if (Series.Contains(m_seriesLessThan99))
                            Series.Remove(m_seriesLessThan99);
                        if (Series.Contains(m_seriesLessThan95))
                            Series.Remove(m_seriesLessThan95);
                        if (Series.Contains(m_seriesLessThan90))
                            Series.Remove(m_seriesLessThan90);
                        if (Series.Contains(m_seriesGreaterThan90))
                            Series.Remove(m_seriesGreaterThan90);
                        if (Series.Contains(m_seriesGreaterThan95))
                            Series.Remove(m_seriesGreaterThan95);
                        if (Series.Contains(m_seriesGreaterThan99))
                            Series.Remove(m_seriesGreaterThan99);

                        // Turning bands off re-adds the hidden set lines after the surviving
                        // series, so their order in the collection may change.
                        foreach (var s in _listSets)
                        {
                            if (!s.IsEfficiencySet && !Series.Contains(s.GraphSeries))
                                Series.Add(s.GraphSeries);
                        }
                    }
                    if (Legends.Count > 0)
                        Legends[0].Enabled = _listSets.Count > 1 || m_bPlottingConfidenceLevels;
                    
                    m_bRedrawAxis = false;

                    // The extremes are rebuilt from scratch from only the series now attached, so
                    // hidden lines stop affecting the Y scale. The float limits act as sentinels:
                    // for example, points 80.2 and 81.0 yield min 80.2 and max 81.0.
                    m_fMinPoint = float.MaxValue;
                    m_fMaxPoint = float.MinValue;
                    foreach (var series in Series)
                    {
                        foreach (var v in series.Points)
                        {
                            if (v.YValues.Length > 0)
                            {
                                double dValue = v.YValues[0];
                                if (dValue > m_fMaxPoint.GetValueOrDefault())
                                {
                                    m_bRedrawAxis = true;
                                    m_fMaxPoint = (float)v.YValues[0];
                                }
                                if (dValue < m_fMinPoint.GetValueOrDefault())
                                {
                                    m_bRedrawAxis = true;
                                    m_fMinPoint = (float)v.YValues[0];
                                }
                            }
                        }
                    }

                    // A sentinel still in place means no point was found, so the extreme goes back
                    // to null and DrawGraph will use its defaults.
                    if (float.MaxValue == m_fMinPoint)
                        m_fMinPoint = null;
                    if (float.MinValue == m_fMaxPoint)
                        m_fMaxPoint = null;
                    DrawGraph();
                }
            }
        }
        /// <summary>
        /// Parses one cycle's record of ';'-separated "subnet,good,failed" segments, for example
        /// "1,85.5,12.0;2,90,5;". The cycle counter advances even if no segment matches a set.
        /// </summary>
        public void ProcessEfficiencyDataLine(string strEfficiencyLine)
        {
            int nSubnetNum = 0;
            float fGoodEffiency = 0.0f;
            float fFailedEffiency = 0.0f;

            m_nCycleNum++;

            string[] subnetSplit = strEfficiencyLine.Split(';');
            foreach (var subnetSegment in subnetSplit)
            {
                // Blank segments, such as the one after a trailing ';', are skipped, and segments
                // that do not have exactly three fields are ignored.
                if (!string.IsNullOrWhiteSpace(subnetSegment))
                {
                    var singleSubnetSegment = subnetSegment.Split(',');
                    if (singleSubnetSegment.Length == 3) //Should have a Subnet, a Good Efficiency, and a Failed Efficiency
                    {
                        // A field that fails to parse leaves its value at 0, which is then plotted
                        // as a real value. The en-GB culture fixes '.' as the decimal separator
                        // whatever the machine's locale.
                        Int32.TryParse(singleSubnetSegment[0], out nSubnetNum);
                        Single.TryParse(singleSubnetSegment[1], NumberStyles.Any, new CultureInfo("en-GB"), out fGoodEffiency);
                        Single.TryParse(singleSubnetSegment[2], NumberStyles.Any, new CultureInfo("en-GB"), out fFailedEffiency);
                        // Several sets may share a subnet; each one gets a point, taking the good
                        // value when the set is marked available and the failed value otherwise.
                        foreach (var gset in _listSets)
                        {
                            if (gset.SubnetNumber == nSubnetNum)
                            {
                                if (gset.Availability)
                                    AddDataPoint(gset.SetNumber, fGoodEffiency);
                                else
                                    AddDataPoint(gset.SetNumber, fFailedEffiency);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resets counts, extremes and totals, and recreates the six band series as new objects
        /// that are not yet in the chart's Series. It also restores default axis styling with Y
        /// from 0 to 100. Because the totals list ends up empty, AddDataPoint cannot run until
        /// InitializeGraph has refilled it.
        /// </summary>
        public void ClearGraph()
        {
            m_fSetTotals = new List<float>();

            m_fMinPoint = null;
            m_fMaxPoint = null;
            m_nCycleNum = 0;

            m_fMinimumRange = 1.0f;

            m_bRedrawAxis = false;

            m_listRawEfficiencies = new List<double>();
            //Need to create bands for plotting confidence levels. Series must exist before being added to "Series"
            m_seriesLessThan99 = new Series();
            m_seriesLessThan99.Name = "99% <=";
            m_seriesLessThan99.Color = System.Drawing.Color.Blue;
            m_seriesLessThan99.ChartType = SeriesChartType.Line;
            m_seriesLessThan99.BorderDashStyle = ChartDashStyle.Dash;
            m_seriesLessThan95 = new Series();
            m_seriesLessThan95.Name = "95% <=";
            m_seriesLessThan95.Color = System.Drawing.Color.FromArgb(0, 128, 128);
            m_seriesLessThan95.ChartType = SeriesChartType.Line;
            m_seriesLessThan95.BorderDashStyle = ChartDashStyle.Dash;
            m_seriesLessThan90 = new Series();
            m_seriesLessThan90.Name = "90% <=";
            m_seriesLessThan90.Color = System.Drawing.Color.Red;
            m_seriesLessThan90.ChartType = SeriesChartType.Line;
            m_seriesLessThan90.BorderDashStyle = ChartDashStyle.Dash;
            m_seriesGreaterThan90 = new Series();
            m_seriesGreaterThan90.Name = "90% >=";
            m_seriesGreaterThan90.Color = System.Drawing.Color.Red;
            m_seriesGreaterThan90.ChartType = SeriesChartType.Line;
            m_seriesGreaterThan90.BorderDashStyle = ChartDashStyle.Dash;
            m_seriesGreaterThan95 = new Series();
            m_seriesGreaterThan95.Name = "95% >=";
            m_seriesGreaterThan95.Color = System.Drawing.Color.FromArgb(0, 128, 128);
            m_seriesGreaterThan95.ChartType = SeriesChartType.Line;
            m_seriesGreaterThan95.BorderDashStyle = ChartDashStyle.Dash;
            m_seriesGreaterThan99 = new Series();
            m_seriesGreaterThan99.Name = "99% >=";
            m_seriesGreaterThan99.Color = System.Drawing.Color.Blue;
            m_seriesGreaterThan99.ChartType = SeriesChartType.Line;
            m_seriesGreaterThan99.BorderDashStyle = ChartDashStyle.Dash;
            ChartAreas[0].Area3DStyle.LightStyle = LightStyle.Realistic;

            ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            ChartAreas[0].AxisX.Minimum = 0;
            ChartAreas[0].AxisX.MinorGrid.LineDashStyle = ChartDashStyle.NotSet;
            ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft Sans Serif", 8f);
            ChartAreas[0].AxisX.Title = "Number of Cycles";
            ChartAreas[0].AxisX.TitleFont = new Font("Microsoft Sans Serif", 9f);
            ChartAreas[0].AxisX.LabelAutoFitStyle = LabelAutoFitStyles.None;
            ChartAreas[0].AxisX.LabelStyle.IsEndLabelVisible = true;
            ChartAreas[0].AxisX.Maximum = 1000;

            ChartAreas[0].AxisY.Minimum = 1;
            ChartAreas[0].AxisY.MajorGrid.Interval = 10;
            ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            ChartAreas[0].AxisY.LabelStyle.Format = "{0:0.000}";
            ChartAreas[0].AxisY.LabelStyle.Enabled = true;
            ChartAreas[0].AxisY.Title = "Running Mean Efficiency";
            ChartAreas[0].AxisY.TitleFont = new Font("Microsoft Sans Serif", 9f);
            ChartAreas[0].AxisY.IsLabelAutoFit = true;
             ChartAreas[0].AxisY.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont;
            ChartAreas[0].AxisY.LabelStyle.Interval = 10;
            ChartAreas[0].AxisY.LabelStyle.IsEndLabelVisible = true;
            ChartAreas[0].AxisY.Maximum = 100;
            ChartAreas[0].AxisY.Minimum = 0;
            ChartAreas[0].BackColor = System.Drawing.Color.Transparent;
            ChartAreas[0].BorderColor = System.Drawing.Color.DarkKhaki;
            this.BackColor = System.Drawing.Color.White;
            BackSecondaryColor = System.Drawing.Color.Silver;
            BackGradientStyle = GradientStyle.HorizontalCenter;
            BorderlineColor = System.Drawing.Color.DarkKhaki;
            BorderSkin.BackColor = System.Drawing.Color.Khaki;
            BorderSkin.BackSecondaryColor = System.Drawing.Color.DarkGoldenrod;
            if (Legends.FindByName("Default") != null)
            {
                Legends["Default"].Enabled = false;
                Legends["Default"].Docking = Docking.Right;
                Legends["Default"].Alignment = StringAlignment.Center;
                Legends["Default"].LegendStyle = LegendStyle.Column;
            }
            // With the cycle count at 0 and no pending rescale, this call only clears the markers
            // on the existing series.
            DrawGraph();
        }
        /// <summary>
        /// Rebuilds the chart for a new run: one black line per set, a matching zero total per set,
        /// a fresh legend, and then the default band state. Any exception thrown during setup is
        /// caught and discarded, which leaves the chart as far as it had got.
        /// </summary>
        public void InitializeGraph(ObservableCollection<Model.GraphSet> listSets, int nTotalNumCycles, ViewModel.BatchRunViewModel vm)
        {
            try
            {
                _vm = vm;
                _listSets = listSets;
                m_nCycleNum = 0;
                m_fSetTotals = new List<float>();

                Legends.Clear();
                Series.Clear();
                // Forcing this to false makes the SetPlotConfidenceLevels call below take effect
                // whenever the default is on.
                m_bPlottingConfidenceLevels = false;

                m_bSupportsConfidenceLevels = Model.GraphSet.SupportsConfidenceLevels(_listSets, nTotalNumCycles);
                // When bands are supported, a black entry is inserted at the front of the base
                // class colour list m_colDataArray.
                if (m_bSupportsConfidenceLevels)
                    m_colDataArray.Insert(0, Color.Black);

                foreach (var set in _listSets)
                {
                    // The total is added in the same loop as the series, so index i of
                    // m_fSetTotals always belongs to _listSets[i].
                    m_fSetTotals.Add(0.0f);

                    Series graphSeries = new Series();
                    graphSeries.ChartType = SeriesChartType.Line;
                    graphSeries.Name = set.Legend;
                    graphSeries.BorderColor = Color.Black;
                    graphSeries.Color = Color.Black;
                    graphSeries.BorderWidth = 1;
                    graphSeries.YValueType = ChartValueType.Double;
                    graphSeries.LegendText = set.Legend;
                    Series.Add(graphSeries);
                    // The set keeps a reference to its series so that AddDataPoint and
                    // SetPlotConfidenceLevels can reach the line through the set.
                    set.GraphSeries = graphSeries;
                }
                Legend l = new Legend();
                l.BackColor = System.Drawing.Color.Transparent;
                l.BorderColor = System.Drawing.Color.Transparent;
                l.IsTextAutoFit = false;
                l.IsEquallySpacedItems = false;
                l.IsDockedInsideChartArea = false;
                l.DockedToChartArea = ChartAreas[0].Name;
                Legends.Add(l);

                SetPlotConfidenceLevels(Model.GraphSet.DefaultConfidenceLevelsOn(_listSets, nTotalNumCycles));
                // Set colours come from ApplySeriesColors only when bands are off; otherwise the
                // set lines are detached and the bands carry their own colours.
                if (!m_bPlottingConfidenceLevels)
                    ApplySeriesColors();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Adds fEfficiency to set nSetNo's running total and plots total / cycle count. For
        /// example, values 85, 87 and 86 over three cycles give 258 / 3 = 86.0. For the efficiency
        /// set it also feeds the raw value to the confidence calculator and extends the six bound
        /// lines, then redraws.
        /// </summary>
        public void AddDataPoint(int nSetNo, float fEfficiency)
        {
            float fAverageEfficiency;
            int nSetNoZeroBased = nSetNo - 1;
            float fTotalEfficiency = 0.0f;

            lock (m_fSetTotals)
            {
                // Every series gets the "#VAL%" tooltip on every call, so the band series
                // recreated by ClearGraph also receive it.
                foreach (var series in Series)
                    series.ToolTip = "#VAL%";
                fTotalEfficiency = m_fSetTotals[nSetNoZeroBased] + fEfficiency;
                m_fSetTotals[nSetNoZeroBased] = fTotalEfficiency;
                Model.GraphSet set = _listSets[nSetNoZeroBased];
                if (set != null)
                {
                    System.Windows.Forms.DataVisualization.Charting.Series graphSeries = set.GraphSeries;

                    // A negative mean is clamped to 0, in line with the axis never going below 0.
                    fAverageEfficiency = (m_nCycleNum > 0 ? fTotalEfficiency / m_nCycleNum : 0.0f);
                    if (fAverageEfficiency < 0.0f)
                        fAverageEfficiency = 0.0f;
                    // The first cycle clears the series, removing the zero placeholder that
                    // SetNumCycles added, and starts a fresh raw list for the efficiency set.
                    if (m_nCycleNum == 1)
                    {
                        TimeAtFirstCycle = DateTime.Now;

                        graphSeries.Points.Clear();
                        if (set.IsEfficiencySet)
                            m_listRawEfficiencies = new List<double>();
                    }
                    else if (m_nCycleNum == kConfidenceLevelTunnelThresholdNumCycles)
                    {
                        // If the first ten cycles arrived within two seconds, bands are switched
                        // off through the view model.
                        TimeSpan span = DateTime.Now - TimeAtFirstCycle;
                        //Means that the engine doesn't support multi-cycle calculation.
                        if (span.TotalSeconds < 2.0)
                        {
                            _vm.PlotConfidenceLevels = false;
                        }
                    }
                    graphSeries.Points.Add(new double[] { fAverageEfficiency });

                    // Only visible lines move the extremes: when bands are shown, only the
                    // efficiency set's mean counts among the set lines.
                    if (!m_bPlottingConfidenceLevels || set.IsEfficiencySet)
                    {
                        if (!m_fMinPoint.HasValue || fAverageEfficiency < m_fMinPoint)
                        {
                            m_fMinPoint = fAverageEfficiency;
                            m_bRedrawAxis = true;
                        }
                        if (!m_fMaxPoint.HasValue || fAverageEfficiency > m_fMaxPoint)
                        {
                            m_fMaxPoint = fAverageEfficiency;
                            m_bRedrawAxis = true;
                        }
                    }
                    if (set.IsEfficiencySet)
                    {
                        // The raw value, not the running mean, is what the confidence calculator
                        // works from.
                        m_listRawEfficiencies.Add(fEfficiency);
                        // Up to the threshold cycle the bands are rebuilt from empty each time, so
                        // they have exactly as many points as the mean line.
                        if(m_nCycleNum <= kConfidenceLevelTunnelThresholdNumCycles)
                        {
                            m_seriesLessThan99.Points.Clear();
                            m_seriesLessThan95.Points.Clear();
                            m_seriesLessThan90.Points.Clear();
                            m_seriesGreaterThan90.Points.Clear();
                            m_seriesGreaterThan95.Points.Clear();
                            m_seriesGreaterThan99.Points.Clear();
                        }
                        // PerformBasicCalcs runs before the six bound queries so that they use the
                        // raw list including this cycle's value. The bounds are computed even
                        // while bands are hidden, so they are complete if the user turns them on
                        // later.
                        m_confidCalculator.PerformBasicCalcs(ref m_listRawEfficiencies);
                        double dconfidenceGreater90 = m_confidCalculator.CalcGreaterThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e90);
                        double dconfidenceLess90 = m_confidCalculator.CalcLessThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e90);
                        double dconfidenceGreater95 = m_confidCalculator.CalcGreaterThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e95);
                        double dconfidenceLess95 = m_confidCalculator.CalcLessThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e95);
                        double dconfidenceGreater99 = m_confidCalculator.CalcGreaterThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e99);
                        double dconfidenceLess99 = m_confidCalculator.CalcLessThanEqualToConfidenceValue(Model.ConfidenceCalculator.ConfidenceInterval.e99);


                        // Indices 2 to 7 are only a way to visit the six bounds in turn; the
                        // switch pairs each value with its series.
                        for (int i = 2; i <= 7; i++)
                        {
                            double d = 0;
                            Series s = null;
                            switch (i)
                            {
                                case 2:
                                    d = dconfidenceLess99;
                                    s = m_seriesLessThan99;
                                    break;
                                case 3:
                                    d = dconfidenceLess95;
                                    s = m_seriesLessThan95;
                                    break;
                                case 4:
                                    d = dconfidenceLess90;
                                    s = m_seriesLessThan90;
                                    break;
                                case 5:
                                    d = dconfidenceGreater90;
                                    s = m_seriesGreaterThan90;
                                    break;
                                case 6:
                                    d = dconfidenceGreater95;
                                    s = m_seriesGreaterThan95;
                                    break;
                                case 7:
                                    d = dconfidenceGreater99;
                                    s = m_seriesGreaterThan99;
                                    break;
                            }

                            if (m_nCycleNum <= kConfidenceLevelTunnelThresholdNumCycles)
                            {
                                // During the first ten cycles every point of a band repeats the
                                // current bound and is transparent, so the band stays hidden but
                                // aligned with the mean line. From cycle 11 on, each cycle adds
                                // one visible point.
                                for (int j = 0; j < graphSeries.Points.Count; j++)
                                {
                                    DataPoint p = s.Points.Add(new double[] { d });
                                    p.Color = System.Drawing.Color.Transparent;
                                }
                            }
                            else
                                s.Points.Add(new double[] { d });

                            // Bound values widen the Y range only while the bands are on the
                            // chart.
                            if (m_bPlottingConfidenceLevels)
                            {
                                if (!m_fMinPoint.HasValue || d < m_fMinPoint)
                                {
                                    m_fMinPoint = (float)d;
                                    m_bRedrawAxis = true;
                                }
                                if (!m_fMaxPoint.HasValue || d > m_fMaxPoint)
                                {
                                    m_fMaxPoint = (float)d;
                                    m_bRedrawAxis = true;
                                }
                            }
                        }
                    }

                    // Each added point triggers a redraw; the Y axis is recomputed only if an
                    // extreme moved above.
                    DrawGraph();
                }
            }
        }
        /// <summary>
        /// Lays out the X axis for nNumCycles cycles and seeds the series with a zero point. Label
        /// spacing grows with the run length: 20 cycles gives labels 1..20 one apart starting at 1,
        /// while 300 cycles gives labels every 50 from 0.
        /// </summary>
        public void SetNumCycles(int nNumCycles)
        {
            int nIntervalModeCount = 1;
            bool bZeroBased = false;
            int nMaxCyclesInGraph = 0;
            double dLabelPointStart = 0.0;
            double dLabelPointEnd = 0.0;
            double dLabelPointWidth = 0.0;

            m_nNumCycles = nNumCycles;

            if (m_nNumCycles > 220)
                ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft Sans Serif", 7f);
            else
                ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft Sans Serif", 8f);

            //Set Axis Specific Parameters    
            nIntervalModeCount = 1;
            if (m_nNumCycles >= 1000)
                nIntervalModeCount = 100;
            else if (m_nNumCycles > 250)
                nIntervalModeCount = 50;
            else if (m_nNumCycles > 100)
                nIntervalModeCount = 10;
            else if (m_nNumCycles > 25)
                nIntervalModeCount = 5;
            else
                nIntervalModeCount = 1;
            // The axis starts at 0 whenever labels are spaced more than one apart, so that 0 can
            // be a multiple of the interval; a single-cycle run also starts at 0.
            bZeroBased = ((nIntervalModeCount > 1 || nNumCycles == 1));

            nMaxCyclesInGraph = (nNumCycles > kMAXNUMSIMS ? kMAXNUMSIMS : nNumCycles);
            if (nNumCycles > kMAXNUMSIMS)
                ChartAreas[0].AxisX.Title = string.Format("Number of Cycles (First {0} Cycles)", kMAXNUMSIMS.ToString());
            else
                ChartAreas[0].AxisX.Title = "Number of Cycles";
            // Each custom label spans half an interval either side of its cycle. For example, the
            // 50-cycle spacing makes label 100 cover 75 to 125.
            dLabelPointWidth = nIntervalModeCount / 2.0;
            ChartAreas[0].AxisX.MajorTickMark.Interval = nIntervalModeCount;
            ChartAreas[0].AxisX.LabelStyle.IsEndLabelVisible = true;
            
            ChartAreas[0].AxisX.CustomLabels.Clear();
            // One pass over every cycle up to the cap, keeping those that are multiples of the
            // interval.
            for (int i = (bZeroBased ? 0 : 1); i <= nMaxCyclesInGraph; i++)
            {
                if (i % nIntervalModeCount == 0)
                {
                    dLabelPointStart = i - dLabelPointWidth;
                    dLabelPointEnd = i + dLabelPointWidth;
                    ChartAreas[0].AxisX.CustomLabels.Add(dLabelPointStart,
                                                              dLabelPointEnd,
                                                              i.ToString());
                }
            }
            ChartAreas[0].AxisX.Minimum = (bZeroBased ? 0 : 1);
            ChartAreas[0].AxisX.Maximum = nMaxCyclesInGraph;
            // Adds a zero placeholder point to every series, or only to the first series in the
            // collection when bands are shown, since nCount is already 2 after the first pass.
            // AddDataPoint clears these placeholders on cycle 1.
            int nCount = 1;
            foreach (var series in Series)
            {
                series.Points.Add(new double[] { 0 });
                nCount++;
                if (m_bPlottingConfidenceLevels && nCount > 1)
                    break;
            }
            DrawGraph();
        }
        /// <summary>
        /// Sets marker styles during early cycles, then rescales the Y axis only if an extreme
        /// changed since the last rescale.
        /// </summary>
        public override void DrawGraph()
        {
            // A single-point series draws no line, so it gets a triangle marker until it has two
            // points; at cycle 0 markers are off. From cycle 100 on, marker styles are left as
            // they were.
            if (m_nCycleNum < 100)
            {
                foreach (var series in Series)
                {
                    if (m_nCycleNum == 0)
                        series.MarkerStyle = MarkerStyle.None;
                    else if (series.Points.Count < 2)
                        series.MarkerStyle = MarkerStyle.Triangle;
                    else
                        series.MarkerStyle = MarkerStyle.None;
                }
            }
            if (m_bRedrawAxis)
            {
                m_bRedrawAxis = false;
                float fMaximum = m_fMaxPoint.GetValueOrDefault(100.0f);
                float fMinimum = m_fMinPoint.GetValueOrDefault(0.0f);
                // With no cycles yet, the range is treated as 0 so that the minimum-range branch
                // applies.
                float fActualRange = m_nCycleNum > 0 ? fMaximum - fMinimum : 0.0f;
                bool bMaxRangeUsed = false;
                // Narrow spreads are widened to m_fMinimumRange around their midpoint. For
                // example, min 85.2 and max 85.6 have range 0.4, which becomes 1 with mid 85.4 and
                // margin 0.1, giving 84.8 to 86.0.
                if (fActualRange < m_fMinimumRange)
                {
                    bMaxRangeUsed = true;
                    fActualRange = m_fMinimumRange;
                }

                // A tenth of the range is added as margin on both sides. For example, min 60 and
                // max 90 have range 30 and margin 3, giving 57 to 93.
                float fMargin = fActualRange / 10.0f;

                float fLowerPoint, fUpperPoint;
                if (bMaxRangeUsed)
                {
                    float fMid = (fMinimum + fMaximum) / 2;
                    float fHalf = fActualRange / 2.0f;
                    fLowerPoint = (fMid - fHalf) - fMargin;
                    fUpperPoint = (fMid + fHalf) + fMargin;
                }
                else
                {
                    fLowerPoint = fMinimum - fMargin;
                    fUpperPoint = fMaximum + fMargin;
                }

                // The limits are clamped to 0..100; the top is capped at 100 only while no value
                // exceeds 100.
                if (fLowerPoint < 0.0f)
                    fLowerPoint = 0.0f;
                if (fUpperPoint > 100.0f && fMaximum <= 100.0f)
                    fUpperPoint = 100.0f; //Until efficiency is calculated above 100%, which would need to make more changes outside of graph for bands
                //Graph needs to appear "centered" around the actual value instead of being right at the top or bottom
                float fMinorIntervalMargin = (fUpperPoint - fLowerPoint) / 100.0f;
                float fExtendedMax = fUpperPoint + fMinorIntervalMargin;
                float fExtendedMin = fLowerPoint - fMinorIntervalMargin;
                if (fExtendedMin < 0.0f) //Should never be below 0% efficiency
                    fExtendedMin = 0.0f;
                if (fExtendedMax > 100.0f && fMaximum <= 100.0f)
                    fExtendedMax = 100.0f; //Until efficiency is calculated above 100%, which would need to make more changes outside of graph for bands

                //Set the points
                ChartArea area = ChartAreas[0];
                area.AxisY.Maximum = fExtendedMax;
                area.AxisY.Minimum = fExtendedMin;
                // Labels, grid lines and ticks are all placed at a tenth of the final span, for
                // example 3.672 for 56.64..93.36, and are shown with three decimals.
                float fInterval = ((fExtendedMax - fExtendedMin) / 10);
                area.AxisY.LabelStyle.Interval = fInterval;
                area.AxisY.MajorGrid.Interval = fInterval;
                area.AxisY.MajorTickMark.Interval = fInterval;

                area.AxisY.LabelStyle.IntervalType = DateTimeIntervalType.Number;
                ChartAreas[0].AxisY.LabelStyle.Format = "{0:0.000}";
                ChartAreas[0].AxisY.LabelStyle.Enabled = true;
            }
        }
    }
}
