using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarriVel.Keypad.Controls
{
    /// <summary>The keypad's lights, in the colour of the current mode.</summary>
    public class KeypadLedsMapControl : UserControl
    {
        public static readonly DependencyProperty KeypadColorProperty =
            DependencyProperty.Register("KeypadColor", typeof(SolidColorBrush), typeof(KeypadLedsMapControl), new PropertyMetadata(Brushes.Transparent));

        public SolidColorBrush KeypadColor
        {
            get { return (SolidColorBrush)GetValue(KeypadColorProperty); }
            set { SetValue(KeypadColorProperty, value); }
        }

        public KeypadLedsMapControl()
        {
            var leds = new Rectangle { RadiusX = 6, RadiusY = 6, Opacity = 0.6 };
            leds.SetBinding(Shape.FillProperty, new Binding("KeypadColor") { Source = this });
            Content = leds;
            IsHitTestVisible = false;
        }
    }
}
