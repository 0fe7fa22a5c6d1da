/*
 * WPF user control that only calls InitializeComponent, so its content comes wholly from its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Interaction logic for AuroraCanvas.xaml
    /// </summary>
    public partial class AuroraCanvas : UserControl
    {
        public AuroraCanvas()
        {
            this.InitializeComponent();
        }

    }
}
