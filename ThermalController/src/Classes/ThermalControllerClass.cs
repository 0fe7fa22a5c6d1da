namespace GarriVel.ThermalControls.Controller.Classes
{
    using System.Threading;
    using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
    using GarriVel.ThermalControls.Tools.Classes;

    /// <summary>
    /// The controller's work without its windows: the active profile applied at start (venting,
    /// manual fan settings, the fan-curve loop, flare on application launch), applied again each
    /// time the plug-in sets REFRESH_PROFILE_CONTROLLER, and the plug-in told that the controller
    /// is loaded.
    /// </summary>
    public class ThermalControllerClass
    {
        public ProfileManager ProfileManager { get; private set; }

        public EventManager EventManager { get; private set; }

        public void Start()
        {
            ProfileManager = new ProfileManagerClass
            {
                ProfileRepository = ProfileRepositoryFactory.ProfileRepositoryforController,
                ProfileProcessor = Domain.ObjectFactory.NewProfileProcessor()
            };
            ProfileManager.Init();

            EventManager = new EventManager();
            EventManager.RefreshProfileHandler = (sender, e) => ProfileManager.Refresh();

            using (var loaded = new EventWaitHandle(false, EventResetMode.AutoReset, ThermalEventManager.ControllerLoadedEvent))
            {
                loaded.Set();
            }
        }

        public void Stop()
        {
            EventManager.StopMonitoring();
            ProfileManager.Release();
        }
    }
}
