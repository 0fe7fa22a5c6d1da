using System;
using System.Collections.Generic;
using System.Linq;
using Factories = GarriVel.Keypad.Domain.Classes.Factories;
namespace GarriVel.Keypad.Domain.Classes
{
    public class KeystrokeRecorderClass : KeystrokeRecorder
    {
		#region Implementation of KeystrokeRecorder
		public List<MacroEvent> Keystroke
		{
			get;
			private set;
		}

		private List<MacroEvent> releasedKeys
		{
			get;
			set;
		}

        public void Start()
        {
			this.Keystroke = new List<MacroEvent>();
			this.releasedKeys = new List<MacroEvent>();
        }

        public void Stop()
        {
			this.Keystroke = null;
			this.releasedKeys = null;
        }

        public bool AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
        {
            lock(this)
            {
                // Nothing from the current chord is recorded until all of its keys are released.
                if (!this.canBeAdded(scanCode, flags))
                {
                    return false;
                }
                this.prepareToAddNewKeyboardEvent(virtualKey, scanCode);
                Guid idFrame = new IDFinderClass().GetNextMacroEventIDAvailable();
                if (this.Keystroke != null)
                {
                    this.Keystroke.Add(new KeyboardEventClass(idFrame, virtualKey, msg, scanCode, flags, extra));
                }
                return true;
            }
        }		
		#endregion
		private void prepareToAddNewKeyboardEvent(ushort virtualKey, short scanCode)
		{
			// A new chord starts when every recorded key has been released, which wipes the
			// previous recording.
			if (this.Keystroke == null || this.releasedKeys == null || this.releasedKeys.Count == this.Keystroke.Count)
			{
				this.Keystroke = new List<MacroEvent>();
				this.releasedKeys = new List<MacroEvent>();
				return;
			}
			bool isSpecialKey = IsDefinedAsSpecialKey(virtualKey);
			if (isSpecialKey)
			{
				return;
			}
			// A non-modifier key replaces an earlier non-modifier key, so one main key is kept
			// alongside the modifiers.
			MacroEvent lastKey = this.Keystroke.Find(x => !IsDefinedAsSpecialKey((x as KeyboardEventClass).VirtualKey) && !((x as KeyboardEventClass).ScanCode == scanCode));
            if (lastKey != null)
            {
			    this.Keystroke.Remove(lastKey);
			    this.releasedKeys.Remove(lastKey);
            }
		}

		private bool canBeAdded(short scanCode, ushort flags)
		{
			if (this.Keystroke == null || this.releasedKeys == null || this.releasedKeys.Count == this.Keystroke.Count)
			{
				return (flags & 1) == 0;
			}
			// Flag bit 1 marks key-up; bits 2 and 4 tell extended keys apart from others that
			// share a scan code.
			bool isKeyUp = (flags & 1) != 0;
			uint extendedFlags = this.getExtendedFlags(flags);
			KeyboardEventClass keyEvent = this.Keystroke.Cast<KeyboardEventClass>().FirstOrDefault(x => x.ScanCode == scanCode && this.getExtendedFlags(x.Flags) == extendedFlags);
			if (keyEvent != null)
			{
				if (isKeyUp && !this.releasedKeys.Contains(keyEvent))
				{
					this.releasedKeys.Add(keyEvent);
				}
			}
			// Only new key presses are accepted; releases and repeats of a key already held are
			// counted as released or ignored.
			return !isKeyUp && keyEvent == null;
		}

		public static bool IsDefinedAsSpecialKey(ushort virtualKey)
		{
			return Enum.IsDefined(typeof(Win32InputAPI.SpecialVirtualKeys), virtualKey);
		}

		private uint getExtendedFlags(ushort flags)
		{
			return (uint)(flags & 6);
		}
    }
}
