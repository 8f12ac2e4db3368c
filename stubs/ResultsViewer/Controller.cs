// Stand-in for the results viewer component (CYLATRO.ResultsViewer), outside code that the host's
// results views site and whose objects the host keeps in handle slots; it is not part of this suite.
// Only the members the host's managed half (008/017) calls.
using System;

namespace CYLATRO.ResultsViewer
{
    /// <summary>
    /// Drives the results viewer that a CResultsViewerView hosts: it shows one of the viewer's views
    /// in the hosted ViewCollection and tells the host when the pane header text changes or when the
    /// viewer needs the host (publishing).
    /// </summary>
    public class Controller : IDisposable
    {
        /// <summary>The views the host selects through CDocFrame view types 7, 8 and 9.</summary>
        public enum ViewType
        {
            Bar = 0,
            Time = 1,
            ComprehensiveView = 2,
        }

        public delegate void PaneHeaderTextUpdatedEventHandler(object sender, EventArgs e);
        public delegate void ResultsViewerRequestEventHandler(object sender, EventArgs e);

        public event PaneHeaderTextUpdatedEventHandler PaneHeaderTextUpdatedEvent;
        public event ResultsViewerRequestEventHandler ResultsViewerRequestEvent;

        private ViewCollection m_viewCollection;
        private ViewType m_displayedView = ViewType.Bar;
        private bool m_bDisplayCalendarFormat;

        public Controller(ViewCollection viewCollection, MainForm mainForm)
        {
            m_viewCollection = viewCollection;
        }

        /// <summary>The host view's window.</summary>
        public IntPtr Win32Hwnd { get; set; }

        public bool IsDisplayingCalendarFormat()
        {
            return m_bDisplayCalendarFormat;
        }

        /// <summary>
        /// Shows the given view; the pane header then names another view, so the host is told.
        /// </summary>
        public void SetDisplayedView(ViewType viewType, bool bRefresh)
        {
            m_displayedView = viewType;
            if (bRefresh)
            {
                m_viewCollection.Refresh();
            }
            PaneHeaderTextUpdatedEvent?.Invoke(this, EventArgs.Empty);
        }

        public void SetDisplayCalendarFormat(bool bDisplayCalendarFormat)
        {
            m_bDisplayCalendarFormat = bDisplayCalendarFormat;
        }

        /// <summary>Publishing goes through the host, so the request is handed to it.</summary>
        public void OnFilePublish()
        {
            ResultsViewerRequestEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            m_viewCollection.Dispose();
        }
    }
}
