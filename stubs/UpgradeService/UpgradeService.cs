// Stand-in for the maker's updater, whose update server is not here. It answers from a local
// setting: the appSetting "AvailableUpdateVersion" of the program's .config names the version the
// server would offer. With no such setting, or one not newer than the program, there is no update.
using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace UpgradeService
{
    public class UpdateController
    {
        /// <summary>Applies the appSetting "Culture" to the UI thread, when it is set.</summary>
        public void SetupCulture()
        {
            string culture = ConfigurationManager.AppSettings["Culture"];
            if (!string.IsNullOrEmpty(culture)) Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        }

        public bool IsAvailableUpdate()
        {
            Version offered;
            return Version.TryParse(ConfigurationManager.AppSettings["AvailableUpdateVersion"], out offered)
                && offered > Assembly.GetEntryAssembly().GetName().Version;
        }

        /// <summary>Nothing can be downloaded from here, so no update is ever accepted and installed.</summary>
        public bool IsAvailableAcceptedAutomaticUpdate()
        {
            return false;
        }
    }

    /// <summary>The update options dialog: shows the version and asks whether to check again.</summary>
    public class UpdateOptionsView
    {
        private readonly string version;

        public UpdateOptionsView(string version)
        {
            this.version = version;
        }

        public bool? ShowView()
        {
            return MessageBox.Show("Version " + version + "\n\nCheck for updates now?", "Update", MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }
    }
}

namespace UpgradeService.Classes
{
    /// <summary>The callers pass false for every option; this stand-in has none.</summary>
    public static class ObjectFactory
    {
        public static UpdateController NewApplicationUpdateController(bool option1, bool option2, bool option3)
        {
            return new UpdateController();
        }

        public static UpdateOptionsView NewUpdateOptionsViewDlg(string version, bool option1, bool option2)
        {
            return new UpdateOptionsView(version);
        }
    }

    public class UpdateEventArgs : EventArgs
    {
        public bool NewUpdateAvailable { get; set; }

        public UpdateController UpdateController { get; set; }
    }
}
