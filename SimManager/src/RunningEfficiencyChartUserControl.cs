/*
 * The WinForms control that BatchRunView hosts: it holds the running efficiency chart, which the
 * view hands to its BatchRunViewModel.
 */
using System.Windows.Forms;
using SimManager.WindowsForms;

namespace SimManager.View
{
  public class RunningEfficiencyChartUserControl : UserControl
  {
    protected GraphRunningEfficiency m_chart;

    public RunningEfficiencyChartUserControl()
    {
      m_chart = new GraphRunningEfficiency();
      m_chart.Dock = DockStyle.Fill;
      Controls.Add(m_chart);
    }

    public GraphRunningEfficiency Chart
    {
      get { return m_chart; }
    }
  }
}
