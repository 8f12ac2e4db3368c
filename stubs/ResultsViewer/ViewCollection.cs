using System.Windows.Forms;

namespace CYLATRO.ResultsViewer
{
    /// <summary>
    /// The Windows Forms control a CResultsViewerView hosts; the viewer's views are shown in it.
    /// </summary>
    internal class ViewCollection : Control
    {
    }
}
