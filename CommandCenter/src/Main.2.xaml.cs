/*
 * Main window of the command center, which hosts plug-ins in plugInContainer and drives their
 * lifecycle. The constructor subscribes to the application's update-availability event and to the
 * manager's plug-ins-loaded and plug-in-closing events. The Loaded handler then restores saved
 * window geometry, hooks the Win32 message procedure so power broadcasts reach the manager, loads
 * the plug-ins and launches one of them. Choosing an item in the list activates that plug-in.
 * Closing the window saves its geometry, closes every plug-in, removes the hook and shuts the
 * application down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Data;
using System.Windows.Interop;
using System.ComponentModel;

using GarriVel.Tools;
using System.Reflection;
using GarriVel.CommandCenter.Domain;
using GarriVel.CC_PlugIn;
using GarriVel.Core.ClassFactory.Files.CustomTypes;
using GarriVel.CommandCenter.Properties;
using GarriVel.CommandCenter.Controls;
using GarriVel.CommandCenter.Classes;
using UpgradeService;
using UpgradeService.Classes;
using GarriVel.CommandCenter.Tools;

namespace GarriVel.CommandCenter
{
    public partial class Main : Window
    {
        /// <summary>
        /// Stays zero until setWndProc reads it, which needs an existing HWND; that is why the hook
        /// is set up from the Loaded handler and not from the constructor.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        private HwndSource source;

        /// <summary>
        /// Subscribed in the constructor so its handlers are in place before the Loaded handler
        /// calls LoadAvailablePlugIns.
        /// </summary>
        private readonly CommandCenterManager ccManager;
        /// <summary>
        /// Comes from an as-cast, so it is null when the running application is not a
        /// CommandCenterApp.
        /// </summary>
        private readonly CommandCenterApp commandCenterApp;

        #region Constructor

        public Main()
        {
            InitializeComponent();
            this.commandCenterApp = this.getCommandCenterApp();
            this.commandCenterApp.UpdateAvailabilityEvent += this.commandCenterAppUpdateAvailabilityEvent;

            this.ccManager = new CommandCenterManager();
            this.ccManager.PlugInsLoaded += this.bindingPlugIns;
            this.ccManager.PlugInClosing += this.closeApplication;

            // The template of this style supplies the buttonMaximize and buttonRestore parts that
            // updateWindowButtonControlVisibility looks up by name.
            this.Style = (Style)(this.Resources["CustomChrome"]);
        }

        /// <summary>
        /// Only WM_POWERBROADCAST is examined, and wParam selects the power event: 0x12 passes
        /// false to SyncS3ModeNotification, 0x4 passes true, and every other value is ignored. It
        /// returns zero without setting handled, so WPF still processes every message normally.
        /// </summary>
        private IntPtr wndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            const int WM_POWERBROADCAST = 0x0218;

            switch (msg)
            {
                case WM_POWERBROADCAST:

                    switch (wParam.ToInt32())
                    {
                        case 0x12: // Resumes with Automatic Wake
                            ccManager.SyncS3ModeNotification(false);
                            break;

                        case 0x4:
                            ccManager.SyncS3ModeNotification(true);
                            break;
                    }

                    break;
            }
            return IntPtr.Zero;
        }

        private void getHandle()
        {
            handle = new WindowInteropHelper(this).Handle;
        }

        /// <summary>
        /// If FromHwnd returns null, no hook is installed and source stays null, so OnClosing skips
        /// the removal.
        /// </summary>
        private void setWndProc()
        {
            if (handle == IntPtr.Zero)
            {
                this.getHandle();
            }

            source = HwndSource.FromHwnd(handle);

            if (source != null)
            {
                source.AddHook(new HwndSourceHook(this.wndProc));
            }
        }

        private CommandCenterApp getCommandCenterApp()
        {
            return Application.Current as CommandCenterApp;
        }

        /// <summary>
        /// When no plug-in matches the name, an OK/Cancel error box appears. Cancel closes the
        /// window, which through OnClosing ends the application. OK leaves the window open with
        /// nothing launched.
        /// </summary>
        private void tryLaunchPlugIn(string plugInNameToLaunch)
        {
            if (this.preLaunchApplication(plugInNameToLaunch))
            {
                return;
            }

            if (MsgBox.Show(Properties.Resources.ErrorLoadingApplication, String.Format(Properties.Resources.ApplicationCannotbeLaunched, plugInNameToLaunch), MsgBoxIcon.Error, MsgBoxButtons.OkCancel) == MsgBoxResult.Cancel)
            {
                this.Close();
            }
        }

        #endregion

        #region Sets off Plugins.

        /// <summary>
        /// The list is bound one-way to the manager's collection. The selection is then cleared so
        /// no item starts selected; if that raises SelectionChanged, SelectedItem is null and
        /// activatePlugin ignores it.
        /// </summary>
        private void bindingPlugIns()
        {
            var bindingCollection = new Binding();
            bindingCollection.Source = this.ccManager.GetPlugInsCollection();

            bindingCollection.Mode = BindingMode.OneWay;
            this.AppListBox.SetBinding(ItemsControl.ItemsSourceProperty, bindingCollection);

            this.AppListBox.UnselectAll();
            this.AppListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Returns true whenever the name resolves to a plug-in, even if the launch then fails,
        /// because activatePlugin reports its own exceptions.
        /// </summary>
        private bool preLaunchApplication(string plugInName)
        {
            bool result = false;

            ICommandCenterPlugIn tempPlugInnn = this.ccManager.FindPlugInbyName(plugInName);
            if (null != tempPlugInnn)
            {
                this.activatePlugin(tempPlugInnn);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Handler for the manager's PlugInClosing event. It passes false as the third argument,
        /// whereas closeApplications passes true, and forwards whether the plug-in made the
        /// request.
        /// </summary>
        private void closeApplication(ICommandCenterPlugIn plugIn, bool requestedbyPlugIn)
        {
            if (plugIn == null) return;
            this.ccManager.CloseApplication(plugIn, this.plugInContainer, false, requestedbyPlugIn);
        }

        /// <summary>
        /// Any exception from LaunchApplication is shown in a message box and goes no further, so a
        /// failed launch leaves the window running.
        /// </summary>
        private void activatePlugin(ICommandCenterPlugIn ccPlugIn)
        {
            try
            {
                if (ccPlugIn != null)
                {
                    this.ccManager.LaunchApplication(ccPlugIn, this.plugInContainer);
                }

            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Properties.Resources.ErrorLoadingApplication, MsgBoxIcon.Error);
            }
        }

        /// <summary>
        /// The collection is fetched again for the loop; each plug-in is closed with true and false
        /// as the last two arguments.
        /// </summary>
        private void closeApplications()
        {
            if (this.ccManager.GetPlugInsCollection() == null) return;
            foreach (ICommandCenterPlugIn plugIn in this.ccManager.GetPlugInsCollection())
            {
                this.ccManager.CloseApplication(plugIn, this.plugInContainer, true, false);
            }
        }

        #endregion

        /// <summary>
        /// The geometry is saved first while the window still holds its final position and size.
        /// The plug-ins are closed next, then the hook is removed, and finally the whole
        /// application is shut down.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            this.saveWindowStateAndLocation();
            this.closeApplications();
            if (source != null)
            {
                // A new delegate instance still removes the hook, because delegates with the same
                // target and method compare equal.
                source.RemoveHook(new HwndSourceHook(this.wndProc));
            }

            Application.Current.Shutdown();
        }

        #region UI event handlers

        private void appListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.activatePlugin((ICommandCenterPlugIn)this.AppListBox.SelectedItem);
        }

        private void commandCenterAppUpdateAvailabilityEvent(object sender, UpdateEventArgs e)
        {
            // Animate is used both for display and as the state that updateClick branches on.
            this.updateControl.Animate = e.NewUpdateAvailable;
        }

        /// <summary>
        /// With no update flagged, the options dialog opens for the entry assembly's version, and
        /// only a true result restarts availability checking. With an update flagged, the
        /// application shuts down if an accepted automatic update is available; otherwise the
        /// animation is simply stopped.
        /// </summary>
        private void updateClick(object sender, RoutedEventArgs e)
        {
            if (!this.updateControl.Animate)
            {
                UpdateOptionsView updateOptionsView = ObjectFactory.NewUpdateOptionsViewDlg(Assembly.GetEntryAssembly().GetName().Version.ToString(), false, false);

                bool? result;
                result = updateOptionsView.ShowView();
                if (result.GetValueOrDefault() && result.HasValue)
                {
                    commandCenterApp.LaunchUpdateAvailabilityChecking();
                }
            }
            else
            {
                if ((commandCenterApp != null) && commandCenterApp.IsAvailableAcceptedAutomaticUpdate())
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    this.updateControl.Animate = false;
                }
            }
        }

        /// <summary>
        /// The URL comes first from the helper and falls back to the SupportSiteUrl app setting.
        /// Any exception is swallowed, so a failing lookup or launch leaves the click with no
        /// visible effect.
        /// </summary>
        private void supportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var server = new CommandCenterSupportPageHelper();
                string supportSite = server.GetSupportPage();

                if (String.IsNullOrEmpty(supportSite) &&
                    ConfigurationManager.AppSettings["SupportSiteUrl"] != null)
                    supportSite = ConfigurationManager.AppSettings["SupportSiteUrl"];

                if (String.IsNullOrEmpty(supportSite))
                {
                    return;
                }

                // Escaping percent-encodes characters not allowed in a URI; for example, "a b"
                // becomes "a%20b".
                supportSite = Uri.EscapeUriString(supportSite);
                if (!String.IsNullOrEmpty(supportSite))
                {
                    System.Diagnostics.Process.Start(supportSite);
                }
   
            }
            catch
                
            {                     
            }
        }

        /// <summary>
        /// The window state is restored before the button visibility is computed, and the hook is
        /// set up once the window handle exists.
        /// </summary>
        private void commandCenterLoaded(object sender, RoutedEventArgs e)
        {
            this.restoreWindowStateAndLocation();
            this.updateWindowButtonControlVisibility();
            this.setWndProc();

            this.ccManager.LoadAvailablePlugIns();

            //In Game Mode is only loaded and activated one specific plugIn
            if ((commandCenterApp.Mode == LaunchingMode.plugin ||
                commandCenterApp.Mode == LaunchingMode.s4) &&
                commandCenterApp.PlugInNameToLaunch.Length > 0)
            {
                this.tryLaunchPlugIn(commandCenterApp.PlugInNameToLaunch);
            }
            else
            {
                //In normal CommandCenter flow (and manual Mode) always is loaded off the folder plugIns first Plugin.
                //After that, if there is a Default Module set up, rewrite the plugInNameToLaunch
                if (this.ccManager.GetPlugInsCollection().Count > 0)
                {
                    // For example, with plug-ins [A, B], a default module "B" that resolves
                    // launches B, while an empty default or an unknown "C" launches A.
                    string plugInNameToLaunch = this.ccManager.GetPlugInsCollection()[0].PlugInName;

                    //If there is no default Plugin, just the one off the Folder is loaded.
                    CommandCenterDefaultModuleHelper server = new CommandCenterDefaultModuleHelper();
                    string result = server.GetDefaultModule();

                    if ((!String.IsNullOrEmpty(result) && this.ccManager.FindPlugInbyName(result) != null))
                    {
                        plugInNameToLaunch = result;
                    }

                    this.tryLaunchPlugIn(plugInNameToLaunch);
                }
            }

            // The button is added only when the factory returns a DashboardButtonActionControl;
            // any other result is dropped.
            DashboardButtonActionControl dashboardButton = ViewFactoryClass.NewDashboardButtonActionView(this.ccManager) as DashboardButtonActionControl;
            if (dashboardButton != null)
            {
                this.dashboardButtonActionGrid.Children.Add(dashboardButton as UIElement);
            }
        }

        private void commandCenterStateChanged(object sender, EventArgs e)
        {
            this.updateWindowButtonControlVisibility();
        }

        /// <summary>
        /// If either template button is missing, nothing changes. In the Minimized state both
        /// buttons keep their current visibility.
        /// </summary>
        private void updateWindowButtonControlVisibility()
        {
            var maxButton = this.Template.FindName("buttonMaximize", this) as Button;
            var restoreButton = this.Template.FindName("buttonRestore", this) as Button;

            if (null == restoreButton || null == maxButton)
            {
                return;
            }

            switch (this.WindowState)
            {
                case WindowState.Normal:
                    maxButton.Visibility = System.Windows.Visibility.Visible;
                    restoreButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case WindowState.Maximized:
                    maxButton.Visibility = System.Windows.Visibility.Collapsed;
                    restoreButton.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// The state defaults to Maximized, and any parse failure, such as a null or unknown name,
        /// keeps that default. The position is applied only when GetWindowLocation returns true.
        /// The size is applied only in the Normal state, so a maximized window ignores the stored
        /// size. For example, "Normal" with 100, 50, 800, 600 gives Left 100, Top 50, Width 800,
        /// Height 600.
        /// </summary>
        private void restoreWindowStateAndLocation()
        {
            WindowState windowState = WindowState.Maximized;
            var server = new CommandCenterWindowControlHelper();
            try
            {
                string tempWindowState = server.GetWindowState();
                windowState = (WindowState)Enum.Parse(typeof(WindowState), tempWindowState);

            }
            catch (Exception)
            {
            }

            this.WindowState = windowState;

            try
            {
                int posX, posY, width, heigth;
                if (server.GetWindowLocation(out posX, out posY, out width, out heigth))
                {
                    this.Left = posX;
                    this.Top = posY;

                    if (this.WindowState == WindowState.Normal)
                    {
                        this.Width = width;
                        this.Height = heigth;
                    }
                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Only Normal or Maximized is stored, so minimizing before closing keeps the previously
        /// saved state. The location is always written, truncated to int (100.7 becomes 100). Each
        /// part has its own try block, so a failure in one still lets the other run.
        /// </summary>
        private void saveWindowStateAndLocation()
        {
            var server = new CommandCenterWindowControlHelper();
            try
            {
                if (this.WindowState == WindowState.Normal || this.WindowState == WindowState.Maximized)
                {
                    server.SetWindowState(this.WindowState.ToString());
                }

            }
            catch (Exception)
            {
            }

            try
            {
                server.SetWindowLocation((int)this.Left, (int)this.Top, (int)this.Width, (int)this.Height);
            }
            catch (Exception)
            {
            }
        }

        #endregion
  
    }
}
