using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.App.Presenters
{
    /// <summary>
    /// The "Create new profile" dialog: the name typed becomes a new profile of the board's model
    /// and configuration, which is then saved.
    /// </summary>
    public class ProfileCreatePresenter
    {
        string profileName = string.Empty;

        public ProfileCreateView View { get; set; }
        public ProfileRepository ProfileRepository { get; set; }

        public void Refresh()
        {
            profileName = string.Empty;
            View.ProfileName = profileName;
        }

        public void ProfileNameChanged(string name)
        {
            profileName = name.Trim();
        }

        public void CreateNewProfile()
        {
            if (ProfileRepository.ValidateNewProfileName(profileName))
                ProfileRepository.NewProfile(profileName);
        }

        public void SaveProfile()
        {
            ProfileRepository.SaveProfile();
        }
    }
}
