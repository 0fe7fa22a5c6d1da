/*
 * Reads the keyboard part of one raw input packet from a Win32 raw input handle. It asks for the
 * packet size, copies the packet into a temporary unmanaged buffer, marshals it into a RAWINPUT
 * structure, and reports success only for a complete keyboard packet.
 */
using System;
using GarriVel.Keypad.Domain.Classes;
using System.Runtime.InteropServices;
using GarriVel.Keypad.Domain.Properties;

namespace GarriVel.Keypad.Domain.Classes
{
    public class KeyboardRawInputExtractorClass : KeyboardRawInputExtractor
    {
        #region KeyboardRawInputExtractor Members

        public bool ReadKeyboardRawInput(IntPtr rawInputHandle, out Win32InputAPI.RAWINPUTKEYBOARD rawInput)
        {
            bool succeeded = false;
            Win32InputAPI.RAWINPUT raw = new Win32InputAPI.RAWINPUT() ;
            uint bufferSize = 0;

            // With a zero pointer as the buffer, GetRawInputData only writes the needed size into
            // bufferSize, so this call's return value is ignored.
            Win32InputAPI.GetRawInputData(rawInputHandle, Win32InputAPI.RawInputCommand.Input, IntPtr.Zero, ref bufferSize, (uint)Marshal.SizeOf(typeof(Win32InputAPI.RAWINPUTHEADER)));

            IntPtr unmanagedBuffer = Marshal.AllocHGlobal((Int32)bufferSize);

            try
            {
                // A read counts only when the returned byte count equals the size from the first
                // call; otherwise raw stays a default structure.
                if (Win32InputAPI.GetRawInputData(rawInputHandle, Win32InputAPI.RawInputCommand.Input, unmanagedBuffer, ref bufferSize, (uint)Marshal.SizeOf(typeof(Win32InputAPI.RAWINPUTHEADER))) == bufferSize)
                {
                    raw = (Win32InputAPI.RAWINPUT)Marshal.PtrToStructure(unmanagedBuffer, typeof(Win32InputAPI.RAWINPUT));
                    succeeded = true;
                }
            }
            finally
            {
                // The buffer is freed even if marshalling throws.
                Marshal.FreeHGlobal(unmanagedBuffer);
            }

            // rawInput is always assigned, so on failure the caller gets the keyboard fields of an
            // empty structure. The result is also false for packets from a mouse or other device.
            rawInput = raw.Keyboard;
            return (succeeded && raw.Header.Type == Win32InputAPI.RawInputType.Keyboard);
        }

        #endregion
    }
}
