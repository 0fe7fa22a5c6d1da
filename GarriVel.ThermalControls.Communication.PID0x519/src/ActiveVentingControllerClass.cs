/*
 * Forwards vent requests to the shared board API object, turning request objects into vent
 * positions and trigger settings. Each method first returns quietly while the API reports a
 * firmware write in progress. Any exception from the API or from parsing is swallowed, so callers
 * get no sign that a command was dropped.
 */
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

                // Position is an int compared against the Positions enum values. A value matching
                // none of the three cases sends nothing. Open maps to the position that also turns
                // the fans on.
                switch (activeVentingFixedPosition.Position)
                {
                    case (int)ActiveVentingFixedPosition.Positions.Closed:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.CLOSED);
                        break;
                    case (int)ActiveVentingFixedPosition.Positions.Half:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.HALF);
                        break;
                    case (int)ActiveVentingFixedPosition.Positions.Open:
                        API.SetActiveVentingFixedPositionPersistent(VentsPosition.OPEN_AND_FANS_ON);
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

                // True selects the policy-derived power-on position; false keeps the last setting.
                if (activeVentingPowerOnBehavior.ShouldFlareUpVentsAndFans)
                {
                    API.SetActiveVentingPowerOnBehavior(VentsPosition.DERIVED_FROM_POLICY);
                }
                else
                {
                    API.SetActiveVentingPowerOnBehavior(VentsPosition.LAST_SETTING);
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

                // With monitoring off, no fan reference is sent, and the trigger is 65535, the
                // largest 16-bit value.
                if (!activeVentingUseFanSpeed.ShouldMonitorFanSpeed)
                {
                    API.SetActiveVentsTrigger(VentsReference.NoRef, Convert.ToUInt16(UInt16.MaxValue));
                }
                else
                {
                    // Enum.Parse matches the Fan string against the VentsReference names,
                    // case-sensitively, or as a number. An unknown name throws, the catch swallows
                    // it, and no trigger is sent.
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

                    // Uses the API's plain fixed-position call, not the persistent one that
                    // SetActiveVentingFixedPosition uses.
                    API.SetActiveVentingFixedPosition(VentsPosition.CLOSED);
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
