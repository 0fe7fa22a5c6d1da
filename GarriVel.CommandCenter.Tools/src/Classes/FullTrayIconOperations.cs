/*
 * Passes balloon and context-menu requests straight to the assigned TrayIcon, which must be set
 * before either call.
 */
using System.Windows.Forms;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class FullTrayIconOperations : TrayIconOperations
	{
		public TrayIcon Icon
		{
			private get;
			set;
		}
		
		public void ShowBalloon(string msg, ToolTipIcon iconType)
		{
			Icon.ShowBalloon(msg, iconType);
		}

		public void ChangeContextMenu(ContextMenu menu)
		{
			Icon.ChangeContextMenu(menu);			
		}
	}
}
