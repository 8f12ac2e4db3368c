using System.Windows.Forms;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Summary description for CustomMsgs.
	/// These constants are the WM_USER custom messages that this
	/// dll will use to communicate internally. As long as the parent applications
	/// don't use the same constants for outbound WM_USER messages, they can also
	/// be intercepted by this dll.
	/// </summary>
	public class CustomMsgs
	{
		/// <summary>
		/// WM_USER is 0x0400, so this message is WM_USER + 2 (0x0402); any other custom message
		/// here must keep clear of values the parent applications send.
		/// </summary>
		public const int WM_USER_INITIALIZE = 0x0400 + 0x0002;

	}	// End of Class
} // End of Namespace
