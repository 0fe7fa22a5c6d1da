using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class KeystrokeActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public ActionType Type { get { return ActionType.Keystroke; } }

		public byte VirtualKey { get; private set; }

		public ExtendedKeystrokeModifiers Modifiers { get; private set; }

		public uint Flags { get; private set; }

		public KeystrokeActionClass(Guid id, string name, byte virtualKey, ExtendedKeystrokeModifiers modifiers, uint flags)
		{
			ID = id;
			Name = name;
			VirtualKey = virtualKey;
			Modifiers = modifiers;
			Flags = flags;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
