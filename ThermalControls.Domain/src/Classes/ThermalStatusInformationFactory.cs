/*
 * Builds ThermalStatusInformation objects, using the id as both Name and Id and storing the
 * reading as text.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalStatusInformationFactory
    {
        public static ThermalStatusInformationFactory Instance = new ThermalStatusInformationFactory();

        public ThermalStatusInformation NewThermalStatusInformationClass(string id, ThermalType type, double value, MeasurementUnit unit)
        {
            // double.ToString follows the current culture, so 21.5 may be stored as "21.5" or
            // "21,5".
            return new ThermalStatusInformationClass()
            {
                Name = id,
                Id = id,
                ThermalType = type,
                ThermalValue = new ThermalValueClass() { Value = value.ToString(), MeasurementUnit = unit }
            };
        }
    }
}
