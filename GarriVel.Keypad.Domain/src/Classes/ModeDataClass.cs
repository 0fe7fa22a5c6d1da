/*
 * Groups one mode's special keys under an integer ID and name; the given list is kept itself, not
 * copied, and Color stays null until set.
 */
using System;
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ModeDataClass : MarshalByRefObject, ModeData
	{
		public int ID { get; private set; }

		public string Name { get; private set; }

		public List<SpecialKeysData> SpecialKeys { get; private set; }

		public string Color { get; set; }

		public ModeDataClass(int id, string name, List<SpecialKeysData> specialKeys)
		{
			ID = id;
			Name = name;
			SpecialKeys = specialKeys;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
