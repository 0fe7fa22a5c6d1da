/*
 * Runs a hidden form that owns a tray icon and menu and drives one LightsZoneController through
 * three lighting states: enabled (monitoring running), disabled, and go-dark (lights blacked out
 * and device monitoring paused). Menu clicks, the global hotkey, power suspend and resume
 * messages, and controller events all end in goDark, enableGalraLix or disableGalraLixEvents.
 * These three methods keep monitoringEnabled, the menu items, the tray icon and the persisted
 * Disabled and GoDarkModeActive settings in step. A low-priority watchdog thread queues a retry of
 * enabling onto the UI thread every 15 seconds. It tries only while nothing has blocked enabling.
 * Load must build the menu before init runs, because the state methods write to those menu items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.GalraLix.Controller.Classes;
using GarriVel.GalraLix.ModelResources;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Classes;
using GarriVel.GalraLix.Controller.Properties;
using GarriVel.Tools;
using LightFX;
using GarriVel.MasterIOBoard.Communication;
using ApplicationSettings = GarriVel.GalraLix.Tools.ApplicationSettings;
using ObjectFactory = GarriVel.GalraLix.Tools.Classes.ObjectFactory;

namespace GarriVel.GalraLix.Controller
{
    public class ControllerMainForm : Form
    {
        #region Constants

        /// <summary>
        /// Number of failed watchdog retries in a row that raises the communication-error balloon.
        /// At one retry every 15 seconds, the twelfth comes about 165 seconds after the first.
        /// </summary>
        const int ATTEMPTS_TO_ENABLE_CONTROLLER = 12;
        /// <summary>
        /// Windows power-management message; its WParam says which power event happened.
        /// </summary>
        const int WM_POWERBROADCAST = 0x0218;//536
        /// <summary>
        /// WParam value sent when the system is about to suspend.
        /// </summary>
        const int PBT_APMSUSPEND = 4;
        /// <summary>
        /// WParam value sent when the system resumes from sleep by itself.
        /// </summary>
        const int PBT_APMRESUMEAUTOMATIC = 18;

        #endregion

        #region Fields

        /// <summary>
        /// Built in configureTrayIconContextMenu, so it stays null until load has run
        /// initializeTrayIcon.
        /// </summary>
        private MenuItem enableMenuItem;
        private MenuItem quickChangeMenuItem;
        private MenuItem goDarkGoLigthMenuItem;
        private MenuItem apiMenuItem;
        private MenuItem keepFixedZonesOnMenuItem;
        /// <summary>
        /// Created only on laptops whose controller supports changing brightness, so it stays null
        /// on other machines.
        /// </summary>
        private MenuItem dimLigthsOnBattery;
        private MenuItem keepDimLigthsAlways;

        private readonly TrayIconOperations trayIconOperations = ObjectFactory.NewTrayIconOperations(GalraLixTrayIcon.Icon);
        private readonly ControllerStatusEventManager controllerStatusEventManager = new ControllerStatusEventManager();

        private LightsZoneController lightZoneController;

        /// <summary>
        /// True only while lights follow the active theme. It is volatile because the watchdog
        /// thread reads it through continueWatching's loop, while the UI thread writes it.
        /// </summary>
        private volatile bool monitoringEnabled;

        /// <summary>
        /// Public and static so code outside this form can stop the watchdog from re-enabling the
        /// controller. Set by go-dark and by a user disable, and loaded from the Disabled setting
        /// at startup.
        /// </summary>
        public static volatile bool DisabledByUser;

        /// <summary>
        /// Also blocks watchdog retries. It is cleared when the user enables again.
        /// </summary>
        public static volatile bool DisabledByEvent;

        /// <summary>
        /// Loop flag of the watchdog thread. closingApplication clears it to end the loop.
        /// </summary>
        private volatile bool continueWatching;

        private Thread watchDogEnableControllerThread;

        /// <summary>
        /// Counts failed watchdog attempts since the last success; it is reset to 0 whenever
        /// enabling works.
        /// </summary>
        private volatile int attemptCount;

        private HotKeysManager hotkeyManager;

        /// <summary>
        /// Re-entry guard for WM_HOTKEY. A hotkey that arrives while another is being handled is
        /// dropped.
        /// </summary>
        private bool processingHotKey;
        /// <summary>
        /// Read only on the UI thread, because watchDogTryEnable runs there through BeginInvoke.
        /// </summary>
        private bool s3ModeInProgress = false;

        private IContainer components;

        /// <summary>
        /// Static switch that other code can clear to grey out the quick-change menu. It is checked
        /// each time the menu opens.
        /// </summary>
        public static volatile bool QuickChangeEnabledByEvent = true;

        #endregion

        #region Constructor

        public ControllerMainForm()
        {
            InitializeComponent();
            setCorrectLanguage();
            // Subscribes to controller events here. Starting the controller waits for load,
            // because it needs the tray menu.
            initializeLightController();
        }

        #endregion

        #region Private Methods

        private void setCorrectLanguage()
        {
            Text = Resources.ControllerName;
        }

        private void initializeLightController()
        {
            this.lightZoneController = new LightsZoneController();

            lightZoneController.RefreshControllerStatus += lightZoneController_RefreshControllerStatus;
            lightZoneController.LightsUpdated += lightZoneController_LightsUpdated;
            lightZoneController.SetGoDarkStatus += lightZoneController_SetGoDarkStatus;
        }

        #region WndProc Methods

        /// <summary>
        /// Handles suspend, resume and hotkey messages before passing every message on to the base
        /// form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_POWERBROADCAST:
                    IntPtr eventId = m.WParam;
                    switch (eventId.ToInt32())
                    {
                        case PBT_APMSUSPEND:
                            // While this flag is set, watchdog retries return early, so nothing
                            // re-enables lights between suspend and the end of resume handling.
                            s3ModeInProgress = true;
                            lightZoneController.EnteringIntoS3();
                            break;

                        case PBT_APMRESUMEAUTOMATIC:
                            // Blocks the UI thread for 25 seconds before the controller is told
                            // about the resume. Watchdog retries queued meanwhile run only after
                            // this handler finishes.
                            Thread.Sleep(25000);
                            lightZoneController.ResumingFromS3();
                            // After a resume, go-dark is applied again without a balloon.
                            // Otherwise the current visualization is sent again.
                            if (ApplicationSettings.GoDarkModeActive)
                            {
                                goDark(false);
                            }
                            else
                            {
                                lightZoneController.SendCurrentVisualization();
                            }
                            s3ModeInProgress = false;
                            break;
                    }
                    break;

                case 0x0312: // WM_HOTKEY
                    if (!processingHotKey)
                    {
                        processingHotKey = true;
                        hotkeyDetected();
                        processingHotKey = false;
                    }
                    break;
            }

            base.WndProc(ref m);
        }

        #endregion

        #region  Light/Override/Enable/Darken Methods

        /// <summary>
        /// With lights on, the hotkey goes dark. Otherwise it runs the enable toggle with a
        /// balloon, which also ends go-dark, because go-dark leaves monitoringEnabled false.
        /// </summary>
        private void hotkeyDetected()
        {
            if(monitoringEnabled){
                goDarkClick();
                return;
            }
            enableMenuItemClick(true);
        }

        /// <summary>
        /// Builds a new repository and theme manager on each click. The chosen color becomes a
        /// quick-change theme, and the status manager is then told about it.
        /// </summary>
        private void quickChangeColorClick(string color)
        {
            GalraLixDeviceRepository galraLixDeviceRepository = ObjectFactory.NewGalraLixDeviceRepository();

            ControllerThemeManager controllerThemeManager =
                new ControllerThemeManager(galraLixDeviceRepository);
            controllerThemeManager.CreateUserQuickChangeActiveThemeWithColor(color);
            controllerStatusEventManager.QuickChangeActiveThemeSet();
        }

        private void goDarkClick()
        {
            goDark(true);
        }

        /// <summary>
        /// Both menu items are disabled at the start and only the go-dark item is enabled again at
        /// the end. Disable stays greyed while dark, and leaving go-dark goes through that item.
        /// Any exception is logged, which can leave the items in their disabled state.
        /// </summary>
        private void goDark(bool showMsg)
        {
            try
            {
                enableMenuItem.Enabled = false;
                goDarkGoLigthMenuItem.Enabled = false;

                // In full UI mode the tooltip gets a go-dark note in parentheses. Otherwise it
                // shows just the product name.
                string modeDetails = string.Format("{0}", UIModeServiceProvider.IsFullMode ? " (" + Resources.GoDarkModeInfo + ")" : "");
                setTrayIconAndTooltip(ImagesLoader.AlienOFFIcon, string.Format("{0}{1}", ApplicationSettings.ProductName, modeDetails));

                DisabledByUser = true;

                // The lights are blacked out before monitoring stops. Device monitoring is also
                // paused, which only go-dark does, and enableGalraLix resumes it.
                lightZoneController.SetBlackVisualization();
                setDarkenedState(true);
                // Go-dark and disabled are kept apart: going dark clears the persisted Disabled
                // flag so that, at startup, init picks go-dark, not disable.
                setDisabledState(false);
                lightZoneController.StopMonitoring();
                lightZoneController.PauseDevicesMonitoring();
                ApplicationLaunchWatcherControllerClass.StopAndDisableHookService();
                Trace.WriteLine("DETECTIONS STOPPED...");
                monitoringEnabled = false;
                enableMenuItem.Enabled = false;
                goDarkGoLigthMenuItem.Enabled = true;
                updateEnableMenuAndGoDarkMenuItems();
                if (showMsg)
                {
                    trayIconOperations.ShowBalloon(Resources.DarkenedInfo, ToolTipIcon.Info);
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// showMessage picks a balloon that matches the new state, which is read after the toggle.
        /// </summary>
        private void enableMenuItemClick(bool showMessage)
        {
            toggleEnableStatusByUser();
            if (showMessage)
            {
                trayIconOperations.ShowBalloon(monitoringEnabled ? Resources.StartingUpInfo : Resources.DisableNowInfo, ToolTipIcon.Info);
            }
        }

        private void toggleEnableStatusByUser()
        {
            if (monitoringEnabled)
            {
                DisabledByUser = true;
                // A user disable stores Disabled, sends the default visualization, and shows a
                // balloon only in full UI mode.
                disableGalraLixEvents(false, UIModeServiceProvider.IsFullMode, true);
            }
            else
            {
                enableGalraLix();
                // Read after enableGalraLix, which has already cleared the Disabled setting.
                // Swapping the two lines would leave DisabledByUser set from the old value.
                DisabledByUser = ApplicationSettings.Disabled;
                DisabledByEvent = false;
            }
        }

        /// <summary>
        /// Clears the persisted go-dark and disabled flags, starts monitoring, then asks the
        /// controller to make a theme active. monitoringEnabled is that method's result, so
        /// monitoring can be started while monitoringEnabled stays false. In that case the off icon
        /// is shown and the enable item stays greyed, while the go-dark item is enabled again. The
        /// watchdog retries this case.
        /// </summary>
        private void enableGalraLix()
        {
            if (monitoringEnabled)
            {
                return; //Avoid the enabling if it is already enabled
            }

            try
            {
                enableMenuItem.Enabled = false;
                goDarkGoLigthMenuItem.Enabled = false;

                if (ApplicationSettings.GoDarkModeActive)
                {
                    setDarkenedState(false);
                }
                if (ApplicationSettings.Disabled)
                {
                    setDisabledState(false);
                }

                lightZoneController.StartMonitoring();
                lightZoneController.ResumeDevicesMonitoring();
                Trace.WriteLine("DETECTIONS STARTED...");

                // Menu text and visibility are refreshed from this result before the icon changes.
                monitoringEnabled = lightZoneController.EstablishThemeActive();
                updateEnableMenuAndGoDarkMenuItems();

                if (!monitoringEnabled)
                {
                    setTrayIconAndTooltip(ImagesLoader.AlienOFFIcon, ApplicationSettings.ProductName);
                }
                else
                {
                    // The tooltip adds the active theme's file name without its folder. For
                    // example, a theme at C:\Themes\Blue.ath shows as "ProductName: Blue.ath".
                    setTrayIconAndTooltip(ImagesLoader.AlienONIcon, ApplicationSettings.ProductName + ": " + Path.GetFileName(lightZoneController.ActiveTheme));
                    enableMenuItem.Enabled = true;
                }

                goDarkGoLigthMenuItem.Enabled = true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// closing skips storing Disabled so a shutdown does not persist a disabled state. showMsg
        /// controls the balloon and sendDefault controls whether the default visualization is sent.
        /// Unlike goDark, device monitoring is not paused and both menu items end up enabled.
        /// </summary>
        private void disableGalraLixEvents(bool closing, bool showMsg, bool sendDefault)
        {
            try 
            {
                enableMenuItem.Enabled = false;
                goDarkGoLigthMenuItem.Enabled = false;

                string modeDetails = string.Format("{0}", UIModeServiceProvider.IsFullMode ? " (" + Resources.DisabledMode + ")" : "");
                setTrayIconAndTooltip(ImagesLoader.AlienOFFIcon, string.Format("{0}{1}", ApplicationSettings.ProductName, modeDetails));

                if (sendDefault)
                {
                    lightZoneController.SetDefaultVizualization();
                }

                if (!closing)
                {
                    setDisabledState(true);
                }

                lightZoneController.StopMonitoring();
                ApplicationLaunchWatcherControllerClass.StopAndDisableHookService();

                Trace.WriteLine("DETECTIONS STOPPED...");
                monitoringEnabled = false;

                enableMenuItem.Enabled = true;
                goDarkGoLigthMenuItem.Enabled = true;
                updateEnableMenuAndGoDarkMenuItems();

                if (showMsg)
                {
                    trayIconOperations.ShowBalloon(Resources.DisabledInfo, ToolTipIcon.Info);
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        private void setTrayIconAndTooltip(Icon icon, string message)
        {
            GalraLixTrayIcon.ChangeIcon(icon);
            GalraLixTrayIcon.ChangeToolTip(message);
        }

        /// <summary>
        /// The API item is greyed exactly while go-dark is on.
        /// </summary>
        private void setDarkenedState(bool darkened)
        {
            ApplicationSettings.GoDarkModeActive = darkened;
            setAPIAccessState(darkened);
        }

        private void setDisabledState(bool disabled)
        {
            ApplicationSettings.Disabled = disabled;
        }
        
        private void setAPIAccessState(bool darkened)
        {
            apiMenuItem.Checked = ApplicationSettings.EnableAPIAccess;
            apiMenuItem.Enabled = darkened? false : true;
        }

        /// <summary>
        /// Called after every state change and when the controller reports updated lights. The
        /// enable item is hidden while the active theme is the basic theme, and the fixed-zones
        /// item is shown only when the theme has fixed zones.
        /// </summary>
        private void updateEnableMenuAndGoDarkMenuItems()
        {
            enableMenuItem.Text = monitoringEnabled ? Resources.DisableGalraLixEvents : Resources.EnableGalraLixEvents;
            enableMenuItem.Visible = !lightZoneController.ActiveThemeIsBasicTheme;

            goDarkGoLigthMenuItem.Text = ApplicationSettings.GoDarkModeActive ? Resources.GoLight : Resources.GoDark;
            keepFixedZonesOnMenuItem.Visible = lightZoneController.ThemHasFixedZones();
        }

        #endregion

        #region Methods for context menu

        /// <summary>
        /// Runs each time the context menu opens, so a change to QuickChangeEnabledByEvent shows up
        /// the next time the menu opens.
        /// </summary>
        private void updateQuickChangeMenuItem()
        {
            quickChangeMenuItem.Enabled = !ApplicationSettings.GoDarkModeActive && QuickChangeEnabledByEvent;
        }

        #endregion

        #endregion

        #region Auxiliary Methods

        private void initializeTrayIcon()
        {
            configureTrayIconContextMenu();
            GalraLixTrayIcon.ChangeIcon(ImagesLoader.AlienOFFIcon);
            GalraLixTrayIcon.Show();
        }

        /// <summary>
        /// The startup state comes from settings: disabled wins over go-dark, and go-dark wins over
        /// enabled. Disabled starts without sending the default visualization. The watchdog starts
        /// only after this first attempt.
        /// </summary>
        private void init()
        {
            ApplicationLaunchWatcherControllerClass.InitWatcher(applicationLaunched);
            lightZoneController.Init();

            if (ApplicationSettings.Disabled)
            {
                disableGalraLixEvents(false, UIModeServiceProvider.IsFullMode, false);
            }
            else if (ApplicationSettings.GoDarkModeActive)
            {
                goDark(true);
            }
            else
            {
                enableGalraLix();
            }

            watchDogEnableControllerThread = new Thread(watchDogEnableController)
            {
                Priority = ThreadPriority.Lowest
            };
            watchDogEnableControllerThread.Start();
        }

        /// <summary>
        /// Uses the form's window handle, so hotkey messages arrive in WndProc. It needs the handle
        /// created, which is true by the time Load runs.
        /// </summary>
        private void registerHotKey()
        {
            hotkeyManager = new HotKeysManager(Handle, Name);
            hotkeyManager.RegisterGlobalHotKey(lightZoneController.GoDarkShortcutKeyCode, 0); //valor 0 (ctrl) for modifier is not used       
        }

        /// <summary>
        /// The system type maps 1 to desktop and 2 to laptop. Any other value gives unknown, which
        /// hides the dimming items.
        /// </summary>
        private LFX_DeviceType detectChassisType()
        {
            PCSystemTypeReader pCSystemTypeReader = GarriVel.Tools.Classes.ObjectFactory.NewPCSystemTypeReader();
            ushort sysType = pCSystemTypeReader.PCSystemType;

            LFX_DeviceType type = LFX_DeviceType.LFX_UNKNOWN;
            switch (sysType)
            {
                case 1: type = LFX_DeviceType.LFX_DESKTOP; break;
                case 2: type = LFX_DeviceType.LFX_LAPTOP; break;
            }

            return type;
        }
        
        /// <summary>
        /// Builds the menu in a fixed order: editor 0, enable 1, quick change 2, separator 3, fixed
        /// zones 4, API 5, separator 6, exit 7. The go-dark item is inserted at 2 when the
        /// controller supports it, which moves the rest down. dimligthMenuItemIndex follows that
        /// shift so the dimming items land just before the API item: at 5 without go-dark and at 6
        /// with it. "Keep dim" goes at that index and "on battery" right after it.
        /// </summary>
        private void configureTrayIconContextMenu()
        {
            string editorMenuItemString = Resources.EditorName;
            string enableMenuItemString = Resources.EnableGalraLix;
            string quickChangeMenuItemString = Resources.QuickChange;
            string goDarkGoLigthMenuItemString = getGoDarkStringFormat();
            string closeMenuItemString = Resources.Exit;
            string apiMenuItemString = Resources.EnableAPIAccess;
            string keepOFFStatusZones = Resources.KeepStatusZones;
            string Dimligthsonbattery = Resources.Dimligthsonbattery;
            string KeepDimligthsalways = Resources.KeepDimligthsalways;

            int dimligthMenuItemIndex = 5;
            MenuItem editor = new MenuItem(editorMenuItemString, trayIcon_GalraLixEditorItem) {DefaultItem = true};
            enableMenuItem = new MenuItem(enableMenuItemString, trayIcon_EnableGalraLixItem);

            MenuItem[] quickChangeColorMenuItems = createQuickChangeColorMenuItems();
            quickChangeMenuItem = new MenuItem(quickChangeMenuItemString, quickChangeColorMenuItems);
            // With no main device the color list is empty, so the whole quick-change submenu is
            // hidden.
            quickChangeMenuItem.Visible = quickChangeColorMenuItems.Length > 0;

            goDarkGoLigthMenuItem = new MenuItem(goDarkGoLigthMenuItemString, trayIcon_GoDarkGoLigthItem)
                                        {
                                            Enabled = !ApplicationSettings.GoDarkModeActive
                                        };
            
            apiMenuItem = new MenuItem(apiMenuItemString, trayIcon_APIItem);
            // The check mark is the inverse of the setting: checked means fixed zones stay lit
            // when going dark.
            keepFixedZonesOnMenuItem = new MenuItem(keepOFFStatusZones, trayIcon_KeepOnStatusZones) {Checked = !ApplicationSettings.IncludeFixedZonesInGoDark };


            ContextMenu contentMenu = new ContextMenu(new[]
                                                          {
                                                              editor,
                                                              enableMenuItem,
                                                              quickChangeMenuItem,
                                                              new MenuItem("-"),
                                                              keepFixedZonesOnMenuItem, 
                                                              apiMenuItem,
                                                              new MenuItem("-"),
                                                              new MenuItem(closeMenuItemString, trayIcon_ExitGalraLix)
                                                          });
            contentMenu.Popup += contentMenu_Popup;

            if (lightZoneController.SupportsGoDark())
            {
                contentMenu.MenuItems.Add(2, goDarkGoLigthMenuItem);
                dimligthMenuItemIndex++;
            }
            
            // Applies the API item's check and enabled state from settings now that the item
            // exists.
            setAPIAccessState(ApplicationSettings.GoDarkModeActive);

            if ((detectChassisType() == LFX_DeviceType.LFX_LAPTOP) && lightZoneController.SupportChangeBrightness())
            {
                keepDimLigthsAlways = new MenuItem(KeepDimligthsalways, trayIcon_KeepDimligthsalways) { Checked = isChecked(DimLigthsMode.DimLigthsAlways) };
                contentMenu.MenuItems.Add(dimligthMenuItemIndex, keepDimLigthsAlways);
                dimligthMenuItemIndex++;

                // The on-battery item starts greyed when the always-dim setting is on, through
                // isEnabledOnBattery.
                dimLigthsOnBattery = new MenuItem(Dimligthsonbattery, trayIcon_Dimligthsonbattery) { Enabled = isEnabledOnBattery(), Checked = isChecked(DimLigthsMode.OnBattery) };
                contentMenu.MenuItems.Add(dimligthMenuItemIndex, dimLigthsOnBattery);
            }

            trayIconOperations.ChangeContextMenu(contentMenu);
            GalraLixTrayIcon.DoubleClick += trayIcon_DoubleClick;
        }

        /// <summary>
        /// True for None or OnBattery. For either setting that includes keep-dim-always it is
        /// false, which greys the on-battery choice.
        /// </summary>
        private bool isEnabledOnBattery()
        {
            DimLigths dimligths = ApplicationSettings.DimLigths;
            return dimligths == DimLigths.None || dimligths == DimLigths.OnBattery;
        }

        /// <summary>
        /// The combined setting checks both items. Each single setting checks only its own mode.
        /// </summary>
        private bool isChecked(DimLigthsMode mode)
        {
            DimLigths dimligths = ApplicationSettings.DimLigths;
            return dimligths == DimLigths.OnBatteryAndKeepDimLigthsAlways || (dimligths == DimLigths.OnBattery && mode == DimLigthsMode.OnBattery) || (dimligths == DimLigths.KeepDimLigthsAlways && mode == DimLigthsMode.DimLigthsAlways);
        }

        private string getGoDarkStringFormat()
        {
            // TrimEnd drops the trailing space the format leaves when the shortcut text adds
            // nothing.
            return String.Format("{0} {1}", Resources.GoDark, lightZoneController.GoDarkShortcutText).TrimEnd();
        }

        private void watchDogEnableController()
        {
            LogManager.Log(LogLevel.Trace, "WatchDogEnableControllerThread", "Entering to the thread. " + DateTime.Now);

            // Nothing in this class sets this event, so each wait lasts the full 15 seconds.
            // Shutdown, which joins this thread, can therefore block for up to one period.
            AutoResetEvent closing = new AutoResetEvent(false);
            
            continueWatching = true;
            while (continueWatching)
            {
                // Enabling touches the menu and tray, so it runs on the UI thread, which decides
                // there whether to retry.
                BeginInvoke(new MethodInvoker(watchDogTryEnable));

                closing.Reset();
                closing.WaitOne(15000, false);
            }

            LogManager.Log(LogLevel.Trace, "WatchDogEnableControllerThread", "Closing the thread. " + DateTime.Now);
        }
        
        /// <summary>
        /// Returns early when the watchdog is stopping, lights are already on, the user or an event
        /// disabled them, or a suspend is being handled. Otherwise it makes one enable attempt and
        /// counts the result.
        /// </summary>
        private void watchDogTryEnable()
        {
            if (!continueWatching || monitoringEnabled || DisabledByUser || DisabledByEvent || s3ModeInProgress)
            {
                return;
            }

            LogManager.Log(LogLevel.Information, "WatchDogEnableControllerThread", "Trying to enable controller. " + DateTime.Now);
            enableGalraLix();

            if (!monitoringEnabled)
            {
                attemptCount++;
            }
            else
            {
                attemptCount = 0;
            }

            // The check is for equality, so the error balloon appears once per failure streak: on
            // attempt 12, not on 13 or later. It appears only when the controller reports the
            // chassis as present.
            if (attemptCount == ATTEMPTS_TO_ENABLE_CONTROLLER && lightZoneController.IsChassisPresent)
            {
                string message = Resources.ControllerCommunicationError;
                trayIconOperations.ShowBalloon(message, ToolTipIcon.Error);
            }
        }

        /// <summary>
        /// Each color becomes an owner-drawn item with its ColorData in Tag. Drawing uses
        /// ColorToShow, and clicking uses RealColor.
        /// </summary>
        private MenuItem[] createQuickChangeColorMenuItems()
        {
            List<MenuItem> items = new List<MenuItem>();
            ColorListReader colorReader = new ColorListReader();
            GalraLixDeviceRepository galraLixDeviceRepository = ObjectFactory.NewGalraLixDeviceRepository();

            if (galraLixDeviceRepository.MainDevice != null)
            {
                List<ColorData> colorDatas = colorReader.ReadColorList(galraLixDeviceRepository.MainDevice.Model);

                foreach (ColorData colorData in colorDatas)
                {
                    MenuItem item = new MenuItem();
                    item.Click += trayIcon_QuickChangeColor;
                    item.DrawItem += quickChangeColorMenuItem_DrawItem;
                    item.MeasureItem += quickChangeColorMenuItem_MeasureItem;
                    item.OwnerDraw = true;
                    item.Tag = colorData;
                    items.Add(item);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Paints the swatch inset by one pixel at the left and top. For bounds (10,20,55,20) the
        /// fill is (11,21,54,19). It then draws a solid highlight over the swatch.
        /// </summary>
        private static void quickChangeColorMenuItem_DrawItem(object sender, DrawItemEventArgs e)
        {
            MenuItem item = (MenuItem)sender;

            byte R, G, B, A;
            Utils.GetColorComponents(((ColorData)item.Tag).ColorToShow, out R, out G, out B, out A);

            Rectangle r = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1,
                                        e.Bounds.Width - 1, e.Bounds.Height - 1);

            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(R, G, B, A)), r);

            // States are compared by exact equality, so a highlighted item whose state carries any
            // other flag keeps its plain color.
            if (e.State == (DrawItemState.NoAccelerator | DrawItemState.Selected) ||
                    e.State == (DrawItemState.HotLight | DrawItemState.NoAccelerator))
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.CornflowerBlue), r);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Fixed swatch size of 55 by 20 pixels for every color item.
        /// </summary>
        private static void quickChangeColorMenuItem_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemWidth = 55;
            e.ItemHeight = 20;
        }


        /// <summary>
        /// Launch failures are logged with their message and time and not rethrown, so a failed
        /// launch does not stop the tray app.
        /// </summary>
        private static void editorMenuItemClick()
        {
            try
            {
                Process ag = ObjectFactory.NewGalraLixProcess();
                ag.Start();
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "Launching editor.", e.Message + " " + DateTime.Now);
            }
        }

        /// <summary>
        /// Shutdown order: the hotkey goes first so no WM_HOTKEY starts new work, then the watchdog
        /// is stopped and joined. The lights are stopped as a closing disable, so Disabled is not
        /// persisted and no default visualization is sent. The controller is then disposed, and the
        /// launch watcher and tray icon are released.
        /// </summary>
        private void closingApplication()
        {
            hotkeyManager.UnregisterGlobalHotKey();
            continueWatching = false;
            if (watchDogEnableControllerThread != null)
            {
                watchDogEnableControllerThread.Join(); //Until watchdog thread is finished
            }
            watchDogEnableControllerThread = null;

            string shutDown = Resources.Shutdown;
            trayIconOperations.ShowBalloon(shutDown, ToolTipIcon.Info);

            if (monitoringEnabled)
            {
                disableGalraLixEvents(true, false, false);
            }

            lightZoneController.Dispose();

           
            ApplicationLaunchWatcherControllerClass.ReleaseWatcher();
            GalraLixTrayIcon.Release();
        }

        /// <summary>
        /// Maps the two check marks to one setting. Neither checked gives None, both give the
        /// combined value, and one alone gives that mode.
        /// </summary>
        private void setDimLigths()
        {
            if (!keepDimLigthsAlways.Checked && !dimLigthsOnBattery.Checked)
            {
                ApplicationSettings.DimLigths = DimLigths.None;
            }
            else if (keepDimLigthsAlways.Checked && dimLigthsOnBattery.Checked)
            {
                ApplicationSettings.DimLigths = DimLigths.OnBatteryAndKeepDimLigthsAlways;
            }
            else if (keepDimLigthsAlways.Checked && !dimLigthsOnBattery.Checked)
            {
                ApplicationSettings.DimLigths = DimLigths.KeepDimLigthsAlways;
            }
            else if (!keepDimLigthsAlways.Checked && dimLigthsOnBattery.Checked)
            {
                ApplicationSettings.DimLigths = DimLigths.OnBattery;
            }
        }

        #endregion

        #region Event Handlers

        #region TrayIcon Event Handlers

        /// <summary>
        /// Order matters here. The tray menu must exist before init, which writes to its items.
        /// DisabledByUser is loaded before init so the watchdog thread sees it from its first pass.
        /// </summary>
        private void load(object sender, EventArgs e)
        {
            Visible = false; // Hide form window.

            initializeTrayIcon();
            registerHotKey();
            DisabledByUser = ApplicationSettings.Disabled;
            init();
            controllerStatusEventManager.Loaded();
        }

        /// <summary>
        /// Ignored during go-dark so the controller cannot turn lights back on or send the default
        /// visualization while dark. A disable from here shows no balloon and leaves DisabledByUser
        /// as it was.
        /// </summary>
        private void lightZoneController_RefreshControllerStatus(bool enabled)
        {
            if(ApplicationSettings.GoDarkModeActive){
                return;
            }

            if (!enabled)
            {
                disableGalraLixEvents(false, false, true);
            }
            else
            {
                enableGalraLix();
            }
        }

        private void lightZoneController_LightsUpdated()
        {
            updateEnableMenuAndGoDarkMenuItems();
        }

        /// <summary>
        /// Lets the controller switch go-dark from its side. Going dark shows no balloon, and
        /// leaving it calls enableGalraLix directly.
        /// </summary>
        private void lightZoneController_SetGoDarkStatus(bool goDarkState)
        {
            if (goDarkState)
            {
                goDark(false);
            }
            else
            {
                enableGalraLix();
            }
        }

        private void trayIcon_GalraLixEditorItem(object sender, EventArgs e)
        {
            editorMenuItemClick();
        }

        /// <summary>
        /// The check mark flips only when the controller accepts the new dim mode, so a refused
        /// change leaves the menu and setting unchanged.
        /// </summary>
        private void trayIcon_Dimligthsonbattery(object sender, EventArgs e)
        {
            if (lightZoneController.SetDimligth(!dimLigthsOnBattery.Checked, DimLigthsMode.OnBattery, lightZoneController.MinimumBrightness))
            {
                dimLigthsOnBattery.Checked = !dimLigthsOnBattery.Checked;
                setDimLigths();
            }
        }

        private void trayIcon_KeepDimligthsalways(object sender, EventArgs e)
        {
            // When both are checked, the on-battery mode is sent again at its current value and
            // keep-dim-always is unchecked, leaving only on-battery dimming. Otherwise
            // keep-dim-always is toggled, and the on-battery item is greyed while it is checked.
            if (keepDimLigthsAlways.Checked && dimLigthsOnBattery.Checked)
            {
                if (lightZoneController.SetDimligth(dimLigthsOnBattery.Checked, DimLigthsMode.OnBattery, lightZoneController.MinimumBrightness))
                {
                    dimLigthsOnBattery.Enabled = true;
                    keepDimLigthsAlways.Checked = !keepDimLigthsAlways.Checked;
                    setDimLigths();
                }
            }
            else
            {
                if (lightZoneController.SetDimligth(!keepDimLigthsAlways.Checked, DimLigthsMode.DimLigthsAlways, lightZoneController.MinimumBrightness))
                {
                    keepDimLigthsAlways.Checked = !keepDimLigthsAlways.Checked;
                    dimLigthsOnBattery.Enabled = !keepDimLigthsAlways.Checked;
                    setDimLigths();
                }
            }
        }
        
        /// <summary>
        /// The check mark toggles and is stored right away.
        /// </summary>
        private void trayIcon_APIItem(object sender, EventArgs e)
        {
            apiMenuItem.Checked = !apiMenuItem.Checked;
            ApplicationSettings.EnableAPIAccess = apiMenuItem.Checked;
        }

        /// <summary>
        /// The check mark toggles, and the stored value is its inverse.
        /// </summary>
        private void trayIcon_KeepOnStatusZones(object sender, EventArgs e)
        {
            keepFixedZonesOnMenuItem.Checked = !keepFixedZonesOnMenuItem.Checked;
            ApplicationSettings.IncludeFixedZonesInGoDark = !keepFixedZonesOnMenuItem.Checked;
        }

        private void trayIcon_EnableGalraLixItem(object sender, EventArgs e)
        {
            enableMenuItemClick(false);
        }

        /// <summary>
        /// The ColorData set in createQuickChangeColorMenuItems is read back from the clicked item.
        /// </summary>
        private void trayIcon_QuickChangeColor(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            quickChangeColorClick(((ColorData)item.Tag).RealColor);
        }

        /// <summary>
        /// The keypad hears about the new state only after this form has applied it. Leaving
        /// go-dark goes through the enable toggle, which enables because monitoringEnabled is false
        /// while dark.
        /// </summary>
        private void trayIcon_GoDarkGoLigthItem(object sender, EventArgs e)
        {
            if (!ApplicationSettings.GoDarkModeActive)
            {
                goDarkClick();
                lightZoneController.SendGoDarkStateToKeypadIfNeeded(true);
            }
            else
            {
                enableMenuItemClick(false);
                lightZoneController.SendGoDarkStateToKeypadIfNeeded(false);
            }
        }

        private void trayIcon_ExitGalraLix(object sender, EventArgs e)
        {
            Close();
        }

        private void trayIcon_DoubleClick(object sender, EventArgs e)
        {
            editorMenuItemClick();
        }

        private void formClosing(object sender, FormClosingEventArgs e)
        {
            closingApplication();
        }

        /// <summary>
        /// Hides the window again whenever it is activated, so only the tray icon stays visible.
        /// </summary>
        private void activated(object sender, EventArgs e)
        {
            Visible = false;
        }

        #endregion

        /// <summary>
        /// Forwards each application the launch watcher reports to the controller.
        /// </summary>
        private void applicationLaunched(object sender, ApplicationLaunchedEventArgs e)
        {
            lightZoneController.ProcessLostGotFocus(e.Application);
        }

        #endregion

        #region ContextMenu Event Handlers

        private void contentMenu_Popup(object sender, EventArgs e)
        {
            updateQuickChangeMenuItem();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts minimized, with no taskbar button and no icon. Load, Activated and FormClosing
        /// are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 264);
            this.Name = "ControllerMainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ControllerMainForm";
            this.WindowState = FormWindowState.Minimized;
            this.Load += new EventHandler(this.load);
            this.Activated += new EventHandler(this.activated);
            this.FormClosing += new FormClosingEventHandler(this.formClosing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
