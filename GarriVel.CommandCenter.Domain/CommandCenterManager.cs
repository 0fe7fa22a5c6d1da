using System;
using GarriVel.CC_PlugIn;
using GarriVel.CommandCenter.Domain.Classes;

namespace GarriVel.CommandCenter.Domain
{
    /// <summary>
    /// Finds the plug-ins, launches and closes them in the window's container, and tells them of
    /// sleep and resume.
    /// </summary>
    public class CommandCenterManager
    {
        public delegate void PlugInsLoadedEventHandler();

        public delegate void PlugInClosingEventHandler(ICommandCenterPlugIn plugIn, bool requestedByPlugIn);

        /// <summary>Raised once the plug-ins are read, so the window can list them.</summary>
        public event PlugInsLoadedEventHandler PlugInsLoaded;

        /// <summary>Raised when a plug-in's view asks to be closed.</summary>
        public event PlugInClosingEventHandler PlugInClosing;

        private readonly IPlugInReader reader;

        private PlugInCollection plugIns;

        /// <summary>Reads the plug-ins from the program's own folder, where the suite installs them.</summary>
        public CommandCenterManager() : this(new PlugInReaderClass(AppDomain.CurrentDomain.BaseDirectory))
        {
        }

        public CommandCenterManager(IPlugInReader reader)
        {
            this.reader = reader;
        }

        public void LoadAvailablePlugIns()
        {
            reader.ReadPlugIns();
            plugIns = reader.PlugIns;
            if (PlugInsLoaded != null) PlugInsLoaded();
        }

        /// <summary>Null until the plug-ins are loaded.</summary>
        public PlugInCollection GetPlugInsCollection()
        {
            return plugIns;
        }

        public ICommandCenterPlugIn FindPlugInbyName(string name)
        {
            return plugIns == null ? null : plugIns.FindbyName(name);
        }

        /// <summary>
        /// Builds the plug-in's view the first time, with the token its LoadView accepts, then
        /// shows it in the container. Throws when the plug-in gives no view.
        /// </summary>
        public void LaunchApplication(ICommandCenterPlugIn plugIn, ApplicationContainer container)
        {
            if (plugIn.View == null)
            {
                CommandCenter_UserControl view = plugIn.LoadView(plugIn.GetToken()) as CommandCenter_UserControl;
                if (view == null)
                {
                    throw new InvalidOperationException(string.Format("{0} could not be loaded.", plugIn.PlugInName));
                }

                view.UnloadingControl += viewUnloading;
            }

            container.AddApplication(plugIn);
        }

        /// <summary>
        /// A plug-in that asked to close has already agreed; any other is asked first. Returns
        /// whether the plug-in was closed.
        /// </summary>
        public bool CloseApplication(ICommandCenterPlugIn plugIn, ApplicationContainer container, bool forced, bool requestedByPlugIn)
        {
            if (plugIn.View == null) return true;

            if (!requestedByPlugIn && !plugIn.CloseActionRequested(forced)) return false;

            container.RemoveApplication(plugIn);
            plugIn.DisposeView();
            return true;
        }

        /// <summary>
        /// Tells every plug-in that the computer goes to sleep (true) or has resumed (false).
        /// </summary>
        public void SyncS3ModeNotification(bool enteringS3)
        {
            if (plugIns == null) return;

            foreach (ICommandCenterPlugIn plugIn in plugIns)
            {
                plugIn.SetMode(new PlugInMode("S3Mode", enteringS3 ? 1 : 0));
            }
        }

        private void viewUnloading(CommandCenter_UserControl view)
        {
            view.UnloadingControl -= viewUnloading;
            if (PlugInClosing != null) PlugInClosing(view.PlugIn, true);
        }
    }
}
