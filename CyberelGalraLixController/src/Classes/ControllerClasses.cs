using System;
using System.Drawing;
using System.Reflection;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Controller.Classes
{
    /// <summary>Tells the editor (CyberelGalraLixEditor) what the controller did, through the named events it waits on.</summary>
    public class ControllerStatusEventManager
    {
        public void Loaded()
        {
            new NamedEvent("UPDATE_CONTROLLER_LOADED", false, false).Set();
        }

        public void QuickChangeActiveThemeSet()
        {
            new NamedEvent("UPDATE_QUICKCHANGE_ACTIVETHEME_SET", false, false).Set();
        }
    }

    /// <summary>The controller's one tray icon (GarriVel.CommandCenter.Tools's TrayIcon).</summary>
    public static class GalraLixTrayIcon
    {
        private static readonly TrayIcon icon = new TrayIcon { BalloonTipTitle = GalraLix.Tools.ApplicationSettings.ProductName };

        public static TrayIcon Icon
        {
            get { return icon; }
        }

        public static event EventHandler DoubleClick
        {
            add { icon.DoubleClick += value; }
            remove { icon.DoubleClick -= value; }
        }

        public static void ChangeIcon(Icon image)
        {
            icon.ChangeIcon(image);
        }

        public static void ChangeToolTip(string text)
        {
            icon.ChangeToolTip(text);
        }

        public static void Show()
        {
            icon.Show();
        }

        public static void Release()
        {
            icon.Release();
        }
    }

    /// <summary>The tray icons, embedded in the controller (Media/*.ico).</summary>
    public static class ImagesLoader
    {
        private static Icon on, off;

        public static Icon AlienONIcon
        {
            get { return on ?? (on = load("AlienON.ico")); }
        }

        public static Icon AlienOFFIcon
        {
            get { return off ?? (off = load("AlienOFF.ico")); }
        }

        private static Icon load(string name)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarriVel.GalraLix.Controller.Media." + name))
            {
                return new Icon(stream);
            }
        }
    }
}
