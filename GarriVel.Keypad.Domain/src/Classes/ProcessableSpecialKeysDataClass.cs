/*
 * Wraps a special key with a settable IsBeingProcessed flag, built either from raw key values or
 * by copying an existing key.
 */
using static GarriVel.Keypad.Domain.Classes.Win32InputAPI;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ProcessableSpecialKeysDataClass : SpecialKeysDataClass, ProcessableSpecialKeysData
	{
		public bool IsBeingProcessed { get; set; }

		public ProcessableSpecialKeysDataClass(int id, string name, int scanCode, RawKeyboardFlags flags)
			: base(id, name, scanCode, flags)
		{
			IsBeingProcessed = false;
		}

		public ProcessableSpecialKeysDataClass(SpecialKeysData specialKey, bool setModeActionAsBeingProcessed)
			: base(specialKey.ID, specialKey.Name, specialKey.ScanCode, specialKey.Flags)
		{
			Action = specialKey.Action;
			// Starts true only when the caller asks and the copied action is a mode action; a key
			// with no action starts false.
			IsBeingProcessed = setModeActionAsBeingProcessed && Action != null && Action.Type == ActionType.Mode;
		}
	}
}
