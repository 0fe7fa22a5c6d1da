/*
 * Watches the bank-colors registry key and re-raises each change as BankColorChanged. Start does
 * nothing while a watcher exists; Stop discards it, so a later Start creates a fresh one.
 */
using GarriVel.Tools;
using GarriVel.Tools.Classes;

using System;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class BankColorSentinelClass : BankColorsRegistryLocationClass, BankColorSentinel
	{
		public event Action BankColorChanged;
		
		RegistryWatcher watcher;

		public void Start()
		{
			if (watcher != null)
			{
				return;
			}

			watcher = new RegistryWatcherClass
				      {
					      Location = string.Format(@"{0}\{1}", KeyName, SubkeyName)
				      };
			
			watcher.EntryChanged += watcher_EntryChanged;

			watcher.Start();
		}

		public void Stop()
		{
			if (watcher != null)
			{
				watcher.Stop();	
			}

			watcher = null;
		}

		void watcher_EntryChanged()
		{
			// Skips raising when nobody has subscribed.
			if (BankColorChanged != null)
			{
				BankColorChanged.Invoke();
			}
		}
	}
}
