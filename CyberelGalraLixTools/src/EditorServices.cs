using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.ModelResources;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Tools
{
    public interface ProgramsOperations
    {
        bool IsProgramRunning();
        void RunProgram();
    }

    /// <summary>Copies an action to the clipboard and reads one back.</summary>
    public interface ClipboardHelper
    {
        void CopyAction(Action action);
        Action GetAction(int tempo);
    }

    /// <summary>Lets the WPF dispatcher handle what is waiting, while a caller loops.</summary>
    public class DoEventsService
    {
        public void Do()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new System.Action(() => { }));
        }
    }

    /// <summary>A model's picture (the embedded &lt;Model&gt;.Thumb.png of CyberelGalraLixModelResources); null when it has none.</summary>
    public static class ThumbReader
    {
        public static ImageSource GetThumbImage(string model)
        {
            Stream stream = typeof(ModelDataReader).Assembly.GetManifestResourceStream(
                string.Format("{0}.{1}.Thumb.png", ModelDataReader.RESOURCE_NAMESPACE_PREFIX, model));
            if (stream == null)
                return null;
            using (stream)
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }

    /// <summary>A shortcut (.lnk) file's target and arguments, read through the Windows shell.</summary>
    public class ShellLink
    {
        public ShellLink(string shortCutFile)
        {
            ShortCutFile = shortCutFile;
            try
            {
                Type shell = Type.GetTypeFromProgID("WScript.Shell");
                if (shell == null)
                    return;
                object instance = Activator.CreateInstance(shell);
                object link = shell.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, instance, new object[] { shortCutFile });
                Target = (string)link.GetType().InvokeMember("TargetPath", BindingFlags.GetProperty, null, link, null);
                Arguments = (string)link.GetType().InvokeMember("Arguments", BindingFlags.GetProperty, null, link, null);
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "ShellLink", e.Message);
            }
        }

        public string ShortCutFile { get; private set; }
        public string Target { get; private set; }
        public string Arguments { get; private set; }
    }

    /// <summary>Tells the controller to hide (Disable) or show (Enable) its quick-change colours.</summary>
    public class QuickChangeNamedEvents
    {
        public void Enable()
        {
            new NamedEvent("ENABLE_QUICKCHANGE", false, false).Set();
        }

        public void Disable()
        {
            new NamedEvent("DISABLE_QUICKCHANGE", false, false).Set();
        }
    }

    /// <summary>Shows colours live on a device, one command per LED, through the communication service.</summary>
    public class PreviewManager : IDisposable
    {
        private readonly CommunicationService service = Classes.ObjectFactory.NewCommunicationService();

        public void Show(string deviceDescription, List<PreviewData> leds, int tempo)
        {
            GalraLixCapableDevice device = Classes.ObjectFactory.NewGalraLixDeviceRepository().AllDevices
                                                  .Find(d => d.IsPresent && d.Description == deviceDescription);
            if (device == null || leds == null)
                return;

            var commands = leds.Select(led => command(led)).ToList();
            service.SetVisualization(device.ProductId, service.NewVisualizationData(ResetModifiers.RevertToDefaults, tempo, false, commands));
        }

        private static byte[] command(PreviewData led)
        {
            return PacketConverter.command(PacketConverter.commandFor((int)led.Type), 1, 1 << (int)led.LedID, led.Color1.ToString(), led.Color2.ToString());
        }

        public void Dispose()
        {
        }
    }
}

namespace GarriVel.GalraLix.Tools.Classes
{
    /// <summary>A program of this suite, found running by its process name and started from its full path.</summary>
    public class ProgramsOperationsClass : ProgramsOperations
    {
        public string ProgramNameInTaskManager { get; set; }
        public string FullPathProgramName { get; set; }

        public bool IsProgramRunning()
        {
            return Process.GetProcessesByName(ProgramNameInTaskManager).Length > 0;
        }

        public void RunProgram()
        {
            if (!IsProgramRunning() && File.Exists(FullPathProgramName))
                Process.Start(new ProcessStartInfo(FullPathProgramName) { WorkingDirectory = Path.GetDirectoryName(FullPathProgramName) });
        }
    }

    /// <summary>An action on the clipboard as text: "GalraLixAction:&lt;type&gt;;&lt;colour 1&gt;;&lt;colour 2&gt;;&lt;duration&gt;".</summary>
    public class ClipboardHelperClass : ClipboardHelper
    {
        private const string PREFIX = "GalraLixAction:";

        public void CopyAction(Action action)
        {
            Clipboard.SetText(string.Format("{0}{1};{2};{3};{4}", PREFIX, action.Type, action.Color1, action.Color2, action.Duration));
        }

        public Action GetAction(int tempo)
        {
            string text = Clipboard.ContainsText() ? Clipboard.GetText() : "";
            if (!text.StartsWith(PREFIX))
                return null;
            try
            {
                string[] parts = text.Substring(PREFIX.Length).Split(';');
                return new Action(-1, (ActionEnum)Enum.Parse(typeof(ActionEnum), parts[0]),
                                  (Color)ColorConverter.ConvertFromString(parts[1]), (Color)ColorConverter.ConvertFromString(parts[2]),
                                  tempo, (DurationEnum)Enum.Parse(typeof(DurationEnum), parts[3]));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }

    /// <summary>Starts what the editor needs, when not running: the service controller, then the lighting controller (GarriVel.CommandCenter.Tools's launcher).</summary>
    public static class GalraLixRequiredAppLauncherClass
    {
        public static void LaunchRequiredApplication()
        {
            var applications = new List<CommandCenter.Tools.RequiredAppArgs>
                               {
                                   new CommandCenter.Tools.Classes.RequiredAppArgsClass(Path.Combine(ApplicationSettings.StartupPath, "SOLRATRAServiceController.exe"), "", 2000),
                                   new CommandCenter.Tools.Classes.RequiredAppArgsClass(ApplicationSettings.ControllerFullName, "", 0),
                               };
            new CommandCenter.Tools.Classes.RequiredApplicationsLauncherApp(applications).LaunchApplications();
        }
    }
}
