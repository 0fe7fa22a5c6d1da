/*
 * Registers and unregisters a window for keyboard raw input, using RAWINPUTDEVICE records built
 * from a window handle and flags, and registers arrays of devices directly.
 */
using System;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface KeyboardRawInputRegister
    {
        Win32InputAPI.RAWINPUTDEVICE CreateKeyboardRawInputDevice(IntPtr windowHandle, Win32InputAPI.RawInputDeviceFlags flags);
        
        bool RegisterKeyboard(IntPtr windowHandle);

        bool UnRegisterKeyboard();

        bool RegisterRawInputDevices(Win32InputAPI.RAWINPUTDEVICE[] devices, int numDevices, int size);
    }
}
