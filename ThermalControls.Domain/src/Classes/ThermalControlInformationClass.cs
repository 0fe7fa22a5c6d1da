/*
 * Models one thermal control for data binding. Name, Id, the three temperature values, the three
 * RPM percentage values, the default fixed RPM percentage and the attached sensor are plain
 * auto-properties that raise no notification. ThermalValue, Percentage, FanSpeedMode, IsGadget and
 * ShownGraphButtonEnabled raise PropertyChanged, but only when the new value differs from the
 * stored one. Changes inside an assigned ThermalValue are also forwarded, so a listener bound to
 * this object sees reading updates without subscribing to the inner value.
 */
using System.ComponentModel;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalControlInformationClass : ThermalControlInformation, INotifyPropertyChanged
    {
        #region Properties
        private ThermalValue thermalValue;
        private int percentage;
        private FanSpeedMode fanSpeedMode;       
        #endregion       

        #region Data properties
        public string Name { get; set; }
        public string Id { get; set; }
        public int DefaultFixedRPMPerc { get; set; }

        public int InitialRPMPerc { get; set; }
        public int MiddleRPMPerc { get; set; }
        public int FinalRPMPerc { get; set; }

        public int InitialTemp { get; set; }
        public int MiddleTemp { get; set; }
        public int FinalTemp { get; set; }
        public SensorID? AttachedToSensor { get; set; }  
        #endregion

        #region Notifier properties
        public ThermalValue ThermalValue
        {
            get
            {
                return thermalValue;
            }
            set
            {
                // Reference or equality check on the interface value: assigning the same object
                // again returns early, so no duplicate notification and no second handler
                // subscription happen.
                if (thermalValue == value)
                {
                    return;
                }

                thermalValue = value;
                onPropertyChanged("ThermalValue");
                // Subscribes after the notification, so later changes inside the new value are
                // re-raised from this object as a "ThermalValue" change through
                // thermalValue_PropertyChanged.
                thermalValue.PropertyChanged += new PropertyChangedEventHandler(thermalValue_PropertyChanged);
            }
        }        

        public int Percentage 
        {
            get
            {
                return percentage;
            }
            set
            {
                // Setting the same percentage, for example 40 twice, raises the event only the
                // first time.
                if (percentage == value)
                {
                    return;
                }
                percentage = value;
                onPropertyChanged("Percentage");
            }
        }

        public FanSpeedMode FanSpeedMode
        {
            get
            {
                return fanSpeedMode;
            }
            set
            {
                if (fanSpeedMode == value)
                {
                    return;
                }

                fanSpeedMode = value;

                onPropertyChanged("FanSpeedMode");
            }
        }

        private bool isGadget;
        public bool IsGadget
        {
            get
            {
                return isGadget;
            }
            set
            {
                if (isGadget == value)
                {
                    return;
                }
                isGadget = value;
                onPropertyChanged("IsGadget");
            }
        }        

        bool shownGraphButtonEnabled;

        public bool ShownGraphButtonEnabled
        {
            get { return shownGraphButtonEnabled; }
            set 
            {
                if (shownGraphButtonEnabled == value)
                {
                    return;
                }

                shownGraphButtonEnabled = value;
                onPropertyChanged("ShownGraphButtonEnabled");
            }
        }
        #endregion
        #region Notifier
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared raiser for every notifier property; with no subscribers it returns without
        /// creating event args.
        /// </summary>
        private void onPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
            {
                return;
            }
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Whatever property changed on the inner thermal value (Value or MeasurementUnit),
        /// listeners receive a single "ThermalValue" name, so a binding on ThermalValue refreshes
        /// as a whole.
        /// </summary>
        void thermalValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            onPropertyChanged("ThermalValue");
        } 
        #endregion
    }
}
