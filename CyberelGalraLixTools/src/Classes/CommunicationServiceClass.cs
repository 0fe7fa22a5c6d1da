using System.Collections.Generic;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Communication.Core.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Tools.Classes
{
    /// <summary>
    /// Sends to the present device of a product ID through its driver: a visualization is played
    /// after the reset it names; EEPROM slots are the board's data blocks.
    /// </summary>
    public class CommunicationServiceClass : CommunicationService
    {
        public GalraLixDeviceRepository Devices { get; set; }

        public GalraLixCapableDevice ChassisDevice
        {
            get { return Devices.ChassisDevice; }
        }

        private GalraLixCapableDeviceBase deviceFor(string productId)
        {
            var device = Devices.AllDevices.Find(d => d.IsPresent && d.ProductId == productId) as GalraLixCapableDeviceBase;
            return device != null && device.ConnectIfNeeded() ? device : null;
        }

        public VisualizationData NewVisualizationData(ResetModifiers modifiers, int tempo, bool overridePowerStatus, List<byte[]> commands)
        {
            return GalraLix.Communication.Core.ObjectFactory.NewVisualizationData(modifiers, tempo, overridePowerStatus, commands);
        }

        public bool SetVisualization(string productId, VisualizationData data)
        {
            GalraLixCapableDeviceBase device = deviceFor(productId);
            return device != null && device.Reset(data.TransitionType) && device.LightColorController.SetVisualization(data);
        }

        public bool WriteVisualizationToEEPROM(string productId, byte slot, VisualizationData data)
        {
            GalraLixCapableDeviceBase device = deviceFor(productId);
            return device != null && device.PersistentDataWriter.WriteVisualization((DataID)slot, data);
        }

        public bool ClearVisualizationInEEPROM(string productId, byte slot)
        {
            GalraLixCapableDeviceBase device = deviceFor(productId);
            return device != null && device.PersistentDataWriter.ClearVisualization((DataID)slot);
        }

        public bool CanReadLigthsColors(string productId)
        {
            GalraLixCapableDeviceBase device = deviceFor(productId);
            return device != null && device.PersistentDataReader.CanReadLigthsColors();
        }

        public bool LigthsAreEqualTo(string productId, List<uint> leds)
        {
            GalraLixCapableDeviceBase device = deviceFor(productId);
            return device != null && device.PersistentDataReader.DefaultLigthsAreEqualTo(leds);
        }

        public void EnteringIntoS3()
        {
            presentDevices().ForEach(device => device.ConnectionController.EnteringIntoS3());
        }

        public void ResumingFromS3()
        {
            presentDevices().ForEach(device => device.ConnectionController.ResumingFromS3());
        }

        public bool SetDimligth(bool dimLigths, DimLigthsMode mode, int brightness)
        {
            GalraLixCapableDevice chassis = ChassisDevice;
            GalraLixCapableDeviceBase device = chassis == null ? null : deviceFor(chassis.ProductId);
            return device != null && device.PersistentDataWriter.SetDimligths(dimLigths, mode, brightness);
        }

        private List<GalraLixCapableDeviceBase> presentDevices()
        {
            var devices = new List<GalraLixCapableDeviceBase>();
            foreach (GalraLixCapableDevice device in Devices.AllDevices)
            {
                var driver = device as GalraLixCapableDeviceBase;
                if (device.IsPresent && driver != null)
                    devices.Add(driver);
            }
            return devices;
        }

        /// <summary>Closes the connections to the boards (their watchers and threads).</summary>
        public void Dispose()
        {
            foreach (GalraLixCapableDevice device in Devices.AllDevices)
            {
                var driver = device as GalraLixCapableDeviceBase;
                if (driver != null)
                    driver.Dispose();
            }
        }
    }
}
