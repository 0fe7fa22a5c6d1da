/*
 * Hosts the plugin shell: the constructor subscribes to the application's update-availability
 * event and to the manager's PlugInsLoaded and PlugInClosing events, and the Loaded handler
 * restores the saved window placement, hooks the window procedure for power messages, loads
 * plugins and launches one chosen from the launch mode, the stored default module or the first
 * plugin. Plugins are shown in AppListBox, and selecting one launches it into plugInContainer
 * through CommandCenterManager. OnClosing saves the placement, closes every plugin, unhooks the
 * window procedure and shuts down the application.
 */
namespace GarriVel.CommandCenter
{
  using GarriVel.CC_PlugIn;
  using GarriVel.CommandCenter.Classes;
  using GarriVel.CommandCenter.Domain;
  using GarriVel.CommandCenter.Tools;
  using GarriVel.Tools;
  using System;
  using System.ComponentModel;
  using System.Configuration;
  using System.Diagnostics;
  using System.Linq;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Interop;
  using UpgradeService;
  using UpgradeService.Classes;
  using CommandCenter.Controls;

/// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main: Window
    {
        #region C'tors

        public Main()
        {
            InitializeComponent();
            //add the handler for the event from command center's application
            this.commandCenterApp = this.getCommandCenterApp();
            // Update availability reports from the application drive the update button's animation
            // through commandCenterAppUpdateAvailabilityEvent.
            this.commandCenterApp.UpdateAvailabilityEvent += new CommandCenterApp.UpdateAvailabilityEventHandler(this.commandCenterAppUpdateAvailabilityEvent);
            this.ccManager = new CommandCenterManager(); 
            // Subscribed before Loaded calls LoadAvailablePlugIns, so the list binding handler is
            // in place when the manager reports loaded plugins.
            this.ccManager.PlugInsLoaded += this.bindingPlugIns;
            this.ccManager.PlugInClosing += this.closeApplication;
            this.translate();
            // The CustomChrome style supplies the template whose maximize and restore buttons
            // updateWindowButtonControlVisibility later looks up by name.
            this.Style = (Style)this.Resources["CustomChrome"];
        }

        #endregion C'tors

        #region Fields

        /// <summary>
        /// Cached window handle; zero until setWndProc reads it from the live window.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// Kept so OnClosing can remove the same hook that setWndProc added.
        /// </summary>
        HwndSource source;

        private readonly CommandCenterManager ccManager;

        private readonly CommandCenterApp commandCenterApp;

        #endregion Fields

        #region Event Handlers
        /// <summary>
        /// Only power broadcasts are acted on: suspend passes true to SyncS3ModeNotification and
        /// automatic resume passes false; other broadcast types and messages are ignored. handled
        /// is never set and zero is returned, so every message still reaches normal processing.
        /// </summary>
        private IntPtr wndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
        switch(msg)
        {
          case 0x218://WM_POWERBROADCAST
            switch (wParam.ToInt32())
            {
              case 4://PBT_APMSUSPEND:
                  //suspend
                  ccManager.SyncS3ModeNotification(true);
                break;

              case 18://PBT_APMRESUMEAUTOMATIC:
                  //resume
                  ccManager.SyncS3ModeNotification(false);
                break;
            } 
            break;
        }
          return IntPtr.Zero;
        }

        private void getHandle()
        {
          this.handle = new WindowInteropHelper(this).Handle;
        }

        private void setWndProc()
        {
          // FromHwnd can return null, in which case no hook is added and power messages are not
          // seen.
          if (handle == IntPtr.Zero)
            this.getHandle();
            this.source = HwndSource.FromHwnd(this.handle);
            if (this.source != null)
                this.source.AddHook(new HwndSourceHook(this.wndProc));
        }

     #endregion Event Handlers
    #region Private Methods

    private CommandCenterApp getCommandCenterApp()
        {
            return Application.Current as CommandCenterApp;
        }

        private void tryLaunchPlugIn(string plugInNameToLaunch)
        {
            // Success means only that a plugin with that name was found; launch errors are
            // reported by activatePlugin itself and do not lead to the close prompt.
            bool success = this.preLaunchApplication(plugInNameToLaunch);
            if (success) return;

            MsgBoxResult closeAnswer = MsgBox.Show(
                Properties.Resources.ErrorLoadingApplication,
                string.Format(Properties.Resources.ApplicationCannotbeLaunched, plugInNameToLaunch),
                MsgBoxIcon.Error, MsgBoxButtons.YesNo);

            // Close CommandCenter
            if (closeAnswer == MsgBoxResult.Yes)
            {
                // Closing the window runs OnClosing, which then shuts down the whole application.
                this.Close();
            }
        }

        private void bindingPlugIns()
        {
            // A one-way binding to the manager's collection; afterwards the selection is cleared
            // so the list starts with no plugin selected.
            Binding b = new Binding
            {
                Source = this.ccManager.GetPlugInsCollection(),
                Mode = BindingMode.OneWay
            };
            this.AppListBox.SetBinding(ItemsControl.ItemsSourceProperty, b);
            this.AppListBox.UnselectAll();
            this.AppListBox.SelectedIndex = -1;
        }

