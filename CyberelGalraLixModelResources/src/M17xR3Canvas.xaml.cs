using System.Windows;
using System.Windows.Controls;


namespace GarriVel.GalraLix.ModelResources
{
	/// <summary>
	/// Interaction logic for M17xR3Canvas.xaml
	/// </summary>
	public partial class M17xR3Canvas : UserControl
	{
		/// <summary>
		/// InitializeComponent must run first; the named paths and labels are unset until it does.
		/// </summary>
		public M17xR3Canvas()
		{
			this.InitializeComponent();
		}
	}
}
