/*
 * Describes one control row for a writable fan: its live value, percentage, speed mode and display
 * flags, as filled in by ThermalServiceClass.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain
{

    public interface ThermalControlInformation
    {
        string Name {get; set;}
        string Id {get; set;}  
        ThermalValue ThermalValue {get; set;}
        int Percentage {get; set;}
        FanSpeedMode FanSpeedMode {get; set;}
        bool ShownGraphButtonEnabled { get; set; } 
        bool IsGadget { get; set; }       
    }
}