        private bool preLaunchApplication(string PlugInName)
        {
            bool launched = false;
            ICommandCenterPlugIn plugIn = this.ccManager.FindPlugInbyName(PlugInName);
            if (plugIn != null)
            {
                this.activatePlugin(plugIn);
                launched = true;
            }
            return launched;
        }

        /// <summary>
        /// Handles the manager's PlugInClosing event, forwarding whether the plugin itself asked to
        /// close; a null plugin is ignored.
        /// </summary>
        private void closeApplication(ICommandCenterPlugIn plugIn, bool requestedbyPlugIn)
        {
            if (plugIn == null) return;
            this.ccManager.CloseApplication(plugIn, this.plugInContainer, false, requestedbyPlugIn);
        }

        private void activatePlugin(ICommandCenterPlugIn ccPlugIn)
        {
            // Exceptions from LaunchApplication are shown in an error box and not rethrown, so a
            // failed launch leaves the window running.
            try
            {
                if (ccPlugIn != null)
                {
          
                    this.ccManager.LaunchApplication(ccPlugIn, this.plugInContainer);
                }
            }
            catch (Exception x)
            {
                MsgBox.Show(x.Message, Properties.Resources.ErrorLoadingApplication, MsgBoxIcon.Error);
            }
        }

        private void closeApplications()
        {
            // Nothing to close when no collection exists; otherwise each plugin is closed from
            // plugInContainer with the third argument true, unlike the per-plugin path in
            // closeApplication.
            if (this.ccManager.GetPlugInsCollection() == null) return;
            foreach (ICommandCenterPlugIn p in this.ccManager.GetPlugInsCollection())
            {
                this.ccManager.CloseApplication(p, this.plugInContainer, true, false);
            }
        }
    #endregion Private Methods
      #region Public Methods

