// Stand-in for the results viewer component (CYLATRO.ResultsViewer), outside code that the host's
// results views site and whose objects the host keeps in handle slots; it is not part of this suite.
// Only the members the host's managed half (008/017) calls.
using System.Windows.Forms;

namespace CYLATRO.ResultsViewer
{
    /// <summary>
    /// The Windows Forms control a CResultsViewerView hosts; the viewer's views are shown in it.
    /// </summary>
    public class ViewCollection : Control
    {
    }
}
