/*
 * Static helpers that build shared objects. One returns tray-icon operations chosen by the UI
 * mode, and the other returns an unstarted process that launches CommandCenter.exe for Thermal
 * Controls.
 */
namespace GarriVel.ThermalControls.Controller.Classes
{
    #region Usings

    using System.Diagnostics;

    using GarriVel.CommandCenter.Tools;
    using GarriVel.CommandCenter.Tools.Classes;

    #endregion

    /// <summary>
    /// Provides functionality to build objects defined in Thermal Control commonly
    /// </summary>
    public class FluxControllerObjectFactory
    {
        #region Methods

        public static TrayIconOperations NewTrayIconOperations(TrayIcon icon)
        {
            TrayIconOperations operations;
            // Lite operations are used unless the UI is in full mode, and either way the given
            // icon is attached before return.
            if (!UIModeServiceProvider.IsFullMode)
            {
                operations = new LiteTrayIconOperations();
            }
            else
            {
                operations = new FullTrayIconOperations();
            }

            operations.Icon = icon;
            return operations;
        }

        /// <summary>
        /// Build Thermal Controls process object
        /// </summary>
        /// <returns>Process</returns>
        public static Process NewThermalControlsProcess()
        {
            Process p = new Process();
            // Without shell execute, the file name is run directly as an executable from the
            // startup path, and the caller must call Start.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.FileName = ApplicationSettings.StartupPath + "\\CommandCenter.exe";
            p.StartInfo.Arguments = "/L \"Thermal Controls\"";
            return p;
        }
        #endregion
    }
}
