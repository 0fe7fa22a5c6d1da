/*
 * Builds the bank list from every value under the bank-colors key, converting each color string to
 * a brush in the order GetValueNames returns the names.
 */
using Microsoft.Win32;

using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class BankDataListReaderClass : BankColorsRegistryLocationClass
	{
		public ObservableCollection<BankData> Read()
		{
			string location = string.Format(@"{0}\{1}", KeyName, SubkeyName);

			RegistryKey key = Root.OpenSubKey(location);

			// A missing key yields null, not an empty list, so callers must handle both.
			if (key == null)
			{
				return null;
			}

			var list = new ObservableCollection<BankData>();
			
			string[] names = key.GetValueNames();
			var converter = new BrushConverter();
			
			foreach (var name in names)
			{
				object brush = converter.ConvertFromInvariantString(key.GetValue(name) as string);

				// Values whose conversion returns null are left out.
				if (brush != null)
				{
					list.Add(new BankDataClass(name, brush as SolidColorBrush));
				}
			}

			return list;
		}
	}
}
