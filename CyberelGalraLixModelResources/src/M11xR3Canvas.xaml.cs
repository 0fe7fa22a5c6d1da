using System.Windows;
using System.Windows.Controls;


namespace GarriVel.GalraLix.ModelResources
{
	/// <summary>
	/// Interaction logic for M11xR3Canvas.xaml
	/// </summary>
	public partial class M11xR3Canvas : UserControl
	{
		/// <summary>
		/// InitializeComponent must run first; the named paths and labels are unset until it does.
		/// </summary>
		public M11xR3Canvas()
		{
			this.InitializeComponent();
		}
	}
}
