using System.Windows;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// A fan curve is the parabola through its initial, middle and final points (X a temperature in
    /// degrees Celsius, Y a fan percentage), as the curve editor draws it. Below the initial
    /// temperature the fan runs at the initial percentage, above the final one at the final
    /// percentage, and the result stays within 0 to 100.
    /// </summary>
    public static class FanCurveEvaluator
    {
        public static double EvaluateFromTemperatureInCelsio(Point initial, Point middle, Point final, double temperature)
        {
            double percentage;
            if (temperature <= initial.X)
            {
                percentage = initial.Y;
            }
            else if (temperature >= final.X)
            {
                percentage = final.Y;
            }
            else
            {
                // Lagrange form of the parabola through the three points.
                percentage = initial.Y * (temperature - middle.X) * (temperature - final.X) / ((initial.X - middle.X) * (initial.X - final.X))
                           + middle.Y * (temperature - initial.X) * (temperature - final.X) / ((middle.X - initial.X) * (middle.X - final.X))
                           + final.Y * (temperature - initial.X) * (temperature - middle.X) / ((final.X - initial.X) * (final.X - middle.X));
            }
            return percentage < 0 ? 0 : percentage > 100 ? 100 : percentage;
        }

        public static double EvaluateFromTemperatureInFarangei(Point initial, Point middle, Point final, double temperature)
        {
            return EvaluateFromTemperatureInCelsio(initial, middle, final, (temperature - 32) * 5 / 9);
        }
    }
}
