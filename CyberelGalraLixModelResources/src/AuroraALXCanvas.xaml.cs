/*
 * WPF user control with no code-behind logic; InitializeComponent in the constructor builds
 * everything from the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Interaction logic for AuroraALXCanvas.xaml
    /// </summary>
    public partial class AuroraALXCanvas : UserControl
    {
        public AuroraALXCanvas()
        {
            this.InitializeComponent();
        }

    }
}
