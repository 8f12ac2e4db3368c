/*
 * Draws flow-volume charts on the designer's Chart control for a FlowProductVM, choosing one of
 * four layouts by the view model's table ID. SetViewModel must run first: it stores the view model
 * and works out the start and end of the venture life, which every draw method uses to clip rows
 * and to place the closing point of each series. RebuildChart then calls InitializeGraph to make a
 * fresh chart area and colour list, and then one draw method. That method clears the series,
 * builds step-shaped series from the products' event times, sets up the yearly X axis and colours
 * the series through ApplySeriesColors and GetColorForSeries. Errors in these steps are traced and
 * shown in a message box, not passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FlowGrid.ViewModel;
using OBBEBEX.Shared;
using Chart = System.Windows.Forms.DataVisualization.Charting.Chart;

namespace FlowGrid.View
{
   public partial class FlowProductWFChartUC : UserControl
   {
      /// <summary>
      /// Chart area that every draw method writes axis settings into. It stays null until
      /// InitializeGraph creates it, so drawing before that throws and ends in the draw method's
      /// catch.
      /// </summary>
      protected ChartArea                    m_chartArea                = null;
      /// <summary>
      /// View model being charted. It also supplies the chart type, the selected stream table ID,
      /// and the owner model whose products are looked up.
      /// </summary>
      protected FlowProductVM                m_viewModel                = null;
      /// <summary>
      /// First calendar year of the venture life. X axis value i is labelled as this year plus i.
      /// </summary>
      protected int                          m_nStartYear               =   0  ;
      /// <summary>
      /// Start and end of the venture life, both set by SetViewModel. Rows dated before the start
      /// are pinned to X = 0, and rows after the end are dropped.
      /// </summary>
      protected DateTime                     m_dtStartOfLife            =   DateTime.MinValue;
      protected DateTime                     m_dtEndOfLife              =   DateTime.MinValue;
      /// <summary>
      /// Context menu shown on the chart. SetViewModel gives it the same view model as this
      /// control.
      /// </summary>
      protected GraphContextMenu             m_contextMenu              = null;
      /// <summary>
      /// Series colours by position, filled by InitializeGraph. While the list is empty,
      /// GetColorForSeries falls back to blue.
      /// </summary>
      protected List<Color>                  m_colDataArray             = new System.Collections.Generic.List<Color>();

      /// <summary>
      /// Venture life in years, possibly fractional. Its ceiling sets the X axis maximum, and
      /// SetViewModel turns it into the end-of-life date.
      /// </summary>
      protected float                        m_fSystemLife              = 1.0f;
      /// <summary>
      /// X offset used to draw a vertical step: the previous value is repeated just below the new
      /// point's X. At X = 1.0 the old value sits at 0.99999 and the new one at 1.0.
      /// </summary>
      protected const float                  kEpsilon                   = 0.00001f;
      /// <summary>
      /// Label text for the reserve. {0} is the value from CalculatePotential formatted as 0.#, and
      /// {1} is the reporting units.
      /// </summary>
      protected const string                 kstrPotential              = "Recoverable Reserve/Venture Life: {0} {1}";

      /// <summary>
      /// Setting the view model goes through SetViewModel, which also recomputes the life window.
      /// It does not redraw, so RebuildChart must be called afterwards.
      /// </summary>
      public FlowGrid.ViewModel.FlowProductVM ViewModel
      {
         get { return m_viewModel; }
         set { SetViewModel( value ); }
      }

      /// <summary>
      /// Builds the designer controls and attaches a new GraphContextMenu to the chart. The chart
      /// shows nothing until a view model is set and RebuildChart runs.
      /// </summary>
      public FlowProductWFChartUC()
      {
         InitializeComponent();

         m_contextMenu = new GraphContextMenu();
         m_chart.ContextMenu = m_contextMenu;

         return;
      }

      /// <summary>
      /// Stores the view model and derives the life window from its start year and life. The end is
      /// the start plus floor(life × 365) whole days plus the leftover fraction as whole hours,
      /// then extended by the counted leap days. Example: start year 2020 and life 2.5 give 912.5
      /// days, that is 912 days and 12 hours, which lands on 1 July 2022 12:00. 2020 is a leap year
      /// and the start is before 29 February, while 2021 and 2022 add nothing, so one day is added
      /// and the end becomes 2 July 2022 12:00.
      /// </summary>
      protected void SetViewModel( FlowGrid.ViewModel.FlowProductVM viewModel )
      {
         try
         {
            m_viewModel     = viewModel;
            // If viewModel is null, the field is already cleared when this line throws. The catch
            // reports the error, and the life dates and the context menu keep their previous
            // values.
            m_nStartYear    = m_viewModel.SystemStartYear;
            m_fSystemLife   = m_viewModel.SystemLife;
            // new DateTime throws for a start year outside 1 to 9999, and the catch below reports
            // it.
            m_dtStartOfLife = new System.DateTime( m_nStartYear, 1, 1 );
            // Splits the life into whole days and a leftover fraction of a day. A life of exactly
            // N years leaves no fraction and so no hours.
            float fDays     = m_fSystemLife * 365.0f;
            int   nFullDays = (int)System.Math.Floor( fDays );
            float fPartial  = fDays - nFullDays;

            int nHours = 0;

            // Only a positive fraction yields hours, and the fraction is floored to whole hours,
            // so minutes are dropped: 0.5 days gives 12 hours and 0.3 days gives 7.
            if ( fPartial > 0.0f )
            {
               nHours = (int)System.Math.Floor( fPartial * 24.0f );
            }

            m_dtEndOfLife = m_dtStartOfLife + new System.TimeSpan( nFullDays, nHours, 0, 0 );

            // In case we cross a leap year - extend the system life by the leap days 
            // included in the production profile.
            int nLeapDays = 0;

            // Counts 29 February of the start year when the life begins before it.
            if ( System.DateTime.IsLeapYear( m_dtStartOfLife.Year ) &&
                 m_dtStartOfLife < new System.DateTime( m_dtStartOfLife.Year, 2, 29 ) )
            {
               nLeapDays++;
            }

            // Counts 29 February of the end year when the life ends after it.
            if ( System.DateTime.IsLeapYear( m_dtEndOfLife.Year ) &&
                 m_dtEndOfLife > new System.DateTime( m_dtEndOfLife.Year, 2, 29 ) )
            {
               nLeapDays++;
            }

            // Counts every leap year strictly between the start and end years. With start 2020 and
            // end 2025 this checks 2021 to 2024 and finds 2024.
            for ( int nYear = m_dtStartOfLife.Year + 1; nYear < m_dtEndOfLife.Year; nYear++ )
            {
               if ( System.DateTime.IsLeapYear( nYear ) )
               {
                  nLeapDays++;
               }
            }

            if ( nLeapDays > 0 )
            {
               m_dtEndOfLife += new System.TimeSpan( nLeapDays, 0, 0, 0 );
            }

            // Runs last, so the menu receives the new view model only after the date work has
            // succeeded.
            m_contextMenu.ViewModel = m_viewModel;
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }
      }

      /// <summary>
      /// Returns the first product in the owner model whose TableID matches. It returns null when
      /// nothing matches, when there is no view model or owner model, or when the lookup throws
      /// (after reporting the error).
      /// </summary>
      protected FlowProductVM GetTableWithID( FlowProductVM.CapTableID tableID )
      {
         FlowProductVM productAny = null;

         try
         {
            if ( m_viewModel != null && m_viewModel.OwnerModel != null )
            {
               // Searches every product of the owner model, so the match may be any product in the
               // model, not only this view model.
               productAny = m_viewModel.OwnerModel.Products.FirstOrDefault( p => p.TableID == tableID );
            }
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }

         return productAny;
      }

      /// <summary>
      /// Resets the chart for a new drawing: turns the palette off, replaces the designer's chart
      /// area with a new one, clears legends and titles, and rebuilds the colour list. Series are
      /// not touched here; each draw method clears them itself.
      /// </summary>
      public void InitializeGraph()
      {
         // With no built-in palette, series colours come only from ApplySeriesColors or from a
         // colour set directly on a series.
         m_chart.Palette = ChartColorPalette.None;
         m_chart.Name    = "DefaultGraph";

         m_chartArea = new System.Windows.Forms.DataVisualization.Charting.ChartArea();

         m_chart.ChartAreas.Clear();
         m_chart.ChartAreas.Add( m_chartArea );

         m_chartArea.AxisX.LineColor        = Color.DimGray;
         m_chartArea.AxisX.MajorGrid.LineColor = Color.DimGray;
         m_chartArea.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.NotSet;
         m_chartArea.AxisX.MajorTickMark.LineColor = Color.DimGray;
         m_chartArea.AxisX.TitleFont        = new System.Drawing.Font( "Arial", 10F, System.Drawing.FontStyle.Bold );
         m_chartArea.AxisX2.LineColor       = Color.DimGray;

         m_chartArea.AxisY.LineColor        = Color.DimGray;
         m_chartArea.AxisY.MajorGrid.LineColor = Color.DimGray;
         m_chartArea.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
         m_chartArea.AxisY.MajorTickMark.LineColor = Color.DimGray;
         m_chartArea.AxisY.TitleFont        = new System.Drawing.Font( "Arial", 10F, System.Drawing.FontStyle.Bold );
         m_chartArea.AxisY2.LineColor = Color.DimGray;

         m_chartArea.BackColor              = Color.Transparent;
         m_chartArea.BorderColor            = Color.DimGray;
         m_chartArea.Name = "Default";

         m_chart.Legends.Clear();
         m_chart.Titles.Clear();

         // Builds a new list on each call, so repeated calls do not grow it. Its order decides
         // which series gets which colour, starting with dark green for the first series.
         m_colDataArray = new List<Color>();

         m_colDataArray.Add(Color.FromArgb(  0, 128,   0 ));   // Dark green.
         m_colDataArray.Add(Color.FromArgb(  0,   0, 255 ));   // Blue.
         m_colDataArray.Add(Color.FromArgb(128,   0, 128 ));   // Dark Magenta.
         m_colDataArray.Add(Color.FromArgb(  0, 255,   0 ));   // Brght green.
         m_colDataArray.Add(Color.FromArgb(255,   0, 255 ));   // Pink.
         m_colDataArray.Add(Color.FromArgb(  0, 128, 128 ));   // Dark cyan.
         m_colDataArray.Add(Color.FromArgb(255, 255,   0 ));   // Bright yellow.
         m_colDataArray.Add(Color.FromArgb(128, 128, 128 ));   // Dark gray.
         m_colDataArray.Add(Color.FromArgb(  0, 255, 255 ));   // Bright cyan.
         m_colDataArray.Add(Color.FromArgb(  0,   0, 128 ));   // Dark blue 
         m_colDataArray.Add(Color.FromArgb(128,   0,   0 ));   // Dark red.
         m_colDataArray.Add(Color.FromArgb(255,   0,   0 ));   // Bright red.
         m_colDataArray.Add(Color.FromArgb(128, 128,   0 ));   // Dark yellow
         m_colDataArray.Add(Color.FromArgb(192, 192, 192 ));   // Silver.
         m_colDataArray.Add(Color.FromArgb(255,  99,  70 ));   // Tomato.
         m_colDataArray.Add(Color.FromArgb(255, 228, 181 ));   // Moccasin.

         return;
      }

      /// <summary>
      /// Colours every series by its position, passing a 1-based number, so series 0 gets the first
      /// entry of the colour list. Series added after this call keep whatever colour is set on
      /// them.
      /// </summary>
      public void ApplySeriesColors()
      {
         Series currentSeries = null;

         for ( int i = 0; i < m_chart.Series.Count; i++ )
         {
            currentSeries = m_chart.Series[i];

            if ( currentSeries != null )
            {
               currentSeries.Color = GetColorForSeries( i + 1 );
            }
         }

         return;
      }

      /// <summary>
      /// Maps a 1-based series number onto the colour list with wrap-around, falling back to blue.
      /// With 16 colours, 1 gives dark green, 16 moccasin and 17 wraps to 1, also dark green. An
      /// empty list makes the modulo divide by zero; that exception is swallowed and blue is
      /// returned.
      /// </summary>
      public Color GetColorForSeries( int nSeries )
      {
         Color clrRetVal = Color.Blue;

         try
         {
            nSeries = ( ( nSeries - 1 ) % m_colDataArray.Count ) + 1;

            if ( ( nSeries >= 1 ) && ( nSeries <= m_colDataArray.Count ) && ( m_colDataArray.Count > 0 ) )
            {
               // Shifts to a 0-based index for the lookup, so 3 becomes 2, dark magenta.
               nSeries   = ( nSeries - 1 ) % m_colDataArray.Count;
               clrRetVal = m_colDataArray[ nSeries ];
            }
         }

         catch ( Exception )
         {
            /* Ignore these errors in case of premature access. */
         }

         return clrRetVal;
      }

      /// <summary>
      /// Draws either one product's branches or all products of the view model's phase, chosen by
      /// ChartSelectStreamTableID. Every series is built as a step line: at each event time the
      /// previous value is repeated just before that time and the new value is placed at it. After
      /// the data come the legend, the yearly X axis and the series colours, and then the chart is
      /// refreshed.
      /// </summary>
      protected void DrawProductChart()
      {
         List<double?>       arrSeriesValues = new List<double?>();
         FlowProductVM       productGrid     = null;
         Series              flowSeries      = null;
         bool                bLastPointFound = false;
         List<BranchColumn>  listCaptionsSales = new List<BranchColumn>();

         try
         {
            m_chart.Legends.Clear();
            m_chart.Series.Clear();

            List<BranchColumn>  displayingProductColumns;
            string              reportingUnits;
            double              potentialDouble;
            List<BranchColumn>.Enumerator branchColumnIter;
            string              seriesName;

            // A stream table is selected, so each shown branch of that one product is plotted and
            // its reserve goes into the label. If the product is not found, nothing is plotted and
            // the label keeps its previous text.
            if ( m_viewModel.ChartSelectStreamTableID != -1 )
            {
               displayingProductColumns = new List<BranchColumn>();
               productGrid              = GetTableWithID( (FlowProductVM.CapTableID)m_viewModel.ChartSelectStreamTableID );

               if ( productGrid != null )
               {
                  m_chart.Titles.Add( string.Format( "{0} Profile", productGrid.ProductName ) );
                  reportingUnits      = productGrid.ReportingUnits;
                  m_chartArea.AxisY.Title = string.Format( "Volume ({0})", reportingUnits );
                  // The assignment inside the call keeps the computed reserve in potentialDouble.
                  // The label shows at most one decimal, so 1234.56 becomes 1234.6.
                  m_lblPotential.Text = string.Format( kstrPotential, (potentialDouble = productGrid.CalculatePotential( m_dtStartOfLife, m_dtEndOfLife )).ToString( "0.#" ), reportingUnits );

                  // Skips branches with tag 0 and hidden branches. When the product IsSyvenor,
                  // disabled branches are skipped too; otherwise disabled branches are still
                  // shown.
                  foreach ( BranchColumn productColumn in productGrid.BranchColumns )
                  {
                     if ( productColumn.BranchTag != 0 )
                     {
                        if ( productColumn.IsDisplayed )
                        {
                           if ( productColumn.IsEnabled || !productGrid.IsSyvenor )
                           {
                              displayingProductColumns.Add( productColumn );
                           }
                        }
                     }
                  }

                  arrSeriesValues = new List<double?>();

                  foreach ( BranchColumn branchCol in displayingProductColumns )
                  {
                     // Names of non-IsSyvenor series add the node number in brackets after the node
                     // name, while the legend shows only the node name. The chart rejects a
                     // duplicate series name with an exception, which would end this drawing in
                     // the catch.
                     seriesName = !productGrid.IsSyvenor ? string.Format("{0} [{1}]", branchCol.NodeName, branchCol.NodeNum) : branchCol.NodeName;

                     flowSeries = new Series
                                  {
                                     ChartType      = m_viewModel.ChartTypeSeries,
                                     Name           = seriesName,
                                     BorderColor    = Color.Black,
                                     BorderWidth    = 1,
                                     YValueType     = ChartValueType.Double,
                                     LegendText     = branchCol.NodeName
                                  };

                     m_chart.Series.Add( flowSeries );
                     // Adds one slot per series, in series order, holding the last plotted value.
                     // Null means nothing has been plotted yet, so the first point gets no step
                     // before it.
                     arrSeriesValues.Add( null );
                  }

                  bLastPointFound = false;

                  // Walks the product's own rows. The index nBranch pairs each series with its
                  // branch, because both lists were filled in the same order after the series were
                  // cleared.
                  foreach ( FlowRowVM productRow in productGrid )
                  {
                     DateTime currentRowDateTime = productRow.RowDateTime;
                     float    currentRowTimeSpan = Utils.ConvertTime( m_nStartYear, currentRowDateTime );

                     // All rows before the start are placed at X = 0. Several early rows therefore
                     // stack there, and the last of them sets the starting value.
                     if ( currentRowDateTime < m_dtStartOfLife )
                     {
                        currentRowTimeSpan = 0.0f;
                     }
                     else if ( currentRowDateTime > m_dtEndOfLife )
                     {
                        // Rows after the end of life add no points and do not change the last
                        // value.
                        continue;
                     }
                     else if ( currentRowDateTime == m_dtEndOfLife )
                     {
                        // A row exactly at the end already closes the series, so no extra end
                        // point is added after the loop.
                        bLastPointFound = true;
                     }

                     int nBranch = 0;
                     branchColumnIter = displayingProductColumns.GetEnumerator();

                     while ( branchColumnIter.MoveNext() )
                     {
                        BranchColumn productColumn = branchColumnIter.Current ;
                        flowSeries = m_chart.Series[nBranch];
                        // Finds this branch's value in the row by matching the column object. A
                        // row without it adds no points and leaves the last value unchanged.
                        BranchValVM flowBranch = productRow.BranchVals.FirstOrDefault( b => b.BranchCol == productColumn );

                        if ( flowBranch != null )
                        {
                           // Example: with a last value of 30 and a row at X 1.0 holding 50, the
                           // chart gets (0.99999, 30) and then (1.0, 50), a vertical step.
                           if ( arrSeriesValues[ nBranch ] != null )
                           {
                              flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, arrSeriesValues[ nBranch ] );
                           }

                           flowSeries.Points.AddXY( currentRowTimeSpan, flowBranch.Value );
                           // A null cell is plotted as it is but remembered as 0, so the next step
                           // starts from 0.
                           arrSeriesValues[ nBranch ] = flowBranch.Value != null ? (double)flowBranch.Value : 0.0;
                        }

                        ++nBranch;
                     }
                  }

                  // When no row fell exactly on the end of life, each series is carried flat to
                  // the end with one more point at the end's X holding its last value. The count
                  // check holds here because series and slots were added together.
                  if ( !bLastPointFound && ( arrSeriesValues.Count == m_chart.Series.Count ) )
                  {
                     for ( int nSeries = 0; nSeries < m_chart.Series.Count; nSeries++ )
                     {
                        flowSeries  = m_chart.Series[nSeries];
                        flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[ nSeries ] );
                     }
                  }
               }
            }
            else
            {
               // No stream table is selected: one series per product in the view model's phase,
               // each read from that product's tag 0 column, and no reserve label.
               m_lblPotential.Text = "";
               // GetProductsWithPhase is called on OwnerModel, so a view model without an owner
               // model throws here and the catch reports it.
               List<FlowProductVM> productGrids = m_viewModel.OwnerModel.GetProductsWithPhase( m_viewModel.Phase );

               foreach ( FlowProductVM product in productGrids )
               {
                  flowSeries = new Series();
                  flowSeries.ChartType = m_viewModel.ChartTypeSeries;
                  flowSeries.Name = product.ProductName;
                  flowSeries.BorderColor = Color.Black;
                  flowSeries.BorderWidth = 1;
                  flowSeries.YValueType  = ChartValueType.Double;
                  flowSeries.LegendText  = product.ProductName;
                  m_chart.Series.Add( flowSeries );

                  // Stores each product's tag 0 column at the same index as its series.
                  // FirstOrDefault gives null for a product without one, and that null is passed
                  // on to GetValueAtTimeForBranch.
                  listCaptionsSales.Add( product.BranchColumns.FirstOrDefault( c => c.BranchTag == 0 ) );

                  // The Y axis title uses the units of the first product only.
                  if ( m_chart.Series.Count == 1 )
                  {
                     m_chartArea.AxisY.Title = string.Format( "Volume ({0})", product.ReportingUnits );
                  }
               }

               // Every product is sampled at the same merged list of event times, so their steps
               // line up.
               List<DateTime>   combinedEventTimes = FlowProductVM.GetCombinedEventTimesForProducts( productGrids );

               bLastPointFound = false;
               // Tracks the largest point count over all series, which is used below to pad the
               // shorter ones.
               int nMaxPoints = 0;
               int nSeriesCount = 0;
               // One slot per product, null until that product's first value.
               arrSeriesValues = new List<double?>();

               for ( int nProduct = 0; nProduct < productGrids.Count; nProduct++ )
               {
                  arrSeriesValues.Add( null );
               }

               foreach ( FlowProductVM product in productGrids )
               {
                  flowSeries  = m_chart.Series[ nSeriesCount ];

                  foreach ( DateTime currentRowDateTime in combinedEventTimes )
                  {
                     float currentRowTimeSpan = Utils.ConvertTime( m_nStartYear, currentRowDateTime );

                     if ( currentRowDateTime < m_dtStartOfLife )
                     {
                        currentRowTimeSpan = 0.0f;
                     }
                     else if ( currentRowDateTime > m_dtEndOfLife )
                     {
                        continue;
                     }
                     else if ( currentRowDateTime == m_dtEndOfLife )
                     {
                        bLastPointFound = true;
                     }

                     // Asks the product for its value at this time in its tag 0 column. A null
                     // result adds nothing, so series can end up with different point counts.
                     BranchValVM flowBranch = product.GetValueAtTimeForBranch( currentRowDateTime, listCaptionsSales[ nSeriesCount ] );

                     if ( flowBranch != null )
                     {
                        if ( arrSeriesValues[ nSeriesCount ] != null )
                        {
                           flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, arrSeriesValues[ nSeriesCount ] );
                        }

                        flowSeries.Points.AddXY( currentRowTimeSpan, flowBranch.Value );
                        arrSeriesValues[ nSeriesCount ] = flowBranch.Value != null ? (double)flowBranch.Value : 0.0;

                        if ( flowSeries.Points.Count > nMaxPoints )
                        {
                           nMaxPoints = flowSeries.Points.Count;
                        }
                     }
                  }

                  ++nSeriesCount;
               }

               // Adds the same closing point as the single-product case when no event fell on the
               // end of life. These points also count toward nMaxPoints.
               if ( !bLastPointFound && ( arrSeriesValues.Count == m_chart.Series.Count ) )
               {
                  nSeriesCount = 0;

                  for ( ; nSeriesCount < m_chart.Series.Count; nSeriesCount++ )
                  {
                        flowSeries = m_chart.Series[nSeriesCount];
                        flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[ nSeriesCount ] );

                     if ( flowSeries.Points.Count > nMaxPoints )
                     {
                        nMaxPoints = flowSeries.Points.Count;
                     }
                  }
               }

               nSeriesCount = 0;

               // Pads every shorter series with copies of its end point until all series have
               // nMaxPoints points. With counts 10 and 7, the second series gets three points at
               // the end of life holding its last value.
               for ( ; nSeriesCount < m_chart.Series.Count; nSeriesCount++ )
               {
                  flowSeries = m_chart.Series[nSeriesCount];

                  if ( flowSeries.Points.Count < nMaxPoints )
                  {
                     int nRemaining = nMaxPoints - flowSeries.Points.Count;

                     for ( int nPoint = 0; nPoint < nRemaining; nPoint++ )
                     {
                        flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[ nSeriesCount ] );
                     }
                  }
               }

            }

            // A legend is added only when there are two or more series.
            if ( m_chart.Series.Count > 1 )
            {
               DisplayLegends();
            }

            // Y starts at zero, and a NaN maximum leaves the top of the axis to the chart's
            // automatic scaling.
            m_chartArea.AxisY.Minimum        = 0;
            m_chartArea.AxisY.Maximum        = Double.NaN;
            m_chartArea.AxisX.Title          = "Time";
            m_chartArea.AxisX.MajorTickMark.Interval = 1;
            m_chartArea.AxisX.Minimum        = 0;
            // X runs over whole years, so a life of 2.5 gives an axis from 0 to 3.
            m_chartArea.AxisX.Maximum        = System.Math.Ceiling(m_fSystemLife);
            m_chartArea.AxisX.CustomLabels.Clear();

            // Adds one label per year, spanning i to i + 1. With start year 2020 and life 2.5 the
            // labels are 2020, 2021 and 2022.
            for ( int i = 0; i < System.Math.Ceiling( m_fSystemLife ); i++ )
            {
               string strCaption = ( i + m_nStartYear ).ToString();
               float  fPosition = i;
               float  fPositionEnd = i + 1;
               m_chartArea.AxisX.CustomLabels.Add( fPosition, fPositionEnd, strCaption );
            }

            // Recalculates the axes after the limits and labels are set, then colours the series
            // and redraws.
            m_chartArea.RecalculateAxesScale();
            ApplySeriesColors();
            m_chart.Refresh();
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }

         return;
      }

      /// <summary>
      /// Plots every product of the sales profile's phase that has a column tagged with the
      /// profile's ExportBranchTag, then overlays the sales profile itself as a thick black line.
      /// All series share the event times of those products together with the sales profile. With
      /// no sales profile or no sales column, the chart is left with no series and an empty label.
      /// </summary>
      protected void DrawSalesChart()
      {
         List<double?>       arrSeriesValues = new List<double?>();
         bool                bLastPointFound = false;
         Series              flowSeries      = null;
         List<FlowProductVM> productGrids    = new List<FlowProductVM>();
         List<BranchColumn>  listCaptionsSales = new List<BranchColumn>();
         int                 tagSalesNode    = 0 ;

         try
         {
            m_chart.Legends.Clear();
            m_chart.Series.Clear();

            m_lblPotential.Text = "";

            FlowProductVM salesGrid = m_viewModel.GetSalesProfile(false);

            if ( salesGrid != null )
            {
               // With several columns, the sales column is the one tagged 0, or null if there is
               // none. With one column, that column is used whatever its tag. A profile with no
               // columns throws here, and the catch reports it.
               BranchColumn salesColumn = salesGrid.BranchColumns.Count > 1 ? salesGrid.BranchColumns.FirstOrDefault( c => c.BranchTag == 0 ) : salesGrid.BranchColumns[0];

               if ( salesColumn != null )
               {
                  // Only products that have a column with this tag are plotted, and each series
                  // reads that column.
                  tagSalesNode = salesGrid.ExportBranchTag;
                  // Products are taken from the sales profile's phase, not from the view model's
                  // phase.
                  List<FlowProductVM> fullGrids = m_viewModel.OwnerModel.GetProductsWithPhase( salesGrid.Phase );

                  foreach ( FlowProductVM grid in fullGrids )
                  {
                     BranchColumn valueColumn = grid.BranchColumns.FirstOrDefault( c => c.BranchTag == tagSalesNode );

                     if ( valueColumn != null )
                     {
                        listCaptionsSales.Add( valueColumn );
                        productGrids.Add( grid );

                        flowSeries = new Series
                                     {
                                        ChartType = m_viewModel.ChartTypeSeries,
                                        Name = grid.ProductName,
                                        BorderColor = Color.Black,
                                        BorderWidth = 1,
                                        YValueType = ChartValueType.Double,
                                        LegendText = grid.ProductName
                                     };

                        m_chart.Series.Add( flowSeries );
                     }
                  }

                  bLastPointFound = false;
                  List<FlowProductVM> combinedProductGrids = new List<FlowProductVM>();
                  combinedProductGrids.AddRange( productGrids );
                  combinedProductGrids.Add( salesGrid );

                  // The sales profile's own times are merged in, so product series also step at
                  // times where only the sales profile changes.
                  List<DateTime>   combinedEventTimes = FlowProductVM.GetCombinedEventTimesForProducts( combinedProductGrids );

                  int nSeriesCount = 0;
                  arrSeriesValues = new List<double?>();

                  // Slots start at 0 rather than null, so even the first point gets a step up from
                  // zero. A first event at X 0 adds (-0.00001, 0) before it.
                  for ( int nProduct = 0; nProduct < productGrids.Count; nProduct++ )
                  {
                     arrSeriesValues.Add( 0.0 );
                  }

                  foreach ( FlowProductVM product in productGrids )
                  {
                     flowSeries = m_chart.Series[ nSeriesCount ];

                     foreach ( DateTime currentRowDateTime in combinedEventTimes )
                     {
                        float currentRowTimeSpan = Utils.ConvertTime(m_nStartYear, currentRowDateTime);

                        if ( currentRowDateTime < m_dtStartOfLife )
                        {
                           currentRowTimeSpan = 0.0f;
                        }
                        else if (currentRowDateTime > m_dtEndOfLife)
                        {
                           continue;
                        }

                        else if (currentRowDateTime == m_dtEndOfLife)
                        {
                           bLastPointFound = true;
                        }

                        // A point is added at every event time here, with null when the product
                        // has no column or no value at that time.
                        double? valueDouble = null;

                        if ( listCaptionsSales[ nSeriesCount ] != null )
                        {
                           BranchValVM flowBranch = product.GetValueAtTimeForBranch( currentRowDateTime, listCaptionsSales[ nSeriesCount ] );

                           if ( flowBranch != null )
                           {
                              valueDouble = flowBranch.Value;
                           }
                        }

                        if ( arrSeriesValues[ nSeriesCount ] != null )
                        {
                           flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, arrSeriesValues[ nSeriesCount ] );
                        }

                        flowSeries.Points.AddXY( currentRowTimeSpan, valueDouble );
                        arrSeriesValues[ nSeriesCount ] = valueDouble != null ? (double)valueDouble : 0.0;
                     }

                     ++nSeriesCount;
                  }

                  // The count check holds because the sales line has not been added yet. Each
                  // product series is carried flat to the end when no event fell on it.
                  if ( !bLastPointFound && ( arrSeriesValues.Count == m_chart.Series.Count ) )
                  {
                     nSeriesCount = 0;

                     for ( ; nSeriesCount < m_chart.Series.Count; nSeriesCount++)
                     {
                        flowSeries = m_chart.Series[nSeriesCount];
                        flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[ nSeriesCount ] );
                     }
                  }

                  // Colours only the product series. The sales line added next sets its own black
                  // colour and width 2, and it always draws as a plain line whatever
                  // ChartTypeSeries says.
                  ApplySeriesColors();

                  flowSeries = new Series();
                  flowSeries.ChartType = SeriesChartType.Line;
                  flowSeries.Name        = "Sales Profile";
                  flowSeries.BorderColor = Color.Black;
                  flowSeries.Color       = Color.Black;
                  flowSeries.BorderWidth = 2;
                  flowSeries.YValueType  = ChartValueType.Double;
                  flowSeries.LegendText  = "Sales Profile";
                  m_chart.Series.Add( flowSeries );

                  bLastPointFound = false;
                  double? dSeriesValue = null;

                  foreach (DateTime currentRowDateTime in combinedEventTimes)
                  {
                     float currentRowTimeSpan = Utils.ConvertTime( m_nStartYear, currentRowDateTime );

                     if ( currentRowDateTime < m_dtStartOfLife )
                     {
                        currentRowTimeSpan = 0.0f;
                     }
                     else if ( currentRowDateTime > m_dtEndOfLife )
                     {
                        continue;
                     }
                     else if ( currentRowDateTime == m_dtEndOfLife )
                     {
                        bLastPointFound = true;
                     }

                     BranchValVM flowBranch = salesGrid.GetValueAtTimeForBranch( currentRowDateTime, salesColumn);

                     if ( flowBranch != null )
                     {
                        if ( dSeriesValue != null )
                        {
                           flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, (double)dSeriesValue );
                        }

                        flowSeries.Points.AddXY( currentRowTimeSpan, flowBranch.Value );
                        dSeriesValue = flowBranch.Value != null ? (double)flowBranch.Value : 0.0;
                     }
                  }

                  // The sales line is carried to the end of life only if it has at least one value
                  // and no event fell exactly on the end.
                  if ( !bLastPointFound && ( dSeriesValue != null ) )
                  {
                     flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), dSeriesValue );
                  }

                  if ( m_chart.Series.Count > 1 )
                  {
                     DisplayLegends();
                  }

                  // The Y title takes its units from the sales profile.
                  m_chartArea.AxisY.Title          = string.Format( "Volume ({0})", salesGrid.ReportingUnits );
                  m_chartArea.AxisY.Minimum        = 0;
                  m_chartArea.AxisY.Maximum        = Double.NaN;
                  m_chartArea.AxisX.Title          = "Time";
                  m_chartArea.AxisX.MajorTickMark.Interval = 1;
                  m_chartArea.AxisX.Minimum        = 0;
                  m_chartArea.AxisX.Maximum        = System.Math.Ceiling( m_fSystemLife );
                  m_chartArea.AxisX.CustomLabels.Clear();

                  for ( int i = 0; i < System.Math.Ceiling( m_fSystemLife ); i++ )
                  {
                     string strCaption  = ( i + m_nStartYear ).ToString();
                     float  fPosition   = i;
                     float  fPositionEnd = i + 1;
                     m_chartArea.AxisX.CustomLabels.Add( fPosition, fPositionEnd, strCaption );
                  }

                  m_chartArea.RecalculateAxesScale();
               }
            }
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }
      }

      /// <summary>
      /// Plots every product of the view model's primary phase from its tag 0 column, then overlays
      /// the view model's own first column as a thick black boost line. The view model itself is
      /// the profile grid and is merged into the event times. Product slots start at 0, so each
      /// series begins with a step up from zero, as in DrawSalesChart.
      /// </summary>
      protected void DrawBoostChart()
      {
         List<double?>       arrSeriesValues = new List<double?>();
         bool                bLastPointFound = false;
         Series              flowSeries      = null;
         List<FlowProductVM> productGrids    = new List<FlowProductVM>();
         List<BranchColumn>  listCaptionsSales = new List<BranchColumn>();
         FlowProductVM       salesGrid       = m_viewModel ;

         try
         {
            m_chart.Legends.Clear();
            m_chart.Series.Clear();

            // Products come from PrimaryPhase, not from Phase as in the phase chart.
            productGrids = m_viewModel.OwnerModel.GetProductsWithPhase( m_viewModel.PrimaryPhase );

            foreach ( FlowProductVM grid in productGrids )
            {
               flowSeries = new Series();
               flowSeries.ChartType   = m_viewModel.ChartTypeSeries;
               flowSeries.Name        = grid.ProductName;
               flowSeries.BorderColor = Color.Black;
               flowSeries.BorderWidth = 1;
               flowSeries.YValueType  = ChartValueType.Double;
               flowSeries.LegendText  = grid.ProductName;
               m_chart.Series.Add( flowSeries );
            }

            foreach ( FlowProductVM grid in productGrids )
            {
               // Stores each product's tag 0 column, or null when a product has none.
               listCaptionsSales.Add( grid.BranchColumns.FirstOrDefault( c => c.BranchTag == 0 ) );
            }

            bLastPointFound = false;

            List<FlowProductVM> combinedProductGrids = new List<FlowProductVM>();
            combinedProductGrids.AddRange( productGrids );
            // The view model is added to the merge so that the boost line's change times are
            // sampled too.
            combinedProductGrids.Add( salesGrid );

            List<DateTime>   combinedEventTimes = FlowProductVM.GetCombinedEventTimesForProducts( combinedProductGrids );

            int nSeriesCount = 0;
            arrSeriesValues = new List<double?>();

            for ( int nProduct = 0; nProduct < productGrids.Count; nProduct++ )
            {
               arrSeriesValues.Add( 0.0 );
            }

            foreach ( FlowProductVM product in productGrids )
            {
               flowSeries = m_chart.Series[ nSeriesCount ];

               foreach ( DateTime currentRowDateTime in combinedEventTimes )
               {
                  float currentRowTimeSpan = Utils.ConvertTime( m_nStartYear, currentRowDateTime );

                  if ( currentRowDateTime < m_dtStartOfLife )
                  {
                     currentRowTimeSpan = 0.0f;
                  }
                  else if ( currentRowDateTime > m_dtEndOfLife )
                  {
                     continue;
                  }
                  else if ( currentRowDateTime == m_dtEndOfLife )
                  {
                     bLastPointFound = true;
                  }

                  BranchValVM flowBranch = product.GetValueAtTimeForBranch( currentRowDateTime, listCaptionsSales[ nSeriesCount ] );
                  if ( flowBranch != null )
                  {
                     if ( arrSeriesValues[ nSeriesCount ] != null)
                     {
                        flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, arrSeriesValues[ nSeriesCount ] );
                     }

                     flowSeries.Points.AddXY( currentRowTimeSpan, flowBranch.Value );
                     arrSeriesValues[ nSeriesCount ] = flowBranch.Value != null ? (double)flowBranch.Value : 0.0;
                  }
               }

               ++nSeriesCount;
            }

            // The count check holds because the boost line is not added yet. Each product series
            // is closed at the end of life when no event fell on it.
            if ( !bLastPointFound && ( arrSeriesValues.Count == m_chart.Series.Count ) )
            {
               nSeriesCount = 0;

               for ( ; nSeriesCount < m_chart.Series.Count; nSeriesCount++ )
               {
                  flowSeries  = m_chart.Series[ nSeriesCount ];
                  flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[nSeriesCount] );
               }
            }

            // Colours the product series only. The boost line added next is black, width 2, and
            // drawn as a line.
            ApplySeriesColors();

            flowSeries = new Series();
            flowSeries.ChartType = SeriesChartType.Line;
            flowSeries.Name        = "Boost Profile";
            flowSeries.BorderColor = Color.Black;
            flowSeries.Color       = Color.Black;
            flowSeries.BorderWidth = 2;
            flowSeries.YValueType  = ChartValueType.Double;
            flowSeries.LegendText  = "Boost Profile";
            m_chart.Series.Add( flowSeries );

            bLastPointFound = false;
            Nullable<double> dSeriesValue = null;

            foreach ( DateTime currentRowDateTime in combinedEventTimes )
            {
               float currentRowTimeSpan = Utils.ConvertTime( m_nStartYear, currentRowDateTime );

               if ( currentRowDateTime < m_dtStartOfLife )
               {
                  currentRowTimeSpan = 0.0f;
               }
               else if ( currentRowDateTime > m_dtEndOfLife )
               {
                  continue;
               }
               else if (currentRowDateTime == m_dtEndOfLife)
               {
                  bLastPointFound = true;
               }

               // The boost line reads the view model's first column. A view model without columns
               // throws here, and the catch reports it.
               BranchValVM flowBranch = salesGrid.GetValueAtTimeForBranch( currentRowDateTime, salesGrid.BranchColumns[0] );
               if ( flowBranch != null )
               {
                  if ( dSeriesValue != null )
                  {
                     flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, (double)dSeriesValue );
                  }

                  flowSeries.Points.AddXY( currentRowTimeSpan, flowBranch.Value ) ;
                  dSeriesValue = flowBranch.Value != null ? (double)flowBranch.Value : 0.0;
               }
            }

            // The boost line is carried to the end of life only if it has a value and no event
            // fell on the end.
            if ( !bLastPointFound && ( dSeriesValue != null ) )
            {
               flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), dSeriesValue );
            }

            if ( m_chart.Series.Count > 1 )
            {
               DisplayLegends();
            }

            // Units for the Y title come from the view model.
            m_chartArea.AxisY.Title          = string.Format( "Volume ({0})", m_viewModel.ReportingUnits );
            m_chartArea.AxisY.Minimum        = 0;
            m_chartArea.AxisY.Maximum        = Double.NaN;
            m_chartArea.AxisX.Title          = "Time";
            m_chartArea.AxisX.MajorTickMark.Interval = 1;
            m_chartArea.AxisX.Minimum        = 0;
            m_chartArea.AxisX.Maximum        = System.Math.Ceiling( m_fSystemLife );
            m_chartArea.AxisX.CustomLabels.Clear();

            for ( int i = 0; i < System.Math.Ceiling( m_fSystemLife ); i++ )
            {
               string strCaption  = ( i + m_nStartYear ).ToString();
               float  fPosition   = i;
               float  fPositionEnd = i + 1;
               m_chartArea.AxisX.CustomLabels.Add( fPosition, fPositionEnd, strCaption );
            }

            m_chartArea.RecalculateAxesScale();
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }
      }

      /// <summary>
      /// Adds one legend docked on the right that lists the series in a column, with bold Arial
      /// text and no background or border. The draw methods clear legends before drawing, so only
      /// one legend is present at a time.
      /// </summary>
      protected void DisplayLegends()
      {
         Legend   currentLegend = new System.Windows.Forms.DataVisualization.Charting.Legend();

         currentLegend.Font              = new System.Drawing.Font( "Arial", 10F, System.Drawing.FontStyle.Bold );
         currentLegend.BackColor         = Color.Transparent;
         currentLegend.BorderColor       = Color.Transparent;
         currentLegend.Name              = "Default";
         currentLegend.IsTextAutoFit     = true;
         currentLegend.IsEquallySpacedItems = false;
         currentLegend.Docking           = System.Windows.Forms.DataVisualization.Charting.Docking.Right;

         // Docking is set to Right just above, so the column layout applies. The row layout is
         // used only if that docking is changed to top or bottom.
         if (currentLegend.Docking == Docking.Left || currentLegend.Docking == Docking.Right)
         {
            currentLegend.Alignment = StringAlignment.Near;
            currentLegend.LegendStyle = System.Windows.Forms.DataVisualization.Charting.LegendStyle.Column;
         }
         else
         {
            currentLegend.Alignment = StringAlignment.Center;
            currentLegend.LegendStyle = System.Windows.Forms.DataVisualization.Charting.LegendStyle.Row;
         }

         m_chart.Legends.Add( currentLegend );
         currentLegend.Enabled = true;
      }

      /// <summary>
      /// Plots every product of the view model's phase from its tag 0 column, like the no-stream
      /// case of DrawProductChart, but writes a point at every event time, using 0 when a product
      /// has no value there. Every series sees the same event list with the same skips, so all
      /// series get the same number of points and need no padding.
      /// </summary>
      protected void DrawPhaseChart()
      {
         List<double?>       arrSeriesValues = new List<double?>();
         Series              flowSeries      = null;
         bool                bLastPointFound = false;
         List<BranchColumn>  listCaptionsSales = new List<BranchColumn>();

         try
         {
            m_chart.Legends.Clear();
            m_chart.Series.Clear();

            m_lblPotential.Text = "";
            List<FlowProductVM> productGrids = m_viewModel.OwnerModel.GetProductsWithPhase( m_viewModel.Phase );

            foreach ( FlowProductVM product in productGrids )
            {
               flowSeries = new Series();
               flowSeries.ChartType   = m_viewModel.ChartTypeSeries;
               flowSeries.Name        = product.ProductName;
               flowSeries.BorderColor = Color.Black;
               flowSeries.BorderWidth = 1;
               flowSeries.YValueType  = ChartValueType.Double;
               flowSeries.LegendText  = product.ProductName;
               m_chart.Series.Add( flowSeries );

               // Null when a product has no tag 0 column; that null is passed on unchanged.
               listCaptionsSales.Add( product.BranchColumns.FirstOrDefault( c => c.BranchTag == 0 ) );

               if ( m_chart.Series.Count == 1 )
               {
                  m_chartArea.AxisY.Title = string.Format( "Volume ({0})", product.ReportingUnits );
               }
            }

            List<DateTime>   combinedEventTimes = FlowProductVM.GetCombinedEventTimesForProducts(productGrids);

            bLastPointFound = false;
            int nSeriesCount = 0;
            arrSeriesValues = new List<double?>();

            for ( int nSeries = 0; nSeries < productGrids.Count; nSeries++ )
            {
               arrSeriesValues.Add( null );
            }

            foreach ( FlowProductVM product in productGrids )
            {
               flowSeries  = m_chart.Series[ nSeriesCount ];

               foreach ( DateTime currentRowDateTime in combinedEventTimes )
               {
                  float currentRowTimeSpan = Utils.ConvertTime(m_nStartYear, currentRowDateTime);

                  if ( currentRowDateTime < m_dtStartOfLife )
                  {
                     currentRowTimeSpan = 0.0f;
                  }
                  else if ( currentRowDateTime > m_dtEndOfLife )
                  {
                     continue;
                  }
                  else if ( currentRowDateTime == m_dtEndOfLife )
                  {
                     bLastPointFound = true;
                  }

                  BranchValVM flowBranch = product.GetValueAtTimeForBranch( currentRowDateTime, listCaptionsSales[ nSeriesCount ] );
                  // Defaults to 0 so that a missing value still plots. A found cell with a null
                  // value plots null and is remembered as 0.
                  Nullable<double> val = new Nullable<double>( 0.0 );

                  if ( flowBranch != null )
                  {
                     val = flowBranch.Value;
                  }

                  if ( arrSeriesValues[ nSeriesCount ] != null )
                  {
                     flowSeries.Points.AddXY( currentRowTimeSpan - kEpsilon, arrSeriesValues[ nSeriesCount ] );
                  }

                  flowSeries.Points.AddXY( currentRowTimeSpan, val );
                  arrSeriesValues[ nSeriesCount ] = val != null ? (double)val : 0.0;
               }

               ++nSeriesCount;
            }

            // Closes each series at the end of life when no event fell exactly on it.
            if ( !bLastPointFound && ( arrSeriesValues.Count == m_chart.Series.Count ) )
            {
               nSeriesCount = 0;

               for ( ; nSeriesCount < m_chart.Series.Count; nSeriesCount++)
               {
                     flowSeries = m_chart.Series[nSeriesCount];
                     flowSeries.Points.AddXY( Utils.ConvertTime( m_nStartYear, m_dtEndOfLife ), arrSeriesValues[ nSeriesCount ] );
               }
            }

            if ( m_chart.Series.Count > 1 )
            {
               DisplayLegends();
            }

            m_chartArea.AxisY.Minimum = 0;
            m_chartArea.AxisY.Maximum = Double.NaN;
            m_chartArea.AxisX.Title   = "Time";
            m_chartArea.AxisX.MajorTickMark.Interval = 1;
            m_chartArea.AxisX.Minimum = 0;
            m_chartArea.AxisX.Maximum = System.Math.Ceiling( m_fSystemLife );
            m_chartArea.AxisX.CustomLabels.Clear();

            for ( int i = 0; i < System.Math.Ceiling( m_fSystemLife ); i++ )
            {
               string strCaption   = ( i + m_nStartYear ).ToString();
               float  fPosition    = i ;
               float  fPositionEnd = i + 1;
               m_chartArea.AxisX.CustomLabels.Add( fPosition, fPositionEnd, strCaption );
            }

            m_chartArea.RecalculateAxesScale();
            // Colours are applied after the axes are set and before the refresh, so each series
            // gets its palette colour by position.
            ApplySeriesColors();
            m_chart.Refresh();
         }
         catch ( System.Exception x )
         {
            System.Diagnostics.Trace.WriteLine( x.Message + x.StackTrace );
            System.Windows.Forms.MessageBox.Show( x.Message, FlowGrid.FlowGridCtrl.ProductName );
         }
      }

      /// <summary>
      /// Redraws the chart for the current view model. InitializeGraph runs first, then the table
      /// ID picks the layout: eNetActualCap draws the sales chart, eNetMaxCap the boost chart,
      /// eNormalCapPhaseOne and eNormalCapPhaseTwo the phase chart, and any other table the product
      /// chart. A null view model throws at the ID check, and the catch reports it.
      /// </summary>
      public void RebuildChart()
      {
         try
         {
            // Must come first, because the draw methods write axis settings into the chart area
            // created here.
            InitializeGraph();

            if ( FlowProductVM.CapTableID.eNetActualCap == m_viewModel.TableID ) 
            {
               DrawSalesChart();
            }
            else if ( FlowProductVM.CapTableID.eNetMaxCap == m_viewModel.TableID ) 
            {
               DrawBoostChart();
            }
            else if ( ( FlowProductVM.CapTableID.eNormalCapPhaseOne == m_viewModel.TableID ) ||
                      ( FlowProductVM.CapTableID.eNormalCapPhaseTwo == m_viewModel.TableID ) )
            {
               DrawPhaseChart();
            }
            else
            {
               DrawProductChart();
            }
         }
         catch ( System.Exception x )
         {
            Trace.WriteLine( x.Message + x.StackTrace );
            MessageBox.Show( x.Message, FlowGridCtrl.ProductName );
         }
         return;
      }

      /// <summary>
      /// On resize, sets the scroll panel's minimum scroll area to the control's size, then
      /// repaints the panel, its children and the chart.
      /// </summary>
      private void FlowProductWFChartUC_Resize(object sender, System.EventArgs e)
      {
         try
         {
            m_panelScrollArea.AutoScrollMinSize = this.Size;
            m_panelScrollArea.Invalidate(true);
            m_chart.Refresh();
         }
         catch (System.Exception x)
         {
            System.Diagnostics.Trace.WriteLine(x.Message + x.StackTrace);
            System.Windows.Forms.MessageBox.Show(x.Message, FlowGrid.FlowGridCtrl.ProductName);
         }
      }
   }
}
