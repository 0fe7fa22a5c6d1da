/*
 * Names a mode-switch action whose Type is always Mode; like the other remotable data classes
 * here, its lease never expires.
 */
using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ModeActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public ActionType Type { get; private set; }

		public ModeActionClass(Guid id, string name)
		{
			ID = id;
			Name = name;
			Type = ActionType.Mode;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
