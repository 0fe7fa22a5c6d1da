/*
 * Holds one status row, a sensor or fan reading, and reports its changes through
 * INotifyPropertyChanged. A change inside the current ThermalValue is forwarded as a change of
 * ThermalValue itself, so a binding to the row sees both a replaced value and an edited one.
 */
using System;
using System.ComponentModel;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain.Classes
{
    
    public class ThermalStatusInformationClass : ThermalStatusInformation, INotifyPropertyChanged
    {
        private string id;
        public string Id
        {
            get {return id;}
            set
            {
                id = value;
                // IsPump is derived from the Id. Any Id containing "_pump" in any letter case
                // marks the row as a pump, so "CPU_PUMP" gives true. A null Id throws here,
                // because ToLower is called on it.
                IsPump = id.ToLower().Contains("_pump");
            }
        }

        public ThermalType ThermalType { get; set; }
        public string Name { get; set; }

        private ThermalValue thermalValue;
        public ThermalValue ThermalValue
        {
            get { return thermalValue; }
            set 
            {
                // Assigning the same instance again does nothing. A different instance raises the
                // change and subscribes to that instance's PropertyChanged, so the value must not
                // be null.
                if(thermalValue != value)
                {
                    thermalValue = value;
                    onPropertyChanged("ThermalValue");
                    thermalValue.PropertyChanged += new PropertyChangedEventHandler(thermalValue_PropertyChanged);
                }
            }
        }
        private bool isGadget;
        public bool IsGadget
        {
            get { return isGadget; }
            set 
            {
                if (isGadget != value)
                {
                    isGadget = value;
                    onPropertyChanged("IsGadget");
                }
            }
        }
        private bool isPump;
        public bool IsPump
        {
            get { return isPump; }
            set
            {
                if (isPump != value)
                {
                    isPump = value;
                    onPropertyChanged("IsPump");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropertyChanged(String propertyName) 
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void thermalValue_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            onPropertyChanged("ThermalValue");
        }
    }

}
