namespace GarriVel.ThermalControls.Controller.Classes
{
    #region Usings

    using System;
    using System.Drawing;
    using System.Reflection;
    using GarriVel.CommandCenter.Tools.Classes;

    #endregion

    /// <summary>
    /// Thermal Control notification icon container class 
    /// </summary>
    public class ThermalControlsTrayIcon
    {
        #region Fields

        /// <summary>
        /// Thermal Control tray icon instance
        /// </summary>
        public static readonly TrayIcon Icon;

        #endregion

        #region Events

        /// <summary>
        /// Backing delegate for the public DoubleClick event. Subscribers attach here, and
        /// Icon_DoubleClick forwards the TrayIcon's own sender and args to them. It is null while
        /// nobody is subscribed.
        /// </summary>
        private static EventHandler doubleClick;

        /// <summary>
        /// Raised when user doubleclick tray icon area
        /// </summary>
        public static event EventHandler DoubleClick
        {
            add { doubleClick += value; }
            remove { doubleClick -= value; }
        }

        private static EventHandler click;

        /// <summary>
        /// Raised when user click tray icon area
        /// </summary>
        public static event EventHandler Click
        {
            add { click += value; }
            remove { click -= value; }
        }

        /// <summary>
        /// Initializes the <see cref="ThermalControlsTrayIcon"/> class.
        /// </summary>
        static ThermalControlsTrayIcon()
        {
            // The static constructor runs once, before the first use of any static member, so Icon
            // is always built and wired before ChangeIcon, Show or Release can reach it.
            Icon = new TrayIcon();
            Icon.DoubleClick += Icon_DoubleClick;
            Icon.Click += Icon_Click;
            Icon.BallonClickedText = Properties.Resources.ControllerCommunicationErrorInfo;
            // If the embedded image is missing, loading it fails inside the static constructor.
            // Every later use of this class then throws TypeInitializationException.
            Icon.ChangeIcon(readIconFromResources("ThermalControls"));
            Icon.BalloonTipTitle = Properties.Resources.ControllerName;
            Icon.ChangeToolTip(Properties.Resources.ControllerName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Changes the icon bitmap.
        /// </summary>
        /// <param name="icon">The icon to show.</param>
        public static void ChangeIcon(Icon icon)
        {
            Icon.ChangeIcon(icon);
        }

        /// <summary>
        /// Changes the tool tip.
        /// </summary>
        /// <param name="message">The text to be shown in the tool tip</param>
        public static void ChangeToolTip(string message)
        {
            Icon.ChangeToolTip(message);
        }

        /// <summary>
        /// Shows the tray icon.
        /// </summary>
        public static void Show()
        {
            Icon.Show();
        }

        /// <summary>
        /// Removes the tray icon from the taskbar.
        /// </summary>
        public static void Release()
        {
            Icon.Release();
        }

        /// <summary>
        /// Loads an icon from resources.
        /// </summary>
        /// <param name="imageName">The name of the icon.</param>
        /// <returns>Icon object</returns>
        private static Icon readIconFromResources(string imageName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Manifest resource names are case-sensitive and combine the default namespace, folder
            // and file name. For example, "ThermalControls" becomes
            // "GarriVel.ThermalControls.Controller.Images.ThermalControls.png".
            string path = string.Format("GarriVel.ThermalControls.Controller.Images.{0}.png", imageName);
            Bitmap bitmap = new Bitmap(assembly.GetManifestResourceStream(path));
            return System.Drawing.Icon.FromHandle(bitmap.GetHicon());
        }

        /// <summary>
        /// Handles the DoubleClick event of the Icon control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void Icon_DoubleClick(object sender, EventArgs e)
        {
            // Skipped when there are no subscribers, because invoking a null delegate throws.
            if (doubleClick != null)
            {
                doubleClick(sender, e);
            }
        }

        /// <summary>
        /// Handles the Click event of the Icon control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void Icon_Click(object sender, EventArgs e)
        {
            if (click != null)
            {
                click(sender, e);
            }
        }

        #endregion
    }
}
