using System.Collections.Generic;
using System.Linq;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Classes;

namespace GarriVel.GalraLix.Controller
{
    /// <summary>A visualization of the theme, for the device of a product ID.</summary>
    public class VisualizationItem
    {
        public VisualizationItem(ThemeDataset.VisualizationsRow row, string pid)
        {
            Row = row;
            PID = pid;
        }

        public ThemeDataset.VisualizationsRow Row { get; private set; }

        public string PID { get; private set; }

        /// <summary>The EEPROM slot the visualization is stored in; 0 when it is not stored.</summary>
        public int Token { get { return Row.Token; } }

        public VisualizationType Type { get { return (VisualizationType)Row.VisualizationTypeID; } }

        public string ApplicationName { get { return Row.ApplicationName; } }
    }

    /// <summary>
    /// Keeps the active theme (through ControllerThemeManager) and the visualizations shown now:
    /// each device's Regular one, unless new mail or the application that started has its own.
    /// Raises RefreshVisualizationHandler when the theme or what is shown changes.
    /// </summary>
    public class VisualizationManager
    {
        private readonly ControllerThemeManager themeManager;
        private readonly List<VisualizationItem> visualizations = new List<VisualizationItem>();
        private string application = "";
        private bool newEmail;

        public event RefreshVisualizationEventHandler RefreshVisualizationHandler;

        public VisualizationManager(EventManager eventManager)
        {
            eventManager.RefreshConfigurationHandler = (sender, e) => RefreshActiveConfiguration(true);
            eventManager.EventDetectionHandler = eventDetected;
            themeManager = new ControllerThemeManager(ObjectFactory.NewGalraLixDeviceRepository());
            updateVisualizationList();
        }

        public string ActiveTheme
        {
            get { return themeManager.Theme; }
        }

        private ThemeDataset theme
        {
            get { return themeManager.ThemeData; }
        }

        public bool HasThemeManagerInitialized()
        {
            return themeManager.Theme.Length > 0 && theme != null && theme.Theme.Count == 1;
        }

        public int GetThemeTempo()
        {
            return HasThemeManagerInitialized() ? theme.Theme[0].Tempo : 0;
        }

        public WorkingMode GetThemeMode()
        {
            return HasThemeManagerInitialized() ? (WorkingMode)theme.Theme[0].Mode : WorkingMode.Basic;
        }

        public bool HasThemeFixedZones()
        {
            return HasThemeManagerInitialized() && theme.Zones.Any(zone => zone.Fixed);
        }

        public List<VisualizationItem> LookUpVisualization(VisualizationType eventType, string applicationName)
        {
            return themeManager.LookUpVisualization(eventType, applicationName);
        }

        public List<VisualizationItem> GetVisualizationsFromTheme()
        {
            var items = new List<VisualizationItem>();
            if (HasThemeManagerInitialized())
                items.AddRange(theme.Visualizations.Select(row => new VisualizationItem(row, row.DevicesRow.PID)));
            return items;
        }

        public bool IsVisualizationDefined(VisualizationItem visualization)
        {
            return themeManager.HasActions(visualization.Row);
        }

        /// <summary>The visualizations shown now; lock it while reading.</summary>
        public List<VisualizationItem> GetVisualizationList()
        {
            return visualizations;
        }

        /// <summary>Back to the Regular visualizations: no application or mail one.</summary>
        public void CleanVisualizations()
        {
            application = "";
            newEmail = false;
            updateVisualizationList();
        }

        /// <summary>Reads the active theme from its file again and shows it.</summary>
        public void RefreshActiveConfiguration(bool configurationUpdated)
        {
            LogManager.Log(LogLevel.Normal, "RefreshActiveConfiguration", configurationUpdated ? "Configuration updated" : "Establishing the active theme");
            themeManager.RefreshActiveTheme();
            updateVisualizationList();
            fire(VisEventType.ThemeChanged);
        }

        /// <summary>
        /// The application that now has the user (gotFocus) shows its visualization, or the
        /// Regular ones when it has none; true when what is shown changes.
        /// </summary>
        public bool UpdateApplicationFromVisList(string lostFocus, string gotFocus)
        {
            application = gotFocus ?? "";
            return updateVisualizationList();
        }

        private void eventDetected(VisualizationType eventType, string applicationName, bool active)
        {
            if (eventType != VisualizationType.NewEmail)
                return;
            newEmail = active;
            if (updateVisualizationList())
                fire(VisEventType.ApplicationChanged);
        }

        private void fire(VisEventType eventType)
        {
            RefreshVisualizationEventHandler handler = RefreshVisualizationHandler;
            if (handler != null)
                handler(eventType);
        }

        private bool updateVisualizationList()
        {
            List<VisualizationItem> shown = themeManager.GetDefaultVisualization() ?? new List<VisualizationItem>();
            List<VisualizationItem> over = null;
            if (newEmail)
                over = LookUpVisualization(VisualizationType.NewEmail, "");
            if (over == null && application.Length > 0)
                over = LookUpVisualization(VisualizationType.ApplicationChange, application);
            if (over != null)
                shown = shown.Select(item => over.Find(o => o.PID == item.PID) ?? item).ToList();

            lock (visualizations)
            {
                bool changed = !shown.Select(item => item.Row).SequenceEqual(visualizations.Select(item => item.Row));
                visualizations.Clear();
                visualizations.AddRange(shown);
                return changed;
            }
        }
    }
}
