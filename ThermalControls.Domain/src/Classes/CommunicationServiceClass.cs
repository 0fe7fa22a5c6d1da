/*
 * Routes thermal, fan, door and venting commands to one chassis device, and routes connect, reset
 * and dispose calls to every known device. SetDevices must run first. It stores the repository,
 * subscribes to the repository's events and fills AllDevices and ChassisDevice. After that, each
 * repository event rebuilds both from the repository. Most chassis calls do nothing when
 * ChassisDevice is null. GetSensorTemperature and GetRPMFan, and ThermalConfiguration for models
 * other than CybeRel51m and Unknown, need a chassis device to be set. Dispose, ConnectIfNeeded and
 * Reset read AllDevices, which stays null until SetDevices has run.
 */
using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Tools;
using System.Linq;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class CommunicationServiceClass : CommunicationService, IDisposable
    {
        private ThermalControlsDeviceRepository deviceRepository;
        public string Model
        {
            get
            {
                // Falls back to the name of ChassisType.Unknown when there is no chassis or its
                // model is empty. ThermalConfiguration compares against this name, so that case
                // reports PROx2.
                string chassisModel = ChassisType.Unknown.ToString();
                if (ChassisDevice != null && !string.IsNullOrEmpty(ChassisDevice.Model))
                {
                    chassisModel = ChassisDevice.Model;
                }
                return chassisModel;
            }
        }

        public virtual Dictionary<string, ThermalControlsCapableDevice> AllDevices
        {
            get;
            private set;
        }

        public ThermalControlsCapableDevice ChassisDevice
        {
            get;
            set;
        }

        public void SetDevices(ThermalControlsDeviceRepository repository)
        {
            deviceRepository = repository;
            // Both events go to the same handler, so any repository change replaces the device
            // dictionary and the chassis reference together.
            deviceRepository.DevicesAddedRemoved += deviceRepositoryDevicesChanged;
            deviceRepository.DevicesChanged += deviceRepositoryDevicesChanged;
            // The direct call fills both properties at once instead of waiting for the first
            // event.
            deviceRepositoryDevicesChanged();
        }

        private void deviceRepositoryDevicesChanged()
        {
            // A fresh dictionary replaces the old one instead of the old one being edited in
            // place.
            AllDevices = newDeviceDictionary(deviceRepository.AllDevices);
            ChassisDevice = deviceRepository.ChassisDevice;
        }

        private static Dictionary<string, ThermalControlsCapableDevice> newDeviceDictionary(List<ThermalControlsCapableDevice> devices)
        {
            Dictionary<string, ThermalControlsCapableDevice> result = new Dictionary<string, ThermalControlsCapableDevice>();
            devices.ForEach((ThermalControlsCapableDevice device) =>
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so two devices with
                // the same ProductId make the whole rebuild fail.
                result.Add(device.ProductId, device);
            });
            return result;
        }
        
        public ThermalConfiguration ThermalConfiguration
        {
            get
            {
                // CybeRel51m and Unknown models always report PROx2 without asking the device;
                // for any other model ChassisDevice must not be null here.
                if (string.Compare(Model, ChassisType.CybeRel51m.ToString(), true) == 0 || string.Compare(Model, ChassisType.Unknown.ToString(), true) == 0)
                    return ThermalConfiguration.PROx2;
                return ChassisDevice.ThermalConfiguration;
            }
        }

        public void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition)
        {
            // The three venting setters do nothing when there is no chassis or it does not support
            // venting.
            if (IsChassisSupportingVenting)
            {
                ChassisDevice.SetActiveVentingFixedPosition(activeVentingFixedPosition);
            }
        }

        public void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior)
        {
            if (IsChassisSupportingVenting)
            {
                ChassisDevice.SetActiveVentingPowerOnBehavior(activeVentingPowerOnBehavior);
            }
        }

        public void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed)
        {
            if (IsChassisSupportingVenting)
            {
                ChassisDevice.SetActiveVentingUseFanSpeed(activeVentingUseFanSpeed);
            }
        }

        public bool SupportAutomaticDoor
        {
            get
            {
                // Evaluation short-circuits in this order: null check, then connect, then
                // capability. A failed connection returns false without reading
                // SupportAutomaticDoor.
                return ChassisDevice != null && ChassisDevice.ConnectIfNeeded() && ChassisDevice.SupportAutomaticDoor;
            }
        }

        public bool IsChassisSupportingVenting
        {
            get
            {
                return ChassisDevice != null && ChassisDevice.SupportsVenting;
            }
        }

        public bool OpenDoor()
        {
            return ChassisDevice != null && ChassisDevice.ConnectIfNeeded() && ChassisDevice.OpenDoor();
        }

        public bool SupportDoor()
        {
            // Unlike SupportAutomaticDoor, this reads the capability without trying to connect
            // first.
            return ChassisDevice != null && ChassisDevice.SupportAutomaticDoor;
        }

        public ThermalElement GetSensorTemperature(SensorID sensorID)
        {
            return ChassisDevice.GetSensorTemperature(sensorID);
        }

        public ThermalElement GetRPMFan(FanID fanID)
        {
            return ChassisDevice.GetRPMFan(fanID);
        }

        public void SetFanControlMode(FanMode fanMode)
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.SetFanControlMode(fanMode);
            }
        }

        public void SetFixedFanSpeed(FanID fanID, int perc)
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.SetFixedFanSpeed(fanID, perc);
            }
        }

        public void EnteringIntoS3()
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.EnteringIntoS3();
            }
        }

        public void ResumingFromS3()
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.ResumingFromS3();
            }
        }

        public void CloseVents()
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.CloseVents();
            }
        }

        public void FlareUpVents()
        {
            if (ChassisDevice != null)
            {
                ChassisDevice.FlareUpVents();
            }
        }
        public void Dispose()
        {
            if (deviceRepository != null)
            {
                deviceRepository.Dispose();
            }

            // The repository is disposed before the devices, and the devices are disposed from a
            // snapshot list of the dictionary values.
            AllDevices.Values.ToList().ForEach((ThermalControlsCapableDevice device) =>
            {
                device.Dispose(); 
            });
        }
		
		public bool ConnectIfNeeded()
        {
            bool result = false;
            AllDevices.Values.ToList().ForEach((ThermalControlsCapableDevice device) =>
            {
                // The non-short-circuit |= still tries every device and returns true when at least
                // one connects; for example, false, true, false gives true.
                result |= device.ConnectIfNeeded();
            });
            return result;
        }

        public bool Reset(ResetModifiers modifier)
        {
            // Only devices that are both present and installed are reset, and an empty set counts
            // as success. For example, results of false and true still return true.
            var devices = AllDevices.Values.ToList().FindAll(device => device.IsPresent && device.IsInstalled);
            if (devices.Count == 0) return true;
            var result = false;
            devices.ForEach((ThermalControlsCapableDevice device) =>
            {
                result |= device.Reset(modifier);
            });
            return result;
        }
    }
}
