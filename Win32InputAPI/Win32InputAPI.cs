using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GarriVel.Keypad.Domain.Classes
{
    /// <summary>
    /// The user32 raw-input, keyboard-layout and input-playback functions the keypad reads and plays
    /// keys with, and their structures.
    /// </summary>
    public static class Win32InputAPI
    {
        public enum RawInputType : int
        {
            Mouse = 0,
            Keyboard = 1,
            HID = 2
        }

        public enum RawInputCommand : uint
        {
            Input = 0x10000003,
            Header = 0x10000005
        }

        [Flags]
        public enum RawInputDeviceFlags : int
        {
            None = 0,
            Remove = 0x1,
            InputSink = 0x100
        }

        [Flags]
        public enum RawKeyboardFlags : ushort
        {
            KeyMake = 0,
            Break = 1,
            KeyE0 = 2,
            KeyE1 = 4
        }

        /// <summary>Modifier keys: a keystroke holds any of these beside one main key.</summary>
        public enum SpecialVirtualKeys : ushort
        {
            VK_SHIFT = 0x10,
            VK_CONTROL = 0x11,
            VK_MENU = 0x12,
            VK_LWIN = 0x5B,
            VK_RWIN = 0x5C,
            VK_LSHIFT = 0xA0,
            VK_RSHIFT = 0xA1,
            VK_LCONTROL = 0xA2,
            VK_RCONTROL = 0xA3,
            VK_LMENU = 0xA4,
            VK_RMENU = 0xA5
        }

        public enum EOtherVKey : ushort
        {
            VK_RETURN = 0x0D,
            VK_B = 0x42,
            VK_E = 0x45,
            VK_R = 0x52,
            VK_U = 0x55,
            VK_W = 0x57,
            VK_X = 0x58,
            VK_Y = 0x59,
            VK_F1 = 0x70,
            VK_F2 = 0x71,
            VK_F3 = 0x72,
            VK_F4 = 0x73,
            VK_F5 = 0x74
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTHEADER
        {
            public RawInputType Type;
            public int Size;
            public IntPtr Device;
            public IntPtr WParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTKEYBOARD
        {
            public short MakeCode;
            public RawKeyboardFlags Flags;
            public short Reserved;
            public ushort VirtualKey;
            public int Message;
            public int ExtraInformation;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUT
        {
            public RAWINPUTHEADER Header;
            public RAWINPUTKEYBOARD Keyboard;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTDEVICE
        {
            public ushort UsagePage;
            public ushort Usage;
            public RawInputDeviceFlags Flags;
            public IntPtr Target;
        }

        public const uint INPUT_KEYBOARD = 1;
        public const uint KEYEVENTF_EXTENDEDKEY = 0x1, KEYEVENTF_KEYUP = 0x2, KEYEVENTF_UNICODE = 0x4;

        [StructLayout(LayoutKind.Sequential)]
        public struct KEYBDINPUT
        {
            public ushort VirtualKey;
            public ushort ScanCode;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MOUSEINPUT
        {
            public int Dx, Dy;
            public uint MouseData, Flags, Time;
            public IntPtr ExtraInfo;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct INPUTUNION
        {
            [FieldOffset(0)] public MOUSEINPUT Mouse;
            [FieldOffset(0)] public KEYBDINPUT Keyboard;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct INPUT
        {
            public uint Type;
            public INPUTUNION Data;
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetRawInputData(IntPtr hRawInput, RawInputCommand uiCommand, IntPtr pData, ref uint pcbSize, uint cbSizeHeader);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevices, uint uiNumDevices, uint cbSize);

        [DllImport("user32.dll", EntryPoint = "VkKeyScanExW", CharSet = CharSet.Unicode)]
        public static extern short VkKeyScanEx(char ch, IntPtr dwhkl);

        [DllImport("user32.dll")]
        public static extern IntPtr GetKeyboardLayout(uint idThread);

        [DllImport("user32.dll", EntryPoint = "GetKeyNameTextW", CharSet = CharSet.Unicode)]
        public static extern int GetKeyName(uint lParam, StringBuilder lpString, int cchSize);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);
    }
}
