using System;
using System.Data;
using System.IO;
using System.Linq;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Controller.Classes;
using System.Collections.Generic;


namespace GarriVel.GalraLix.Controller
{
    /// <summary>
    /// Theme manager for the controller process. Besides loading the theme, it switches the
    /// application-launch hook and e-mail monitoring on or off to match what the loaded theme
    /// needs.
    /// </summary>
    public class ControllerThemeManager : ThemeManager
    {
        #region InitializeThemeManager
        public ControllerThemeManager(GalraLixDeviceRepository devices)
            : base(devices)
        {
            // Loading in the constructor runs ReadXML, so the hook and e-mail monitoring already
            // match the theme before any caller uses the manager.
            LoadActiveTheme();

        }
        #endregion InitializeThemeManager

        #region LoadTheme
        /// <summary>
        /// Call to inherited readxml method from base class. Then start or disable application wathcer hook, and start or stop watching for affecting object change event.
        /// </summary>
        protected override void ReadXML()
        {
            // The base read must run first, because HasVisualizationWithActions inspects themeDS.
            // Calling it earlier would test the previous theme's data.
            base.ReadXML();

            // The hook is wanted only when a dynamic theme has application visualizations with at
            // least one action. Otherwise it is stopped so launches are not watched for nothing.
            if (HasVisualizationWithActions(VisualizationType.ApplicationChange))
            {
                LogManager.Log(LogLevel.Normal, "Loading Theme", "There are applications in the theme. Enabling hook.");
                ApplicationLaunchWatcherControllerClass.StartAndEnableHookService();
            }
            else
            {
                LogManager.Log(LogLevel.Normal, "Loading Theme", "There aren't applications in the theme. Disabling hook.");
                ApplicationLaunchWatcherControllerClass.StopAndDisableHookService();
            }

            // E-mail monitoring follows the same rule. Start and stop both return early when
            // already in that state, so repeated reloads never create a second notifier.
            if (HasVisualizationWithActions(VisualizationType.NewEmail))
            {
                LogManager.Log(LogLevel.Normal, "Loading Theme", "There is new email visualization in the theme. Enabling Email monitoring.");
                EventManager.StartMonitoringEMail();
            }
            else
            {
                LogManager.Log(LogLevel.Normal, "Loading Theme", "There is new email visualization in the theme. Enabling Email monitoring.");
                EventManager.StopMonitoringEMail();
            }





        }

        /// <summary>
        /// Called to (efctevly) read and reassess the theme from disk.
        /// </summary>
        public void RefreshActiveTheme()
        {
            //recalculate theme since it might have changed
            theme = GetActiveTheme();

            //same logic from thememanager constructor
            if (Theme.Length == 0)
            {
                // An empty name means there is no active theme. The dataset is left as it was and
                // ReadXML is not run, so the hook and e-mail state stay unchanged.
                LogManager.Log(LogLevel.Normal, "RefreshActiveTheme", "Empty");
            }
            else
            {
                if (!File.Exists(Theme))
                {
                    // Clearing the name makes later Theme.Length checks treat this as "no active
                    // theme" instead of retrying a missing file.
                    theme = "";
                    LogManager.Log(LogLevel.Critic, "RefreshActiveTheme", "File does not exist.");
                }
                else
                {
                    // The dataset is created only once and reused on later refreshes.
                    if (themeDS == null)
                    {
                        //create new dataset
                        CreateThemeDataset();
                    }

                    // Rereading also re-evaluates the hook and e-mail monitoring for the new theme
                    // contents.
                    ReadXML();
                }
            }
        }
        #endregion LoadTheme

        #region LookupVisualization
        /// <summary>
        /// An empty application name adds no ApplicationName clause, so every Regular visualization
        /// matches.
        /// </summary>
        public List<VisualizationItem> GetDefaultVisualization()
        {
            return LookUpVisualization(VisualizationType.Regular, "");
        }

