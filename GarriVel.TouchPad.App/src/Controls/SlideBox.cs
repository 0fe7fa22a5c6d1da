using System.Windows;
using System.Windows.Controls;

namespace GarriVel.TouchPad.App.Controls
{
    /// <summary>
    /// A titled slider from 0 to 10 in whole steps, with a description and a caption at each end.
    /// ValueChanged follows every change of Value, whether the user or the code made it.
    /// </summary>
    public class SlideBox : StackPanel
    {
        readonly Label title = new Label();
        readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        readonly Label low = new Label();
        readonly Label high = new Label();
        readonly Slider slider = new Slider { Minimum = 0, Maximum = 10, TickFrequency = 1, IsSnapToTickEnabled = true, TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight };

        public event RoutedEventHandler ValueChanged;

        public SlideBox()
        {
            DockPanel scale = new DockPanel();
            DockPanel.SetDock(low, Dock.Left);
            DockPanel.SetDock(high, Dock.Right);
            scale.Children.Add(low);
            scale.Children.Add(high);
            scale.Children.Add(slider);
            Children.Add(title);
            Children.Add(description);
            Children.Add(scale);
            slider.ValueChanged += (sender, e) => { if (ValueChanged != null) ValueChanged(this, new RoutedEventArgs()); };
        }

        public double Value
        {
            get { return slider.Value; }
            set { slider.Value = value; }
        }

        public string Title { get { return title.Content as string; } set { title.Content = value; } }
        public string Description { get { return description.Text; } set { description.Text = value; } }
        public string LowValueDescription { get { return low.Content as string; } set { low.Content = value; } }
        public string HighValueDescription { get { return high.Content as string; } set { high.Content = value; } }
    }
}
