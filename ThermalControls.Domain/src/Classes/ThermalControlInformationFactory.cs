/*
 * Assembles ThermalControlInformation objects from raw fan and sensor values, copying each
 * argument into a new ThermalControlInformationClass.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalControlInformationFactory
    {
        /// <summary>
        /// Shared instance; the factory has no instance fields, so one object serves every caller.
        /// </summary>
        public static ThermalControlInformationFactory Instance = new ThermalControlInformationFactory();

        public ThermalControlInformation NewThermalControlInformationClass(
            string id,
            double value,
            MeasurementUnit unit,
            int percentage,
            FanSpeedMode fanSpeedMode,
            int defaultFixedRPMPerc,
            int initialRPMPerc,
            int middleRPMPerc,
            int finalRPMPerc,
            int initialTemp,
            int middleTemp,
            int finalTemp,
            SensorID? attachedToSensor)
        {
            // The id fills both Name and Id, and the reading is stored as text via
            // double.ToString, which follows the current culture: 45.5 becomes "45.5" or "45,5"
            // depending on the decimal separator.
            return new ThermalControlInformationClass
            {
                Name = id,
                Id = id,
                ThermalValue = new ThermalValueClass() { Value = value.ToString(), MeasurementUnit = unit },
                Percentage = percentage,
                FanSpeedMode = fanSpeedMode,
                DefaultFixedRPMPerc = defaultFixedRPMPerc,
                InitialRPMPerc = initialRPMPerc,
                MiddleRPMPerc = middleRPMPerc,
                FinalRPMPerc = finalRPMPerc,
                InitialTemp = initialTemp,
                MiddleTemp = middleTemp,
                FinalTemp = finalTemp,
                AttachedToSensor = attachedToSensor
            };
        }
    }
}
