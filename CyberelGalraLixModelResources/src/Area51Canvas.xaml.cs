/*
 * WPF user control whose constructor builds its visual content from the paired XAML markup through
 * the generated InitializeComponent call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Interaction logic for Area51Canvas.xaml
    /// </summary>
    public partial class Area51Canvas : UserControl
    {
        public Area51Canvas()
        {
            this.InitializeComponent();
        }
    }
}
