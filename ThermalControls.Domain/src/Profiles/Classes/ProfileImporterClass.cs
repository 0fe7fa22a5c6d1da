/*
 * Imports a profile file through the repository and rejects it when the file yields no profile or
 * fails validation. An accepted profile gets a new profile under a free name, and the imported
 * settings are copied into the current profile.
 */
using GarriVel.ThermalControls.Domain.Profiles;
namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileImporterClass : ProfileImporter
    {
        public ProfileRepository ProfileRepository { get; set; }

        public bool ImportProfile(string profilePath)
        {
            Profile profileToImport = ProfileRepository.ImportProfile(profilePath);
            if (profileToImport == null || !validateImportedProfile(profileToImport))
            {
                return false;
            }

            string importedProfileName = generateImportedProfileName(profileToImport.Name);
            ProfileRepository.NewProfile(importedProfileName);
            ProfileRepository.UpdateCurrentProfileFrom(profileToImport);

            return true;
        }

        private bool validateImportedProfile(Profile profile)
        {
            // Either test is enough. The model comparison ignores case, but the configuration
            // comparison is case-sensitive.
            return string.Compare(profile.Model, ProfileRepository.ActiveProfile.Model, true) == 0 ||
                string.Compare(profile.Configuration, ProfileRepository.ActiveProfile.Configuration) == 0;
        }

        private string generateImportedProfileName(string importedProfileName)
        {
            //generate the new name based in the imported profile.
            string newName = importedProfileName;
            int postFix = 0;
            Profile found = null;
            do
            {
                found = ProfileRepository.GetActiveProfile(newName);
                //if we find a profile with this name, we regenerate the profile name
                if (found != null)
                {
                    // The suffix is always added to the original name, not to the previous
                    // candidate. For example, with "Gaming" and "Gaming_1" taken, the result is
                    // "Gaming_2".
                    newName = string.Format("{0}_{1}", importedProfileName, ++postFix);
                }
            }
            while (found != null);

            return newName;
        }

    }
}
