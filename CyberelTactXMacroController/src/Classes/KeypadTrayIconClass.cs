/*
 * Adapts a TrayIcon to the KeypadTrayIcon interface: each method forwards to the wrapped Icon, and
 * double-clicks on it are re-raised as this object's DoubleClick event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarriVel.Keypad.Tools;

namespace GarriVel.Keypad.Controller.Classes
{
    public class KeypadTrayIconClass : KeypadTrayIcon
    {
        private TrayIcon icon;

        public TrayIcon Icon
        {
            get { return icon; }

            // Setting Icon attaches the forwarding handler to the new TrayIcon; it must be set
            // before any other member is called, since each one uses Icon.
            set
            {
                icon = value;
                icon.DoubleClick += iconDoubleClick;
            }
        }

        public void ChangeIcon( Icon icon )
        {
            Icon.ChangeIcon( icon);
        }

        public void ChangeToolTip( string message )
        {
            Icon.ChangeToolTip( message );
        }

        public void ChangeContextMenu( ContextMenu menu )
        {
            Icon.ChangeContextMenu( menu );
        }

        public void ShowBalloon( string message, ToolTipIcon iconType )
        {
            Icon.ShowBalloon( message, iconType );
        }

        public void ChangeBalloonTipTitle( string title )
        {
            Icon.ChangeBalloonTipTitle( title );
        }

        public void Show()
        {
            Icon.Show();
        }

        public void Release()
        {
            Icon.Release();
        }

        public event EventHandler DoubleClick;

        /// <summary>
        /// The inner icon's sender is passed on unchanged.
        /// </summary>
        private void iconDoubleClick( object sender, EventArgs e )
        {
            if( DoubleClick != null )
            {
                DoubleClick( sender,e );
            }
        }
    }
}
