using System;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class ActiveVentingControllerClass : ActiveVentingController
    {
        public API API { get; set; }

        public void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition)
        {
            try
            {
                if (API.IsWritingFirmware)
                {
                    return;
                }

                switch (activeVentingFixedPosition.Position)
                {
                    case (int)ActiveVentingFixedPosition.Positions.Closed:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.VentsClose);
                        break;
                    case (int)ActiveVentingFixedPosition.Positions.Half:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.VentsMedium);
                        break;
                    case (int)ActiveVentingFixedPosition.Positions.Open:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.VentsOpen);
                        break;

                }
            }
            catch { }
        }

        public void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior)
        {

            try
            {

                if (API.IsWritingFirmware)
                {
                    return;
                }

                if (activeVentingPowerOnBehavior.ShouldFlareUpVentsAndFans)
                {
                    API.SetActiveVentingPowerOnBehavior(VentsPosition.VentsVentingOnBoot);
                }
                else
                {
                    API.SetActiveVentingPowerOnBehavior(VentsPosition.VentsCool);
                }

            }
            catch { }
        }

        public void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed)
        {

            try
            {

                if (API.IsWritingFirmware)
                {
                    return;
                }

                if (!activeVentingUseFanSpeed.ShouldMonitorFanSpeed)
                {
                    API.SetActiveVentsTrigger(VentsReference.VentsDontMonitor, Convert.ToUInt16(UInt16.MaxValue));
                }
                else
                {
                    API.SetActiveVentsTrigger((VentsReference)Enum.Parse(typeof(VentsReference), activeVentingUseFanSpeed.Fan), activeVentingUseFanSpeed.RPMTriggerPoint);
                }

            }
            catch { }

        }
        
        public void CloseVents()
        {
             try {
                    if (API.IsWritingFirmware)
                    {
                        return;
                    }

                    API.SetActiveVentingFixedPosition(VentsPosition.VentsClose);
                }
            catch { }              
        }

        public void FlareUpVents()
        {
            try
            {
             if (API.IsWritingFirmware)
                {
                    return;
                }

                API.MoveVentsOnDemand();  
            }
            catch { }
        }
    }
}
