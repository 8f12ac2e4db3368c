// Stand-in for the results viewer component (CYLATRO.ResultsViewer), outside code that the host's
// results views site and whose objects the host keeps in handle slots; it is not part of this suite.
// Only the members the host's managed half (008/017) calls.
using System.Windows.Forms;

namespace CYLATRO.ResultsViewer
{
    /// <summary>
    /// The viewer's own window when it runs outside a host; a hosted viewer has none (the host passes null).
    /// </summary>
    public class MainForm : Form
    {
    }
}
