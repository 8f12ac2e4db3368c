/*
 * Declares an entry point in the native ResultsViewerInvoker.dll that takes a results database
 * path and returns a bool.
 */
using System.Runtime.InteropServices;

namespace CYLATRO.SimulatorManager
{
    public class ResultsViewerInvoker
    {
        [DllImport("ResultsViewerInvoker.dll", SetLastError = true)]
        public static extern bool OpenResultsDatabase(string strResultsDatabase);
    }
}