        /// <summary>
        /// Execute any clean up before closing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Placement is saved before plugins are closed and the hook removed; the final
            // Shutdown ends the application as a whole.
            base.OnClosing(e);
            saveWindowStateAndLocation();
            this.closeApplications();
            if (this.source != null)
             this.source.RemoveHook(new HwndSourceHook(this.wndProc));
            Application.Current.Shutdown();
        }

      #endregion Public Methods
      #region Black Box Reuse
      #region Private Methods

      private void translate()
        {
        }

        /// <summary>
        /// When the selection is cleared SelectedItem is null, which activatePlugin ignores.
        /// </summary>
        private void appListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.activatePlugin((ICommandCenterPlugIn)this.AppListBox.SelectedItem);
        }

        private void commandCenterAppUpdateAvailabilityEvent(object sender, UpdateEventArgs e)
        {
            // Animate doubles as the update-available flag that updateClick reads.
            this.updateControl.Animate = e.NewUpdateAvailable;
        }
        #endregion Private Methods
        #region Event Handlers

        private void updateClick(object sender, RoutedEventArgs e)
        {
            // Without a pending update, the options dialog opens with the running entry assembly's
            // version.
            if (!this.updateControl.Animate)
            {
                UpdateOptionsView upgradeFormView = ObjectFactory.NewUpdateOptionsViewDlg(Assembly.GetEntryAssembly().GetName().Version.ToString(), false, false);
                // Confirming the options starts a fresh availability check.
                if (upgradeFormView.ShowView() == true)
                {
                    this.commandCenterApp.LaunchUpdateAvailabilityChecking();
                }
            }
            else
            {
                // With a pending update, the application shuts down when CommandCenterApp reports
                // an accepted automatic update; otherwise the animation is simply stopped.
                if (this.commandCenterApp != null && this.commandCenterApp.IsAvailableAcceptedAutomaticUpdate())
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    this.updateControl.Animate = false;
                }
            }
        }

        private void supportClick(object sender, RoutedEventArgs e)
        {
            // The machine's help page wins; the SupportSiteUrl setting is the fallback. With
            // neither, or on any error, nothing happens.
            try
            {
                var supportSiteUrl = new CommandCenterSupportPageHelper().GetSupportPage();
                if (string.IsNullOrEmpty(supportSiteUrl))
                {
                    supportSiteUrl = ConfigurationManager.AppSettings["SupportSiteUrl"];
                }

                if (!string.IsNullOrEmpty(supportSiteUrl))
                {
                    Process.Start(Uri.EscapeUriString(supportSiteUrl));
                }
            }
            catch
            {
            }
        }
    
        #region Window Event Handlers

        #region CommandCenter Event Handlers

        private void commandCenter_Loaded(object sender, RoutedEventArgs e)
        {
            // Placement is restored first so the button visibility that follows matches the
            // restored state, and the window hook is added here because the window handle exists
            // by now.
            this.restoreWindowStateAndLocation();
            this.updateWindowButtonControlVisibility();
            //OS events/messages
            
            this.setWndProc();

            // load the plugins
            this.ccManager.LoadAvailablePlugIns();

            // A Launch or Open mode with a plugin name goes straight to that plugin; otherwise the
            // first loaded plugin is the default unless the stored default module names a loaded
            // plugin. For example, with plugins A and B and B stored, B launches; with a stored
            // name matching no plugin, A launches; with no plugins, nothing does.
            if(((this.commandCenterApp.Mode == LaunchingMode.Launch) || (this.commandCenterApp.Mode == LaunchingMode.Open)) && this.commandCenterApp.PlugInNameToLaunch.Length > 0)
            {
                this.tryLaunchPlugIn(this.commandCenterApp.PlugInNameToLaunch);
            }
            else
            {
                if(this.ccManager.GetPlugInsCollection().Count>0)
                {
                    string defaultPlugInName = this.ccManager.GetPlugInsCollection()[0].PlugInName;

                              // get the default module preference
              var defaultModuleHelper = new CommandCenterDefaultModuleHelper();
              string defaultModuleName = defaultModuleHelper.GetDefaultModule();
              if(!string.IsNullOrEmpty(defaultModuleName)  && (this.ccManager.FindPlugInbyName(defaultModuleName) != null))
              {
                defaultPlugInName = defaultModuleName;
              }
                    this.tryLaunchPlugIn(defaultPlugInName);
                }
            }

            // add the default application dashboard button action view
            DashboardButtonActionControl view = ViewFactoryClass.NewDashboardButtonActionView(this.ccManager) as DashboardButtonActionControl;
            // The view was created after LoadAvailablePlugIns so its presenter lists the loaded
            // plugins; it is added only when the factory result is a DashboardButtonActionControl.
            if (view != null)
            {
                this.dashboardButtonActionGrid.Children.Add(view);
            }
        }

        private void commandCenter_StateChanged(object sender, EventArgs e)
        {
            // update the visibility for the maximize/restore button.
            this.updateWindowButtonControlVisibility();
        }

        #endregion CommandCenter Event Handlers
        #endregion MainWindow Event Handlers
      #endregion Event Handlers

      #region Window Methods
      /// <summary>
      /// Update the Maximize/Restore window button visibility.
      /// </summary>
      private void updateWindowButtonControlVisibility()
      {
        // find the window buttons for maximize and restore within the custom control template
        Button buttonMaximize = this.Template.FindName("buttonMaximize", this) as Button;
        Button buttonRestore = this.Template.FindName("buttonRestore", this) as Button;

        // Both buttons must exist in the applied template; if either is missing neither is
        // changed.
        if (buttonRestore == null || buttonMaximize == null)
          return;

        // set visibility based on current window state
        switch (this.WindowState)
        {
          case WindowState.Normal:
            buttonMaximize.Visibility = Visibility.Visible;
            buttonRestore.Visibility = Visibility.Hidden;
            break;

          case WindowState.Maximized:
            buttonMaximize.Visibility = Visibility.Hidden;
            buttonRestore.Visibility = Visibility.Visible;
            break;

          // Minimized leaves both buttons unchanged; StateChanged runs this again when the window
          // is restored or maximized.
          case WindowState.Minimized:
            break;
        }
      }

      private void restoreWindowStateAndLocation()
      {
        // set the window state
        WindowState windowState = WindowState.Maximized;
        // Maximized is the fallback when no state is stored or the stored text is not a
        // WindowState name; Enum.Parse reads the names that saveWindowStateAndLocation writes with
        // ToString.
        CommandCenterWindowControlHelper helper = new CommandCenterWindowControlHelper();

        try
        {
          string state = helper.GetWindowState();
          windowState = (WindowState)Enum.Parse(typeof(WindowState), state);
        }
        catch (Exception)
        { }

        this.WindowState = windowState;

        try
        {
          // set the window location
          int left = 0, top = 0, width = 0, height = 0;
          // Left and Top are applied whatever the state, Width and Height only in the Normal
          // state; any failure leaves the current placement unchanged.
          if (helper.GetWindowLocation(out left, out top, out width, out height))
          {
            this.Left = left;
            this.Top = top;

            if (this.WindowState == WindowState.Normal)
            {
              this.Width = width;
              this.Height = height;
            }
          }
        }
        catch (Exception)
        { }
      }

      private void saveWindowStateAndLocation()
      {
        CommandCenterWindowControlHelper helper = new CommandCenterWindowControlHelper();

        // save the normal window state
        try
        {
          // Minimized is never stored, so the next launch opens in the last Normal or Maximized
          // state.
          if (this.WindowState == WindowState.Normal || this.WindowState == WindowState.Maximized)
          {
            helper.SetWindowState(this.WindowState.ToString());
          }
        }
        catch (Exception)
        {
        }

        // Coordinates are truncated to whole numbers, so a Left of 120.7 is stored as 120; each
        // save step has its own try, so a failure in one does not skip the other.
        try
        {
          // save the window location; a minimized window keeps the previously saved location
          if (this.WindowState != WindowState.Minimized)
            helper.SetWindowLocation(
              (int)this.Left,
              (int)this.Top,
              (int)this.Width,
              (int)this.Height);
        }
        catch (Exception)
        { }

      }
      #endregion Window Methods
      #endregion Black Box Reuse
    }
}
