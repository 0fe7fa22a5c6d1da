using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarriVel.Keypad.Domain.Classes
{
	/// <summary>Plays keys into the system input stream with SendInput.</summary>
	public class KeystrokeEmulatorClass : KeystrokeEmulator
	{
		public void KeyDown(Keys key, uint flags)
		{
			KeyDown((byte)key, flags);
		}

		public void KeyDown(byte virtualKey, uint flags)
		{
			send(virtualKey, (char)0, flags);
		}

		public void KeyUp(Keys key, uint flags)
		{
			KeyUp((byte)key, flags);
		}

		public void KeyUp(byte virtualKey, uint flags)
		{
			send(virtualKey, (char)0, flags | Win32InputAPI.KEYEVENTF_KEYUP);
		}

		public void KeyPress(Keys key, uint flags)
		{
			KeyPress((byte)key, flags);
		}

		public void KeyPress(byte virtualKey, uint flags)
		{
			KeyDown(virtualKey, flags);
			KeyUp(virtualKey, flags);
		}

		/// <summary>
		/// Unicode playback sends the character itself; otherwise its key on the current layout is
		/// pressed with the Shift, Ctrl and Alt keys it needs.
		/// </summary>
		public void KeyPress(CharData ch, bool unicode)
		{
			if (unicode)
			{
				send(0, ch.Char, Win32InputAPI.KEYEVENTF_UNICODE);
				send(0, ch.Char, Win32InputAPI.KEYEVENTF_UNICODE | Win32InputAPI.KEYEVENTF_KEYUP);
				return;
			}
			if (ch.IsShiftPressed) KeyDown(Keys.ShiftKey, 0);
			if (ch.IsControlPressed) KeyDown(Keys.ControlKey, 0);
			if (ch.IsAltPressed) KeyDown(Keys.Menu, 0);
			KeyPress(ch.VirtualKey, 0);
			if (ch.IsAltPressed) KeyUp(Keys.Menu, 0);
			if (ch.IsControlPressed) KeyUp(Keys.ControlKey, 0);
			if (ch.IsShiftPressed) KeyUp(Keys.ShiftKey, 0);
		}

		private static void send(byte virtualKey, char scanCode, uint flags)
		{
			var input = new Win32InputAPI.INPUT { Type = Win32InputAPI.INPUT_KEYBOARD };
			input.Data.Keyboard = new Win32InputAPI.KEYBDINPUT { VirtualKey = virtualKey, ScanCode = scanCode, Flags = flags };
			Win32InputAPI.SendInput(1, new[] { input }, Marshal.SizeOf(typeof(Win32InputAPI.INPUT)));
		}
	}
}
