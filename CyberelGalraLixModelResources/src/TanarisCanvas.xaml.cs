/*
 * WPF user control whose constructor just calls InitializeComponent to build its content from the
 * paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Interaction logic for TanarisCanvas.xaml
    /// </summary>
    public partial class TanarisCanvas : UserControl
    {
        public TanarisCanvas()
        {
            this.InitializeComponent();
        }

    }
}
