using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.App.Dialogs;
using GarriVel.ThermalControls.App.Helpers;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
    /// <summary>
    /// The Thermal page: the sensors' and read-only fans' values, the fan control mode, and the
    /// writable fans, each opened in the fan setting window on a double click. The monitor's
    /// ticks update the values in place.
    /// </summary>
    public partial class ThermalControl : UserControl, ThermalView, MonitorView
    {
        public ThermalControl()
        {
            InitializeComponent();
            textTitle.Text = Properties.Resources.ThermalTitleText;
            textDescription.Text = Properties.Resources.ThermalDescriptionText;
            textStatus.Text = Properties.Resources.ThermalStatusText;
            textControl.Text = Properties.Resources.ThermalControlText;
            radioAutomatic.Content = Properties.Resources.ThermalControlAutoText;
            radioManual.Content = Properties.Resources.ThermalControlManualText;
            buttonTellMeMore.Content = Properties.Resources.ThermalTellMeMoreText;
        }

        public ThermalPresenter Presenter { get; set; }

        public ViewType Type { get { return ViewType.Thermal; } }

        public FanData ActiveFan { get; private set; }

        public FanMode FanControlMode
        {
            get { return radioManual.IsChecked == true ? FanMode.Manual : FanMode.Automatic; }
            set
            {
                radioManual.IsChecked = value == FanMode.Manual;
                radioAutomatic.IsChecked = value != FanMode.Manual;
            }
        }

        public List<ThermalStatusInformation> ThermalStatusInformation
        {
            set { listStatus.ItemsSource = value; }
        }

        public List<ThermalControlInformation> ThermalControlInformation
        {
            set { listControls.ItemsSource = value; }
        }

        public void EnableThermalControlsList()
        {
            listControls.IsEnabled = true;
        }

        public void DisableThermalControlsList()
        {
            listControls.IsEnabled = false;
        }

        public void Refresh()
        {
            Presenter.Refresh();
        }

        public void UpdateMonitoredValues()
        {
            Presenter.UpdateMonitoredValues();
        }

        private void fanMode_Click(object sender, RoutedEventArgs e)
        {
            Presenter.ToggleFanControlMode();
        }

        private void listControls_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var control = listControls.SelectedItem as ThermalControlInformation;
            if (control == null) return;
            ActiveFan = Presenter.GetFan(control.Id).Clone();
            var window = new TermalSettingWindow(ActiveFan, Presenter.Sensors) { Owner = Window.GetWindow(this) };
            // OK makes a command, a new fixed speed too; one that changes nothing is dropped as redundant.
            if (window.ShowDialog() == true)
                Presenter.ToggleThermalControlSetting();
        }

        private void buttonTellMeMore_Click(object sender, RoutedEventArgs e)
        {
            HelpFile.Show();
        }
    }
}
