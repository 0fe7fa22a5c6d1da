/*
 * Lets the user pick a tempo on a slider whose range comes from the model settings, then confirm
 * or cancel. A caller can set Tempo before showing the dialog, which clamps it into that range,
 * and after closing read DialogResult and Tempo. The value-changed handler snaps the slider to
 * multiples of its SmallChange, and SetCorrectLanguage fills in localized captions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// Interaction logic for TempoWindow.xaml
    /// </summary>
    public partial class TempoWindow : FXWindow
    {
        private readonly ModelSettings modelSettings;

        public int Tempo 
        {
            get
            { 
                // The cast truncates toward zero, so a slider value of 74.9 reads as 74.
                return (int) sliderTempo.Value;
            } 
            
            set
            {
                int tempo = value;

                // Clamps to the same bounds the constructor gave the slider; with a range of 40 to
                // 200, setting 250 stores 200.
                if (tempo < modelSettings.MinimumTempo)
                {
                    tempo = modelSettings.MinimumTempo;
                }
                else if (tempo > modelSettings.MaximumTempo)
                {
                    tempo = modelSettings.MaximumTempo;
                }

                sliderTempo.Value = tempo;
            } 
        }
    
        public TempoWindow(ModelSettings settings)
        {
            InitializeComponent();
            modelSettings = settings;

            // Needs modelSettings assigned first, as does the Tempo setter.
            sliderTempo.Minimum = modelSettings.MinimumTempo;
            sliderTempo.Maximum = modelSettings.MaximumTempo;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void sliderTempo_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Math.Round uses banker's rounding: with SmallChange 5, a value of 73 gives 14.6,
            // rounds to 15 and becomes 75, while 72.5 gives 14.5, rounds to 14 and becomes 70.
            int mod = (int) Math.Round(sliderTempo.Value / sliderTempo.SmallChange);
            sliderTempo.Value = mod * sliderTempo.SmallChange;    
        }


        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Lets the window be moved by pressing anywhere on it.
            DragMove();
        }

        protected override void SetCorrectLanguage()
        {
            this.Title = Properties.Resources.ThemeTempo.ToUpper();
            this.labelTempo.Content = Properties.Resources.ThemeTempo;
            this.labelSlow.Content = Properties.Resources.Slow;
            this.labelFast.Content = Properties.Resources.Fast;
            this.buttonOk.Content = Properties.Resources.Ok.ToUpper();
            this.buttonCancel.Content = Properties.Resources.Cancel.ToUpper();
        }
    }
}
