/*
 * Presenter for the navigation pane. It copies the profile list and the current profile from
 * ProfileRepository into the view, and it builds the list of view links from ProfileService. Most
 * user actions become ProfileActionType values fired through EventTrigger instead of being handled
 * here. Export and import pick a file through a dialog and report failures in message boxes. All
 * collaborators are set through properties, and each must be set before the methods that use it
 * are called.
 */
using System.Collections.Generic;
using GarriVel.ThermalControls.App.Models;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.App.Presenters
{
  public class NavigationPresenter
  {
    public ProfileService Model { get; set; }
    public NavigationView View { get; set; }
    public ProfileRepository ProfileRepository { get; set; }
    public ProfileProcessor ProfileProcessor { get; set; }
    public ProfileImporter ProfileImporter { get; set; }
    public ProfileExporter ProfileExporter { get; set; }
    public EventTrigger EventTrigger { get; set; }
    /// <summary>
    /// The flag is kept on the view's current profile. With no current profile it reads false and
    /// writes are ignored.
    /// </summary>
    public bool ThermalControlSettingChange
    {
        get
        {
            return View.CurrentProfile != null && View.CurrentProfile.ThermalControlSettingChange;
        }
        set
        {
            if (View.CurrentProfile != null)
                View.CurrentProfile.ThermalControlSettingChange = value;
        }            
    }        
    /// <summary>
    /// The result is rebuilt on every read, and each read calls Model.CheckedActiveVenting when
    /// venting is supported. Thermal comes first and Profile last, so venting support gives three
    /// links and no support gives two.
    /// </summary>
    public virtual IList<ViewType> Links
    {
      get
      {
        var viewTypes = new List<ViewType> {ViewType.Thermal};
        if (Model.SupportsVenting)
        {
            Model.CheckedActiveVenting();
            viewTypes.Add(ViewType.ActiveVenting);
        }
        viewTypes.Add(ViewType.Profile);
        return viewTypes;
      }
    }

    public void Load()
    {
      View.Links = Links;
    }
    public void Refresh()
    {
      View.Profiles = ProfileRepository.Profiles;
      View.CurrentProfile = ProfileRepository.CurrentProfile;
    }
    public void RefreshViews()
    {
      EventTrigger.Fire(ProfileActionType.View);
    }

    public Profile GetCurrentProfile()
    {
        return ProfileRepository.CurrentProfile;
    }

    public string GetCurrentProfileName()
    {
        if ((ProfileRepository != null) && (ProfileRepository.CurrentProfile != null))
            return ProfileRepository.CurrentProfile.Name;
        return string.Empty;
    }
    public void ChangeViewLinkSelected()
    {
      EventTrigger.Fire(View.ViewLinkSelected);
    }

    /// <summary>
    /// The comparison ignores case. With no current profile, the name is compared with an empty
    /// string.
    /// </summary>
    public bool IsCurrentProfile(string name)
    {
      return string.Compare(name, GetCurrentProfileName(), true) == 0;
    }

    /// <summary>
    /// Writes through the repository straight away, while SaveProfile below only fires a Save event
    /// for a listener to handle.
    /// </summary>
    public void SaveProfileto()
    {
      ProfileRepository.SaveProfile();
    }
    
    public void SaveProfile()
    {
      EventTrigger.Fire(ProfileActionType.Save);
    }
    public void Cancel()
    {
      EventTrigger.Fire(ProfileActionType.Cancel);
    }

    public void RefreshCurrentProfile()
    {
      RefreshCurrentProfile(ProfileRepository.CurrentProfile);
    }

    /// <summary>
    /// Fires two events per call. The first comes from a reference comparison of the active and
    /// current profiles, and the second from IsDefault. A null profile throws at IsDefault after
    /// the first event has already fired.
    /// </summary>
    public void RefreshCurrentProfile(Profile profile)
    {
      ProfileRepository.CurrentProfile = profile;
      if (ProfileRepository.ActiveProfile != ProfileRepository.CurrentProfile)
        EventTrigger.Fire(ProfileActionType.ProfileNotActive);
      else
        EventTrigger.Fire(ProfileActionType.ProfileActive);
      if (!profile.IsDefault)
        EventTrigger.Fire(ProfileActionType.NewProfile);
      else
        EventTrigger.Fire(ProfileActionType.CurrentProfile);
    }

    public void MakeCurrentasActive()
    {
      ProfileRepository.MakeCurrentAsActive();
    }

    /// <summary>
    /// Throws InvalidCastException unless the injected ProfileProcessor is a
    /// VentingProfileProcessor.
    /// </summary>
    public void VentingExecute()
    {
      ((VentingProfileProcessor)ProfileProcessor).ExecuteVenting(ProfileRepository.CurrentProfile);
    }

    /// <summary>
    /// ShowDialog returns a nullable bool, and only an explicit true gives a file name. Cancelling
    /// or closing the dialog gives an empty string, which callers treat as "do nothing".
    /// </summary>
    static string getExportProfileFileName()
    {
      var dialog = new Microsoft.Win32.SaveFileDialog();
      dialog.DefaultExt = ".atp";
      dialog.Filter = "ATP files (.atp)|*.atp";
      bool? result = dialog.ShowDialog();
      return (result.HasValue && result.Value) ? dialog.FileName : string.Empty;
    }

    static string getImportProfileFileName()
    {
      var dialog = new Microsoft.Win32.OpenFileDialog();
      dialog.DefaultExt = ".atp";
      dialog.Filter = "ATP files (.atp)|*.atp";
      bool? result = dialog.ShowDialog();
      return (result.HasValue && result.Value) ? dialog.FileName : string.Empty;
    }

    /// <summary>
    /// Returns true only when a file was chosen, the path passes ValidateProfilePath and the export
    /// succeeds. A cancelled dialog returns false without a message.
    /// </summary>
    public bool ExportProfile()
    {
      bool result = false;
      string profileFileName = getExportProfileFileName();
      if (!string.IsNullOrEmpty(profileFileName))
      {
        if (!ProfileExporter.ValidateProfilePath(profileFileName))
          GarriVel.Tools.MsgBox.Show(Properties.Resources.ExportProfileText, Properties.Resources.ExportProfilePathAlreadyUsedText);
        else
          if (!(result = ProfileExporter.ExportProfile(profileFileName)))
            GarriVel.Tools.MsgBox.Show(Properties.Resources.ExportProfileText, Properties.Resources.ErrorExportingProfileText);
      }
      return result;
    }

    public void ImportProfile()
    {
      string profileFileName = getImportProfileFileName();
      if (!string.IsNullOrEmpty(profileFileName))
      {
        if (!ProfileImporter.ImportProfile(profileFileName))
          GarriVel.Tools.MsgBox.Show(Properties.Resources.ImportProfileText, Properties.Resources.ErrorImportingProfileText);
        else
        {
          // After a successful import, the repository is saved, the view reloads, all views are
          // told to refresh, and the current-profile events are fired again.
          SaveProfileto();
          View.Refresh();
          RefreshViews();
          RefreshCurrentProfile();
        }
      }
    }

  }
}
