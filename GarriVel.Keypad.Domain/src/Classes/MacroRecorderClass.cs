/*
 * Records keyboard events into a macro list, optionally with time span events between them. Start
 * must run before AddKeyboardEvent because it creates the list. Stop sets the list to null and
 * resets the delay state. Each event gets its ID from a new IDFinderClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain.Classes
{
    public class MacroRecorderClass : MacroRecorder
    {
        /// <summary>
        /// Time of the last recorded keyboard event, in DateTime ticks; used only when delays are
        /// recorded.
        /// </summary>
        private long ticks = 0;
        private bool recordDelays;

        #region MacroRecorder Members

        public List<MacroEvent> Macro { get; private set; }

        public void Start(bool recordDelaysBetweenEvents)
        {
            ticks = 0;
            Macro = new List<MacroEvent>();
            recordDelays = recordDelaysBetweenEvents;
        }
        public void Stop()
        {
            ticks = 0;
            Macro = null;
            recordDelays = false;
        }
        private void addTimeSpanEvent(double seconds)
        {
            Guid newEventId = new IDFinderClass().GetNextMacroEventIDAvailable();
            Macro.Add(new TimeSpanEventClass(newEventId, seconds));
        }
        public void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
        {
            // An event with the same scan code and flags as that scan code's last recorded event
            // is skipped.
            if (!canBeAdded(scanCode, flags))
                return;

            if (recordDelays)
            {
                long ticksNow = DateTime.Now.Ticks;
                // No delay is added before the first event. For example, two keys pressed 1.5 s
                // apart give Keyboard, TimeSpan(1.5), Keyboard.
                if (Macro.Count > 0)
                    addTimeSpanEvent(TimeSpan.FromTicks(ticksNow - ticks).TotalSeconds);
                ticks = ticksNow;
            }

            Guid newEventId = new IDFinderClass().GetNextMacroEventIDAvailable();
            Macro.Add(new KeyboardEventClass(newEventId, virtualKey, msg, scanCode, flags, extra));
        }

        private bool canBeAdded(short scanCode, ushort flags)
        {
            // Finds the latest keyboard event with this scan code. Only a change in flags lets a
            // new event for that code through.
            KeyboardEventClass lastKeyboardEvent = Macro.LastOrDefault(x => x is KeyboardEventClass && (x as KeyboardEventClass).ScanCode == scanCode) as KeyboardEventClass;

            return lastKeyboardEvent == null || !(lastKeyboardEvent.Flags == flags);
        }

        #endregion
    }
}
