using System;
using System.Runtime.InteropServices;

namespace GarriVel.Keypad.Domain.Classes
{
	/// <summary>Registers a window for WM_INPUT keyboard reports (usage page 1, usage 6), also while it is hidden.</summary>
	public class KeyboardRawInputRegisterClass : KeyboardRawInputRegister
	{
		private const ushort GenericDesktopPage = 1, KeyboardUsage = 6;

		public Win32InputAPI.RAWINPUTDEVICE CreateKeyboardRawInputDevice(IntPtr windowHandle, Win32InputAPI.RawInputDeviceFlags flags)
		{
			return new Win32InputAPI.RAWINPUTDEVICE { UsagePage = GenericDesktopPage, Usage = KeyboardUsage, Flags = flags, Target = windowHandle };
		}

		public bool RegisterKeyboard(IntPtr windowHandle)
		{
			return register(CreateKeyboardRawInputDevice(windowHandle, Win32InputAPI.RawInputDeviceFlags.InputSink));
		}

		public bool UnRegisterKeyboard()
		{
			return register(CreateKeyboardRawInputDevice(IntPtr.Zero, Win32InputAPI.RawInputDeviceFlags.Remove));
		}

		public bool RegisterRawInputDevices(Win32InputAPI.RAWINPUTDEVICE[] devices, int numDevices, int size)
		{
			return Win32InputAPI.RegisterRawInputDevices(devices, (uint)numDevices, (uint)size);
		}

		private bool register(Win32InputAPI.RAWINPUTDEVICE device)
		{
			return RegisterRawInputDevices(new[] { device }, 1, Marshal.SizeOf(typeof(Win32InputAPI.RAWINPUTDEVICE)));
		}
	}
}
