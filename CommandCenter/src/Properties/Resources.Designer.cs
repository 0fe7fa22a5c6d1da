namespace GarriVel.CommandCenter.Properties {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarriVel.CommandCenter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        public static string AutomaticUpdateTitle {
            get {
                return ResourceManager.GetString("AutomaticUpdateTitle", resourceCulture);
            }
        }
        
        public static string AccessCommandCenter {
            get {
                return ResourceManager.GetString("AccessCommandCenter", resourceCulture);
            }
        }
        
        public static string ApplicationCannotbeLaunched {
            get {
                return ResourceManager.GetString("ApplicationCannotbeLaunched", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancellingDowload {
            get {
                return ResourceManager.GetString("CancellingDowload", resourceCulture);
            }
        }
        
        public static string CloseCommandCenter {
            get {
                return ResourceManager.GetString("CloseCommandCenter", resourceCulture);
            }
        }
        
        public static string CommandCenterRunningError {
            get {
                return ResourceManager.GetString("CommandCenterRunningError", resourceCulture);
            }
        }
        
        public static string DashboardButtonActionDesktopTitle {
            get {
                return ResourceManager.GetString("DashboardButtonActionDesktopTitle", resourceCulture);
            }
        }
        
        public static string DashboardButtonActionMobileLaunch {
            get {
                return ResourceManager.GetString("DashboardButtonActionMobileLaunch", resourceCulture);
            }
        }
        
        public static string DashboardButtonActionMobileTitle {
            get {
                return ResourceManager.GetString("DashboardButtonActionMobileTitle", resourceCulture);
            }
        }
        
        public static string DownloadComplete {
            get {
                return ResourceManager.GetString("DownloadComplete", resourceCulture);
            }
        }
        
        public static string Downloading {
            get {
                return ResourceManager.GetString("Downloading", resourceCulture);
            }
        }
        
        public static string DownloadProcessFailed {
            get {
                return ResourceManager.GetString("DownloadProcessFailed", resourceCulture);
            }
        }
        
        public static string DownloadTerminated {
            get {
                return ResourceManager.GetString("DownloadTerminated", resourceCulture);
            }
        }
        
        public static string EnterGameMode {
            get {
                return ResourceManager.GetString("EnterGameMode", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorClosingApplication {
            get {
                return ResourceManager.GetString("ErrorClosingApplication", resourceCulture);
            }
        }

        public static string ErrorLaunchingInstaller {
            get {
                return ResourceManager.GetString("ErrorLaunchingInstaller", resourceCulture);
            }
        }

        public static string ErrorLoadingApplication {
            get {
                return ResourceManager.GetString("ErrorLoadingApplication", resourceCulture);
            }
        }
        
        public static string MaximizeCommandCenter {
            get {
                return ResourceManager.GetString("MaximizeCommandCenter", resourceCulture);
            }
        }
        
        public static string MinimizeCommandCenter {
            get {
                return ResourceManager.GetString("MinimizeCommandCenter", resourceCulture);
            }
        }
        
        public static string NoThanks {
            get {
                return ResourceManager.GetString("NoThanks", resourceCulture);
            }
        }
        
        public static string OnLaunchShowModuleTitle {
            get {
                return ResourceManager.GetString("OnLaunchShowModuleTitle", resourceCulture);
            }
        }
        
        public static string OnLaunchTitle {
            get {
                return ResourceManager.GetString("OnLaunchTitle", resourceCulture);
            }
        }

        public static string RestoreMaximizeCommandCenter {
            get {
                return ResourceManager.GetString("RestoreMaximizeCommandCenter", resourceCulture);
            }
        }
        
        public static string SetUpNotifications {
            get {
                return ResourceManager.GetString("SetUpNotifications", resourceCulture);
            }
        }
        
        public static string SupportTitle {
            get {
                return ResourceManager.GetString("SupportTitle", resourceCulture);
            }
        }
        
        public static string UpdateAvailable {
            get {
                return ResourceManager.GetString("UpdateAvailable", resourceCulture);
            }
        }

        public static string UpdateAvailableAndReleaseNotes {
            get {
                return ResourceManager.GetString("UpdateAvailableAndReleaseNotes", resourceCulture);
            }
        }
        
        public static string UpdateTitle {
            get {
                return ResourceManager.GetString("UpdateTitle", resourceCulture);
            }
        }
        
        public static string UpgradeNow {
            get {
                return ResourceManager.GetString("UpgradeNow", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
    }
}
