/*
 * Builds and refreshes the rows that a thermal view shows: status rows for sensors and read-only
 * fans, and control rows for writable fans with their speed-curve settings. All readings and fan
 * data come from ProfileService, which must be assigned before any member is used. The
 * Refresh...Information methods rebuild a list from scratch, and the Update...Information methods
 * then rewrite the value of each existing row. A Refresh call must therefore come before the first
 * Update, since both lists start out null. Command creation is passed straight to CommandFactory.
 */
using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.Communication;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public interface ThermalService
    {
        List<ThermalStatusInformation> ThermalStatusInformation { get; }
        List<ThermalControlInformation> ThermalControlInformation { get; }
        void Refresh();
        List<SensorID> Sensors { get; }
        FanMode FanControlMode { get; }
        FanData GetFan(string FanId);
        void UpdateThermalStatusInformation();
        void RefreshThermalStatusInformation();
        void RefreshThermalControlInformation();
        void UpdateThermalControlInformation();
        EquatableCommand NewThermalControlSettingCommand(FanData Fan);
        EquatableCommand NewFanControlModeCommand(FanMode fanControlMode);
    }

    public class ThermalServiceClass : ThermalService
    {

        public ProfileService ProfileService { get; set; }

        public List<SensorID> Sensors
        {
            get { return ProfileService.Sensors; }
        }

        public FanMode FanControlMode
        {
            get { return ProfileService.FanControlMode; }
        }
        
        public List<ThermalStatusInformation> ThermalStatusInformation { get; private set; }
        public List<ThermalControlInformation> ThermalControlInformation { get; private set; }


        public FanData GetFan(string FanId)
        {
            return ProfileService.GetFan(FanId);
        }

        public void RefreshThermalStatusInformation()
        {
            this.ThermalStatusInformation = new List<ThermalStatusInformation>();
            AddSensorsToList();
            AddReadOnlyFansToList();
        }

        public void RefreshThermalControlInformation()
        {
            this.ThermalControlInformation = new List<ThermalControlInformation>();
            AddWritableFansToList();
        }

        public void UpdateThermalStatusInformation()
        {
            // Fresh readings are fetched once per update and then looked up by the Id stored in
            // each row.
            var FansReadOnly = ProfileService.ReadFansReadOnly();
            var Sensors = ProfileService.ReadSensors();
            foreach(var FSInfo in this.ThermalStatusInformation)
            {
                string value;
                if (FSInfo.ThermalType == ThermalType.Sensor)
                {
                    // Ids were written by Key.ToString() in the Add methods, so the
                    // case-insensitive Enum.Parse turns them back into the same enum key. An Id
                    // that names no member makes Enum.Parse throw ArgumentException.
                    var Key = (SensorID)Enum.Parse(typeof(SensorID), FSInfo.Id, true);
                    value = Sensors[Key].ToString();
                }
                else
                {
                    var Key = (FanID)Enum.Parse(typeof(FanID), FSInfo.Id, true);
                    value = FansReadOnly[Key].GetValue().ToString();
                }
                // A new ThermalValueClass is assigned instead of editing the old one, and for
                // ThermalStatusInformationClass a new reference always differs from the old one,
                // so its setter raises PropertyChanged. The unit is copied from the previous
                // value, so an update never switches between C and F; only a Refresh picks the
                // unit again.
                FSInfo.ThermalValue = new ThermalValueClass
                                      {
                                          Value = value,
                                          MeasurementUnit = FSInfo.ThermalValue.MeasurementUnit
                                      };
            }
        }

        public void UpdateThermalControlInformation()
        {
            var FansWritable = ProfileService.ReadFansWritable();
            foreach(var TCInfo in this.ThermalControlInformation)
            {
                var Key = (FanID)Enum.Parse(typeof (FanID), TCInfo.Id, true);
                // The cast requires each writable fan entry to be a FanElement, because
                // GetPercentage is read from it; any other element type throws
                // InvalidCastException.
                var Fan = (FanElement)FansWritable[Key];
                TCInfo.ThermalValue = new ThermalValueClass
                                      {
                                          Value = Fan.GetValue().ToString(), 
                                          MeasurementUnit = TCInfo.ThermalValue.MeasurementUnit
                                      };
                // Percentage is written here in this class, not when the row is built.
                TCInfo.Percentage = Fan.GetPercentage();
            }
        }

        private void AddReadOnlyFansToList()
        {
            var FansReadOnly = ProfileService.ReadFansReadOnly();
            foreach (var Fan in FansReadOnly)
            {
                // Read-only fans are always listed in RPM.
                this.ThermalStatusInformation.Add(ThermalStatusInformationFactory.Instance.NewThermalStatusInformationClass(Fan.Key.ToString(), ThermalType.Fan, Fan.Value.GetValue(), MeasurementUnit.RPM));
            }
        }

        private void AddSensorsToList()
        {
            var SensorsList = ProfileService.ReadSensors();
            foreach (var Sensor in SensorsList)
            {
                // getMeasurementUnit runs once per sensor, so the settings are read again for
                // every sensor row.
                this.ThermalStatusInformation.Add(ThermalStatusInformationFactory.Instance.NewThermalStatusInformationClass(Sensor.Key.ToString(), ThermalType.Sensor, Sensor.Value, getMeasurementUnit()));
            }
        }

        private MeasurementUnit getMeasurementUnit()
        {
            var Reader = new SettingsRegistryDataReader();
            var data = Reader.Read();
            // Example: TemperatureInCelsius true gives MeasurementUnit.C, and false gives
            // MeasurementUnit.F. Only the label is chosen here; the sensor reading itself is
            // passed through unconverted.
            return (data.TemperatureInCelsius) ? MeasurementUnit.C : MeasurementUnit.F;
        }

        public void Refresh()
        {
            ProfileService.RefrehCurrentProfile();
        }

        private void AddWritableFansToList()
        {
            var FansWritable = ProfileService.ReadFansWritable();
            foreach (var Fan in FansWritable)
            {
                var Id = Fan.Key.ToString();
                // The speed-curve values come from the profile's FanData, found by the same Id
                // string, while the live RPM comes from the writable-fan reading.
                var FanData = ProfileService.GetFan(Id);
                this.ThermalControlInformation.Add(
                    ThermalControlInformationFactory.Instance.NewThermalControlInformationClass(
                    Id,
                    Fan.Value.GetValue(),
                    MeasurementUnit.RPM,
                    0,                    
                    FanData.FanSpeedSettings.FanSpeedMode,
                    FanData.FanSpeedSettings.DefaultFixedRPMPerc,                                        
                    FanData.FanSpeedSettings.InitialRPMPerc,
                    FanData.FanSpeedSettings.MiddleRPMPerc,
                    FanData.FanSpeedSettings.FinalRPMPerc,
                    FanData.FanSpeedSettings.InitialTemp,
                    FanData.FanSpeedSettings.MiddleTemp,
                    FanData.FanSpeedSettings.FinalTemp,
                    FanData.AttachedToSensor));
            }
        }


        public EquatableCommand NewThermalControlSettingCommand(FanData Fan)
        {
            return CommandFactory.NewThermalControlSettingCommand(Fan);
        }

        public EquatableCommand NewFanControlModeCommand(FanMode fanControlMode)
        {
            return CommandFactory.NewFanControlModeCommand(fanControlMode);
        }
    }
}
