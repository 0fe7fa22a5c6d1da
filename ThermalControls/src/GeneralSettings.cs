using System.ComponentModel;
using System.IO;
using System.Windows;
using GarriVel.CommandCenter.Tools.Classes;

namespace GarriVel.ThermalControls.App
{
    /// <summary>Where the plug-in runs: in a designer, and the thermal controller it starts beside it.</summary>
    public static class GeneralSettings
    {
        public const string ControllerName = "ThermalController.exe";

        public static bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        public static string ControllerFullName
        {
            get { return Path.Combine(ApplicationSettings.StartupPath, ControllerName); }
        }
    }
}
