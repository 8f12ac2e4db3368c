/*
 * A professional tool strip renderer that draws everything as normal except the tool strip border.
 */
namespace ToolBoxCtrl
{
	using System.Windows.Forms;

	public class CustomToolStripRenderer : ToolStripProfessionalRenderer 
	{
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			// do nothing
		}
	}
}
