/*
 * Hosts the thermal-controls plug-in: three placeholders hold the navigation, profile and active
 * content views, and a ThermalControlsPresenter does the work. Custom routed events raised by
 * child views are caught here and passed to the presenter, while the Apply and Cancel buttons call
 * it directly. On load the user may first have to accept a EULA, after which the required helper
 * applications are launched and the presenter loads. Setting S3Mode refreshes the presenter at
 * once on suspend, or after a 25-second background wait on resume, with a wait cursor shown on the
 * top window in the meantime.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;

using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.ThermalControls.Tools;
using GarriVel.ThermalControls.Models;
using GarriVel.ThermalControls.Profiles;
using GarriVel.ThermalControls.Tools.Helpers;
using GarriVel.Tools;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.App.Helpers;
using GarriVel.ThermalControls.App.Models.Classes;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.App.Dialogs;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
	/// <summary>
	/// Interaction logic for ThermalControlsPluginCtrl.xaml
	/// </summary>

	public partial class ThermalControlsPluginCtrl : GarriVel.CC_PlugIn.CommandCenter_UserControl, ThermalControlsView
	{
		public ThermalControlsPresenter Presenter { get; set; }
        private bool isDirty;
        private bool isNotActiveProfile;
        private RequiredApplicationsLauncher requiredApplications;

        /// <summary>
        /// Starting with an empty handler lets the setters raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, args) => { };
        
		public bool IsDirty {
            get { return isDirty; }
            set {
                // Equal values return early, so ProfileView and listeners hear only of real
                // changes.
                if (value == isDirty)
                    return;
                isDirty = value;
                ProfileView.IsDirty = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
                // IsApplyEnabled depends on IsDirty, so its change is announced as well.
                PropertyChanged(this, new PropertyChangedEventArgs("IsApplyEnabled"));
            }
        }

        public bool IsNotActiveProfile
        {
            get { return isNotActiveProfile; }
            set
            {
                isNotActiveProfile = value;
                // Raised on every set, with no equality check, because the value feeds
                // IsApplyEnabled.
                PropertyChanged(this, new PropertyChangedEventArgs("IsApplyEnabled"));
            }
        }

		public bool IsApplyEnabled {
			// Apply is enabled when the shown profile is not the active one or has unsaved
			// changes.
			get { return isNotActiveProfile || IsDirty; }
		}

        public NavigationView NavigationView {
            // Views are hosted as placeholder children; setting a value that is not a UIElement
            // clears the placeholder, and a child that does not implement the interface reads back
            // as null.
            get { return NavigationPlaceholder.Child as NavigationView; }
            set { NavigationPlaceholder.Child = value as UIElement; }
        }

        public ProfileView ProfileView {
            get { return ProfilePlaceholder.Child as ProfileView; }
            set { ProfilePlaceholder.Child = value as UIElement; }
        }

        private bool s3Mode;
        public bool S3Mode
        {
            get { return s3Mode;  }
            set
            {
                s3Mode = value;
                if (s3Mode)
                    refreshS3Mode();
                else
                {
                    // The resume path runs on a new thread so that the 25-second wait does not
                    // block the UI thread.
                    Thread thread = new Thread(waitAndRefreshS3Mode);
                    thread.Start();
                }
            }
        }

        public ThermalControlsPluginCtrl()
        {
            initialize();
        }

        public ThermalControlsPluginCtrl(GarriVel.CC_PlugIn.ICommandCenterPlugIn plugIn)
            : base(plugIn)
        {
            initialize();
        }

        private void initialize()
        {
            InitializeComponent();
            // In the designer only the XAML is built, and no launcher, presenter or event handlers
            // are created.
            if (GeneralSettings.IsInDesignMode)
                return;
            this.requiredApplications = new RequiredApplicationsLauncherApp(getRequiredApplications());
            Presenter = AppObjectFactory.NewThermalControlsPresenter(this);
            addCustomEventHandlers();
            Translate();
        }

        private List<RequiredAppArgs> getRequiredApplications()
        {
            
            List<RequiredAppArgs> requiredApps = new List<RequiredAppArgs>();
            // Helper executables are resolved relative to the directory of ControllerFullName, and
            // the controller itself is the last entry; the first entry's third argument is 2000
            // and the others are 0.
            string baseDir = Path.GetDirectoryName(GeneralSettings.ControllerFullName) + "\\";
            requiredApps.Add( new RequiredAppArgsClass( baseDir + @"SOLRATRAServiceController.exe", "", 2000) );
            requiredApps.Add( new RequiredAppArgsClass( baseDir + @"DoorController.exe", "", 0) );
            requiredApps.Add( new RequiredAppArgsClass( GeneralSettings.ControllerFullName, "", 0) );
            return requiredApps;
        }
        #region Translation

        public void Translate()
        {
            this.ApplyBTT.Content = Properties.Resources.Apply.ToUpper();
            this.CancelBTT.Content = Properties.Resources.Cancel.ToUpper();
        }

        #endregion

        private void activateView(object sender, RoutedEventArgs e)
        {
            CustomRoutedEvents.ViewActivatedEventArgs args = e as CustomRoutedEvents.ViewActivatedEventArgs;
            this.Presenter.Activate(args.viewtype);
        }

        public ContentView ActiveView
        {
            get { return ActiveViewPlaceholder.Child as ContentView; }
            set { ActiveViewPlaceholder.Child = value as UIElement; }
        }

        private void addCustomEventHandlers()
        {
            // Passing true registers for these events even after a child has marked them handled.
            AddHandler(CustomRoutedEvents.CommandEvent, new RoutedEventHandler(this.addCommand), true);
            AddHandler(CustomRoutedEvents.ViewActivatedEvent, new RoutedEventHandler(this.activateView), true);
            AddHandler(CustomRoutedEvents.ProfileViewEvent, new RoutedEventHandler(this.profileViewAction), true);
        }

        #region profileView actions
        private void profileViewAction(object sender, RoutedEventArgs e)
        {
            CustomRoutedEvents.ProfileViewEventArgs args = e as CustomRoutedEvents.ProfileViewEventArgs;
            Presenter.ProfileViewAction(args.profileViewAction);
        }
        #endregion

        private void addCommand(object sender, RoutedEventArgs e)
        {
            CustomRoutedEvents.CommandEventArgs args = e as CustomRoutedEvents.CommandEventArgs;
            this.Presenter.Receive(args.equatableCommand);
        }

        private void refreshS3Mode()
        {
            if (Presenter != null)
                Presenter.RefreshS3Mode(s3Mode);
        }

        private void waitAndRefreshS3Mode()
        {
            // Cursor changes are sent to the UI thread with Dispatcher.Invoke, which blocks this
            // thread until they finish, so the wait cursor is showing before the sleep and is
            // restored only after the refresh.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(setWaitCursorToAncestor));
            waitAndRefresh();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(restoreCursorToAncestor));
        }

        private Window ancestor;
        private Cursor formerCursor;

        private void setWaitCursorToAncestor()
        {
            initAncestor();
            if (ancestor == null)
                return;
            // Kept in a field so that restoreCursorToAncestor can put back the cursor that was in
            // use before the wait.
            formerCursor = ancestor.Cursor;
            ancestor.Cursor = Cursors.Wait;
        }

        private void restoreCursorToAncestor()
        {
            initAncestor();
            if (ancestor == null)
                return;
            ancestor.Cursor = formerCursor;
        }
        
        private void waitAndRefresh()
        {
            Thread.Sleep(25000);
            // Runs on the background thread, so Presenter.RefreshS3Mode is called off the UI
            // thread on this path.
            refreshS3Mode();
        }

        private void initAncestor()
        {
            // The top window is found once and cached; if the control has no visual parent yet,
            // the lookup is repeated on the next call.
            if (ancestor == null)
                ancestor = getTopAncestor(this) as Window;
        }
        private DependencyObject getTopAncestor(DependencyObject startObject)
        {
            DependencyObject parent = startObject;
            DependencyObject ancestor = null;
            while (parent != null) 
            {
                // Walks up the visual tree until GetParent returns null, remembering the last
                // non-null parent, which is the root; a control with no parent yields null.
                parent = VisualTreeHelper.GetParent(parent);
                
                if (parent != null)
                    ancestor = parent;
            }
            return ancestor;
        }
        
        private void loaded(object sender, RoutedEventArgs e)
        {
            if (needToBeClosedBecauseUserDoNotAcceptEULA())
            {
                // Close here always returns true, so Closing runs and the rest of loading is
                // skipped.
                if (Close(false))
                    Closing();
                return;
            }
            requiredApplications.LaunchApplications();
            Presenter.Load();
        }
        
        public override bool Close(bool force)
        {
            if (Presenter != null)
				Presenter.Close();
            // Always allows closing; the force flag is not consulted.
            return true;
        }

        private void apply(object sender, RoutedEventArgs e)
        {
            requiredApplications.LaunchApplications();

            // This local is separate from the formerCursor field used by the resume wait.
            Cursor formerCursor = ApplyBTT.Cursor;
            ApplyBTT.Cursor = Cursors.Wait;

            // Apply runs synchronously on the UI thread, so the wait cursor stays on the button
            // until it returns.
            Presenter.Apply();

            ApplyBTT.Cursor = formerCursor;
        }

        private void cancel(object sender, RoutedEventArgs e)
        {
            Presenter.Cancel();
        }

        private void callHelp(object sender, RoutedEventArgs e)
        {
            HelpFile.Show();
        }

        private bool needToBeClosedBecauseUserDoNotAcceptEULA()
        {
            EULADataReader reader = new EULADataReader();
            bool firstTime = reader.Read();
            // When Read returns true no dialog is shown and loading continues.
            if (firstTime)
                return false;
            EULAWindow window = new EULAWindow();
            // The dialog result, read as a bool, is written out, and declining returns true so
            // that loaded closes the control.
            bool accepted = window.ShowDialog().Value;
            EULADataWriter writer = new EULADataWriter();
            writer.Write(accepted);
            return !accepted;
        }
	}
}
