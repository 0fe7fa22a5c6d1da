/*
 * Wraps an EditorThemeManager created in the constructor and exposes the editor's theme
 * operations: opening, creating, saving, closing and activating themes, editing visualizations and
 * device data inside the theme, and building LED preview data. Most members first check for a
 * missing manager and return a neutral value such as "", false, null, 0 or GeneralProblems.
 * Operations that can throw catch the exception, show its message in a box titled with the
 * upper-cased product name, and return their failure value. ThemeNameChanged is raised after
 * successful loads, saves, creations, renames and closes. The manager's "IsModified" property
 * change is forwarded as ModifiedChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace GarriVel.GalraLix.Editor
{
    public class EditorManagement
    {
        /// <summary>
        /// Assigned once in the constructor; all theme state lives in it, and this class keeps only
        /// the loaded flag of its own.
        /// </summary>
        private readonly EditorThemeManager themeManager;
        /// <summary>
        /// Set true by OpenTheme on every mapped result except GeneralProblems, WrongModel
        /// included. CreateNewTheme sets it to its result and CloseTheme clears it. An exception in
        /// those methods leaves it as it was.
        /// </summary>
        private bool _isThemeLoaded;

        #region Events

        /// <summary>
        /// Raised only from themeManager_PropertyChanged, when the manager reports a change to
        /// "IsModified".
        /// </summary>
        public event ThemeModifiedChangedEventHandler ModifiedChanged;
        /// <summary>
        /// Handlers get no arguments and read ThemeName or ThemeFullName to learn the new name.
        /// </summary>
        public event ThemeNameChangedEventHandler ThemeNameChanged;

        #endregion

        #region Theme Properties

        /// <summary>
        /// An empty theme manager counts as unmodified even when its IsModified flag is set.
        /// </summary>
        public bool Modified
        {
            get
            {
                if (themeManager == null || themeManager.Empty)
                {
                    return false;
                }

                return themeManager.IsModified;
            }
        }

        public String ThemeName
        {
            get
            {
                if (themeManager == null)
                {
                    return "";
                }

                return themeManager.ThemeName;
            }
        }

        public String ThemeFullName
        {
            get
            {
                if (themeManager == null)
                {
                    return "";
                }

                return themeManager.Theme;
            }
        }

        public string ActiveThemeFullName
        {
            get
            {
                if (themeManager == null)
                {
                    return "";
                }

                return themeManager.ActiveThemeFullName;
            }
        }

        /// <summary>
        /// The setter goes through SetThemeTempo, whereas ChangeThemeTempo assigns the manager's
        /// ThemeTempo property instead.
        /// </summary>
        public int ThemeTempo
        {
            get { return themeManager.GetThemeTempo(); }
            set
            {
                if (themeManager == null)
                {
                    return;
                }

                themeManager.SetThemeTempo(value);
            }
        }

        /// <summary>
        /// Without a manager the mode reads as Basic.
        /// </summary>
        public WorkingMode ThemeMode
        {
            get
            {
                if (themeManager == null)
                {
                    return WorkingMode.Basic;
                }

                return themeManager.ThemeMode;
            }
        }

        public Visualization CurrentVisualization
        {
            get
            {
                if (themeManager == null)
                {
                    return null;
                }

                return themeManager.CurrentVisualization;

            }
        }

        public bool IsThemeLoaded
        {
            get { return _isThemeLoaded; }
        }

        public bool IsNewTheme
        {
            get { return themeManager != null && themeManager.IsNewTheme; }
        }

        public bool IsQuickChangeTheme
        {
            get
            {
                if (themeManager == null)
                {
                    return false;
                }

                return themeManager.IsQuickChangeTheme;
            }
        }

        public bool IsQuickChangeThemeActive
        {
            get
            {
                if (themeManager == null)
                {
                    return false;
                }

                return themeManager.IsQuickChangeThemeActive;
            }
        }

        public int ActionsPerZoneAllowed
        {
            get
            {
                return themeManager == null ? 0 : themeManager.ActionsPerZoneAllowed;
            }
        }

        /// <summary>
        /// Without a manager this reports device ID 1, not 0. The named AddVisualization stamps new
        /// visualizations with this value.
        /// </summary>
        public int CurrentDeviceID
        {
            get
            {
                return themeManager == null ? 1 : themeManager.CurrentDeviceID;
            }
        }

        /// <summary>
        /// Reads and writes the manager's CurrentDevicePID unchanged.
        /// </summary>
        public string CurrectDevicePID
        {
            get
            {
                if (themeManager == null)
                {
                    return "";
                }

                return themeManager.CurrentDevicePID;
            }
            set
            {
                if (themeManager == null)
                {
                    return;
                }

                themeManager.CurrentDevicePID = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The handler is attached here, so IsModified changes are forwarded from the start. It is
        /// never detached, so the manager keeps a reference to this object.
        /// </summary>
        public EditorManagement(GalraLixDeviceRepository devices)
        {
            themeManager = new EditorThemeManager(devices);
            themeManager.PropertyChanged += themeManager_PropertyChanged;
        }

        #endregion

        #region Theme Methods

        /// <summary>
        /// Activation is attempted only when validation returns Ok. If a valid file then fails to
        /// activate, the method returns false with no message. The error box appears only when
        /// validation fails and showError is true. Success signals CONFIGURATION_UPDATED through
        /// SendActiveThemeNotification.
        /// </summary>
        public bool SetThemeAsActive(string themeFileName, bool showError)
        {
            if (themeManager == null)
            {
                return false;
            }

            bool result = false;

            if (themeManager.IsValidTheme(themeFileName) == LoadingThemeResult.Ok)
            {
                result = themeManager.SetThemeAsActive(themeFileName);

                if (result)
                {
                    SendActiveThemeNotification();
                }
            }
            else if (showError)
            {
                String msg = Properties.Resources.UnableApplyThemeError;
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), msg);
            }

            return result;
        }

        public bool IsActiveTheme(string themeFileName)
        {
            if (themeManager == null)
            {
                return false;
            }

            return themeManager.IsActiveTheme(themeFileName);
        }

        /// <summary>
        /// A null or empty file name loads the active theme instead of a file. The loader's result
        /// decides the loaded flag and whether a message appears. If the load throws, the exception
        /// text is shown even when showMsg is false, and GeneralProblems is returned.
        /// </summary>
        public LoadingThemeResult OpenTheme(string themeFileName, bool showMsg)
        {
            if (themeManager == null)
            {
                return LoadingThemeResult.GeneralProblems;
            }

            LoadingThemeResult result = LoadingThemeResult.GeneralProblems;

            try
            {

                result = String.IsNullOrEmpty(themeFileName) ? themeManager.LoadActiveTheme() : themeManager.LoadTheme(themeFileName);

                String msg;
                switch (result)
                {
                    // WrongModel warns the user but still counts as loaded, so the theme stays
                    // open for editing.
                    case LoadingThemeResult.WrongModel:
                        if (showMsg)
                        {
                            msg = Properties.Resources.OpeningWrongModelThemeError;
                            MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), msg);
                        }
                        _isThemeLoaded = true;
                        break;
                    case LoadingThemeResult.Ok:
                    // Results about connected or unconnected device data in the file are treated
                    // like Ok, with no message.
                    case LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile:
                    case LoadingThemeResult.NotConnectedDeviceDataInThemeFile:
                        _isThemeLoaded = true;
                        break;
                    case LoadingThemeResult.GeneralProblems:
                        if (showMsg)
                        {
                            msg = Properties.Resources.OpenThemeError;
                            MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), msg);
                        }
                        _isThemeLoaded = false;
                        break;
                }

                // Every result other than GeneralProblems raises ThemeNameChanged, WrongModel
                // included.
                if (result != LoadingThemeResult.GeneralProblems)
                {
                    onThemeNameChanged();
                }
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// The empty string is what routes OpenTheme to LoadActiveTheme.
        /// </summary>
        public LoadingThemeResult OpenActiveTheme(bool showMessage)
        {
            return OpenTheme("", showMessage);
        }

        /// <summary>
        /// ThemeNameChanged fires before the loaded flag is cleared. Handlers that read
        /// IsThemeLoaded during the event therefore still see true.
        /// </summary>
        public bool CloseTheme()
        {
            if (themeManager == null)
            {
                return false;
            }

            bool result = false;

            try
            {
                themeManager.Clear();
                onThemeNameChanged();
                _isThemeLoaded = false;
                result = true;
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns the manager's save result; a false result or an exception each show a message
        /// box.
        /// </summary>
        public bool SaveTheme(string themeFileName, string themeName, bool showError)
        {
            if (themeManager == null)
            {
                return false;
            }

            bool result = false;

            try
            {
                // In Basic mode the advanced settings are removed from the in-memory theme before
                // writing. They stay removed even if the save then fails.
                if (themeManager.ThemeMode == WorkingMode.Basic)
                    themeManager.RemoveAdvancedSettings();

                result = themeManager.SaveTheme(themeFileName, themeName);

                if (!result)
                {
                    String msg = Properties.Resources.SavingThemeError;
                    MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), msg);
                }
                else
                {
                    // ThemeFullName is read after the save, so the notification fires when the
                    // theme just written is the active one.
                    if (IsActiveTheme(ThemeFullName))
                    {
                        SendActiveThemeNotification();
                    }

                    onThemeNameChanged();
                }
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// Creates a new NamedEvent named CONFIGURATION_UPDATED on every call and sets it; no
        /// reference is kept.
        /// </summary>
        public void SendActiveThemeNotification()
        {
            NamedEvent ev = new NamedEvent("CONFIGURATION_UPDATED", true, false);
            ev.Set();
        }

        /// <summary>
        /// The loaded flag follows the result, so a failed creation marks no theme as loaded, even
        /// if one was open before.
        /// </summary>
        public bool CreateNewTheme(WorkingMode mode, int tempo)
        {
            if (themeManager == null)
            {
                return false;
            }
            bool result = false;

            try
            {
                result = themeManager.CreateNewTheme(mode, tempo);

                if (result)
                {
                    onThemeNameChanged();
                }

                _isThemeLoaded = result;
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns false with no message if the model already has a visualization with this name.
        /// Otherwise it takes the next ID from the manager and builds an Application-type
        /// visualization bound to CurrentDeviceID. It adds it and marks the theme modified.
        /// </summary>
        public bool AddVisualization(string model, string name, string applicationName)
        {
            if (themeManager == null)
            {
                return false;
            }
            bool result = false;

            try
            {
                Visualization visualization = themeManager.GetVisualization(model, name);

                if (visualization != null)
                {
                    return false;
                }

                int id = themeManager.GetNextVisualizationID();

                visualization = new Visualization(id, name, VisualizationType.Application, applicationName, CurrentDeviceID, model);

                themeManager.AddVisualization(visualization);

                themeManager.IsModified = true;

                result = true;
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;

        }

        /// <summary>
        /// Looks the visualization up by model and name first; no match returns false and leaves
        /// the modified flag alone.
        /// </summary>
        public bool RemoveVisualization(string model, string name)
        {
            if (themeManager == null)
            {
                return false;
            }
            bool result = false;

            try
            {
                Visualization visualization = themeManager.GetVisualization(model, name);

                if (visualization == null)
                {
                    return false;
                }

                themeManager.RemoveVisualization(visualization);

                themeManager.IsModified = true;

                result = true;
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// Does not check that the object belongs to the theme. Any non-null visualization is
        /// passed to the manager and the theme is marked modified.
        /// </summary>
        public bool RemoveVisualization(Visualization visualization)
        {
            if (themeManager == null)
            {
                return false;
            }
            bool result = false;

            try
            {
                if (visualization == null)
                {
                    return false;
                }

                themeManager.RemoveVisualization(visualization);

                themeManager.IsModified = true;

                result = true;
            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        /// <summary>
        /// Assigns the ThemeTempo property directly, unlike the ThemeTempo setter above.
        /// </summary>
        public void ChangeThemeTempo(int tempo)
        {
            if (themeManager == null)
            {
                return;
            }

            themeManager.ThemeTempo = tempo;
        }

        public bool SetCurrentVisualization(string model, string name)
        {
            if (themeManager == null)
            {
                return false;
            }

            // A lookup miss passes null on to the overload below.
            return SetCurrentVisualization(themeManager.GetVisualization(model, name));
        }

        public bool SetCurrentVisualization(string model, VisualizationType type)
        {
            if (themeManager == null)
            {
                return false;
            }

            return SetCurrentVisualization(themeManager.GetVisualization(model, type));
        }

        /// <summary>
        /// Returns false only when there is no manager, the theme has no visualizations, or the
        /// assignment throws. Otherwise any value is assigned, null included, and true is returned.
        /// </summary>
        public bool SetCurrentVisualization(Visualization visualization)
        {
            if (themeManager == null || !themeManager.HasVisualizations())
            {
                return false;
            }

            bool result = false;

            try
            {
                themeManager.CurrentVisualization = visualization;
                result = true;

            }
            catch (Exception e)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), e.Message);
            }

            return result;
        }

        public Visualizations GetVisualizationsListCopy(string model)
        {
            return themeManager != null ? themeManager.GetVisualizationsCopyForModel(model) : null;
        }

        public Zones GetDefaultZones(string model)
        {
            return themeManager != null ? themeManager.GetDefaultZones(model) : null;
        }

        /// <summary>
        /// Takes WPF System.Windows.Media colors, not System.Drawing ones.
        /// </summary>
        public void SetPowerStatusColors(System.Windows.Media.Color acColor, System.Windows.Media.Color dcColor)
        {
            themeManager.SetPowerStatusColors(acColor, dcColor);
        }

        /// <summary>
        /// Raises ThemeNameChanged only when at least one handler is attached.
        /// </summary>
        private void onThemeNameChanged()
        {
            if (ThemeNameChanged != null)
                ThemeNameChanged();
        }

        #endregion

        #region Devices Methods

        public Devices GetDevices()
        {
            return themeManager.GetDevices();
        }

        /// <summary>
        /// After the device data is written into the theme, ConfigFoundInTheme is OR-ed into the
        /// presence flags, so bits already set are kept.
        /// </summary>
        public void UpdateDevicesInTheme(Device device)
        {
            themeManager.AddDeviceDataToTheme(device);
            device.PresenceStatus |= DevicesPresenceStatus.ConfigFoundInTheme;
        }

        public void UpdateDevicesInTheme(Devices devices)
        {
            // Each device goes through the single-device overload, which writes it into the theme
            // and flags it.
            devices.ToList().ForEach(UpdateDevicesInTheme);
        }

        public void SetCurrentDevice(string model)
        {
            themeManager.SetCurrentDevice(model);
        }

        public void RemoveDeviceFromTheme(Device device)
        {
            themeManager.RemoveDeviceFromTheme(device);
        }

        /// <summary>
        /// Unlike the named overload, there is no duplicate check and IsModified is not set. The
        /// caller supplies the ID, for example from GetNextVisualizationID.
        /// </summary>
        public void AddVisualization(Visualization application)
        {
            themeManager.AddVisualization(application);
        }

        public int GetNextVisualizationID()
        {
            return themeManager.GetNextVisualizationID();
        }

        public void SetDevices(GalraLixDeviceRepository devices)
        {
            themeManager.SetDevices(devices);
        }

        #endregion

        #region Other members

        /// <summary>
        /// Hands the file to the manager's InternalRenameTheme, then raises ThemeNameChanged so
        /// listeners pick up the new name.
        /// </summary>
        public void InternalRenameTheme(String file)
        {
            if (themeManager == null)
            {
                return;
            }

            themeManager.InternalRenameTheme(file);
            onThemeNameChanged();
        }

        /// <summary>
        /// Reduces the manager's validation result to a bool; only Ok counts as valid.
        /// </summary>
        public bool IsValidTheme(string name)
        {
            if (themeManager == null)
            {
                return false;
            }

            return themeManager.IsValidTheme(name) == LoadingThemeResult.Ok;
        }

        /// <summary>
        /// Reads the zone by name from the current visualization's Zones collection.
        /// </summary>
        public Zone GetZone(string zoneName)
        {
            return themeManager.CurrentVisualization.Zones[zoneName];
        }

        /// <summary>
        /// Builds one PreviewData per LED of every zone that has a FirstAction; zones without one
        /// add nothing. Example: a zone with two groups of 3 and 2 LEDs gives five entries. All
        /// five share that zone's action type and its primary and secondary initial colors. Returns
        /// null when there is no current visualization or it has no zones, and an empty list when
        /// no zone qualifies.
        /// </summary>
        public List<PreviewData> GetPreviewData()
        {
            if (CurrentVisualization == null || CurrentVisualization.Zones == null)
                return null;

            List<PreviewData> result = new List<PreviewData>();
            foreach (Zone any in CurrentVisualization.Zones)
                if (any.FirstAction != null)
                    foreach(GroupLeds ld in any.Groups)
                        foreach(Led led in ld.Leds)
                            result.Add(new PreviewData((uint)led.LedID, any.FirstAction.Type, any.PrimaryInitialColor, any.SecondaryInitialColor));

            return result;
        }

        public void SetThemeMode(WorkingMode mode)
        {
            themeManager.ThemeMode = mode;
        }

        #endregion

        #region Events

        /// <summary>
        /// Compares the property name as a string; changes to any other property are ignored.
        /// </summary>
        private void themeManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsModified" && ModifiedChanged != null)
                ModifiedChanged();
        }

        #endregion
    }
}
