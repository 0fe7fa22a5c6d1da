using System.Collections.Generic;

namespace GarriVel.GalraLix.Tools
{
    public class Led
    {
        public Led(string name, int ledId, string description)
        {
            Name = name;
            LedID = ledId;
            Description = description;
        }

        public string Name { get; private set; }
        public int LedID { get; private set; }
        public string Description { get; private set; }
    }

    /// <summary>One zone of a visualization as it goes to a device: its LEDs and its actions.</summary>
    public class PacketData
    {
        public PacketData(string groupName, int zoneId, bool fixedZone)
        {
            GroupName = groupName;
            ZoneID = zoneId;
            FixedZone = fixedZone;
            Leds = new List<Led>();
            Actions = new ThemeDataset.ActionsRow[0];
        }

        public string GroupName { get; private set; }
        public int ZoneID { get; private set; }
        public bool FixedZone { get; private set; }
        public bool Loop { get; private set; }
        public List<Led> Leds { get; private set; }
        public ThemeDataset.ActionsRow[] Actions { get; private set; }

        public void SetActions(ThemeDataset.ActionsRow[] actions, bool loop)
        {
            Actions = actions;
            Loop = loop;
        }
    }

    public class Packets : List<PacketData>
    {
        public void AddLedToPackets(Led led, string groupName)
        {
            PacketData packet = Find(p => p.GroupName == groupName);
            if (packet != null)
                packet.Leds.Add(led);
        }
    }

    /// <summary>
    /// Turns zones into the board's 12-byte lighting commands: byte 1 the command, byte 2 the
    /// block (one per zone, from 1), bytes 3 to 5 the zone's LED mask (bit n for LED n, high byte
    /// first), bytes 6 to 8 and 9 to 11 the two colours (RGB). A looping zone ends with a loop
    /// command; LEDs of no zone may get a last black block.
    /// </summary>
    public class PacketConverter
    {
        public const byte MORPH = 0x81;
        public const byte PULSE = 0x82;
        public const byte COLOR = 0x83;
        public const byte LOOP = 0x84;
        private const int ALL_LEDS = 0xFFFFFF;

        public List<byte[]> ConvertToByteArray(Packets packets, bool turnOffUnusedLeds, int excludedLeds)
        {
            var commands = new List<byte[]>();
            int usedLeds = 0;
            byte block = 1;

            foreach (PacketData packet in packets)
            {
                int mask = 0;
                packet.Leds.ForEach(led => mask |= 1 << led.LedID);
                mask &= ~excludedLeds;
                usedLeds |= mask;
                if (mask == 0 || packet.Actions.Length == 0)
                    continue;

                foreach (ThemeDataset.ActionsRow action in packet.Actions)
                    commands.Add(command(commandFor(action.ActionTypeID), block, mask, action.Color1, action.Color2));
                if (packet.Loop)
                    commands.Add(command(LOOP, block, mask, null, null));
                block++;
            }

            int unusedLeds = ALL_LEDS & ~usedLeds & ~excludedLeds;
            if (turnOffUnusedLeds && unusedLeds != 0)
                commands.Add(command(COLOR, block, unusedLeds, "#FF000000", "#FF000000"));

            return commands;
        }

        internal static byte commandFor(int actionType)
        {
            switch ((ActionEnum)actionType)
            {
                case ActionEnum.Morph:
                case ActionEnum.RIPPLE:
                    return MORPH;
                case ActionEnum.Pulse:
                case ActionEnum.BLINK:
                    return PULSE;
                default:
                    return COLOR;
            }
        }

        internal static byte[] command(byte code, byte block, int mask, string color1, string color2)
        {
            byte a;
            var cmd = new byte[12];
            cmd[1] = code;
            cmd[2] = block;
            cmd[3] = (byte)(mask >> 16);
            cmd[4] = (byte)(mask >> 8);
            cmd[5] = (byte)mask;
            if (color1 != null)
            {
                Utils.GetColorComponents(color1, out a, out cmd[6], out cmd[7], out cmd[8]);
                Utils.GetColorComponents(color2, out a, out cmd[9], out cmd[10], out cmd[11]);
            }
            return cmd;
        }
    }
}
