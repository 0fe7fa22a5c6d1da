using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// The lighting programs' settings, kept in HKCU SOFTWARE\Cyberel\Cyberel GalraLix (GoDark is
    /// 17 in its low byte while dark, as the keypad reads it).
    /// </summary>
    public static class ApplicationSettings
    {
        public const string RegistryPath = @"SOFTWARE\Cyberel\Cyberel GalraLix";
        private const int GO_DARK_ON = 17;

        public static string ProductName
        {
            get { return "Cyberel GalraLix"; }
        }

        public static string StartupPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static string MyDocumentsPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        public static string ControllerFullName
        {
            get { return Path.Combine(StartupPath, "CyberelGalraLixController.exe"); }
        }

        public static CultureInfo CurrentUICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        public static bool IsInDesignMode
        {
            get { return GarriVel.Tools.Classes.DesignerProperties.IsInDesignMode; }
        }

        /// <summary>The full name of the theme the controller applies; empty when none.</summary>
        public static string ActiveTheme
        {
            get { return read("ActiveTheme", "") as string ?? ""; }
            set { write("ActiveTheme", value ?? ""); }
        }

        public static bool ShowGettingStartedDialog
        {
            get { return readInt("ShowGettingStartedDialog", 1) != 0; }
            set { write("ShowGettingStartedDialog", value ? 1 : 0); }
        }

        public static bool Disabled
        {
            get { return readInt("Disabled", 0) != 0; }
            set { write("Disabled", value ? 1 : 0); }
        }

        public static bool GoDarkModeActive
        {
            get { return (readInt("GoDark", 0) & 0xFF) == GO_DARK_ON; }
            set { write("GoDark", value ? GO_DARK_ON : 0); }
        }

        public static bool EnableAPIAccess
        {
            get { return readInt("EnableAPIAccess", 1) != 0; }
            set { write("EnableAPIAccess", value ? 1 : 0); }
        }

        public static bool IncludeFixedZonesInGoDark
        {
            get { return readInt("IncludeFixedZonesInGoDark", 0) != 0; }
            set { write("IncludeFixedZonesInGoDark", value ? 1 : 0); }
        }

        public static DimLigths DimLigths
        {
            get { return (DimLigths)readInt("DimLigths", 0); }
            set { write("DimLigths", (int)value); }
        }

        private static int readInt(string name, int defaultValue)
        {
            object value = read(name, defaultValue);
            return value is int ? (int)value : defaultValue;
        }

        private static object read(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath, false))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        private static void write(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                key.SetValue(name, value);
            }
        }
    }

    /// <summary>Writes the lighting programs' log lines to the trace listeners.</summary>
    public static class LogManager
    {
        public static void Log(LogLevel level, string source, string message)
        {
            Trace.WriteLine(string.Format("{0:s} {1} [{2}] {3}", DateTime.Now, level, source, message));
        }

        public static void LogException(Exception e)
        {
            Log(LogLevel.Error, e.Source ?? "", e.ToString());
        }
    }

    /// <summary>The shared named event (GarriVelTools), under the lighting tools' namespace.</summary>
    public class NamedEvent : GarriVel.Tools.Classes.NamedEvent
    {
        public NamedEvent(string name, bool manualReset, bool create)
            : base(name, manualReset, create)
        {
        }
    }
}