        /// <summary>
        /// Will look up for the default visualization or, if applicationName has a value and the application is configured, the proper visualization.
        ///  <param name="eventType">Type of event</param>
        ///  <param name="applicationName">If Application event type, name of the application, otherwise blank</param>
        /// </summary>
        public List<VisualizationItem> LookUpVisualization(VisualizationType eventType, string applicationName)
        {
            List<VisualizationItem> visualItems = new List<VisualizationItem>();
            try
            {
                if (themeDS != null)
                {
                    //prepare a query filter
                    string queryFilter = String.Format("VisualizationTypeID={0}{1}",(int)eventType,
                                                        (applicationName.Length>0) ? String.Format(" AND ApplicationName='{0}' ",applicationName.Replace("'", "''")) : "");

                    // Single quotes in the name are doubled so the DataTable filter keeps them
                    // inside the string literal. For example, O'Brien.exe becomes 'O''Brien.exe'.
                    ThemeDataset.VisualizationsRow[] visualizationsRows = (ThemeDataset.VisualizationsRow[])themeDS.Visualizations.Select(queryFilter);

                    // The fallback matches on Name using the file name without extension. For
                    // example, C:\Apps\notepad.exe is looked up as Name='notepad'. With an empty
                    // application name, the fallback repeats the first query.
                    if (visualizationsRows.Length == 0)
                    {
                        //Could not find a visualization for this application. Track down the visualization based on the application name. Usefulful for new migrated apps for lux to non-lux and to migrate configuration for control center.
                        queryFilter = String.Format("VisualizationTypeID={0}{1}", (int)eventType,
                                                               (applicationName.Length > 0) ? String.Format(" AND Name='{0}' ", Path.GetFileNameWithoutExtension(applicationName).Replace("'", "''")) : "");
                        visualizationsRows = (ThemeDataset.VisualizationsRow[])themeDS.Visualizations.Select(queryFilter);
                    }
                    

                    if (visualizationsRows != null && visualizationsRows.Length > 0)
                    {
  
                        //convert to list of visualizations and add the visualization and its corresponding device
                        visualizationsRows.ToList().ForEach(visualization => addItemToResultList(visualItems,visualization));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Whatever items were collected before the
                // failure still decide the return value.
                LogManager.LogException(ex);
            }

            // Callers receive null, never an empty list, when nothing matched or no theme is
            // loaded.
            if (visualItems.Count != 0)
                return visualItems;
            else
                return null;
        }

        private void addItemToResultList(List<VisualizationItem> items,ThemeDataset.VisualizationsRow visualization)
        {
            // Each item is paired with the PID of its device row, so every matched visualization
            // row must have a related DevicesRow.
            items.Add(new VisualizationItem(visualization, visualization.DevicesRow.PID));
        }
        #endregion LookupVisualization

        #region LookupLEDInformation
        /// <summary>
        /// Returns null when no theme dataset exists. Otherwise it returns the dataset's own Leds
        /// table.
        /// </summary>
        public ThemeDataset.LedsDataTable GetLedsInfo()
        {
            //return a datatable containing the current keyboard information
            if (themeDS == null)
                return null;
            else
                return themeDS.Leds;
        }
        #endregion LookupLEDInformation

        /// <summary>
        /// Checks the theme for a (enabled) visualization of the type defined by the parameter and for any actions.
        /// </summary>
        public bool HasVisualizationWithActions(VisualizationType eventType)
        {
            bool value = false;

            // Exactly one Theme row is required. No dataset, no row or several rows all report
            // false.
            if (themeDS == null || themeDS.Theme.Count !=1)
            {

                return false;
            }

            if (themeDS.Theme[0].Mode != 1)
            {
                //themeDS.Theme[0].Mode=1 is the Dynamic Theme, other modes do not need the hook enabled
                return false;
            }


            // This sets RowFilter on the table's shared DefaultView, so the filter stays in effect
            // for any other code using that view.
            DataView dv = themeDS.Visualizations.DefaultView;

            //Contruct the filter
            dv.RowFilter = String.Format("VisualizationTypeID = {0}",(int)eventType);

            // The loop stops at the first visualization of this type that has an action.
            // Visualizations without actions do not count.
            foreach (DataRowView drv in dv)
            {
                //find in the visualization the action association.
                value = HasActions(drv.Row as ThemeDataset.VisualizationsRow);

                if (value)
                {
                    break;
                }

            }

            return value;
        }

        /// <summary>
        /// True when any zone of the visualization has at least one action row. A visualization
        /// with no zones gives false.
        /// </summary>
        internal bool HasActions(ThemeDataset.VisualizationsRow visualizationRow)
        {
            bool value = false;

            //Go thru zones and look for actions
            foreach (ThemeDataset.ZonesRow zonesRow in visualizationRow.GetZonesRows())
            {
                ThemeDataset.ActionsRow[] rows = zonesRow.GetActionsRows();

                if (rows.Length > 0)
                {
                    //found actions
                    value = true;
                    break;
                }
            }
            return value;
        }


        #region Quick Change Color
        /// <summary>
        /// Creates an active theme for the quick change color feature.
        /// To do this gets the current theme active, modifies the color of it and sets it as active.
        /// </summary>
        public bool CreateUserQuickChangeActiveThemeWithColor(string color)
        {
            // The result starts as a failure, so an exception or a failed creation step returns
            // false.
            LoadingThemeResult result = LoadingThemeResult.GeneralException;
            string baselineName = Controller.Properties.Resources.QuickChange;

            try
            {
                if (createUserDefaultActiveTheme(color, baselineName, false, true))
                {
                    result = LoadActiveTheme();
                    // The theme is marked active and the notification sent only after it loaded
                    // successfully. A failure to set it active is reported as a failure.
                    if (result == LoadingThemeResult.Success)
                    {
                        if (SetCurrentThemeAsActive())
                            SendActiveThemeNotification();
                        else
                            result = LoadingThemeResult.GeneralException;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user, and result keeps its last value, so the method
                // returns false unless loading had already succeeded.
                GarriVel.Tools.MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), ex.Message);
            }

            return result == LoadingThemeResult.Success;
        }
        #endregion


        /// <summary>
        /// Sends a notification that the current theme is the new active theme.  This notification is sent
        /// by signaling a named event that all non-controller current or future instances of controller will watch.
        /// This is used by the Lighting Center to notify the controller of new Player Theme selections.  This mechanism
        /// is only used by the Lighting Center with the GarriVel LightFX Player and is not used with the Event Lighting
        /// Application.
        /// </summary>
        public void SendActiveThemeNotification()
        {

            // Other controller instances wait on the same CONFIGURATION_UPDATED name, slot 2 in
            // EventManager, and call their RefreshConfigurationHandler when it is signalled.
            NamedEvent configurationUpdatedEvent = new NamedEvent("CONFIGURATION_UPDATED", true, false);
            configurationUpdatedEvent.Set();
        }
    }
}
