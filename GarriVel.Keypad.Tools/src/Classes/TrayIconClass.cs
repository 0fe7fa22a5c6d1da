namespace GarriVel.Keypad.Tools.Classes
{
    /// <summary>The Command Center tools' tray icon, with the balloon title set by a call.</summary>
    public class TrayIconClass : CommandCenter.Tools.Classes.TrayIcon, TrayIcon
    {
        public void ChangeBalloonTipTitle(string title)
        {
            BalloonTipTitle = title;
        }
    }
}
