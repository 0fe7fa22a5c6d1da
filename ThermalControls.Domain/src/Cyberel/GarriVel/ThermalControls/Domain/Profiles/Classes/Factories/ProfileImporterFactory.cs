/*
 * Lazily creates one shared ProfileImporterClass and returns that same instance on every later
 * call. Only the repository given on the first call is kept; later arguments are ignored.
 */
using Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories
{
    public class ProfileImporterFactory
    {
        private static ProfileImporter profileImporter;

        public static ProfileImporter NewProfileImporter(ProfileRepository profileRepository)
        {
            if (profileImporter == null)
            {
                profileImporter = new ProfileImporterClass
                {
                    ProfileRepository = profileRepository
                };
            }
            return profileImporter;
        }
    }
}
