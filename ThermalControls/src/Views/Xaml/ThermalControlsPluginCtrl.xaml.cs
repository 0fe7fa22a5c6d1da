/*
 * Hosts the thermal-profile editor: a navigation view and a swappable content view sit in
 * placeholders, and a presenter built at startup drives both. Routed command, view-activation and
 * profile-view events from child views are forwarded to that presenter. Dirty, active and default
 * profile flags feed the bindable IsApplyEnabled and IsDeleteEnabled values. Thermal controller
 * events may arrive off the UI thread, so they are marshalled through the Dispatcher. An
 * active-profile change is only recorded, and acted on the next time the control becomes visible.
 * On load, a EULA check runs first, then the required applications are launched and the presenter
 * loads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Collections.Generic;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;
using GarriVel.ThermalControls.App.Presenters;
using System.Windows.Controls;
using GarriVel.ThermalControls.App.Properties;
using GarriVel.CC_PlugIn;
using GarriVel.Tools;
using GarriVel.ThermalControls.App.Helpers;
using GarriVel.ThermalControls.App.Dialogs;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.App.Models.Classes;
using static GarriVel.ThermalControls.App.Models.Classes.CustomRoutedEvents;
using GarriVel.ThermalControls.Tools;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;


namespace GarriVel.ThermalControls.App.Views.Xaml
{
    public partial class ThermalControlsPluginCtrl : CommandCenter_UserControl, ThermalControlsView, INotifyPropertyChanged
    {
        /// <summary>
        /// Parameterless signature used to re-invoke the two controller-event update methods on the
        /// Dispatcher thread.
        /// </summary>
        public delegate void ThermalControllerProfileStatusDelegate();
       
        private readonly ThermalNamedEvents profilesInControllerEventManager = new ThermalNamedEvents();
        private readonly ThermalEventManager thermalEventManager = new ThermalEventManager();
        
        /// <summary>
        /// Set by an active-profile-changed notification and consumed (always reset) in
        /// isVisibleChanged.
        /// </summary>
        bool thermalControllerActiveProfileChangedEvent;
        private bool isDirty;
        private bool isNotActiveProfile;
        private bool isNotDefaultProfile;
        private string profileName;
        private RequiredApplicationsLauncher requiredApplications;
        private bool s3Mode;
        /// <summary>
        /// Cached top-level Window found by walking the visual tree; stays null while the control
        /// is not yet inside a Window, so lookup is retried on each use.
        /// </summary>
        Window ancestor;
        /// <summary>
        /// Cursor saved before the wait cursor is shown during the S3 refresh, restored afterwards.
        /// </summary>
        System.Windows.Input.Cursor formerCursor;

        public ThermalControlsPresenter Presenter { get; set; }

        /// <summary>
        /// Seeded with an empty handler so the event is never null and the setters can raise it
        /// without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, args) => { return; };

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                // Skips redundant work and notifications when the value does not change.
                if (value == isDirty)
                {
                    return;
                }
                isDirty = value;
                // The navigation view is kept in step, so the NavigationView placeholder must
                // already hold one before IsDirty is changed.
                NavigationView.IsDirty = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
                // IsApplyEnabled is derived from IsDirty, so bindings to it must be told it
                // changed too.
                PropertyChanged(this, new PropertyChangedEventArgs("IsApplyEnabled"));
            }
        }

        public bool IsNotActiveProfile
        {
            get
            {
                return isNotActiveProfile;
            }
            set
            {
                isNotActiveProfile = value;
                // Only the derived IsApplyEnabled is announced, not IsNotActiveProfile itself.
                PropertyChanged(this, new PropertyChangedEventArgs("IsApplyEnabled"));
            }
        }

        public bool IsNotDefaultProfile
        {
            get
            {
                return isNotDefaultProfile;
            }

            set
            {
                isNotDefaultProfile = value;
                // IsDeleteEnabled mirrors this value, so it is the one announced.
                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
            }
        }

        public string ProfileName
        {
            get
            {
                return profileName;
            }

            set
            {
                profileName = value;
                PropertyChanged(this, new PropertyChangedEventArgs("ProfileName"));
            }
        }

        public bool IsApplyEnabled
        {
            get
            {
                // Example: editing the active profile with no changes gives false || false =
                // false; the first edit makes it true, as does selecting any other profile.
                return IsNotActiveProfile || IsDirty;
            }
        }

        public bool IsDeleteEnabled
        {
            get
            {
                return IsNotDefaultProfile;
            }
        }

        public NavigationView NavigationView
        {
            get
            {
                // Returns null when the placeholder holds nothing or something other than a
                // NavigationView.
                return NavigationPlaceholder.Child as NavigationView;
            }

            set
            {
                NavigationPlaceholder.Child = value as UIElement;
            }
        }

        public bool S3Mode
        {
            get
            {
                return this.s3Mode;
            }
            set
            {
                s3Mode = value;
                // Turning the mode on refreshes at once; turning it off starts a worker thread
                // that shows a wait cursor, sleeps 25 seconds and then refreshes.
                if(s3Mode) {
                    refreshS3Mode();
                } else {
                    System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(waitAndRefreshS3Mode));
                    thread.Start();
                }
            }
        }

        public ContentView ActiveView
        {
            get
            {
                return this.ActiveViewPlaceholder.Child as ContentView;
            }

            set
            {
                this.ActiveViewPlaceholder.Child = value as UIElement;
            }
        }

        #region Ctors
        /// <summary>
        /// Parameterless form, also reached when the designer builds the control.
        /// </summary>
        public ThermalControlsPluginCtrl()
        {
            initialize();
        }

        public ThermalControlsPluginCtrl(ICommandCenterPlugIn plugIn)
            : base(plugIn)
        {
            initialize();
        }
        #endregion

        #region Initializations
        private void initialize()
        {
            InitializeComponent();
            // In the designer only the XAML is built: no event monitoring, presenter or
            // routed-event handlers, so Presenter stays null.
            if (GeneralSettings.IsInDesignMode)
            {
                return;
            }
            customInitializeComponent();
            // The launcher is created before the presenter so loaded and the Apply button can use
            // it.
            requiredApplications = new RequiredApplicationsLauncherApp(getRequiredApplications());
            Presenter = AppObjectFactory.NewThermalControlsPresenter(this);
            addCustomEventHandlers();
        }

        private List<RequiredAppArgs> getRequiredApplications()
        {
            List<RequiredAppArgs> requiredApps = new List<RequiredAppArgs>();
            // All paths are derived from the folder of the configured controller executable, so
            // the two helper executables must sit beside it.
            string dir = System.IO.Path.GetDirectoryName(GeneralSettings.ControllerFullName) + "\\";
            requiredApps.Add( new RequiredAppArgsClass(dir+"SOLRATRAServiceController.exe", "", 2000) );
            requiredApps.Add(new RequiredAppArgsClass(dir+"DoorController.exe", "", 0));
            requiredApps.Add(new RequiredAppArgsClass(GeneralSettings.ControllerFullName, "", 0)); 
            return requiredApps;
        } 

        private void activateView(object sender, RoutedEventArgs e)
        {

            // The routed event carries the view type to show; the presenter decides what to put in
            // ActiveViewPlaceholder.
            ViewActivatedEventArgs ce = e as ViewActivatedEventArgs;
            Presenter.Activate(ce.viewtype); 
        }

        private void customInitializeComponent()
        {
            thermalEventManager.ThermalControllerLoaded += new EventHandler(thermalEventManager_ThermalControllerLoaded);
            thermalEventManager.ThermalControllerActiveProfileChanged += new EventHandler(thermalEventManager_ThermalControllerActiveProfileChanged);
            thermalEventManager.StartMonitoring();
        }

        private void thermalEventManager_ThermalControllerActiveProfileChanged(object sender, EventArgs e)
        {
            updateThermalControllerActiveProfileChanged();
        }

        private void thermalEventManager_ThermalControllerLoaded(object sender, EventArgs e)
        {
            updateThermalControllerProfileStatus();
        }

        private void updateThermalControllerProfileStatus()
        {
            // CheckAccess is false on a non-UI thread; Invoke then re-runs this same method on the
            // UI thread and blocks the caller until it finishes.
            if (this.Dispatcher.CheckAccess()) // Is the Ui control owner thread?
            {
                updateProfilesInController();
            }
            else
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThermalControllerProfileStatusDelegate(updateThermalControllerProfileStatus));
            }
        }

        private void updateThermalControllerActiveProfileChanged()
        {
            if (this.Dispatcher.CheckAccess()) // Is the Ui control owner thread?
            {
                // When the active profile changes, the view will not always update until the view that contains the changed data is loaded.
                // This flag ensures that when the UI switches to this tab, the loaded profile is refreshed.
                thermalControllerActiveProfileChangedEvent = true;
            }
            else
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThermalControllerProfileStatusDelegate(updateThermalControllerActiveProfileChanged));
            }
        }

        private void updateProfilesInController()
        {
            // Named events are disabled while the control is visible and enabled while it is
            // hidden; this is re-evaluated on every visibility change.
            if (IsVisible)
            {
                profilesInControllerEventManager.Disable();
            }
            else
            {
                profilesInControllerEventManager.Enable();
            }
        }
        #endregion

        #region Custom Events

        private void addCustomEventHandlers()
        {
            // Passing true makes these handlers run even when a child has already marked the
            // routed event handled.
            this.AddHandler(CustomRoutedEvents.CommandEvent, new RoutedEventHandler(addCommand), true);
            this.AddHandler(CustomRoutedEvents.ViewActivatedEvent, new RoutedEventHandler(activateView), true);
            this.AddHandler(CustomRoutedEvents.ProfileViewEvent, new RoutedEventHandler(profileViewAction), true);
        }

        private void profileViewAction(object sender, RoutedEventArgs e)
        {
            ProfileViewEventArgs ce = e as ProfileViewEventArgs;
            // The args are cast with as, so the event must be raised with ProfileViewEventArgs.
            Presenter.ProfileViewAction(ce.profileViewAction);
        }
      
        private void addCommand(object sender, RoutedEventArgs e)
        {
            CommandEventArgs ce = e as CommandEventArgs;
            Presenter.Receive(ce.equatableCommand);
        }
        #endregion

        #region S3 Load fix
        private void refreshS3Mode()
        {
            if(Presenter != null) {
                Presenter.RefreshS3Mode(this.s3Mode);
            }
        }

        private void waitAndRefreshS3Mode()
        {
            // The cursor is changed on the UI thread because the Window belongs to it; the sleep
            // between the two invokes runs on the worker thread so the UI keeps responding.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                setWaitCursorToAncestor();
            });
            waitAndRefresh();
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                restoreCursorToAncestor();
            });
        }

        private void setWaitCursorToAncestor()
        {
            initAncestor();
            if (ancestor == null)
            {
                return;
            }
            // Remembered so restoreCursorToAncestor can put back whatever cursor the window had.
            formerCursor = ancestor.Cursor;
            ancestor.Cursor = Cursors.Wait;
        }

        private void restoreCursorToAncestor()
        {
            initAncestor();
            if (ancestor == null)
            {
                return;
            }
            ancestor.Cursor = formerCursor;
        }

        private void waitAndRefresh()
        {
            System.Threading.Thread.Sleep(25000);
            refreshS3Mode();
        }

        private void initAncestor()
        {
            if (ancestor == null)
            {
                // The cast yields null when the topmost visual is not a Window, in which case the
                // cursor steps are skipped.
                ancestor = getTopAncestor(this) as Window;
            }
        }

        DependencyObject getTopAncestor(DependencyObject startObject)
        {
            DependencyObject obj = startObject;
            DependencyObject foundObject = null;
            // Climbs parent by parent until GetParent returns null and keeps the last non-null
            // node; a start object with no parent gives null.
            while (obj != null)
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
                if (obj != null)
                {
                    foundObject = obj;
                }
            }
            return foundObject;
        }

        #endregion

        #region Event Handling
        private void loaded(object sender, RoutedEventArgs e)
        {
            // When the user declines the EULA the control closes itself instead of launching
            // helpers or loading profiles.
            if (needToBeClosedBecauseUserDoNotAcceptEULA())
            {
                // Close here always returns true, so Closing is always reached on this path.
                if (Close(false))
                {
                    Closing();
                }
            }
            else {
                requiredApplications.LaunchApplications(); 
                Presenter.Load();

            }
        }

        private void isVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs before the flag check so named-event state follows the new visibility.
            updateProfilesInController();
            if (IsVisible && thermalControllerActiveProfileChangedEvent)
            {
                loadActiveProfileOnThermaControllerActiveProfileChanged();
            }
            // The flag is cleared on every visibility change, including a change to hidden, so a
            // pending reload is dropped unless the control is becoming visible.
            thermalControllerActiveProfileChangedEvent = false;
        }

        private void loadActiveProfileOnThermaControllerActiveProfileChanged()
        {
            // NOTE* The ProfileRepository created here without any listeners or remote services such as smart object.
            // This is sufficient for the LoadProfileList() we only need to read and store the profiles from registry.
            if (!IsDirty)  // Only load without asking if changes on a profile are not saved
            {
                // With nothing unsaved the new active profile can be shown directly.
                Presenter.RefreshActiveProfileView();
                return;
            }

            var result = MsgBox.Show(Properties.Resources.ChangeProfileText, string.Format(Properties.Resources.Doyouwanttosavethechangesto, Presenter.NavigationView.Presenter.GetCurrentProfileName()), MsgBoxIcon.Question, MsgBoxButtons.YesNo);
            if(result == MsgBoxResult.Yes)
            {
                // A separate repository is read fresh only to learn which profile is now active,
                // without disturbing the navigation presenter's own repository.
                ProfileRepositoryClass profileRepository = new ProfileRepositoryClass
                {
                    ProfileReader = new ProfileReaderClass(),
                    ProfileCreator = new ProfileCreatorClass(),
                    ProfileWriter = new ProfileWriterClass(),
                    ProfileProcessor = Domain.ObjectFactory.NewProfileProcessor()
                };
                profileRepository.ReadProfilesFromDisk();
                Guid activeProfileGuid = profileRepository.ActiveProfile.Id;
                // The navigation presenter's copy with the same Id becomes its active profile
                // before saving.
                Profile activeProfile = Presenter.NavigationView.Presenter.ProfileRepository.GetActiveProfile(activeProfileGuid);
                Presenter.NavigationView.Presenter.ProfileRepository.ActiveProfile = activeProfile;
                Presenter.SaveProfile();
                Presenter.RefreshActiveProfileView();
                // Answering No leaves IsDirty set and nothing reloaded; the flag was already
                // cleared by the caller.
                IsDirty = false;
            }

        }
        #endregion

        #region Close
        public override bool Close(bool force)
        {
            // Monitoring stops first so no more controller events are handled while the presenter
            // shuts down.
            thermalEventManager.StopMonitoring();
            // Presenter is null when the control was built in design mode.
            if (null != Presenter)
            {
                Presenter.Close();
            }
            return true;
        }
        #endregion

        #region Public Methods
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Required applications are launched before applying, each time Apply is clicked.
            requiredApplications.LaunchApplications(); 
            Cursor cursor = btnApply.Cursor;
            // The previous cursor is restored once Presenter.Apply returns, since Apply runs
            // synchronously on the UI thread.
            btnApply.Cursor = Cursors.Wait;
            Presenter.Apply();
            btnApply.Cursor = cursor;
        }                
        
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            MsgBoxResult result = MsgBox.Show(Properties.Resources.DeleteProfile, string.Format(Properties.Resources.Areyousureyouwanttodelete, Presenter.GetCurrentProfileName()), MsgBoxIcon.Question, MsgBoxButtons.YesNo);
            if (result == MsgBoxResult.Yes)
            {
                // Cleared before deleting so no pending edits are treated as unsaved for the
                // removed profile.
                IsDirty = false;
                Presenter.DeleteCurrentProfile();
                Presenter.RefreshAllContentViews();
                this.NavigationView.Refresh();
                // After the views are refreshed, the result is applied just as clicking Apply
                // would.
                Presenter.Apply();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first, which also updates IsApplyEnabled and the navigation view.
            IsDirty = false;
            // For the active profile, saving goes through the Apply handler (launch helpers, then
            // Presenter.Apply) instead of SaveProfile.
            if (!IsNotActiveProfile)
            {
                btnApply_Click(sender, e);
            }   
            else
            {
                Presenter.SaveProfile();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Presenter.Cancel();
        }

        private void callHelp(object sender, RoutedEventArgs e)
        {
            HelpFile.Show();
        }

        bool needToBeClosedBecauseUserDoNotAcceptEULA()
        {
            EULADataReader reader = new EULADataReader();
            // A stored acceptance skips the dialog entirely.
            bool eulaHasBeenAccepted = reader.Read();
            if (eulaHasBeenAccepted)
            {
                return false;
            }
            EULAWindow eulaWindow = new EULAWindow();
            bool userAcceptedEULA = eulaWindow.ShowDialog().Value;
            EULADataWriter writer = new EULADataWriter();
            // The user's answer is stored either way, so a refusal is also written.
            writer.Write(userAcceptedEULA);
            // Inverted because the caller asks whether to close: accepting returns false.
            return !userAcceptedEULA;
        }
        #endregion
    }
}
