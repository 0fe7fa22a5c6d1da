/*
 * Top-level presenter for the main window. Edits from content views arrive as commands and queue
 * in CommandContainer, and the window counts as dirty exactly while that queue is non-empty. Save
 * and Apply run every queued command, ask the navigation view to save, and then empty the queue,
 * while Cancel empties it without running anything. Load must run first, because it puts the
 * navigation view into View.NavigationView, which many methods use. It also hooks the thermal
 * monitor, whose updates are sent to the UI dispatcher and which is stopped and restarted around
 * S3 sleep.
 */
using System;
using System.Windows;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.App.Presenters
{
  public class ThermalControlsPresenter
  {
    public ThermalControlsView View { get; set; }
    public ViewRepository ViewRepository { get; set; }
    public CommandContainer CommandContainer { get; set; }
    public ProfileRepository ProfileRepository { get; set; }
    public bool IsClean
    {
      get
      {
        return CommandContainer.IsEmpty;
      }
    }

    public virtual bool IsDirty
    {
      get
      {
        return !IsClean;
      }
    }

    public CommunicationService CommunicationService { get; set; }
    public ThermalMonitorHolder ThermalMonitorHolder { get; set; }
    public NavigationView NavigationView
    {
      get
      {
        return View.NavigationView;
      }
    }

    /// <summary>
    /// GetByType creates the navigation view if it has not been cached yet. IsNotDefaultProfile
    /// ends up false when there is no repository or no current profile.
    /// </summary>
    public void Load()
    {
      View.NavigationView = ViewRepository.GetByType(ViewType.Navigation) as NavigationView;
      Profile activeProfile = null;
      if (ProfileRepository != null)
        activeProfile = ProfileRepository.CurrentProfile;

      View.IsNotDefaultProfile = ((activeProfile != null) && (!activeProfile.IsDefault));
      if (activeProfile != null)
        View.ProfileName = activeProfile.Name;
      initThermalMonitor();
    }

    /// <summary>
    /// Each call adds one more MonitorUpdated subscription, so calls should alternate with
    /// stopThermalMonitor, as RefreshS3Mode does. The polling interval comes from the settings
    /// registry.
    /// </summary>
    private void initThermalMonitor()
    {
        if (ThermalMonitorHolder == null) return;
        SettingsRegistryDataReader reader = new SettingsRegistryDataReader();
        ThermalMonitorHolder.MonitorUpdated += new EventHandler(ThermalMonitor_Updated);
        ThermalMonitorHolder.InitMonitor(reader.Read().PollingInterval); 
    }

    private void stopThermalMonitor()
    {
        if (ThermalMonitorHolder == null) return;
        ThermalMonitorHolder.MonitorUpdated -= ThermalMonitor_Updated;
        ThermalMonitorHolder.StopMonitor();
    }

    public void Activate(ViewType type)
    {
      View.ActiveView = ViewRepository.GetByType(type) as ContentView;
    }

    /// <summary>
    /// Marks the view dirty as soon as the first command is queued.
    /// </summary>
    public void Receive(EquatableCommand equatableCommand)
    {
      CommandContainer.Add(equatableCommand);
      View.IsDirty = IsDirty;
    }

    /// <summary>
    /// The local keeps View.IsNotActiveProfile. When it is true, the current profile is made active
    /// before saving, and its venting values are pushed after saving. Afterwards, a pending
    /// thermal-control-setting change raises the named event once and clears the flag.
    /// </summary>
    public void Apply()
    {
      bool currentProfileisActiveProfile = View.IsNotActiveProfile;
      if (currentProfileisActiveProfile)
        NavigationView.MakeCurrentasActive();
      SaveProfile();
      if (currentProfileisActiveProfile)
        RefreshAllValuestoMIO(); 
      View.IsNotActiveProfile = false;
      if (NavigationView.ThermalControlSettingChange)
      {
          SendMessagetoRefreshController();
          NavigationView.ThermalControlSettingChange = false;
      }
    }



    /// <summary>
    /// Sets the system-wide named event REFRESH_PROFILE_CONTROLLER, so anything waiting on that
    /// name can react.
    /// </summary>
    private void SendMessagetoRefreshController()
    {
        NamedEvent remoteEvent = new NamedEvent("REFRESH_PROFILE_CONTROLLER", true, false);
        remoteEvent.Set();
    }


    private void RefreshAllValuestoMIO()
    {
      NavigationView.VentingExecute();
    }

    /// <summary>
    /// Commands run in queue order before the navigation save, and the queue is then cleared, so a
    /// second save right after has no commands to run.
    /// </summary>
    public void SaveProfile()
    {
      foreach (var command in CommandContainer.Commands)
        command.Execute();
      NavigationView.SaveProfile();
      ClearModelAndView();
    }

    /// <summary>
    /// Discards queued commands without running them. Content views then refresh to show their
    /// values again.
    /// </summary>
    public void Cancel()
    {
      ClearModelAndView();
      RefreshAllContentViews();
    }

    private void ClearModelAndView()
    {
      CommandContainer.Clear();
      View.IsDirty = false;
    }

    /// <summary>
    /// Only views already cached by ViewRepository are refreshed; view types never opened are
    /// skipped.
    /// </summary>
    public virtual void RefreshAllContentViews()
    {
      foreach (ContentView contentView in ViewRepository.GetAllContentViews())
        contentView.Refresh();
    }

    /// <summary>
    /// Profiles are reloaded in the repository before the view marks the active one and before the
    /// navigation presenter copies the lists.
    /// </summary>
    public void RefreshActiveProfileView()
    {
      NavigationView.Presenter.ProfileRepository.RefreshProfiles();
      NavigationView.SetActiveProfile();
      NavigationView.Presenter.Refresh();
    }
    public void Close()
    {
      DisposeCriticalResources();
    }

    /// <summary>
    /// CommunicationService is used without a null check, unlike the monitor.
    /// </summary>
    public virtual void DisposeCriticalResources()
    {
      CommunicationService.Dispose();
      stopThermalMonitor();
    }

    /// <summary>
    /// Actions not listed change nothing here. The profile name is updated after every action,
    /// whichever it was.
    /// </summary>
    public void ProfileViewAction(ProfileActionType action)
    {
      switch (action)
      {
        case ProfileActionType.View:
          RefreshAllContentViews();
          break;
        case ProfileActionType.Cancel:
            Cancel();
            break;
        case ProfileActionType.Apply:
            Apply();
          break;
        case ProfileActionType.ProfileNotActive:
          View.IsNotActiveProfile = true;
          break;
        case ProfileActionType.ProfileActive:
          View.IsNotActiveProfile = false;
          break;
        case ProfileActionType.NewProfile:
          View.IsNotDefaultProfile = true;
          break;
        case ProfileActionType.CurrentProfile:
          View.IsNotDefaultProfile = false;
          break;
        case ProfileActionType.Save:
          SaveProfile();
          break;
      }

      if ((ProfileRepository != null) && (ProfileRepository.CurrentProfile != null))
        View.ProfileName = ProfileRepository.CurrentProfile.Name;
    }

    /// <summary>
    /// Dispatcher.Invoke blocks the monitor's thread until refreshThermal has run on the window's
    /// UI thread.
    /// </summary>
    private void ThermalMonitor_Updated(object sender, EventArgs e)
    {
      View.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(refreshThermal));
    }

    /// <summary>
    /// Updates only when the active view is the Thermal view and is a MonitorView. Any exception is
    /// swallowed, so a failed update leaves the display as it was.
    /// </summary>
    private void refreshThermal()
    {
      try
      {
        ContentView view = View.ActiveView;
        if (view != null && view.Type == ViewType.Thermal && view is MonitorView)
        {
          (view as MonitorView).UpdateMonitoredValues();
        }
      }
      catch { }
    }

    /// <summary>
    /// Entering S3 notifies communication, suspends monitoring and unhooks the handler. Resuming
    /// does the reverse in the same order. ThermalMonitorHolder is used here without a null check.
    /// </summary>
    public void RefreshS3Mode(bool s3Mode)
    {
        if (s3Mode)
        {
            CommunicationService.EnteringIntoS3();
            ThermalMonitorHolder.SuspendMonitoring();
            stopThermalMonitor();
        }
        else
        {
            CommunicationService.ResumingFromS3();
            ThermalMonitorHolder.ResumeMonitoring();
            initThermalMonitor();
        }
    }
    /// <summary>
    /// Returns null when no repository is set.
    /// </summary>
    public Profile GetCurrentProfile()
    {
        if (ProfileRepository != null)
            return ProfileRepository.CurrentProfile;
        return null;
    }
    public string GetCurrentProfileName()
    {
        if ((ProfileRepository != null) && (ProfileRepository.CurrentProfile != null))
            return ProfileRepository.CurrentProfile.Name;
        return String.Empty;
    }
    public void DeleteCurrentProfile()
    {
        ProfileRepository.DeleteCurrentProfile();
    }
  }
}
