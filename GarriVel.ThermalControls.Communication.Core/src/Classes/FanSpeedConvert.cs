/*
 * Converts between a fan percentage and an RPM within a fan's minimum and maximum speeds. The two
 * directions use different scales.
 */
using System;


namespace GarriVel.ThermalControls.Communication.Core.Classes
{
    public class FanSpeedConvert
    {
        public static ushort PercentageToRPM(ushort minimumRPM, ushort maximumRPM, int percentage)
        {
            if (percentage <= 20)
            {
                return minimumRPM;
            }
            else if (percentage >= 100)
            {
                return maximumRPM;
            }
            else
            {
                // These constants draw a straight line through (20%, minimum) and (100%, maximum).
                // With min 1000 and max 2000, the range is 1500 and the adjustment is 750, so 50%
                // gives (2000-750)*0.5+750 = 1375 RPM.
                Double validCurveRanage = minimumRPM * 2.5 - maximumRPM * 0.5;
                Double differenceToAdjust = validCurveRanage / 2.0;
                return (ushort)Math.Round((maximumRPM - differenceToAdjust) * percentage / 100.0 + differenceToAdjust);
            }
        }

        public static ushort RPMToPercentage(ushort minimumRPM, ushort maximumRPM, ushort currentPRM)
        {
            if (currentPRM <= minimumRPM)
            {
                return 0;
            }
            else if (currentPRM >= maximumRPM)
            {
                return 100;
            }
            else
            {
                // Minimum to maximum maps linearly onto 0 to 100, and integer division truncates.
                // With min 1000 and max 2000, 1555 RPM gives 55.
                return (ushort)((currentPRM - minimumRPM) * 100 / (maximumRPM - minimumRPM));
            }
        }
    }
}
