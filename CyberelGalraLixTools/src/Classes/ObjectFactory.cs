using System.Diagnostics;
using System.IO;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;

namespace GarriVel.GalraLix.Tools.Classes
{
    public static class ObjectFactory
    {
        private static GalraLixDeviceRepositoryClass deviceRepository;

        /// <summary>
        /// One repository for the process (its discovery runs a thread and the USB watchers) until
        /// it is disposed.
        /// </summary>
        public static GalraLixDeviceRepository NewGalraLixDeviceRepository()
        {
            lock (typeof(ObjectFactory))
            {
                if (deviceRepository == null || deviceRepository.IsDisposed)
                    deviceRepository = new GalraLixDeviceRepositoryClass(DeviceDiscovery.ObjectFactory.NewGalraLixDeviceDiscovery());
                return deviceRepository;
            }
        }

        public static CommunicationService NewCommunicationService()
        {
            return new CommunicationServiceClass { Devices = NewGalraLixDeviceRepository() };
        }

        /// <summary>Balloons and menu on the tray icon, with the details a full-mode install gives.</summary>
        public static TrayIconOperations NewTrayIconOperations(TrayIcon icon)
        {
            TrayIconOperations operations = UIModeServiceProvider.IsFullMode
                                                ? (TrayIconOperations)new FullTrayIconOperations()
                                                : new LiteTrayIconOperations();
            operations.Icon = icon;
            return operations;
        }

        /// <summary>The lighting editor, beside the controller.</summary>
        public static Process NewGalraLixProcess()
        {
            return new Process
                   {
                       StartInfo = new ProcessStartInfo(Path.Combine(ApplicationSettings.StartupPath, "CyberelGalraLixEditor.exe"))
                                   {
                                       WorkingDirectory = ApplicationSettings.StartupPath
                                   }
                   };
        }
    }
}
