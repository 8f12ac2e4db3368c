/*
 * Right-click menu for a chart control that offers Copy, Save As, Print and Properties commands.
 * Each click handler reads the chart from SourceControl at click time, so the menu acts on
 * whichever Chart opened it. Copy and Save As render the chart image and report any exception in
 * an error message box. Properties is passed to the assigned view model, which is also asked each
 * time the menu pops up whether that item should be enabled.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FlowGrid.ViewModel;

namespace FlowGrid.View
{
        
	/// <summary>
	/// Context menu for a chart: copy, save, print and properties.
	/// </summary>
	public class GraphContextMenu : ContextMenu
	{
        private MenuItem m_miCopy;
        private MenuItem m_miSaveAs;
        private MenuItem m_miPrint;
        private MenuItem m_miProperties;
        
        /// <summary>
        /// Optional; while it is null the Properties item stays disabled and clicking it does
        /// nothing.
        /// </summary>
        private FlowProductVM m_viewModel;
        public FlowProductVM ViewModel
        {
            get { return m_viewModel; }
            set { m_viewModel = value; }
        }
        
		public GraphContextMenu() : base()
		{
            InitializeMenu();
		}

        /// <summary>
        /// Initialize menu structure.
        /// </summary>
        protected void InitializeMenu()
        {
            m_miCopy = new MenuItem();
            m_miCopy.Index = 0;
            m_miCopy.Text = "&Copy";
            m_miCopy.Click += new EventHandler(m_miCopy_Click);
            m_miSaveAs = new MenuItem();
            m_miSaveAs.Index = 1;
            m_miSaveAs.Text = "&Save As";
            m_miSaveAs.Click += new EventHandler(m_miSaveAs_Click);
            m_miPrint = new MenuItem();
            m_miPrint.Index = 2;
            m_miPrint.Text = "&Print";
            m_miPrint.Click += new EventHandler(m_miPrint_Click);
            m_miProperties = new MenuItem();
            m_miProperties.Index = 3;
            m_miProperties.Text = "P&roperties";
            m_miProperties.Click += new EventHandler(m_miProperties_Click);
            // The Index values set above match the order of this array: Copy, Save As, Print,
            // Properties.
            this.MenuItems.AddRange(new MenuItem[] { m_miCopy, m_miSaveAs, m_miPrint, m_miProperties });
            // Popup fires just before the menu is shown, so whether Properties is enabled is
            // decided again on every open and not fixed at construction.
            this.Popup += new EventHandler(GraphContextMenu_Popup);
        }

        private void GraphContextMenu_Popup(object sender, EventArgs e)
        {
            // Starts as disabled so that a menu with no view model never offers Properties.
            bool bEnable = false;
            if (m_viewModel != null)
            {
                bEnable = m_viewModel.CanProperties();
            }
            m_miProperties.Enabled = bEnable;
        }

        /// <summary>
        /// Copy this chart to clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_miCopy_Click(object sender, EventArgs e)
        {
            MemoryStream streamPng = null;
            DataObject oData = new DataObject();

            Chart oChart = null;
            try
            {
                // SourceControl is the control the menu was opened on; if it is not a Chart, the
                // click does nothing.
                oChart = SourceControl as Chart;
                if (oChart != null)
                {
                    // save as png
                    streamPng = new MemoryStream();
                    oChart.SaveImage(streamPng, ImageFormat.Png);

                    // prepare data object with png image and set in clipboard
                    DataObject oDataObject = new DataObject();
                    // The PNG bytes are stored under the "PNG" format name with autoConvert false,
                    // so no other formats are derived from them.
                    oDataObject.SetData("PNG", false, streamPng);

                    // With copy set to false, the data is not kept on the clipboard once the
                    // application exits.
                    Clipboard.SetDataObject(oDataObject, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to copy the chart: " + ex.Message, "Copy", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save the chart image to a file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_miSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog oFileDialog = null;
            ChartImageFormat eType;

            Chart oChart = null;
            try
            {
                oChart = SourceControl as Chart;
                if (oChart != null)
                {
                    oFileDialog = new SaveFileDialog();
                    oFileDialog.Filter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|EMF (*.emf)|*.emf|PNG (*.png)|*.png|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
                    // FilterIndex is 1-based, so 2 preselects the JPEG filter.
                    oFileDialog.FilterIndex = 2;
                    oFileDialog.RestoreDirectory = true;
                    if (oFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // Bmp is the fallback: a name that matches none of the endings below, such
                        // as "chart.jpeg", is saved as a bitmap.
                        eType = ChartImageFormat.Bmp;
                        // The check ignores case, so "Chart.PNG" still selects Png further down.
                        if (oFileDialog.FileName.EndsWith("bmp", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Bmp;
                        }
                        else if (oFileDialog.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Jpeg;
                        }
                        else if (oFileDialog.FileName.EndsWith("emf", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Emf;
                        }
                        else if (oFileDialog.FileName.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Gif;
                        }
                        else if (oFileDialog.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Png;
                        }
                        else if (oFileDialog.FileName.EndsWith("tif", StringComparison.OrdinalIgnoreCase))
                        {
                            eType = ChartImageFormat.Tiff;
                        }
                        oChart.SaveImage(oFileDialog.FileName, eType);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to save the chart: " + ex.Message, "Save As", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Print out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_miPrint_Click(object sender, EventArgs e)
        {
            Chart oChart = null;
            oChart = SourceControl as Chart;
            if (oChart != null)
            {
                // Landscape is set before every print and overrides any earlier orientation on
                // this chart's print document.
                oChart.Printing.PrintDocument.DefaultPageSettings.Landscape = true;
                // Passing true shows the print dialog before printing.
                oChart.Printing.Print(true);
            }
        }

        /// <summary>
        /// Launches the graph properties dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_miProperties_Click(object sender, EventArgs e)
        {
            if (m_viewModel != null)
            {
                // The popup handler already disables this item without a view model, and this
                // check covers a click that still arrives with none set.
                m_viewModel.Properties();
            }
        }
	}
}
