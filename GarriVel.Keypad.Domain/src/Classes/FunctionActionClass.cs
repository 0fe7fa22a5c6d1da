/*
 * Holds a function-key action whose modifier bitmask is also split into four pressed flags, all
 * fixed at construction, and is a remotable object whose lease never expires.
 */
using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class FunctionActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public ActionType Type { get; private set; }

		public byte VirtualKey { get; private set; }

		public KeystrokeModifiers Modifiers { get; private set; }

		public uint Flags { get; private set; }

		public bool IsControlPressed { get; private set; }

		public bool IsAltPressed { get; private set; }

		public bool IsShiftPressed { get; private set; }

		public bool IsWinPressed { get; private set; }

		public FunctionActionClass(Guid id, string name, byte virtualKey, KeystrokeModifiers modifiers, uint flags)
		{
			// Each flag tests one bit of the mask, so Control | Shift sets IsControlPressed and
			// IsShiftPressed and leaves Alt and Win false.
			IsControlPressed = (modifiers & KeystrokeModifiers.Control) != 0;
			IsAltPressed = (modifiers & KeystrokeModifiers.Alt) != 0;
			IsShiftPressed = (modifiers & KeystrokeModifiers.Shift) != 0;
			IsWinPressed = (modifiers & KeystrokeModifiers.Win) != 0;
			ID = id;
			Name = name;
			Type = ActionType.Function;
			VirtualKey = virtualKey;
			Modifiers = modifiers;
			Flags = flags;
		}

		/// <summary>
		/// Returning null gives the remoting lease no expiry.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
