using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using GarriVel.CommandCenter.Domain;


namespace GarriVel.CommandCenter {
    /// <summary>
    /// CommandCenterApp
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class CommandCenterApp : System.Windows.Application, GarriVel.CommandCenter.Domain.Views.CommandCenterAppView {
        
        private readonly UpgradeService.UpdateController updateController;
        
        internal GarriVel.CommandCenter.Domain.LaunchingMode Mode;
        
        internal GarriVel.CommandCenter.Domain.ClosingButtonMode ClosingMode;
        
        public System.Collections.Hashtable Params;
        
        private Mutex mutex;
        
        private static bool newUpdatesChecked;
        
        private bool _contentLoaded;
        
        public delegate void UpdateAvailabilityEventHandler(object sender, UpgradeService.Classes.UpdateEventArgs e);
        
        public event UpdateAvailabilityEventHandler UpdateAvailabilityEvent;
        
        public System.Collections.Hashtable Parameters {
            get { return Params; }
        }
        
        internal string PlugInNameToLaunch = "";
        
        public CommandCenterApp() {
            updateController = UpgradeService.Classes.ObjectFactory.NewApplicationUpdateController(false, false, false);
            DispatcherUnhandledException += onUnhandledException;
        }
        
        public void ApplicationStartup(object sender, System.Windows.StartupEventArgs e) {
            updateController.SetupCulture();
            ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            
            string appName = Assembly.GetExecutingAssembly().GetName().Name;
            bool createdNew;
            string mutexName = "Local\\" + appName;
            mutex = new Mutex(false, mutexName, out createdNew);
            
            if (isApplicationLaunchingFromButton(e.Args) && !createdNew) {
                closeRunningApplicationInstances(appName);
                Shutdown();
                return;
            }
            
            if (!createdNew) {
                Shutdown();
                return;
            }
            
            ClosingMode = ClosingButtonMode.Close;
            LaunchArguments arguments = new LaunchArguments(e.Args);
            Mode = arguments.Mode;
            PlugInNameToLaunch = arguments.PlugInNameToLaunch;
            Params = arguments.Params;
            
            Main mainWindow = new Main();
            mainWindow.Show();
        }
        
        private bool isApplicationLaunchingFromButton(string[] args) {
            return args.Any(arg => string.Compare(arg, "/b", true) == 0);
        }
        
        private void closeRunningApplicationInstances(string appName) {
            Process[] processes = Process.GetProcessesByName(appName);
            
            foreach (Process instance in processes
                .Where(process => process.MainWindowHandle != IntPtr.Zero)
                .Where(process => process.CloseMainWindow())) {
                instance.Close();
            }
        }
        
        public void Application_Activated(object sender, System.EventArgs e) {
            if (newUpdatesChecked) {
                return;
            }
            
            newUpdatesChecked = true;
            LaunchUpdateAvailabilityChecking();
        }
        
        public void LaunchUpdateAvailabilityChecking() {
            Thread updateThread = new Thread(checkUpdateAvailability) { IsBackground = true, Name = "CheckUpdate" };
            updateThread.SetApartmentState(ApartmentState.STA);
            updateThread.Start();
        }
        
        private void checkUpdateAvailability() {
            if (!updateController.IsAvailableUpdate()) {
                return;
            }
            
            UpdateAvailabilityEventHandler handler = UpdateAvailabilityEvent;
            if (handler != null) {
                Current.Dispatcher.BeginInvoke(handler, new object[] {
                    this,
                    new UpgradeService.Classes.UpdateEventArgs { NewUpdateAvailable = true, UpdateController = updateController }
                });
            }
        }
        
        public bool IsAvailableAcceptedAutomaticUpdate() {
            return updateController.IsAvailableAcceptedAutomaticUpdate();
        }
        
        private static void onUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            e.Handled = true;
            GarriVel.Tools.MsgBox.Show(GarriVel.CommandCenter.Properties.Resources.Error, e.Exception.ToString());
            System.Windows.Application.Current.Shutdown();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            
            this.Startup += new System.Windows.StartupEventHandler(this.ApplicationStartup);
            
            this.Activated += new System.EventHandler(this.Application_Activated);
            
            System.Uri resourceLocater = new System.Uri("/CommandCenter;component/commandcenterapp.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1806:DoNotIgnoreMethodResults", MessageId="GarriVel.CommandCenter.CommandCenterApp.#LoadComponent(System.Object,System.Uri)")]
        [System.STAThreadAttribute()]
        public static void Main() {
            System.Windows.SplashScreen splashScreen = new System.Windows.SplashScreen("media/splash.ico");
            splashScreen.Show(true);
            GarriVel.CommandCenter.CommandCenterApp app = new GarriVel.CommandCenter.CommandCenterApp();
            app.InitializeComponent();
            app.Run();
        }
    }
}
