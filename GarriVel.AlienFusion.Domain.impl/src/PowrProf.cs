using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace GarriVel.AlienFusion.Domain.impl
{
    /// <summary>
    /// Windows' power-scheme functions (powrprof.dll). GUID arguments are passed as one-element
    /// arrays, so that a missing one goes as a null pointer. Every failure throws Win32Exception.
    /// </summary>
    internal static class PowrProf
    {
        private const string Dll = "powrprof.dll";
        private const uint ACCESS_SCHEME = 16, ACCESS_SUBGROUP = 17, ACCESS_INDIVIDUAL_SETTING = 18;
        private const uint ERROR_NO_MORE_ITEMS = 259;
        public const uint POWER_ATTRIBUTE_HIDE = 1;
        public static readonly Guid NO_SUBGROUP_GUID = new Guid("fea3413e-7e05-4911-9a71-700331f1c294");
        public static readonly Guid GUID_POWERSCHEME_PERSONALITY = new Guid("245d8541-3943-4422-b025-13a784f679b7");
        /// <summary>The default schemes by personality index: performance, power saver, balanced.</summary>
        public static readonly Guid[] Personalities = {
            new Guid("8c5e7fda-e8bf-4a96-9a85-a6e23a8c635c"),
            new Guid("a1841308-3541-4fab-bc81-f71556f20b4a"),
            new Guid("381b4222-f694-41f0-9685-ff5bb260df2e") };

        private delegate uint Reader(byte[] buffer, ref uint size);

        [DllImport(Dll)] private static extern uint PowerEnumerate(IntPtr root, Guid[] scheme, Guid[] sub, uint access, uint index, byte[] buffer, ref uint size);
        [DllImport(Dll)] private static extern uint PowerReadFriendlyName(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, byte[] buffer, ref uint size);
        [DllImport(Dll)] private static extern uint PowerReadDescription(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, byte[] buffer, ref uint size);
        [DllImport(Dll)] private static extern uint PowerWriteFriendlyName(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, byte[] buffer, uint size);
        [DllImport(Dll)] private static extern uint PowerGetActiveScheme(IntPtr root, out IntPtr active);
        [DllImport(Dll)] private static extern uint PowerSetActiveScheme(IntPtr root, Guid[] scheme);
        [DllImport(Dll)] private static extern uint PowerDuplicateScheme(IntPtr root, Guid[] source, ref IntPtr destination);
        [DllImport(Dll)] private static extern uint PowerDeleteScheme(IntPtr root, Guid[] scheme);
        [DllImport(Dll)] private static extern uint PowerReadACValueIndex(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, out uint value);
        [DllImport(Dll)] private static extern uint PowerReadDCValueIndex(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, out uint value);
        [DllImport(Dll)] private static extern uint PowerWriteACValueIndex(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, uint value);
        [DllImport(Dll)] private static extern uint PowerWriteDCValueIndex(IntPtr root, Guid[] scheme, Guid[] sub, Guid[] setting, uint value);
        [DllImport(Dll)] private static extern uint PowerReadSettingAttributes(Guid[] sub, Guid[] setting);
        [DllImport(Dll)] private static extern uint PowerReadValueMin(IntPtr root, Guid[] sub, Guid[] setting, out uint value);
        [DllImport(Dll)] private static extern uint PowerReadValueMax(IntPtr root, Guid[] sub, Guid[] setting, out uint value);
        [DllImport(Dll)] private static extern uint PowerReadValueUnitsSpecifier(IntPtr root, Guid[] sub, Guid[] setting, byte[] buffer, ref uint size);
        [DllImport(Dll)] private static extern uint PowerReadPossibleFriendlyName(IntPtr root, Guid[] sub, Guid[] setting, uint index, byte[] buffer, ref uint size);
        [DllImport(Dll)] private static extern int CallNtPowerInformation(int level, IntPtr input, uint inputLength, out SYSTEM_BATTERY_STATE output, uint outputLength);

        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_BATTERY_STATE
        {
            public byte AcOnLine, BatteryPresent, Charging, Discharging, Spare1, Spare2, Spare3, Tag;
            public uint MaxCapacity, RemainingCapacity, Rate, EstimatedTime, DefaultAlert1, DefaultAlert2;
        }

        private static Guid[] G(Guid? guid) { return guid.HasValue ? new[] { guid.Value } : null; }

        private static void Check(uint error)
        {
            if (error != 0)
                throw new Win32Exception((int)error);
        }

        private static string Text(Reader read)
        {
            uint size = 0;
            if (read(null, ref size) != 0 || size == 0)
                return "";
            var buffer = new byte[size];
            Check(read(buffer, ref size));
            return Encoding.Unicode.GetString(buffer, 0, (int)size).TrimEnd('\0');
        }

        private static List<Guid> Enumerate(Guid? scheme, Guid? sub, uint access)
        {
            var guids = new List<Guid>();
            for (uint index = 0; ; index++)
            {
                var buffer = new byte[16];
                uint size = 16;
                uint error = PowerEnumerate(IntPtr.Zero, G(scheme), G(sub), access, index, buffer, ref size);
                if (error == ERROR_NO_MORE_ITEMS)
                    return guids;
                Check(error);
                guids.Add(new Guid(buffer));
            }
        }

        public static List<Guid> Schemes() { return Enumerate(null, null, ACCESS_SCHEME); }
        public static List<Guid> SubGroups(Guid scheme) { return Enumerate(scheme, null, ACCESS_SUBGROUP); }
        public static List<Guid> Settings(Guid scheme, Guid sub) { return Enumerate(scheme, sub, ACCESS_INDIVIDUAL_SETTING); }

        public static string Name(Guid? scheme, Guid? sub = null, Guid? setting = null)
        {
            return Text((byte[] b, ref uint s) => PowerReadFriendlyName(IntPtr.Zero, G(scheme), G(sub), G(setting), b, ref s));
        }

        public static string Description(Guid? scheme, Guid? sub = null, Guid? setting = null)
        {
            return Text((byte[] b, ref uint s) => PowerReadDescription(IntPtr.Zero, G(scheme), G(sub), G(setting), b, ref s));
        }

        public static void Rename(Guid scheme, string name)
        {
            byte[] buffer = Encoding.Unicode.GetBytes(name + "\0");
            Check(PowerWriteFriendlyName(IntPtr.Zero, G(scheme), null, null, buffer, (uint)buffer.Length));
        }

        public static Guid Active
        {
            get
            {
                IntPtr active;
                Check(PowerGetActiveScheme(IntPtr.Zero, out active));
                try { return (Guid)Marshal.PtrToStructure(active, typeof(Guid)); }
                finally { Marshal.FreeHGlobal(active); } // LocalFree on Windows
            }
            set { Check(PowerSetActiveScheme(IntPtr.Zero, G(value))); }
        }

        public static Guid Duplicate(Guid source)
        {
            IntPtr copy = IntPtr.Zero;
            Check(PowerDuplicateScheme(IntPtr.Zero, G(source), ref copy));
            try { return (Guid)Marshal.PtrToStructure(copy, typeof(Guid)); }
            finally { Marshal.FreeHGlobal(copy); }
        }

        public static void Delete(Guid scheme) { Check(PowerDeleteScheme(IntPtr.Zero, G(scheme))); }

        public static uint Read(Guid scheme, Guid sub, Guid setting, bool dc)
        {
            uint value;
            Check(dc ? PowerReadDCValueIndex(IntPtr.Zero, G(scheme), G(sub), G(setting), out value)
                     : PowerReadACValueIndex(IntPtr.Zero, G(scheme), G(sub), G(setting), out value));
            return value;
        }

        public static void Write(Guid scheme, Guid sub, Guid setting, bool dc, uint value)
        {
            Check(dc ? PowerWriteDCValueIndex(IntPtr.Zero, G(scheme), G(sub), G(setting), value)
                     : PowerWriteACValueIndex(IntPtr.Zero, G(scheme), G(sub), G(setting), value));
        }

        public static uint Attributes(Guid sub, Guid setting) { return PowerReadSettingAttributes(G(sub), G(setting)); }

        /// <summary>The names of a setting's possible values; empty for a setting with a range.</summary>
        public static List<string> Options(Guid sub, Guid setting)
        {
            var options = new List<string>();
            uint size = 0;
            while (PowerReadPossibleFriendlyName(IntPtr.Zero, G(sub), G(setting), (uint)options.Count, null, ref size) == 0)
            {
                uint index = (uint)options.Count;
                options.Add(Text((byte[] b, ref uint s) => PowerReadPossibleFriendlyName(IntPtr.Zero, G(sub), G(setting), index, b, ref s)));
            }
            return options;
        }

        public static void Range(Guid sub, Guid setting, out uint min, out uint max, out string units)
        {
            Check(PowerReadValueMin(IntPtr.Zero, G(sub), G(setting), out min));
            Check(PowerReadValueMax(IntPtr.Zero, G(sub), G(setting), out max));
            units = Text((byte[] b, ref uint s) => PowerReadValueUnitsSpecifier(IntPtr.Zero, G(sub), G(setting), b, ref s));
        }

        public static SYSTEM_BATTERY_STATE Battery
        {
            get
            {
                SYSTEM_BATTERY_STATE state;
                int status = CallNtPowerInformation(5 /* SystemBatteryState */, IntPtr.Zero, 0, out state, (uint)Marshal.SizeOf(typeof(SYSTEM_BATTERY_STATE)));
                if (status != 0)
                    throw new Win32Exception(status);
                return state;
            }
        }
    }
}
