/*
 * Tray icon operations the controller uses: changing icon, tooltip, menu and balloon title,
 * showing balloons, showing and releasing the icon, and double-click notification.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarriVel.Keypad.Controller {
	public interface KeypadTrayIcon {
		event EventHandler	DoubleClick;

		void	ChangeIcon( Icon icon );

		void	ChangeToolTip( string message );

		void	ChangeContextMenu( ContextMenu menu );

		void	ShowBalloon( string message, ToolTipIcon iconType );

		void	ChangeBalloonTipTitle( string title );

		void	Release();
		void	Show();
	}
}
