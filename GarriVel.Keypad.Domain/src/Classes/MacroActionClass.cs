using System;
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain.Classes
{
	public class MacroActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; set; }

		/// <summary>Macro while a key holds it, UnusedMacro while it only stands in the macro list.</summary>
		public ActionType Type { get; set; }

		public List<MacroEvent> Events { get; set; }

		public MacroActionClass(Guid id, string name, List<MacroEvent> events)
		{
			ID = id;
			Name = name;
			Type = ActionType.Macro;
			Events = events;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
