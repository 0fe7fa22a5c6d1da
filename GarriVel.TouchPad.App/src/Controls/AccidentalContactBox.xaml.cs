/*
 * Replays the HandsMovement storyboard on this control whenever its Value dependency property
 * changes, but only once the previous run has finished and is holding its end values (Filling), so
 * rapid changes never restart a run midway. The new value itself is not read here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarriVel.TouchPad.App.Controls
{
    public partial class AccidentalContactBox : UserControl
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor overwrites it with the storyboard
        /// found from that instance's resources.
        /// </summary>
        private static Storyboard handsMovementAnimation;
        public AccidentalContactBox()
        {
            InitializeComponent();
            handsMovementAnimation = (Storyboard)FindResource("HandsMovement");
            // A first controllable run on the box, so valueChanged finds its clock holding the end values.
            Loaded += delegate { handsMovementAnimation.Begin(this, true); };
        }


        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double),
                                        typeof(AccidentalContactBox),
                                        new PropertyMetadata(0.0,
                                            valueChanged));

        private static void valueChanged(DependencyObject d,
                                          DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // An Active or Stopped run returns without replaying; if the state query throws,
                // the exception is swallowed and the run restarts.
                if (handsMovementAnimation.GetCurrentState(d as FrameworkElement) != ClockState.Filling)
                    return;
            }
            catch
            {
            }
            handsMovementAnimation.Begin(d as FrameworkElement, true);
        }
    }
}
