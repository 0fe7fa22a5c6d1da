using System;

namespace GarriVel.MasterIOBoard.Communication.Core
{
    /// <summary>
    /// A temperature in degrees Celsius; IsValid when the board echoed the sensor asked for.
    /// </summary>
    [Serializable]
    public class SensorElement : ThermalElement
    {
        private readonly double celsius;

        public SensorElement(double celsius, bool isValid)
        {
            this.celsius = celsius;
            IsValid = isValid;
        }

        public bool IsValid { get; private set; }

        public double GetValue()
        {
            return celsius;
        }
    }

    /// <summary>
    /// A fan speed in RPM and its duty in percent; IsValid when the board echoed the fan asked for.
    /// </summary>
    [Serializable]
    public class FanElement : ThermalElement
    {
        private readonly int rpm;
        private readonly int percentage;

        public FanElement(int rpm, int percentage, bool isValid)
        {
            this.rpm = rpm;
            this.percentage = percentage;
            IsValid = isValid;
        }

        public bool IsValid { get; private set; }

        public double GetValue()
        {
            return rpm;
        }

        public int GetPercentage()
        {
            return percentage;
        }
    }
}
