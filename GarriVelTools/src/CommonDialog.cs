using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace GarriVel.Tools
{
	public class FilterEntry
	{
		public string Display { get; private set; }

		public string Pattern { get; private set; }

		public FilterEntry(string display, string pattern)
		{
			Display = display;
			Pattern = pattern;
		}
	}

	/// <summary>
	/// Open and save file dialogs; FileName holds the choice after a true result.
	/// </summary>
	public class CommonDialog
	{
		public CommonDialog()
		{
			Filter = new List<FilterEntry>();
		}

		public string DefaultExtension { get; set; }

		public List<FilterEntry> Filter { get; private set; }

		public string InitialDirectory { get; set; }

		public string FileName { get; set; }

		public bool ShowOpen(Window owner)
		{
			return Show(new OpenFileDialog { CheckFileExists = true }, owner);
		}

		public bool ShowSave(Window owner)
		{
			return Show(new SaveFileDialog { OverwritePrompt = true }, owner);
		}

		bool Show(FileDialog dialog, Window owner)
		{
			dialog.DefaultExt = DefaultExtension;
			dialog.Filter = string.Join("|", Filter.Select(f => f.Display + "|" + f.Pattern));
			dialog.InitialDirectory = InitialDirectory;
			dialog.FileName = FileName;

			if (dialog.ShowDialog(owner) != true)
			{
				return false;
			}

			FileName = dialog.FileName;
			return true;
		}
	}
}
