using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.ModelResources;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// Loads, saves and makes active the themes: the user's .ath files and the read-only
    /// predefined .apt files, both the XML of a ThemeDataset.
    /// </summary>
    public class ThemeManager
    {
        public const string ThemeExtension = ".ath";
        public const string PredefinedThemeExtension = ".apt";
        public const string DefaultColor = "#FF0000FF";
        public const string DefaultThemeName = "Default";

        protected GalraLixDeviceRepository devices;
        protected string theme = "";
        protected ThemeDataset themeDS;

        public ThemeManager(GalraLixDeviceRepository devices)
        {
            this.devices = devices;
        }

        /// <summary>The full name of the loaded theme; empty when none is.</summary>
        public string Theme
        {
            get { return theme; }
        }

        public ThemeDataset ThemeData
        {
            get { return themeDS; }
        }

        public string GetActiveTheme()
        {
            return ApplicationSettings.ActiveTheme;
        }

        public void CreateThemeDataset()
        {
            themeDS = new ThemeDataset();
        }

        protected virtual void ReadXML()
        {
            themeDS.Clear();
            themeDS.ReadXml(theme, XmlReadMode.IgnoreSchema);
        }

        /// <summary>
        /// Loads the active theme; when there is none yet, the user's default theme (the present
        /// devices' zones in the default colour) is made and becomes the active one.
        /// </summary>
        public LoadingThemeResult LoadActiveTheme()
        {
            if (GetActiveTheme().Length == 0 && !createUserDefaultActiveTheme(DefaultColor, DefaultThemeName, true, false))
            {
                theme = "";
                return LoadingThemeResult.UnknownDefaultThemeFile;
            }
            return LoadTheme(GetActiveTheme());
        }

        public LoadingThemeResult LoadTheme(string file)
        {
            theme = file ?? "";
            if (theme.Length == 0)
                return LoadingThemeResult.UnknownDefaultThemeFile;
            if (!File.Exists(theme))
            {
                theme = "";
                return LoadingThemeResult.ActiveThemeFileNotFound;
            }

            try
            {
                CreateThemeDataset();
                ReadXML();
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return LoadingThemeResult.GeneralException;
            }
            return themeDS.Theme.Count == 1 ? LoadingThemeResult.Success : LoadingThemeResult.GeneralProblems;
        }

        public static bool IsPredefinedTheme(string file)
        {
            return string.Equals(Path.GetExtension(file ?? ""), PredefinedThemeExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Writes the loaded theme to a user theme file; a predefined theme is never written.</summary>
        public bool SaveTheme(string file)
        {
            if (themeDS == null || IsPredefinedTheme(file))
                return false;

            string folder = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            themeDS.WriteXml(file);
            theme = file;
            return true;
        }

        public bool SetCurrentThemeAsActive()
        {
            if (theme.Length == 0 || !File.Exists(theme))
                return false;
            ApplicationSettings.ActiveTheme = theme;
            return true;
        }

        /// <summary>
        /// Makes the user's theme &lt;My Documents&gt;\&lt;name&gt;.ath in one colour the active theme:
        /// a copy of the active theme with every action of its non-fixed zones in that colour, or
        /// (with no active theme, or fromActiveTheme false) a new theme of the present devices'
        /// zones in that colour.
        /// </summary>
        protected bool createUserDefaultActiveTheme(string color, string themeName, bool basicTheme, bool fromActiveTheme)
        {
            if (fromActiveTheme && LoadActiveTheme() == LoadingThemeResult.Success)
            {
                foreach (ThemeDataset.ActionsRow action in themeDS.Actions)
                {
                    if (!action.ZonesRow.Fixed)
                        action.Color1 = action.Color2 = color;
                }
            }
            else if (!createBasicTheme(color))
            {
                return false;
            }

            if (basicTheme)
                themeDS.Theme[0].Mode = (int)WorkingMode.Basic;
            themeDS.Theme[0].Name = themeName;

            if (!SaveTheme(Path.Combine(ApplicationSettings.MyDocumentsPath, themeName + ThemeExtension)))
                return false;
            return SetCurrentThemeAsActive();
        }

        /// <summary>
        /// A basic theme for the present devices: for each, one Regular visualization holding its
        /// model's zones (CyberelGalraLixModelResources's SystemLeds data), each zone one colour action.
        /// </summary>
        private bool createBasicTheme(string color)
        {
            CreateThemeDataset();
            GalraLixCapableDevice main = devices.MainDevice;
            themeDS.Theme.AddRow("", (int)WorkingMode.Basic, main == null ? 0 : new ModelSettings(main.Model).DefaultTempo);

            int deviceId = 0, groupId = 0, zoneId = 0;
            foreach (GalraLixCapableDevice device in devices.AllDevices.FindAll(d => d.IsPresent))
            {
                Zones zones = GetDefaultZones(device.Model);
                if (zones == null)
                    continue;

                themeDS.Devices.AddRow(++deviceId, device.ProductId, device.Model);
                themeDS.Visualizations.AddRow(deviceId, deviceId, (int)VisualizationType.Regular, "Default", "", 0);
                foreach (Zone zone in zones)
                {
                    themeDS.Groups.AddRow(++groupId, zone.Name);
                    foreach (Led led in zone.Groups.SelectMany(group => group.Leds))
                        themeDS.Leds.AddRow(groupId, led.LedID, led.Name, led.Description);
                    themeDS.Zones.AddRow(++zoneId, deviceId, zone.ZoneID, zone.Name, "0", zone.Fixed, false);
                    themeDS.ZonesGroups.AddRow(zoneId, groupId);
                    themeDS.Actions.AddRow(zoneId, (int)ActionEnum.Color, 0, color, color);
                }
            }
            return deviceId > 0;
        }

        /// <summary>The model's zones (CyberelGalraLixModelResources's SystemLeds data) with no action; null for a model without data.</summary>
        public Zones GetDefaultZones(string model)
        {
            MemoryStream leds = ModelDataReader.Instance.ReadSystemLedsContent(model);
            if (leds == null)
                return null;
            var zones = new Zones();
            foreach (XElement element in XDocument.Load(leds).Root.Elements("Zone"))
            {
                var zone = new Zone((int)element.Attribute("ZoneID"), (string)element.Attribute("Name"), (bool)element.Attribute("Fixed"), false);
                var group = new GroupLeds(zone.Name);
                foreach (XElement led in element.Elements("Led"))
                    group.Leds.Add(new Led((string)led.Attribute("Name"), (int)led.Attribute("LedID"), (string)led.Attribute("Description")));
                zone.Groups.Add(group);
                zones.Add(zone);
            }
            return zones;
        }
    }
}
