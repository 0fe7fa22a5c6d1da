/*
 * Describes one special key by ID, name, scan code and raw keyboard flags, with a replaceable
 * action whose changes raise PropertyChanged; it is remotable with a lease that never expires.
 */
using System;
using System.ComponentModel;
using static GarriVel.Keypad.Domain.Classes.Win32InputAPI;

namespace GarriVel.Keypad.Domain.Classes
{
	public class SpecialKeysDataClass : MarshalByRefObject, SpecialKeysData, INotifyPropertyChanged
	{
		public int ID { get; private set; }

		public string Name { get; private set; }

		public int ScanCode { get; private set; }

		public RawKeyboardFlags Flags { get; private set; }

		private SpecialKeysAction action;
		public SpecialKeysAction Action
		{
			get
			{
				return action;
			}
			set
			{
				// Assigning the same reference again returns early, so only a different action
				// raises the "Action" notification.
				if (action == value)
					return;
				action = value;
				OnPropertyChanged("Action");
			}
		}

		public SpecialKeysDataClass(int id, string name, int scanCode, RawKeyboardFlags flags)
		{
			ID = id;
			Name = name;
			ScanCode = scanCode;
			Flags = flags;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
