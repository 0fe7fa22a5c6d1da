using System;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace GarriVel.CommandCenter.Tools.Classes
{
	/// <summary>
	/// Raises EntryChanged when the values or subkeys of HKCU\Location change, found by reading the
	/// key twice a second on a background thread.
	/// </summary>
	public class RegistryWatcherClass : RegistryWatcher
	{
		const int PollInterval = 500;

		Thread thread;
		volatile bool watching;

		public string Location { get; set; }

		public event Action EntryChanged;

		public void Start()
		{
			if (watching)
			{
				return;
			}

			watching = true;
			thread = new Thread(Watch) { IsBackground = true, Name = "RegistryWatcher" };
			thread.Start(Snapshot());
		}

		public void Stop()
		{
			watching = false;
		}

		void Watch(object first)
		{
			var last = (string) first;

			while (watching)
			{
				Thread.Sleep(PollInterval);

				string current = Snapshot();

				if (watching && current != last)
				{
					last = current;

					if (EntryChanged != null)
					{
						EntryChanged();
					}
				}
			}
		}

		string Snapshot()
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Location))
				{
					if (key == null)
					{
						return null;
					}

					return string.Join("\n", key.GetValueNames().OrderBy(n => n).Select(n => n + "=" + key.GetValue(n)))
					       + "\n" + string.Join("\n", key.GetSubKeyNames().OrderBy(n => n));
				}
			}
			catch
			{
				return null;
			}
		}
	}
}
