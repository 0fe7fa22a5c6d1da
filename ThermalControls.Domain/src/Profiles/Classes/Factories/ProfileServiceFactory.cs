/*
 * Creates one shared ProfileService on first access and calls Init on it before returning it.
 * Every later access returns that same instance.
 */
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes.Factories
{
    public class ProfileServiceFactory
    {
        private static ProfileService profileService;

        public static ProfileService ProfileService
        {
            get
            {
                // Init runs only on the creating access, so it is never repeated for the shared
                // instance.
                if (profileService == null)
                {
                    profileService = new ProfileServiceClass();
                    profileService.Init();
                }
                return profileService;
            }
        }
    }
}
