using System;
using System.Runtime.InteropServices;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// A system-wide hot key sent to a window as WM_HOTKEY (user32 RegisterHotKey), its id taken
    /// from the window's name. Where user32 has no hot keys (Mono on Linux) nothing is registered.
    /// </summary>
    public class HotKeysManager
    {
        private readonly IntPtr handle;
        private readonly int id;
        private bool registered;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public HotKeysManager(IntPtr handle, string name)
        {
            this.handle = handle;
            id = (name ?? "").GetHashCode() & 0xBFFF;
        }

        public bool RegisterGlobalHotKey(int keyCode, int modifiers)
        {
            if (keyCode == 0)
                return false;
            try
            {
                registered = RegisterHotKey(handle, id, (uint)modifiers, (uint)keyCode);
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "HotKeysManager", e.Message);
            }
            return registered;
        }

        public void UnregisterGlobalHotKey()
        {
            if (!registered)
                return;
            try
            {
                UnregisterHotKey(handle, id);
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "HotKeysManager", e.Message);
            }
            registered = false;
        }
    }
}
