using System.Windows;
using System.Windows.Controls;

namespace GarriVel.ThermalControls.App.Controls
{
    /// <summary>
    /// A slider in whole steps with a caption at each end. ValueChanged follows every change of
    /// Value, whether the user or the code made it.
    /// </summary>
    public class SlideBox : DockPanel
    {
        readonly Label low = new Label();
        readonly Label high = new Label();
        readonly Slider slider = new Slider { Minimum = 0, Maximum = 10, TickFrequency = 1, IsSnapToTickEnabled = true };

        public event RoutedEventHandler ValueChanged;

        public SlideBox()
        {
            SetDock(low, Dock.Left);
            SetDock(high, Dock.Right);
            Children.Add(low);
            Children.Add(high);
            Children.Add(slider);
            slider.ValueChanged += (sender, e) => { if (ValueChanged != null) ValueChanged(this, new RoutedEventArgs()); };
        }

        public double Value { get { return slider.Value; } set { slider.Value = value; } }
        public double Minimum { get { return slider.Minimum; } set { slider.Minimum = value; } }
        public double Maximum { get { return slider.Maximum; } set { slider.Maximum = value; } }
        public string LowValueDescription { get { return low.Content as string; } set { low.Content = value; } }
        public string HighValueDescription { get { return high.Content as string; } set { high.Content = value; } }
    }

    /// <summary>The gadget's button that shows the graph of its value.</summary>
    public class GraphButton : Button { }
}
