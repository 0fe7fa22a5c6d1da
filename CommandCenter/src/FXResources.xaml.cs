/*
 * Code-behind for the shared resource dictionary: it suppresses text-block tooltips when the text
 * already fits, and handles the custom window chrome's minimize, restore, maximize and close
 * buttons. Each caption handler finds its window through the sender's Tag and does nothing when
 * that is not a Main window.
 */
namespace GarriVel.CommandCenter
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for FXResources.xaml
    /// </summary>
    public partial class FXResources : ResourceDictionary
    {
        
        void textBlockToolTipOpening(object sender, ToolTipEventArgs e)
        {
            TextBlock textblock = sender as TextBlock;
            if (textblock == null) return;
            // Measures the full text in the block's own font, size and flow direction, to compare
            // it with the width the block was given.
            FormattedText formattedText = new FormattedText(
                textblock.Text,
                System.Globalization.CultureInfo.CurrentCulture,
                textblock.FlowDirection,
                new Typeface(textblock.FontFamily, textblock.FontStyle, textblock.FontWeight, textblock.FontStretch),
                textblock.FontSize,
                textblock.Foreground);
            // Marking the event handled cancels the tooltip, so it appears only for clipped text:
            // text measuring 150 units in a 120-unit block still shows it, while 80 units does
            // not.
            if (formattedText.Width <= textblock.RenderSize.Width)
            {
                e.Handled = true;
            }
        }

        void minimize(object sender, RoutedEventArgs e)
        {
      Main window = getMainWindow(sender as FrameworkElement);
      if (window == null) return;
      window.WindowState = WindowState.Minimized;
        }

        void restore(object sender, RoutedEventArgs e)
        {
      Main window = getMainWindow(sender as FrameworkElement);
      if (window == null) return;
      window.WindowState = WindowState.Normal;
        }

        void maximize(object sender, RoutedEventArgs e)
        {
      Main window = getMainWindow(sender as FrameworkElement);
      if (window == null) return;
      window.WindowState = WindowState.Maximized;
        }

        void close(object sender, RoutedEventArgs e)
        {
      Main window = getMainWindow(sender as FrameworkElement);
      if (window == null) return;
      window.Close();
        }
    
        Main getMainWindow(FrameworkElement sender)
        {
            if (sender == null) return null;
            return sender.Tag as Main;
        }
    }
}
