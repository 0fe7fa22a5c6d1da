using System.Linq;

namespace GarriVel.Keypad.Domain.Classes
{
    public class ModeCopierClass : ModeCopier
    {
		
		public ModeData Copy(ModeData mode)
		{
			if (mode != null)
			{
				// The copy gets its own SpecialKeys list, so adding or removing keys in one mode
				// does not change the other.
				return new ModeDataClass(mode.ID, mode.Name, mode.SpecialKeys.ToList())
				{
					Color = mode.Color
				};
			}
			return null;
		}
    }
}
