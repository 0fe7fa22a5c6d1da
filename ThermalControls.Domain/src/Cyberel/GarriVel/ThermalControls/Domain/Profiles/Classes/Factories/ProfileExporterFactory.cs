/*
 * Lazily creates one shared ProfileExporterClass and returns that same instance on every later
 * call. Only the repository given on the first call is kept; later arguments are ignored.
 */
using Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories
{
    public class ProfileExporterFactory
    {
        private static ProfileExporter profileExporter;

        public static ProfileExporter NewProfileExporter(ProfileRepository profileRepository)
        {
            if (profileExporter == null)
            {
                profileExporter = new ProfileExporterClass
                {
                    ProfileRepository = profileRepository
                };
            }
            return profileExporter;
        }
    }
}
