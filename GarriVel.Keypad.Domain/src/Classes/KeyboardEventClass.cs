using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class KeyboardEventClass : MarshalByRefObject, MacroEvent
	{
		public Guid ID { get; private set; }

		public MacroEventType Type { get { return MacroEventType.Keyboard; } }

		public ushort VirtualKey { get; private set; }

		public int Msg { get; private set; }

		public short ScanCode { get; private set; }

		public ushort Flags { get; private set; }

		public int Extra { get; private set; }

		public KeyboardEventClass(Guid id, ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
		{
			ID = id;
			VirtualKey = virtualKey;
			Msg = msg;
			ScanCode = scanCode;
			Flags = flags;
			Extra = extra;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
