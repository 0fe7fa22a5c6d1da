using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarriVel.AlienFusion.Helpers
{
    /// <summary>The skin of a tooltip: its text in a dark box.</summary>
    public class ToolTipControl : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ToolTipControl),
            new PropertyMetadata("", (sender, e) => ((ToolTipControl)sender).text.Text = (string)e.NewValue));

        private readonly TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 260, Foreground = Brushes.White };

        public ToolTipControl()
        {
            Content = new Border { Background = Brushes.Black, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(8), Child = text };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
