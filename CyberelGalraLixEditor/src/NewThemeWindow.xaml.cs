/*
 * Shows a dialog for starting a new theme, where the user picks Basic or Advanced mode and, if the
 * model settings allow it, a tempo. The caller reads Mode, Tempo and DontShowAgain after the
 * dialog closes, with DialogResult true for OK and false for Cancel. The settings decide the tempo
 * range and whether the tempo controls are shown at all. In Basic mode, adjustLayout collapses the
 * tempo controls and shrinks the window.
 */
namespace GarriVel.GalraLix.Editor {
    using System;
    using System.Windows;
    using System.Windows.Input;
    using GarriVel.GalraLix.Editor.Properties;
    using GarriVel.GalraLix.Tools;
    using GarriVel.Tools;

    /// <summary>
    /// Interaction logic for NewThemeWindow.xaml
    /// </summary>
    public partial class NewThemeWindow : FXWindow {
        #region Fields ::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        /// <summary>
        /// Only the constructors that take settings assign this field; the Basic radio button
        /// handlers read it.
        /// </summary>
        readonly ModelSettings modelSettings;
        #endregion
        #region Properties :::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

        public WorkingMode Mode {
            get {
                // Basic when that radio button is checked; Advanced in every other case.
                return this.radioButtonBasic.IsChecked.Value ? WorkingMode.Basic : WorkingMode.Advanced;
            }
        }

        public bool DontShowAgain {
            get {
                return this.checkBoxDontShowAgain.IsChecked.Value;
            }
        }

        public int Tempo {
            get {
                // Truncates the slider's double value. Because the slider is snapped to multiples
                // of 200, this normally loses nothing.
                return (int)this.sliderTempo.Value;
            }
        }
        #endregion
        #region Constructors ::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

        public NewThemeWindow() {
            this.InitializeComponent();
        }

        public NewThemeWindow(WorkingMode mode, ModelSettings settings): this() {
            this.modelSettings = settings;

            // Clamps the default tempo into the model's range. For example, a default of 50 with a
            // minimum of 60 becomes 60.
            int tempo = this.modelSettings.DefaultTempo;

            // With no tempo support, the controls are collapsed once here, and the radio button
            // handlers never change the layout again.
            if (!this.modelSettings.SupportTempo) {
                this.adjustLayout(true);
            }

            if (tempo < this.modelSettings.MinimumTempo) {
                tempo = this.modelSettings.MinimumTempo;
            } else if (tempo > this.modelSettings.MaximumTempo) {
                tempo = this.modelSettings.MaximumTempo;
            }


            this.sliderTempo.Value = tempo;

            // Checking a radio button here can raise its Checked handler, which may resize the
            // window.
            if (mode == WorkingMode.Basic) {
                this.radioButtonBasic.IsChecked = true;
            } else {
                this.radioButtonAdvanced.IsChecked = true;
            }
        }

        /// <summary>
        /// With Cancel shown, the don't-show-again box is hidden. The window and the bottom line's
        /// margin both shrink by 44 (35 + 9) to close the gap.
        /// </summary>
        public NewThemeWindow(WorkingMode mode, bool showCancel, ModelSettings modelSettings): this(mode, modelSettings) {
            this.buttonCancel.IsEnabled = showCancel;
            this.buttonCancel.Visibility = showCancel ? Visibility.Visible : Visibility.Collapsed;

            if (showCancel) {
                this.checkBoxDontShowAgain.IsEnabled = false;
                this.checkBoxDontShowAgain.Visibility = Visibility.Collapsed;

                this.lineHorizontalBottom.Margin = new Thickness(this.lineHorizontalBottom.Margin.Left, this.lineHorizontalBottom.Margin.Top, this.lineHorizontalBottom.Margin.Right, this.lineHorizontalBottom.Margin.Bottom - 35 - 9);
                this.Height -= 35 + 9;
            }
        }
        #endregion
        #region Methods ::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }

        private void sliderTempo_ValueChanged(object sender, RoutedEventArgs e) {
            // Snaps the value to the nearest multiple of 200. For example, 1130 gives 5.65, rounds
            // to 6 and becomes 1200. Midpoints round to even, so 300 becomes 400 and 100 becomes
            // 0. Setting the value again only raises this handler once more, and that second pass
            // leaves the value unchanged.
            int step = (int)Math.Round(this.sliderTempo.Value / 200.0);
            this.sliderTempo.Value = step * 200;
        }

        private void radioButtonBasic_Checked(object sender, RoutedEventArgs e) {
            // The Checked and Unchecked handlers alternate, so the ±90 height changes stay
            // balanced.
            if (this.modelSettings.SupportTempo) {
                this.adjustLayout(true);
            }
        }

        private void radioButtonBasic_Unchecked(object sender, RoutedEventArgs e) {
            if (this.modelSettings.SupportTempo) {
                this.adjustLayout(false);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // Lets the user drag the window by pressing anywhere that reaches this handler.
            this.DragMove();
        }

        protected override void SetCorrectLanguage() {
            // Window title
            this.Title = Properties.Resources.NewThemeMenu.ToUpper();

            this.labelChooseMode.Content = Properties.Resources.ChooseMode;
            this.radioButtonBasic.Content = Properties.Resources.Basic;
            this.radioButtonAdvanced.Content = Properties.Resources.Advanced;
            this.labelTempo.Content = Properties.Resources.ThemeTempo;
            this.labelSlow.Content = Properties.Resources.Slow;
            this.labelFast.Content = Properties.Resources.Fast;
            this.checkBoxDontShowAgain.Content = Properties.Resources.DoNotShowAgain;

            // Buttons
            this.buttonOk.Content = Properties.Resources.Ok.ToUpper();
            this.buttonCancel.Content = Properties.Resources.Cancel.ToUpper();
        }

        /// <summary>
        /// Each call moves the height by 90 regardless of the current state. Two calls with the
        /// same flag in a row would resize the window twice.
        /// </summary>
        private void adjustLayout(bool isBasicMode) {
            this.lineHorizontalMiddle.Visibility = isBasicMode ? Visibility.Collapsed : Visibility.Visible;
            this.sliderTempo.IsEnabled = !isBasicMode;
            this.sliderTempo.Visibility = isBasicMode ? Visibility.Collapsed : Visibility.Visible;
            this.labelSlow.Visibility = isBasicMode ? Visibility.Collapsed : Visibility.Visible;
            this.labelFast.Visibility = isBasicMode ? Visibility.Collapsed : Visibility.Visible;
            this.labelTempo.Visibility = isBasicMode ? Visibility.Collapsed : Visibility.Visible;
            base.Height += isBasicMode ? -90 : 90;
        }
        #endregion
    }
}
