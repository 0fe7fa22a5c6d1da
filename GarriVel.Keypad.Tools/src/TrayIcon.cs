using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarriVel.Keypad.Tools
{
    public interface TrayIcon
    {
        event EventHandler DoubleClick;

        void ChangeIcon(Icon icon);
        void ChangeToolTip(string message);
        void ChangeContextMenu(ContextMenu menu);
        void ShowBalloon(string message, ToolTipIcon iconType);
        void ChangeBalloonTipTitle(string title);
        void Show();
        void Release();
    }

    public interface ImagesLoader
    {
        Icon LoadIcon(string resourceName);
    }
}
