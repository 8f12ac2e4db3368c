using System.Windows.Forms;

namespace CYLATRO.ResultsViewer
{
    /// <summary>
    /// The viewer's own window when it runs outside a host; a hosted viewer has none (the host passes null).
    /// </summary>
    internal class MainForm : Form
    {
    }
}
