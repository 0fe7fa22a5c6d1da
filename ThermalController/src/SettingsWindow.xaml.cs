/*
 * Code-behind for a settings dialog that reads and writes a SettingsRegistryData through wrapper
 * properties for polling interval, temperature unit and startup mode. Each pair of opposite
 * options, Celsius/Fahrenheit and manual/Windows startup, reads and writes one underlying flag.
 * With no Data, the getters return fixed defaults and the setters do nothing. The slider is filled
 * from PollingInterval on load and copied back only on OK, which also sets DialogResult to true.
 */
namespace GarriVel.ThermalControls.Controller
{
    #region Usings

    using System.Windows;
    using System.Windows.Input;
    using GarriVel.ThermalControls.Tools;
    using GarriVel.ThermalControls.Tools.Classes;
    using GarriVel.Tools;
    using GarriVel.ThermalControls.Controller.Properties;

    #endregion

    /// <summary>
    /// Settings window
    /// </summary>
    public partial class SettingsWindow : FXWindow
    {
        #region Properties

        public SettingsRegistryData Data { get; private set; }

        /// <summary>
        /// Without Data the defaults are 1 here, Celsius for the unit and Windows startup for the
        /// mode.
        /// </summary>
        public int PollingInterval
        {
            get { return Data == null ? 1 : Data.PollingInterval; }
            set
            {
                if (Data != null)
                {
                    Data.PollingInterval = value;
                }
            }
        }

        public bool IsCelsius
        {
            get { return Data == null ? true : Data.TemperatureInCelsius; }
            set
            {
                if (Data != null)
                {
                    Data.TemperatureInCelsius = value;
                }
            }
        }

        public bool IsFahrenheit
        {
            get { return Data == null ? false : !Data.TemperatureInCelsius; }
            set
            {
                if (Data != null)
                {
                    // Setting Fahrenheit to true stores TemperatureInCelsius as false, so
                    // IsCelsius then reads false.
                    Data.TemperatureInCelsius = !value;
                }
            }
        }

        public bool IsManualStartup
        {
            get { return Data == null ? false : Data.ManualStartup; }
            set
            {
                if (Data != null)
                {
                    Data.ManualStartup = value;
                }
            }
        }

        public bool IsWindowsStartup
        {
            get { return Data == null ? true : !Data.ManualStartup; }
            set
            {
                if (Data != null)
                {
                    Data.ManualStartup = !value;
                }
            }
        }

        #endregion

        #region Constructors

        public SettingsWindow()
        {
            InitializeComponent();
        }

        public SettingsWindow(SettingsRegistryData data)
        {
            // Assigned before InitializeComponent, so anything that reads the wrapper properties
            // during initialization sees the data rather than the defaults.
            Data = data;

            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a false result, and the slider value is not copied back.
            DialogResult = false;
            Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // The slider's double is truncated toward zero, so 4.8 is stored as 4.
            PollingInterval = (int)slideBoxInterval.Value;
            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setInvisibleToTaskManager();
            // Done on load, after the controls exist, so the slider opens at the stored interval.
            slideBoxInterval.Value = PollingInterval;
        }

        #endregion

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        protected override void SetCorrectLanguage()
        {
            // Captions come from localized resources in upper case, while the slider's value
            // descriptions keep their resource casing.
            Title = Properties.Resources.Settings.ToUpper();

            buttonOk.Content = Properties.Resources.Ok.ToUpper();
            buttonCancel.Content = Properties.Resources.Cancel.ToUpper();

            labelInterval.Content = Properties.Resources.Interval.ToUpper();
            slideBoxInterval.LowValueDescription = Properties.Resources.LowerTempDescription;
            slideBoxInterval.HighValueDescription = Properties.Resources.HigherTempDescription;

            labelDisplayUnit.Content = Properties.Resources.DisplayUnit.ToUpper();
            radioButtonCelsius.Content = Properties.Resources.Celsius.ToUpper();
            radioButtonFahrenheit.Content = Properties.Resources.Fahrenheit.ToUpper();

            labelStartupMode.Content = Properties.Resources.StartupMode.ToUpper();
            radioButtonManual.Content = Properties.Resources.ManualMode.ToUpper();
            radioButtonWindows.Content = Properties.Resources.WindowsMode.ToUpper();
        }

        #region Private Methods

        private void setInvisibleToTaskManager()
        {
            WindowsPropertiesSetter propSetter = new WindowsPropertiesSetter();
            propSetter.SetInvisibleToTaskManager(this);
        }

        #endregion
    }    
}
