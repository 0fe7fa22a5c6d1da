using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class TimeSpanEventClass : MarshalByRefObject, MacroEvent
	{
		public Guid ID { get; private set; }

		public MacroEventType Type { get { return MacroEventType.TimeSpan; } }

		public double Seconds { get; private set; }

		public TimeSpanEventClass(Guid id, double seconds)
		{
			ID = id;
			Seconds = seconds;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
