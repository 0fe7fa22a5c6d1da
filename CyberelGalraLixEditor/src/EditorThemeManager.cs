using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.ModelResources;
using GarriVel.GalraLix.Tools;
using GarriVel.MasterIOBoard.Communication;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// The theme the editor works on: the ThemeDataset of the .ath/.apt file read into devices,
    /// visualizations, zones and actions, edited there, and written back on save. In the file the
    /// editor's Default visualization is the controller's Regular one, Application is
    /// ApplicationChange and Effect is NewEmail.
    /// </summary>
    public class EditorThemeManager : ThemeManager, INotifyPropertyChanged
    {
        private static readonly Dictionary<VisualizationType, VisualizationType> fileTypes = new Dictionary<VisualizationType, VisualizationType>
        {
            { VisualizationType.Default, VisualizationType.Regular },
            { VisualizationType.Application, VisualizationType.ApplicationChange },
            { VisualizationType.Effect, VisualizationType.NewEmail },
        };

        private readonly Visualizations visualizations = new Visualizations();
        private readonly Devices themeDevices = new Devices();
        private readonly Dictionary<Visualization, int> tokens = new Dictionary<Visualization, int>();
        private readonly Dictionary<Zone, string> zoneFlags = new Dictionary<Zone, string>();
        private bool isModified;

        public event PropertyChangedEventHandler PropertyChanged;

        public EditorThemeManager(GalraLixDeviceRepository devices)
            : base(devices)
        {
        }

        #region State

        public bool Empty
        {
            get { return themeDS == null; }
        }

        public bool IsModified
        {
            get { return isModified; }
            set
            {
                isModified = value;
                onPropertyChanged("IsModified");
            }
        }

        public bool IsNewTheme { get; private set; }

        public string ThemeName
        {
            get { return themeDS == null || themeDS.Theme.Count == 0 || themeDS.Theme[0].Name.Length == 0 ? Path.GetFileNameWithoutExtension(theme) : themeDS.Theme[0].Name; }
        }

        public string ActiveThemeFullName
        {
            get { return GetActiveTheme(); }
        }

        /// <summary>The controller's quick-change theme: &lt;My Documents&gt;\Quick Change.ath.</summary>
        public bool IsQuickChangeTheme
        {
            get { return string.Equals(Path.GetFileNameWithoutExtension(theme), Properties.Resources.QuickChange, StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsQuickChangeThemeActive
        {
            get { return string.Equals(Path.GetFileNameWithoutExtension(GetActiveTheme()), Properties.Resources.QuickChange, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>No model sets a limit per zone (0).</summary>
        public int ActionsPerZoneAllowed
        {
            get { return 0; }
        }

        public Visualization CurrentVisualization { get; set; }

        private string currentModel;

        /// <summary>The selected model's device in the theme as it is now (a new theme numbers its devices after the selection).</summary>
        public int CurrentDeviceID
        {
            get { Device device = themeDevices[currentModel]; return device == null ? 0 : device.DeviceID; }
        }

        public string CurrentDevicePID { get; set; }

        public WorkingMode ThemeMode
        {
            get { return themeDS == null || themeDS.Theme.Count == 0 ? WorkingMode.Basic : (WorkingMode)themeDS.Theme[0].Mode; }
            set
            {
                if (themeDS == null || ThemeMode == value)
                    return;
                themeDS.Theme[0].Mode = (int)value;
                IsModified = true;
            }
        }

        public int ThemeTempo
        {
            set { SetThemeTempo(value); }
        }

        public int GetThemeTempo()
        {
            return themeDS == null || themeDS.Theme.Count == 0 ? 0 : themeDS.Theme[0].Tempo;
        }

        public void SetThemeTempo(int tempo)
        {
            if (themeDS == null || GetThemeTempo() == tempo)
                return;
            themeDS.Theme[0].Tempo = tempo;
            IsModified = true;
        }

        #endregion

        #region Theme operations

        /// <summary>Ok when the theme holds data of a connected device (the theme open here is checked as edited).</summary>
        public LoadingThemeResult IsValidTheme(string file)
        {
            if (string.IsNullOrEmpty(file))
                return LoadingThemeResult.GeneralProblems;
            LoadingThemeResult result = string.Equals(file, theme, StringComparison.OrdinalIgnoreCase) && themeDS != null
                                            ? devicesResult()
                                            : new EditorThemeManager(devices).LoadTheme(file);
            return result == LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile ? LoadingThemeResult.Ok : result;
        }

        public bool SetThemeAsActive(string file)
        {
            if (!File.Exists(file))
                return false;
            ApplicationSettings.ActiveTheme = file;
            return true;
        }

        public bool IsActiveTheme(string file)
        {
            return !string.IsNullOrEmpty(file) && string.Equals(file, GetActiveTheme(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The active theme; none makes no theme (ActiveThemeFileNotFound), the editor then starts a new one.</summary>
        public new LoadingThemeResult LoadActiveTheme()
        {
            return GetActiveTheme().Length == 0 ? LoadingThemeResult.ActiveThemeFileNotFound : LoadTheme(GetActiveTheme());
        }

        /// <summary>Reads the theme, then tells whether it holds data of a connected device, of others only, or of none.</summary>
        public new LoadingThemeResult LoadTheme(string file)
        {
            Clear();
            LoadingThemeResult result = base.LoadTheme(file);
            if (result == LoadingThemeResult.ActiveThemeFileNotFound)
                return result;
            if (result != LoadingThemeResult.Success)
            {
                Clear();
                return LoadingThemeResult.GeneralProblems;
            }
            theme = file;
            readModel();
            return devicesResult();
        }

        public void Clear()
        {
            theme = "";
            themeDS = null;
            visualizations.Clear();
            themeDevices.Clear();
            tokens.Clear();
            zoneFlags.Clear();
            CurrentVisualization = null;
            IsNewTheme = false;
            IsModified = false;
        }

        /// <summary>A basic theme keeps each device's default visualization, each zone its first action.</summary>
        public void RemoveAdvancedSettings()
        {
            visualizations.RemoveAll(visualization => visualization.Type != VisualizationType.Default);
            foreach (Zone zone in visualizations.SelectMany(visualization => visualization.Zones))
            {
                while (zone.Actions.Count > 1)
                    zone.Actions.RemoveAt(1);
                zone.Loop = false;
            }
            if (CurrentVisualization != null && !visualizations.Contains(CurrentVisualization))
                CurrentVisualization = null;
        }

        public bool SaveTheme(string file, string name)
        {
            if (themeDS == null)
                return false;
            writeModel();
            themeDS.Theme[0].Name = name ?? "";
            if (!SaveTheme(file))
                return false;
            IsNewTheme = false;
            IsModified = false;
            return true;
        }

        /// <summary>A theme of the connected devices, each zone in the default colour, under a new name in My Documents.</summary>
        public bool CreateNewTheme(WorkingMode mode, int tempo)
        {
            Clear();
            CreateThemeDataset();
            themeDS.Theme.AddRow("", (int)mode, tempo);
            foreach (GalraLixCapableDevice device in devices.AllDevices.FindAll(d => d.IsPresent && ModelValidator.IsSupported(d.Model)))
                AddDeviceDataToTheme(new Device(device.Description, device.DeviceType, device.ProductId, device.Model, "", 0, null, DevicesPresenceStatus.Connected));

            int number = 1;
            while (File.Exists(Path.Combine(ApplicationSettings.MyDocumentsPath, Properties.Resources.ThemeMenu + number + ThemeExtension)))
                number++;
            theme = Path.Combine(ApplicationSettings.MyDocumentsPath, Properties.Resources.ThemeMenu + number + ThemeExtension);
            IsNewTheme = true;
            IsModified = false;
            return themeDevices.Count > 0;
        }

        public void InternalRenameTheme(string file)
        {
            theme = file ?? "";
        }

        #endregion

        #region Visualizations and devices

        public Visualization GetVisualization(string model, string name)
        {
            return visualizations[model, name];
        }

        /// <summary>Generic stands for the device's default visualization.</summary>
        public Visualization GetVisualization(string model, VisualizationType type)
        {
            VisualizationType wanted = type == VisualizationType.Generic ? VisualizationType.Default : type;
            return visualizations.Find(visualization => visualization.Model == model && visualization.Type == wanted);
        }

        public int GetNextVisualizationID()
        {
            return visualizations.Count == 0 ? 1 : visualizations.Max(visualization => visualization.ID) + 1;
        }

        public void AddVisualization(Visualization visualization)
        {
            visualization.Zones.DataModified += zonesModified;
            visualizations.Add(visualization);
        }

        public void RemoveVisualization(Visualization visualization)
        {
            visualizations.Remove(visualization);
            if (CurrentVisualization == visualization)
                CurrentVisualization = null;
        }

        public bool HasVisualizations()
        {
            return visualizations.Count > 0;
        }

        public Visualizations GetVisualizationsCopyForModel(string model)
        {
            var copy = new Visualizations();
            copy.AddRange(visualizations.FindAll(visualization => visualization.Model == model));
            return copy;
        }

        /// <summary>The power-state colours (plugged in, on battery) of the current device's visualizations.</summary>
        public void SetPowerStatusColors(Color acColor, Color dcColor)
        {
            foreach (Action action in visualizations.Where(v => v.DeviceID == CurrentDeviceID).SelectMany(v => v.Zones).SelectMany(z => z.Actions))
            {
                if (action.Type == ActionEnum.PPSColors)
                    action.SetData(action.Type, acColor, dcColor, action.Tempo, action.Duration);
            }
            IsModified = true;
        }

        public Devices GetDevices()
        {
            var copy = new Devices();
            copy.AddRange(themeDevices);
            return copy;
        }

        /// <summary>A device new to the theme gets its default visualization, each zone in the default colour, and its e-mail visualization.</summary>
        public void AddDeviceDataToTheme(Device device)
        {
            Device known = themeDevices[device.Model];
            if (known != null)
            {
                device.DeviceID = known.DeviceID;
                return;
            }

            Zones zones = GetDefaultZones(device.Model);
            if (themeDS == null || zones == null)
                return;
            device.DeviceID = themeDevices.Count == 0 ? 1 : themeDevices.Max(d => d.DeviceID) + 1;
            themeDevices.Add(new Device(device.Description, device.DeviceTypeID, device.ProductId, device.Model, device.Name, device.DeviceID, null, DevicesPresenceStatus.Theme));
            Color color = (Color)ColorConverter.ConvertFromString(DefaultColor);
            foreach (Zone zone in zones)
                zone.Actions.Add(new Action(-1, ActionEnum.Color, color, color, GetThemeTempo(), DurationEnum.Momemtary));
            var visualization = new Visualization(GetNextVisualizationID(), DefaultThemeName, VisualizationType.Default, "", device.DeviceID, device.Model) { Zones = zones };
            AddVisualization(visualization);
            // The e-mail visualization has no steps, so it plays nothing until the user gives it some.
            AddVisualization(new Visualization(GetNextVisualizationID(), VisualizationType.NewEmail.ToString(), VisualizationType.Effect, "", device.DeviceID, device.Model) { Zones = GetDefaultZones(device.Model) });
            IsModified = true;
        }

        public void SetCurrentDevice(string model)
        {
            Device device = themeDevices[model];
            currentModel = model;
            CurrentDevicePID = device == null ? "" : device.ProductId;
        }

        public void RemoveDeviceFromTheme(Device device)
        {
            Device known = themeDevices[device.Model];
            if (known == null)
                return;
            themeDevices.Remove(known);
            foreach (Visualization visualization in visualizations.FindAll(v => v.DeviceID == known.DeviceID))
                RemoveVisualization(visualization);
            IsModified = true;
        }

        public void SetDevices(GalraLixDeviceRepository devices)
        {
            this.devices = devices;
        }

        #endregion

        #region File

        private LoadingThemeResult devicesResult()
        {
            if (themeDevices.Count == 0)
                return LoadingThemeResult.ThereAreNoDeviceDataInThemeFile;
            bool connected = themeDevices.Any(device => devices.AllDevices.Any(d => d.IsPresent && d.ProductId == device.ProductId));
            return connected ? LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile : LoadingThemeResult.NotConnectedDeviceDataInThemeFile;
        }

        private static Color color(string value)
        {
            try
            {
                return (Color)ColorConverter.ConvertFromString(value);
            }
            catch (FormatException)
            {
                return Colors.Black;
            }
        }

        private void readModel()
        {
            int tempo = GetThemeTempo();
            foreach (ThemeDataset.DevicesRow row in themeDS.Devices)
            {
                GalraLixCapableDevice present = devices.AllDevices.Find(d => d.ProductId == row.PID);
                themeDevices.Add(new Device(present == null ? row.Model : present.Description, present == null ? DeviceType.Mainboard : present.DeviceType,
                                            row.PID, row.Model, "", row.DeviceID, null, DevicesPresenceStatus.Theme));
                foreach (ThemeDataset.VisualizationsRow visualizationRow in row.GetVisualizationsRows())
                {
                    var stored = (VisualizationType)visualizationRow.VisualizationTypeID;
                    VisualizationType type = fileTypes.Where(pair => pair.Value == stored).Select(pair => (VisualizationType?)pair.Key).FirstOrDefault() ?? stored;
                    var visualization = new Visualization(visualizationRow.VisualizationID, visualizationRow.Name, type, visualizationRow.ApplicationName, row.DeviceID, row.Model);
                    tokens[visualization] = visualizationRow.Token;
                    foreach (ThemeDataset.ZonesRow zoneRow in visualizationRow.GetZonesRows())
                    {
                        var zone = new Zone(zoneRow.ZoneID, zoneRow.Name, zoneRow.Fixed, zoneRow.Loop);
                        zoneFlags[zone] = zoneRow.Flags;
                        foreach (ThemeDataset.ZonesGroupsRow link in zoneRow.GetZonesGroupsRows())
                        {
                            var group = new GroupLeds(link.GroupsRow["Name"] as string ?? zone.Name);
                            foreach (ThemeDataset.LedsRow led in link.GroupsRow.GetLedsRows())
                                group.Leds.Add(new Led(led.Name, led.LedID, led.Description));
                            zone.Groups.Add(group);
                        }
                        foreach (ThemeDataset.ActionsRow actionRow in zoneRow.GetActionsRows())
                            zone.Actions.Add(new Action(-1, (ActionEnum)actionRow.ActionTypeID, color(actionRow.Color1), color(actionRow.Color2), tempo, (DurationEnum)actionRow.Duration));
                        visualization.Zones.Add(zone);
                    }
                    AddVisualization(visualization);
                }
            }
        }

        private void writeModel()
        {
            ThemeDataset.ThemeRow themeRow = themeDS.Theme[0];
            string name = themeRow.Name;
            int mode = themeRow.Mode, tempo = themeRow.Tempo;
            CreateThemeDataset();
            themeDS.Theme.AddRow(name, mode, tempo);

            int zoneId = 0, groupId = 0;
            foreach (Device device in themeDevices)
            {
                themeDS.Devices.AddRow(device.DeviceID, device.ProductId, device.Model);
                foreach (Visualization visualization in visualizations.FindAll(v => v.DeviceID == device.DeviceID))
                {
                    VisualizationType type = fileTypes.ContainsKey(visualization.Type) ? fileTypes[visualization.Type] : visualization.Type;
                    int token;
                    tokens.TryGetValue(visualization, out token);
                    themeDS.Visualizations.AddRow(visualization.ID, device.DeviceID, (int)type, visualization.Name, visualization.ApplicationName ?? "", token);
                    foreach (Zone zone in visualization.Zones)
                    {
                        string flags;
                        zoneFlags.TryGetValue(zone, out flags);
                        themeDS.Zones.AddRow(++zoneId, visualization.ID, zone.ZoneID, zone.Name, flags ?? "0", zone.Fixed, zone.Loop);
                        foreach (GroupLeds group in zone.Groups)
                        {
                            themeDS.Groups.AddRow(++groupId, group.Name);
                            themeDS.ZonesGroups.AddRow(zoneId, groupId);
                            foreach (Led led in group.Leds)
                                themeDS.Leds.AddRow(groupId, led.LedID, led.Name, led.Description);
                        }
                        foreach (Action action in zone.Actions)
                            themeDS.Actions.AddRow(zoneId, (int)action.Type, (int)action.Duration, action.Color1.ToString(), action.Color2.ToString());
                    }
                }
            }
        }

        private void zonesModified(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void onPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
