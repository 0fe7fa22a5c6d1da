/*
 * Starts the WPF editor: launches a required companion application, sets the UI culture, keeps one
 * instance per Windows session through a named mutex, passes the first existing file path from the
 * command line to the main window through Properties, then shows that window. Unhandled dispatcher
 * exceptions are shown in a message box and end the app, and exit closes the mutex.
 */
namespace GarriVel.GalraLix.Editor
{
    using System;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held for the whole run so later instances see the name as taken; closed in exit.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        private App()
            : base()
        {
            this.DispatcherUnhandledException += this.onUnhandledException;
        }

        /// <summary>
        /// Calls when an exception is not completely handled.
        /// </summary>
        private void onUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marked handled so WPF's default crash path is skipped; the app then reports and
            // shuts down itself.
            e.Handled = true;
            GarriVel.Tools.MsgBox.Show(global::GarriVel.GalraLix.Editor.Properties.Resources.EditorName.ToUpper(), e.Exception.ToString());
            this.Shutdown();
        }

        /// <summary>
        ///  Calls at startup.
        /// </summary>
        private void startup(object sender, StartupEventArgs args)
        {
            try
            {
                this.launchRequiredApplication();

                // Closing windows no longer ends the app, so every exit path must call Shutdown.
                this.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

                //// Set UI language
                global::GarriVel.GalraLix.Editor.Properties.Resources.Culture = Tools.ApplicationSettings.CurrentUICulture;

                string applicationMutexName = @"Local\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

                bool newMutex;
                this.mutex = new Mutex(false, applicationMutexName, out newMutex);

                // Another instance in this session already owns the name, so this one quits before
                // showing a window.
                if (!newMutex)
                {
                    this.Shutdown();
                    return;
                }

                // Only the first argument naming an existing file is kept; with none, the property
                // stays unset.
                foreach (string arg in args.Args)
                {
                    if (System.IO.File.Exists(arg))
                    {
                        this.Properties["ThemeNameFromCommandLine"] = arg;
                        break;
                    }
                }

                var mainWindow = new EditorMainWindow();
                mainWindow.Show();
            }
            catch
            {
                // Any startup failure, including from the launcher, ends the app without a
                // message.
                this.Shutdown();
            }
        }

        /// <summary>
        /// Calls at exit.
        /// </summary>
        private void exit(object sender, ExitEventArgs args)
        {
            try
            {
                if (this.mutex != null)
                {
                    // Close errors are swallowed so the exit is never interrupted.
                    this.mutex.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Launches the required application.
        /// </summary>
        private void launchRequiredApplication()
        {
            Tools.Classes.GalraLixRequiredAppLauncherClass.LaunchRequiredApplication();
        }
    }
}
