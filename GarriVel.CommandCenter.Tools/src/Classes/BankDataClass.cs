/*
 * Holds a bank's name, fixed at construction, and its brush, which can be replaced later.
 */
using System.Windows.Media;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class BankDataClass : BankData
	{
		public string Name
		{
			get;
			private set;
		}

		public SolidColorBrush Color
		{
			get;
			set;
		}

		public BankDataClass(string name, SolidColorBrush color)
		{
			Name = name;
			Color = color;
		}
	}
}
