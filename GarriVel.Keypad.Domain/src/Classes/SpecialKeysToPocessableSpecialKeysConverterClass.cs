/*
 * Turns a list of special keys into new processable copies that share each key's action; null
 * gives null and an empty list an empty one.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarriVel.Keypad.Domain.Classes
{
	public class SpecialKeysToPocessableSpecialKeysConverterClass : SpecialKeysToPocessableSpecialKeysConverter
	{
		public List<ProcessableSpecialKeysData> Convert(List<SpecialKeysData> specialKeys, bool setModeActionAsBeingProcessed)
		{
			if (specialKeys != null)
				return specialKeys.Select(key => new ProcessableSpecialKeysDataClass(key, setModeActionAsBeingProcessed)).Cast<ProcessableSpecialKeysData>().ToList();
			return null;
		}
	}
}
