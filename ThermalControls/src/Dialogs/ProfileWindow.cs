using System.Windows;
using System.Windows.Controls;

namespace GarriVel.ThermalControls.App.Dialogs
{
    /// <summary>Asks the name of a new profile; OK closes it with DialogResult true.</summary>
    public class ProfileWindow : Window
    {
        readonly TextBox name = new TextBox { Margin = new Thickness(8) };

        public ProfileWindow()
        {
            Title = Properties.Resources.CreateNewProfileText;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(8) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(8) };
            ok.Click += (sender, e) => DialogResult = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { MinWidth = 280 };
            panel.Children.Add(name);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (sender, e) => name.Focus();
        }

        public string ProfileName { get { return name.Text.Trim(); } }
    }
}
