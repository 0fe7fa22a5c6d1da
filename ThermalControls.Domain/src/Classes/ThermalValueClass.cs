/*
 * Holds one thermal reading as text plus its MeasurementUnit and raises PropertyChanged when
 * either one actually changes. ThermalControlInformationClass subscribes to these notifications
 * and re-raises them as a change of its own ThermalValue property.
 */
using System.ComponentModel;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalValueClass : ThermalValue, INotifyPropertyChanged
    {
        string value;
        MeasurementUnit measurementUnit;

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Plain string equality: assigning "45" over "45" raises nothing, while "45.0"
                // over "45" counts as a change.
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                onPropertyChanged("Value");
            }
        }

        public MeasurementUnit MeasurementUnit
        {
            get
            {
                return measurementUnit;
            }
            set
            {
                // Unchanged units return early, so listeners only hear about real changes.
                if (measurementUnit == value)
                {
                    return;
                }

                measurementUnit = value;
                onPropertyChanged("MeasurementUnit");
            }
        }

        #region Notifier
        public event PropertyChangedEventHandler PropertyChanged;

        private void onPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
            {
                return;
            }
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion
    }
}
