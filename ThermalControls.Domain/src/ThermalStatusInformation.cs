/*
 * Describes a status row and its value. ThermalValue raises PropertyChanged, which
 * ThermalStatusInformationClass forwards. ThermalServiceClass labels fans in RPM and sensors in C
 * or F according to the temperature setting.
 */
using System.ComponentModel;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain
{
    public interface ThermalStatusInformation
    {
        string Id { get; set; }
        ThermalType ThermalType { get; set; }
        string Name { get; set; }
        ThermalValue ThermalValue { get; set; }
        
        bool IsGadget { get; set; }
        bool IsPump { get; set; }
    }

    public interface ThermalValue : INotifyPropertyChanged
    {
        string Value { get; set; }
        MeasurementUnit MeasurementUnit { get; set; }
    }

    public enum MeasurementUnit
    {    
        RPM,
        C,
        F
    }

}
