/*
 * Turns a virtual key, scan code and flags into the key's display name through
 * Win32InputAPI.GetKeyName. It marks navigation keys and flagged keys with the extended-key bit.
 */
using System.Text;
using System.Windows.Input;
using Key = System.Windows.Input.Key;

namespace GarriVel.Keypad.Domain.Classes
{
	public static class VirtualKeysUtilClass
	{
		public static string ConvertToCaracter(int virtualKey, int scanCode, int flags) {
			// Addition binds tighter than &, so the mask is 0x06, and flags with bit 1 or bit 2
			// set count as extended.
			bool isNumericalKeycode = isNumericalKeypadCode(virtualKey) || (flags & 0x02 + 0x04) != 0;
			// Places the scan code from bit 16 upward and sets bit 24 when extended. For example,
			// scan code 0x48 with the extended bit gives 0x01480000.
			var key = (scanCode << 16) | (isNumericalKeycode ? 1 << 24 : 0);
			var stringBuilder = new StringBuilder(255);
			// The returned text is whatever the call wrote into the 255-character buffer.
			int result = Win32InputAPI.GetKeyName((uint)key, stringBuilder, 255);
			return stringBuilder.ToString();
		}
		
		private static bool isNumericalKeypadCode(int virtualKey) {
			// The virtual key is mapped to a WPF Key. Only arrows, PageUp/PageDown, Home/End,
			// Insert/Delete, Divide and NumLock count as extended here.
			Key key = KeyInterop.KeyFromVirtualKey(virtualKey);
			
			return key == Key.Left || key == Key.Up ||
				key == Key.Right || key == Key.Down ||
				key == Key.PageUp || key == Key.PageDown ||
				key == Key.End || key == Key.Home ||
				key == Key.Insert || key == Key.Delete ||
				key == Key.Divide || key == Key.NumLock;
    }
	}
}
