/*
 * Edits one fan's speed settings in a dialog: either a fixed speed percentage from a slider, or a
 * three-point temperature curve tied to a sensor chosen in a combo box. The constructor builds
 * display entries for the sensors and then fills the controls from the fan's current settings. The
 * radio buttons switch which input is enabled, and the radio, combo box and graph handlers keep
 * IsChanged up to date. On OK, only the checked mode's values are written back into Fan, and
 * DialogResult tells the caller whether OK or Cancel closed the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.Tools;
using GarriVel.ThermalControls.App.Properties;
using System.Globalization;
using System.Windows.Controls;

namespace GarriVel.ThermalControls.App.Dialogs
{
    /// <summary>
    /// Interaction logic for termalSettingWindow.xaml
    /// </summary>
    public partial class TermalSettingWindow : FXWindow
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TermalSettingWindow"/> class.
        /// </summary>
        /// <param name="fan">The fan.</param>
        /// <param name="sensors">The sensors.</param>
        public TermalSettingWindow(FanData fan, List<SensorID> sensors)
        {
            InitializeComponent();
            this.Fan = fan;
            // Sensors must exist before InitializeData, which binds the list to the combo box and
            // searches it for the fan's attached sensor.
            this.Sensors = GetSensorInfo(sensors);
            InitializeData();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Has Changed
        /// </summary>
        private static readonly DependencyProperty IsChangedProperty =
            DependencyProperty.Register("IsChanged", typeof(bool), typeof(TermalSettingWindow));

        #endregion

        #region Public Properties

        #region Sensors
        /// <summary>
        /// Sensors
        /// </summary>
        public List<SensorData> Sensors { get; set; }
        #endregion

        #region FanData
        /// <summary>
        /// Fan information.
        /// </summary>
        public FanData Fan { get; set; }

        #endregion

        #region IsChanged
        /// <summary>
        /// If one property changed this property will return true
        /// </summary>
        public bool IsChanged
        {
            // Because it is a dependency property, it can serve as a binding source, and the
            // private setter means only this window's handlers change it.
            get { return (bool)GetValue(IsChangedProperty); }
            private set { SetValue(IsChangedProperty, value); }
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the sensor information.
        /// </summary>
        /// <param name="sensors">The sensors.</param>
        private List<SensorData> GetSensorInfo(List<SensorID> sensors)
        {
            // Each entry keeps the input order, and its Name comes from the resource whose key is
            // the enum value's name; if no such resource exists, GetString returns null.
            List<SensorData> idList = new List<SensorData>();
            SensorData data;
            foreach (SensorID id in sensors)
            {
                data = new SensorData
                {
                    Name = Properties.Resources.ResourceManager.GetString(id.ToString()),
                    SensorID = id
                };

                idList.Add(data);
            }

            return idList;
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        private void InitializeData()
        {
            string fanName = Properties.Resources.ResourceManager.GetString(Fan.FanID.ToString());
            FanNameLBL.Content = fanName;
            RPMValueLBL.Content = Fan.FanSpeedSettings.DefaultFixedRPMPerc + " %";
            SensorsCBX.ItemsSource = Sensors;
            // AttachedToSensor is nullable, and .Value throws if it holds no sensor, so the fan
            // must already be attached to one.
            SensorID AttacToSensorID = Fan.AttachedToSensor.Value;
            // Find returns null when no entry matches, so the attached sensor must be in the
            // passed list, because selected.Name is read further down.
            SensorsCBX.SelectedItem = this.Sensors.Find(data => (data.SensorID == AttacToSensorID));

            // Setting IsChecked fires that button's Checked handler, which compares with the
            // stored mode, so the initial state leaves IsChanged false. Any mode other than Curve
            // or Fixed falls back to Fixed and overwrites the fan's stored mode, even if the
            // dialog is later cancelled.
            if (Fan.FanSpeedSettings.FanSpeedMode == FanSpeedMode.Curve)
            {
                this.UseCurveRBtn.IsChecked = true;
            }
            else if (Fan.FanSpeedSettings.FanSpeedMode == FanSpeedMode.Fixed)
            {
                this.FixedRBtn.IsChecked = true;
            }
            else
            {
                this.FixedRBtn.IsChecked = true;
                this.Fan.FanSpeedSettings.FanSpeedMode = FanSpeedMode.Fixed;
            }

            // Setting the slider fires valueSLD_ValueChanged if the value differs from the
            // previous one; since it equals the stored percentage, the OK button is not enabled by
            // this.
            this.valueSLD.Value = Fan.FanSpeedSettings.DefaultFixedRPMPerc;
            SensorData selected = (SensorData)SensorsCBX.SelectedItem;
            TermalCurveGraph.DrawGrid(new Point(50, 250), new Point(250, 50), 5, 15, 65, 0, 100, selected.Name + " C°", fanName);

            // Each point is temperature on X and speed percentage on Y, the same mapping that
            // settingCurveValues reads back.
            Point IP = new Point(Fan.FanSpeedSettings.InitialTemp, Fan.FanSpeedSettings.InitialRPMPerc);
            Point CP = new Point(Fan.FanSpeedSettings.MiddleTemp, Fan.FanSpeedSettings.MiddleRPMPerc);
            Point FP = new Point(Fan.FanSpeedSettings.FinalTemp, Fan.FanSpeedSettings.FinalRPMPerc);

            TermalCurveGraph.SetCurvePoints(IP, CP, FP);
        }

        protected override void SetCorrectLanguage()
        {
            buttonOk.Content = Properties.Resources.Ok;
            // Cancel and the title are uppercased with the current culture's casing rules; the
            // other captions are used as stored.
            buttonCancel.Content = Properties.Resources.Cancel.ToUpper(CultureInfo.CurrentCulture);
            labelTitle.Content = Properties.Resources.ThermalControlText.ToUpper(CultureInfo.CurrentCulture);
            FixedRBtn.Content = Properties.Resources.FixedText;
            UseCurveRBtn.Content = Properties.Resources.UseCurveText;
            LinkLBL.Content = Properties.Resources.LinktoText;
        }

        #endregion

        #region UI events

        private void FixedRBtn_Checked(object sender, RoutedEventArgs e)
        {
            this.UseCurveStackPanel.IsEnabled = false;
            this.valueSLD.IsEnabled = true;
            // IsChanged becomes true only when the saved mode is Curve, meaning the user is moving
            // away from what was stored.
            this.IsChanged = Fan.FanSpeedSettings.FanSpeedMode == FanSpeedMode.Curve ? true : false;
        }

        private void UseCurveRBtn_Checked(object sender, RoutedEventArgs e)
        {
            this.UseCurveStackPanel.IsEnabled = true;
            this.valueSLD.IsEnabled = false;
            this.IsChanged = Fan.FanSpeedSettings.FanSpeedMode == FanSpeedMode.Fixed ? true : false;
        }

        private void valueSLD_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // This only ever enables OK; moving the slider back to the stored value does not
            // disable it again.
            if (Fan.FanSpeedSettings.DefaultFixedRPMPerc != this.valueSLD.Value)
            {
                this.buttonOk.IsEnabled = true;
            }

            // The cast truncates, so a slider value of 42.7 shows "42 %", which matches the
            // integer saved by settingFixedRPMvalues.
            this.RPMValueLBL.Content = ((int)this.valueSLD.Value).ToString() + " %";
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Only the checked mode is saved, and the other mode's stored values are left as they
            // were.
            if (this.FixedRBtn.IsChecked == true)
            {
                settingFixedRPMvalues();
            }

            if (this.UseCurveRBtn.IsChecked == true)
            {
                settingCurveValues();
            }

            this.DialogResult = true;
            Close();
        }

        private void settingCurveValues()
        {
            this.Fan.FanSpeedSettings.FanSpeedMode = FanSpeedMode.Curve;
            // Each coordinate is truncated toward zero, so a start point of (37.9, 20.4) is stored
            // as 37 and 20. The attached sensor changes only in curve mode.
            this.Fan.FanSpeedSettings.InitialTemp = (int)this.TermalCurveGraph.CurveStartPoint.X;
            this.Fan.FanSpeedSettings.InitialRPMPerc = (int)this.TermalCurveGraph.CurveStartPoint.Y;

            this.Fan.FanSpeedSettings.MiddleTemp = (int)this.TermalCurveGraph.CurveCenterPoint.X;
            this.Fan.FanSpeedSettings.MiddleRPMPerc = (int)this.TermalCurveGraph.CurveCenterPoint.Y;

            this.Fan.FanSpeedSettings.FinalTemp = (int)this.TermalCurveGraph.CurveEndPoint.X;
            this.Fan.FanSpeedSettings.FinalRPMPerc = (int)this.TermalCurveGraph.CurveEndPoint.Y;
            SensorData selected = (SensorData)SensorsCBX.SelectedItem;
            this.Fan.AttachedToSensor = selected.SensorID;
        }

        private void settingFixedRPMvalues()
        {
            this.Fan.FanSpeedSettings.FanSpeedMode = FanSpeedMode.Fixed;
            this.Fan.FanSpeedSettings.DefaultFixedRPMPerc = (int)this.valueSLD.Value;
        }

        /// <summary>
        /// Handles the Click event of the buttonCancel control.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing here undoes changes already made to Fan, such as the Fixed fallback from
            // InitializeData.
            this.DialogResult = false;
            Close();
        }

        private void SensorsCBX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SensorData selected = (SensorData)this.SensorsCBX.SelectedItem;
            SensorID current = Fan.AttachedToSensor.Value;
            // While the graph is unedited, IsChanged simply reflects whether the selected sensor
            // differs from the stored one. Once the graph has been edited, IsChanged is left as it
            // is. This handler also runs when InitializeData sets the initial selection.
            if (selected.SensorID == current && TermalCurveGraph.IsGraphChanged == false)
            {
                this.IsChanged = false;
            }
            else if (selected.SensorID != current && TermalCurveGraph.IsGraphChanged == false)
            {
                this.IsChanged = true;
            }

            this.TermalCurveGraph.setXCaption(selected.Name);
        }

        /// <summary>
        /// Any edit reported by the graph marks the dialog as changed, whichever mode is checked.
        /// </summary>
        private void TermalCurveGraph_WasChanged(object sender, RoutedEventArgs e)
        {
            this.IsChanged = true;
        }

        /// <summary>
        /// Starts dragging the window when the left mouse button is pressed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left mouse button to be down, which holds inside this handler.
            DragMove();
        }


        #endregion
    }
}
