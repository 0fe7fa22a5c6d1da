/*
 * Decides whether a raw keyboard event belongs to a configured special key and, on the first
 * press, asks the action executioner to run that key's action. Keys are matched by scan code and
 * flags with the Break bit ignored. A per-key IsBeingProcessed flag, set on press and cleared on
 * release, keeps a held key from repeating the action. Mode-change requests from the executioner
 * are re-raised as ChangeModeRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarriVel.Keypad.Domain.Classes
{
    public class SpecialKeysManagerClass : SpecialKeysManager
    {
        #region Delegates and events

        public event EventHandler ChangeModeRequest;

        private void onChangeModeRequest()
        {
            if(this.ChangeModeRequest != null)
            {
                this.ChangeModeRequest(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Methods

        public List<ProcessableSpecialKeysData> SpecialKeys
        {
            get;
            set;
        }

        public SpecialKeysActionExecutioner ActionExecutioner
        {
            get
            {
                return this.actionExecutioner;
            }
            set
            {
                // Skipping an identical value avoids subscribing the same handler twice, which
                // would raise ChangeModeRequest twice per request.
                if(this.actionExecutioner == value)
                {
                    return;
                }

                this.actionExecutioner = value;
                this.actionExecutioner.ChangeMode += actionExecutioner_ChangeMode;
            }
        }

        public ProcessableSpecialKeysData GetProcessableSpecialKey(short scanCode, Win32InputAPI.RawKeyboardFlags flags)
        {
            // Clearing Break lets press and release match the same entry: a key stored with flags
            // F matches incoming F and F with Break.
            Win32InputAPI.RawKeyboardFlags affectedFlags = flags & ~Win32InputAPI.RawKeyboardFlags.Break;
            return this.SpecialKeys.FirstOrDefault(x => x.ScanCode == scanCode && x.Flags == affectedFlags);
        }

        public virtual bool ProcessKeyStroke(short scanCode, Win32InputAPI.RawKeyboardFlags flags)
        {
            // A null list, as the factory produces when there is no current mode, or an empty one
            // means nothing is intercepted.
            if(this.SpecialKeys == null || this.SpecialKeys.Count == 0)
            {
                return false;
            }

            ProcessableSpecialKeysData specialKeyData = GetProcessableSpecialKey(scanCode, flags);
            if(specialKeyData == null)
            {
                return false;
            }

            // True when Break is absent, meaning a press. Repeated presses while the key is held
            // return false and do nothing until a release clears the flag, and a release always
            // returns true.
            if(flags == (flags & ~Win32InputAPI.RawKeyboardFlags.Break))
            {
                if(specialKeyData.IsBeingProcessed)
                {
                    return false;
                }
                specialKeyData.IsBeingProcessed = true;
                this.ActionExecutioner.ExecuteActionFor(specialKeyData);
            }
            else
            {
                specialKeyData.IsBeingProcessed = false;
            }

            return true;
        }

        #endregion

        #region private

        private SpecialKeysActionExecutioner actionExecutioner;

        private void actionExecutioner_ChangeMode()
        {
            this.onChangeModeRequest();
        }

        #endregion
    }
}
