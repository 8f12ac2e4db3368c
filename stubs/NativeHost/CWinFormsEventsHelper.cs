// Stand-in for the MFC Windows Forms events helper (afxwinforms): the managed object a native
// CWinFormsControlSite holds through a GCHandle, keeping the hosted control in m_pControl.
using System.Windows.Forms;

namespace Microsoft.VisualC.MFC
{
    public class CWinFormsEventsHelper
    {
        /// <summary>The hosted Windows Forms control, read by the site's control getters.</summary>
        public Control m_pControl;
    }
}
