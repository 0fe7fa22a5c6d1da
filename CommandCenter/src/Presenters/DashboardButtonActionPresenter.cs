/*
 * Fills the dashboard button action view with one entry per loaded plugin and preselects the
 * default, and stores a newly chosen default module. It reads plugins from the
 * CommandCenterManager and the stored default through CommandCenterDefaultModuleHelper, so View
 * and CommandCenterManager must be set before Refresh.
 */
namespace GarriVel.CommandCenter.Presenters
{
    using System.Windows;
    using System.Windows.Controls;
    using CC_PlugIn;
    using Controls;
    using Domain;
    using Tools;
    
    public class DashboardButtonActionPresenter
    {
        #region Properties

        public DashboardButtonAction View { get; set; }
        public CommandCenterManager CommandCenterManager { get; set; }
        #endregion Properties
        
        #region Public Methods

        public void Refresh()
        {
            this.updateDashboardButtonActionDropDown();
        }

        public void SetCommandCenterDefaultApplication(string plugInName)
        {
            // get the default module helper
            ICommandCenterDefaultModuleWriter helper = new CommandCenterDefaultModuleHelper();

            // set the default module setting
            helper.SetDefaultModule(plugInName);
        }

        #endregion Public Methods
        #region Private Methods

        private void updateDashboardButtonActionDropDown()
        {
            this.View.ClearDashboardButtonActionDropDown();

            // add a button for each available plugin
            string defaultApplication = null;

            foreach (ICommandCenterPlugIn plugin in this.CommandCenterManager.GetPlugInsCollection())
            {
                this.View.AddDashboardButtonAction(plugin.PlugInName, plugin);
                // The first plugin becomes the fallback default; later plugins leave it unchanged.
                defaultApplication = defaultApplication ?? plugin.PlugInName;
            }

            // get the default module helper
            ICommandCenterDefaultModuleReader reader = new CommandCenterDefaultModuleHelper();


            // get the default module name
            string defaultModuleName = reader.GetDefaultModule();
            // A stored default overrides the fallback without checking that it names a loaded
            // plugin. With plugins A and B and B stored, B is preselected; with nothing stored, A
            // is; with no plugins and nothing stored, no default is set.
            if (!string.IsNullOrEmpty(defaultModuleName))
            {
                defaultApplication = defaultModuleName;
            }

            if (!string.IsNullOrEmpty(defaultApplication))
            {
                this.View.SetDefaultDashboardButtonAction(defaultApplication);
            }
        }

        #endregion Private Methods
    }
}
