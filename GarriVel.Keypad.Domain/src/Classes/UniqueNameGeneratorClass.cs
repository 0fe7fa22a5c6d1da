using System;
using System.Collections.Generic;
using System.Linq;
namespace GarriVel.Keypad.Domain.Classes
{
    public class UniqueNameGeneratorClass : UniqueNameGenerator
    {
		public string Generate(string originalName, Guid owner, int lenght)
		{
			return this.Generate(originalName, owner, lenght, null);
		}

		/// <summary>
		/// Returns the name unchanged when it fits and is free; otherwise it appends " (n)" with
		/// the lowest n that is free in the profile and not used by any name in macros.
		/// </summary>
		public string Generate(string originalName, Guid owner, int lenght, IEnumerable<SpecialKeysAction> macros)
		{
			ActionNameValidatorClass validator = new ActionNameValidatorClass();
			int numberRepeated = (macros == null) ? 0 : macros.Count(macro => macro.Name == originalName);
			bool valid = !string.IsNullOrEmpty(originalName) && validator.IsValidName(originalName, owner) && numberRepeated == 0;
			if (originalName.Length <= lenght)
			{
				if (valid)
				{
					return originalName;
				}
			}
			bool fitsInto15Letters = false;
			// When a suffix might not fit, the name is cut to lenght-9 characters and marked with
			// " ... ". A lenght below 9 makes Substring throw.
			if (originalName.Length + 5 > lenght)
			{
				originalName = originalName.Substring(0, lenght - 9);
				valid = false;
				fitsInto15Letters = true;
			}
			int i = 1;
			while (!valid)
			{
				string newName = string.Format(fitsInto15Letters ? "{0} ... ({1})" : "{0} ({1})", originalName.Trim(), i++).Trim();
				numberRepeated = (macros == null) ? 0 : macros.Count(macro => macro.Name == newName);
				valid = (validator.IsValidName(newName, owner) && numberRepeated == 0);
				if (valid)
				{
					originalName = newName;
				}
			}
			return originalName;
		}
    }
}
