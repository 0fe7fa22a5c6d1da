using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ShortcutActionClass : MarshalByRefObject, SpecialKeysAction
	{
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public ActionType Type { get { return ActionType.Shortcut; } }

		public string Path { get; private set; }

		public string Arguments { get; private set; }

		public string WorkingDirectory { get; private set; }

		public ShortcutActionClass(Guid id, string name, string path, string arguments, string workingDirectory)
		{
			ID = id;
			Name = name;
			Path = path;
			Arguments = arguments;
			WorkingDirectory = workingDirectory;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
