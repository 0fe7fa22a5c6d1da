using System;
namespace GarriVel.Keypad.Domain.Classes
{
    public class CharDataClass : MarshalByRefObject, CharData
    {
        #region Properties
		public char Char
		{
			get;
			private set;
		}
		public byte VirtualKey
		{
			get;
			private set;
		}
		public bool IsControlPressed
		{
			get;
			private set;
		}
		public bool IsAltPressed
		{
			get;
			private set;
		}
		public bool IsShiftPressed
		{
			get;
			private set;
		}
		#endregion
		/// <summary>
		/// VkKeyScanEx packs the virtual key in the low byte and the modifier bits in the high
		/// byte, using the current thread's keyboard layout.
		/// </summary>
		public CharDataClass(char ch)
		{
			this.Char = ch;
			short keyScan = Win32InputAPI.VkKeyScanEx(ch, Win32InputAPI.GetKeyboardLayout(0u));
			this.VirtualKey = (byte)(keyScan & 255);
			keyScan >>= 8;
			// High byte bit 1 is Shift, 2 is Ctrl, 4 is Alt; for example 0x0141 gives virtual key
			// 0x41 with Shift.
			this.IsShiftPressed = ((long)keyScan & 1L) != 0L;
			this.IsControlPressed = (((long)keyScan & 2L) != 0L);
			this.IsAltPressed = (((long)keyScan & 4L) != 0L);
		}

		#region Remote Server Methods
		/// <summary>
		/// Returning null keeps this remoted object alive for as long as the process runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
		#endregion
    }
}
