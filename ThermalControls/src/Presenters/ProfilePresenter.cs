/*
 * Presents and edits thermal profiles for a profile view. It copies the profile list and the
 * current profile from a ProfileRepository into the view, and it forwards create, delete, save and
 * activation requests to that repository. Save, cancel, refresh and selection changes are reported
 * through EventTrigger. Import and export ask for an .atp file through a Win32 file dialog, pass
 * the path to ProfileImporter or ProfileExporter, and show a message box when they fail. The view,
 * the trigger and these collaborators are assigned from outside and must be set before the methods
 * that use them run.
 */
using GarriVel.ThermalControls.App.Models;
using GarriVel.ThermalControls.App.Properties;
using Microsoft.Win32;
using GarriVel.ThermalControls.Domain.Profiles;
using Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using DomainProfilesFactory = GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.App.Views;

namespace GarriVel.ThermalControls.App.Presenters
{
    using Tools = GarriVel.Tools;
    using Resources = GarriVel.ThermalControls.App.Properties.Resources;

    public class ProfilePresenter
    {
        public ProfileView View { get; set; }

        public EventTrigger EventTrigger { get; set; }

        public ProfileRepository ProfileRepository { get; set; }

        public ProfileProcessor ProfileProcessor { get; set; }

        public ProfileImporter ProfileImporter { get; set; }

        public ProfileExporter ProfileExporter { get; set; }

        /// <summary>
        /// Reads and writes the view's current profile directly, so View.CurrentProfile must be set
        /// before this property is used.
        /// </summary>
        public bool ThermalControlSettingChange
        {
            get
            {
                return View.CurrentProfile.ThermalControlSettingChange;
            }
            set
            {
                View.CurrentProfile.ThermalControlSettingChange = value;
            }
        }

        /// <summary>
        /// Puts the list into the view first and the selected profile second, and takes both from
        /// the repository so the view matches it.
        /// </summary>
        public void Refresh()
        {
            LoadProfiles();

            View.CurrentProfile = ProfileRepository.CurrentProfile;
        }

        public virtual void LoadProfiles()
        {
            View.Profiles = ProfileRepository.Profiles;
        }

        public void CreateNewProfile()
        {
            ProfileRepository.NewProfile(View.NewProfileName);
        }

        public bool ValidateNewProfileName()
        {
            return ProfileRepository.ValidateNewProfileName(View.NewProfileName);
        }

        /// <summary>
        /// Writes through the repository at once, unlike SaveProfile, which only fires a Save event
        /// for its handlers.
        /// </summary>
        public void SaveProfileto() 
        {
            ProfileRepository.SaveProfile();
        }

        public void SaveProfile()
        {            
            EventTrigger.Fire(Domain.Profiles.Classes.ProfileActionType.Save);            
        }

        public void DeleteCurrentProfile()
        {
            ProfileRepository.DeleteCurrentProfile();
        }

        public void RefreshViews()
        {
            EventTrigger.Fire(Domain.Profiles.Classes.ProfileActionType.Refresh);
        }

        /// <summary>
        /// Makes the given profile current in the repository. It then fires SelectedProfile when
        /// the profile equals the active one under the != operator, and NotSelectedProfile
        /// otherwise.
        /// </summary>
        public void RefreshCurrentProfile(Profile profile)
        {
            ProfileRepository.CurrentProfile = profile;

            if (ProfileRepository.ActiveProfile != ProfileRepository.CurrentProfile)
            {
                EventTrigger.Fire(Domain.Profiles.Classes.ProfileActionType.NotSelectedProfile);
            }
            else
            {
                EventTrigger.Fire(Domain.Profiles.Classes.ProfileActionType.SelectedProfile);                
            }
        }

        public void Cancel()
        {
            EventTrigger.Fire(Domain.Profiles.Classes.ProfileActionType.Cancel);            
        }

        public void MakeCurrentasActive()
        { 
            ProfileRepository.MakeCurrentAsActive();
        }


        /// <summary>
        /// The cast needs ProfileProcessor to be a VentingProfileProcessor; any other processor
        /// type throws InvalidCastException here.
        /// </summary>
        public void VentingExecute()
        {
            ((VentingProfileProcessor)ProfileProcessor).ExecuteVenting(ProfileRepository.CurrentProfile);
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog closes without a choice.
        /// ShowDialog returns a nullable bool, so only an explicit true counts as a choice.
        /// </summary>
        private string getExportProfileFileName()
        {
            SaveFileDialog LocationOfFiles = new SaveFileDialog();
            LocationOfFiles.DefaultExt = ".atp";
            LocationOfFiles.Filter = "ATP files (.atp)|*.atp";
            if (LocationOfFiles.ShowDialog() == true)
                return LocationOfFiles.FileName;

            return string.Empty;
        }

        private string getImportProfileFileName()
        {
            OpenFileDialog LocationOfFiles = new OpenFileDialog();
            LocationOfFiles.DefaultExt = ".atp";
            LocationOfFiles.Filter = "ATP files (.atp)|*.atp";
            if (LocationOfFiles.ShowDialog() == true)
                return LocationOfFiles.FileName;

            return string.Empty;
        }

        /// <summary>
        /// Returns false in three cases: the dialog is cancelled; ValidateProfilePath rejects the
        /// path, which shows the path-already-used message and skips the export; or the exporter
        /// reports failure, which shows an error message. It returns true only when ExportProfile
        /// succeeds.
        /// </summary>
        public bool ExportProfile()
        {                      
            bool exportResult = false;
            string fileName = getExportProfileFileName();

            if (!string.IsNullOrEmpty(fileName))
            {
                if (!ProfileExporter.ValidateProfilePath(fileName))
                {
                    Tools.MsgBox.Show(Resources.ExportProfileText,
                                Resources.ExportProfilePathAlreadyUsedText,
                                Tools.MsgBoxIcon.None,
                                Tools.MsgBoxButtons.OK);

                    return exportResult;
                }

                exportResult = ProfileExporter.ExportProfile(fileName);
                if (!exportResult)
                {
                    Tools.MsgBox.Show(Resources.ExportProfileText,
                             Resources.ErrorExportingProfileText,
                             Tools.MsgBoxIcon.None,
                             Tools.MsgBoxButtons.OK);
                }
            }

            return exportResult;
        }

        /// <summary>
        /// A cancelled dialog does nothing.
        /// </summary>
        public void ImportProfile()
        {
            string fileName = getImportProfileFileName();

            if (!string.IsNullOrEmpty(fileName))
            {
                if (!ProfileImporter.ImportProfile(fileName))
                {
                    Tools.MsgBox.Show(Resources.ImportProfileText,
                                Resources.ErrorImportingProfileText,
                                Tools.MsgBoxIcon.None,
                                Tools.MsgBoxButtons.OK);
                }
                else
                {
                    // On success the view is reloaded from the repository first, and only then is
                    // Refresh fired to the other listeners.
                    Refresh();
                    RefreshViews();
                }
            }
        }
    }
}
