using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class TextBlockActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public ActionType Type { get { return ActionType.TextBlock; } }

		public string Text { get; private set; }

		/// <summary>Milliseconds between two played characters; 0 plays them at once.</summary>
		public int Delay { get; set; }

		public bool UnicodePlayback { get; private set; }

		public TextBlockActionClass(Guid id, string name, string text, int delay, bool unicodePlayback)
		{
			ID = id;
			Name = name;
			Text = text;
			Delay = delay;
			UnicodePlayback = unicodePlayback;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
