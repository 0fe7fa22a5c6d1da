/*
 * Presents one device made of the parts the factory sets: venting, door, thermal, fan-curve,
 * persistent-data and connection. Most members forward to a part after a gate from the base class.
 * The venting setters, door opening and fan-curve writes need IsDeviceReady with the safe-mode
 * reset modifier. Temperature, fan and vent close or flare calls need ConnectIfNeeded instead. The
 * thermal configuration is read from the board on first use and cached once a read succeeds.
 */
using System;
using System.Collections.Generic;
using GarriVel.ThermalControls.Communication.Core;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{   
    public class ThermalControlsCapableDeviceClass : 
        ThermalControlsCapableDeviceBase,
        ThermalControlsCapableDevice
    {
        #region Implementation of Thermal Communicastions API
        
        /// <summary>
        /// Cache behind ThermalConfiguration; stays null until the board returns something other
        /// than ERROR.
        /// </summary>
        private ThermalConfiguration? thermalConfiguration;
        
        #region Implementation of DeviceInfo
        #region Implementation of DeviceIdentifier
        

        public DeviceType DeviceType
        {
            get { return DeviceType.PID0x519; }
        }

        public string ProductId
        {
            // Gives four uppercase hex digits with leading zeros; a value of 0x1A would give 001A.
            get { return String.Format("{0:X4}", (ushort)DeviceID.PID0x519); }
        }

        public string Model
        {
            get { return "AuroraR3"; }
        }

        public string Description
        {
            // The model followed by the DeviceType enum name.
            get { return string.Format("{0} {1}", Model, DeviceType); }
        }

        #endregion
        #region Implementation of DeviceStatus

        public bool IsPresent { get; set; }
        public bool IsInstalled { get; set; }
        #endregion

        #region Implementation of ThermalConfiguration
        
        public ThermalConfiguration ThermalConfiguration
        {
            get {
                if (!thermalConfiguration.HasValue)
                {
                    initThermalConfiguration();
                }
                // Still empty after a read means the read failed, so callers see
                // ERROR_NA_BIOS_READ_FAILED instead of ERROR.
                if (!thermalConfiguration.HasValue) {
                    return ThermalConfiguration.ERROR_NA_BIOS_READ_FAILED;
                }
                return thermalConfiguration.Value; } 
        }        
        
        private void initThermalConfiguration() {
            thermalConfiguration = PersistentDataReader.ReadThermalConfigurationFromBoard();

            // A failed read is not kept, so the next one asks the board again.
            if (thermalConfiguration == ThermalConfiguration.ERROR &&
                thermalConfiguration != null)
            {
                thermalConfiguration = null;
            }
        }
        
        #endregion
        #region Implementation of ActiveVentingCapable
       
        public bool SupportsVenting
        {
            get
            {
                // The names are lowercased, and the board's string is lowercased too, so the match
                // ignores case.
                var supportedModels = new List<string>(new string[] {
                    ChassisType.DESKTOP.ToString().ToLower(),
                    ChassisType.LAPTOP.ToString().ToLower(),
                    ChassisType.AIO.ToString().ToLower()
                });

                // The model is fixed; the board reports the chassis type.
                string chassisType;
                // The && skips the lookup when the read fails, so a failed read means no venting
                // support.
                return ReadModelFromBoard(out chassisType) && supportedModels.Exists(x => x == chassisType.ToLower());
            }
        }
        
        /// <summary>
        /// Removes hyphens and spaces, so "AB-1 2" becomes "AB12". A null argument throws.
        /// </summary>
        public virtual string CleanUp(string modelFromWMI) 
        { 
            return modelFromWMI.Replace("-", "").Replace(" ", ""); 
        }

        #endregion
        

        public ActiveVentingController ActiveVentingController { get; set; }

        #region Implementation of ActiveVentingController
        
        public void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition)
        {
            // If the readiness check fails, the request is dropped silently; the caller gets no
            // result either way.
            if (IsDeviceReady(ResetModifiers.SafeMode))
            {
                ActiveVentingController.SetActiveVentingFixedPosition(activeVentingFixedPosition);
            }
        }

        public void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior)
        {
            if (IsDeviceReady(ResetModifiers.SafeMode))
            {
                ActiveVentingController.SetActiveVentingPowerOnBehavior(activeVentingPowerOnBehavior);
            }
        }

        public void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed)
        {
            if (IsDeviceReady(ResetModifiers.SafeMode))
            {
                ActiveVentingController.SetActiveVentingUseFanSpeed(activeVentingUseFanSpeed);
            }
        }
        #endregion
        #endregion

        #region Implementation of AutomaticDoorSupport

        public AutomaticDoorController AutomaticDoorController { get; set; }

        public bool SupportAutomaticDoor
        {
            get
            {
                // Unlike OpenDoor, this has no readiness check before the board is queried.
                return AutomaticDoorController.SupportAutomaticDoor;
            }
        }

        public bool OpenDoor()
        {
            if (!IsDeviceReady(ResetModifiers.SafeMode))
            {
                return false;
            }

            return AutomaticDoorController.OpenDoor();
        }
        #endregion

        #region Implementation of ThermalController

        public MasterIOBoard.Communication.ThermalElement GetSensorTemperature(SensorID sensorID)
        {
            // A failed connection gives the caller a zero reading marked false, the same shape the
            // thermal part returns on errors.
            if (!ConnectIfNeeded()) return new MasterIOBoard.Communication.Core.SensorElement(0, false);
            
            return ThermalController.GetSensorTemperature(sensorID);
            
        }

        public MasterIOBoard.Communication.ThermalElement GetRPMFan(FanID fanID)
        {
            if (!ConnectIfNeeded()) return new MasterIOBoard.Communication.Core.FanElement(0, 0, false);

           return ThermalController.GetRPMFan(fanID);           
        }

        public void SetFanControlMode(FanMode fanMode)
        {
            if (ConnectIfNeeded()) {
                ThermalController.SetFanControlMode(fanMode);
            }            
        }
        
        public void SetFixedFanSpeed(FanID fanID, int perc)
        {
            if (ConnectIfNeeded()) { 
                ThermalController.SetFixedFanSpeed(fanID,perc);
            }
        }
        #endregion

        #region Implementation of FanCurveUpgrader
        
        public string FanCurveDataFile
        {
            // The path is stored on the fan-curve part, which reads it when WriteFanCurve runs.
            get { return FanCurveUpgrader.FanCurveDataFile; }
            set { FanCurveUpgrader.FanCurveDataFile = value; }
        }
        
        public bool WriteFanCurve() {
            if (!IsDeviceReady(ResetModifiers.SafeMode))
            {
                return false;
            }

            return FanCurveUpgrader.WriteFanCurve();
        }

        #endregion

        #region Implementation of ConnectionController
        
        public void EnteringIntoS3()
        {
            ConnectionController.EnteringIntoS3();
        }

        public void ResumingFromS3()
        {
            ConnectionController.ResumingFromS3();
        }
        
        /// <summary>
        /// These explicit interface members forward to the base class's ForceConnection and Status.
        /// </summary>
        bool ConnectionController.ForceConnection()
        {
            return ForceConnection(); 
        }

        DeviceStatus ConnectionController.Status
        {
            get { return Status; }
        }
        #endregion

        #region Implementation of HotsUpTheChassis

        public void CloseVents()
        {
            if (ConnectIfNeeded()) {
                // Closing goes through ConnectIfNeeded, not IsDeviceReady as the venting setters
                // do.
                ActiveVentingController.CloseVents();
            }
        }

        public void FlareUpVents()
        {
            if (ConnectIfNeeded()) {
                ActiveVentingController.FlareUpVents();
            }
        }
        #endregion
        #endregion


        public int GetFanCurveVersion() {
            
            // The connection result is ignored. The version read goes ahead either way and has no
            // exception handling of its own.
            ConnectIfNeeded();
            
            return FanCurveUpgrader.GetFanCurveVersion();
        }
        
        /// <summary>
        /// Explicit IDisposable implementation that hands disposal to the base class.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
        }
    }
}
