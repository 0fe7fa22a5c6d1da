/*
 * Shows no balloons and clears the context menu, though TrayIcon still hooks its click events
 * during that call.
 */
using System.Windows.Forms;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class LiteTrayIconOperations : TrayIconOperations
	{
		public TrayIcon Icon
		{
			private get; 
			set;
		}

		public void ShowBalloon(string msg, ToolTipIcon iconType)
		{
		}

		public void ChangeContextMenu(ContextMenu menu)
		{
			Icon.ChangeContextMenu(null);
		}
	}
}
