/*
 * Exports through the assigned ProfileRepository, which must be set before use.
 * ValidateProfilePath rejects a path that equals the repository's profile reader file, ignoring
 * case.
 */
using GarriVel.ThermalControls.Domain.Profiles;
namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileExporterClass : ProfileExporter
    {
        public ProfileRepository ProfileRepository { get; set; }

        public bool ExportProfile(string profilePath)
        {
            return ProfileRepository.ExportProfile(profilePath);
        }

        public bool ValidateProfilePath(string profilePath)
        {
            return !(string.Compare(profilePath, ProfileRepository.GetProfileReaderFilePath(), true) == 0);
        }
    }
}
