#pragma warning disable 1591

namespace GarriVel.ThermalControls.App.Views.Xaml {
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    
    public partial class FXResources : System.Windows.ResourceDictionary {
        
        private void TextBlock_ToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e) {
            TextBlock eigenaar = sender as TextBlock;
            if (eigenaar != null) {
                FormattedText formattedText = new FormattedText(eigenaar.Text, System.Globalization.CultureInfo.CurrentCulture, eigenaar.FlowDirection, new Typeface(eigenaar.FontFamily, eigenaar.FontStyle, eigenaar.FontWeight, eigenaar.FontStretch), eigenaar.FontSize, eigenaar.Foreground);
                if ((formattedText.Width <= eigenaar.RenderSize.Width)) {
                    e.Handled = true;
                }
            }
        }
    }
}

#pragma warning restore 1591
