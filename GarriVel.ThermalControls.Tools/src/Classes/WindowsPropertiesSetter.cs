/*
 * Adds the WS_EX_TOOLWINDOW extended style to a WPF window through user32, which keeps it off the
 * taskbar and the Alt+Tab list. SetInvisibleToTaskManager reads the current extended style, ORs in
 * the flag and writes the result back. The get and set helpers pick the 64-bit pointer entry
 * points or the 32-bit ones from the process bitness.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace GarriVel.ThermalControls.Tools.Classes
{
    public class WindowsPropertiesSetter
    {
        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }

        public enum GetWindowLongFields
        {
            /// <summary>
            /// Index that selects a window's extended style bits in the Get and Set calls.
            /// </summary>
            GWL_EXSTYLE = (-20),
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLongPtr32(IntPtr handle, int index);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr handle, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr handle, int index, IntPtr newValue);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr handle, int index, IntPtr newValue);

        public void SetInvisibleToTaskManager(Window window)
        {
            WindowInteropHelper _interopHelper = new WindowInteropHelper(window);

            long extendedStyleFlags = getProperty(_interopHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

            // Reading first and OR-ing keeps every style bit already set on the window.
            extendedStyleFlags |= (long)ExtendedWindowStyles.WS_EX_TOOLWINDOW;

            setProperty(_interopHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, extendedStyleFlags);
        }

        private Int64 getProperty(IntPtr handle, int index)
        {
            // GetWindowLongPtr is exported only by 64-bit user32, so a 32-bit process, where
            // IntPtr.Size is 4, calls GetWindowLong instead.
            if (IntPtr.Size != 8)
            {
                IntPtr result = GetWindowLongPtr32(handle, index);
                return result.ToInt64();
            }
            IntPtr result64 = GetWindowLongPtr64(handle, index);
            return result64.ToInt64();
        }

        private void setProperty(IntPtr handle, int index, Int64 newValue)
        {
            if (IntPtr.Size == 8)
            {
                SetWindowLongPtr64(handle, index, new IntPtr(newValue));
                return;
            }
            SetWindowLong32(handle, index, new IntPtr(newValue));
        }
    }
}
