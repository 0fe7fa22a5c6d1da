using System;
using System.Collections.Concurrent;
using GarriVel.Keypad.Domain.Classes.Repositories;
namespace GarriVel.Keypad.Domain.Classes
{
    public class ActionNameValidatorClass : ActionNameValidator
    {
        /// <summary>
        /// A name is valid when no other action in any mode already uses it, compared trimmed and
        /// case-insensitively; with no modes loaded, every name is rejected.
        /// </summary>
        public bool IsValidName(string name, Guid currentAction)
        {
			bool valid = false;
			name = name.Trim().ToLower();
			ProfileManagerHolder pm = ProfileManagerRepositoryClass.Instance;
			if (pm.Modes != null)
			{
				valid = !pm.Modes.Exists(delegate(ModeData mode)
				{
					return mode != null && !this.isValidNameInMode(mode, name, currentAction);
				});
			}
			return valid;
        }

		private bool isValidNameInMode(ModeData mode, string name, Guid currentAction)
		{
			return !mode.SpecialKeys.Exists(delegate(SpecialKeysData key)
			{
				// The action being renamed and keys without an action are skipped so they never
				// block their own name.
				return key.Action != null && key.Action.ID != currentAction && name == key.Action.Name.Trim().ToLower();
			});
		}
    }
}
