namespace GarriVel.Keypad.Domain.Classes
{
    public class ModeCopierClass : ModeCopier
    {
		
		public ModeData Copy(ModeData mode)
		{
			if (mode != null)
			{
				// The copy shares the source's SpecialKeys list, so changes to keys show in both
				// modes.
				return new ModeDataClass(mode.ID, mode.Name, mode.SpecialKeys)
				{
					Color = mode.Color
				};
			}
			return null;
		}
    }
}
