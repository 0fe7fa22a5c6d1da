/*
 * Rebuilds a profile object graph from an XML file read into a typed DataSet. LoadFrom walks each
 * mode row to its special-key rows, each key to at most one linked action, and each action to the
 * detail rows for its type. The result is modes with keys and actions, plus a separate list of
 * macros that no key uses. Per-load state lives in two fields, the dataset and a cache of macros
 * already built, which lets keys that share one macro row receive the same object. Most malformed
 * links yield null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarriVel.Keypad.Domain.Datasets;

namespace GarriVel.Keypad.Domain.Classes
{
    public class ProfileReaderClass : ProfileReader
    {
        #region private

        /// <summary>
        /// Both fields are replaced at the start of each LoadFrom, so one reader can load several
        /// files without mixing one load's rows or cached macros into the next.
        /// </summary>
        private ProfileDataSet profileDataset;
        private List<SpecialKeysAction> macros;

        public Profile LoadFrom(string fileName)
        {
            this.profileDataset = new ProfileDataSet();
            this.macros = new List<SpecialKeysAction>();

            // Loads the file's inline schema along with its rows. Every later read walks this
            // dataset through the typed relation accessors.
            this.profileDataset.ReadXml(fileName, System.Data.XmlReadMode.ReadSchema);

            // Arguments evaluate left to right, so all modes, and with them the macro cache, are
            // built before the unused macros are read. ToList runs the mode query immediately
            // rather than deferring it.
            return new ProfileClass(this.profileDataset.Modes.Select(this.readMode).ToList(), this.readUnusedMacros());
        }

        private ModeData readMode(ProfileDataSet.ModesRow mode)
        {
            return new ModeDataClass(mode.ID, mode.Name, this.readSpecialKeysFor(mode.GetSpecialKeysRows()));
        }

        private List<SpecialKeysData> readSpecialKeysFor(IEnumerable<ProfileDataSet.SpecialKeysRow> specialKeysRow)
        {
            return specialKeysRow.Select(this.readSpecialKey).ToList();
        }

        private SpecialKeysData readSpecialKey(ProfileDataSet.SpecialKeysRow specialKey)
        {
            return new SpecialKeysDataClass(specialKey.ID, specialKey.Name, specialKey.ScanCode, (Win32InputAPI.RawKeyboardFlags)specialKey.Flags) { Action = this.readActionIfNeeded(specialKey) };
        }

        private SpecialKeysAction readActionIfNeeded(ProfileDataSet.SpecialKeysRow specialKey)
        {
            ProfileDataSet.SpecialKeysActionRow[] actionsRows = specialKey.GetSpecialKeysActionRows();

            // A key with no link row, or with more than one, gets a null action instead of having
            // one picked.
            if(actionsRows == null || actionsRows.Length != 1)
            {
                return null;
            }

            SpecialKeysAction actionToReturn = null;

            ProfileDataSet.ActionsRow actionRow = actionsRows[0].ActionsRow;

            // Counts how many key links point at this action row, and the cache is consulted only
            // when the row is shared. For example, two keys linked to macro row 7 named M1 give a
            // count of 2: the first key finds nothing, reads the macro and caches it, and the
            // second finds M1 and reuses that instance.
            int actionCount = this.profileDataset.SpecialKeysAction.Count(x => x.ActionID == actionsRows[0].ActionID);
            if(actionCount > 1)
            {
                actionToReturn = this.findIfMacroIsAlreadyLoaded(actionRow.Name);
            }

            if(actionToReturn == null)
            {
                actionToReturn = this.readAction(actionRow);
                // Only macros are cached, so a shared action of another type, such as a keystroke,
                // is read into a new object for every key that uses it.
                if(actionToReturn != null && actionToReturn.Type == ActionType.Macro)
                {
                    this.macros.Add(actionToReturn);
                }
            }

            return actionToReturn;
        }

        /// <summary>
        /// Matches by name, not by row ID, so two macro rows with the same name resolve to
        /// whichever was cached first.
        /// </summary>
        private SpecialKeysAction findIfMacroIsAlreadyLoaded(string macroName)
        {
            return this.macros.FirstOrDefault(x => x.Name == macroName);
        }

        /// <summary>
        /// Dispatches on the stored type byte. Any value outside the six handled types, UnusedMacro
        /// included, returns null and leaves the key without an action.
        /// </summary>
        private SpecialKeysAction readAction(ProfileDataSet.ActionsRow action)
        {
            switch((ActionType)action.ActionType)
            {
                case ActionType.Mode:
                    return readModeAction(action);
                case ActionType.Keystroke:
                    return this.readKeystrokeAction(action);
                case ActionType.Function:
                    return readFunctionAction(action);
                case ActionType.Shortcut:
                    return this.readShortcutAction(action);
                case ActionType.TextBlock:
                    return this.readTextBlockAction(action);
                case ActionType.Macro:
                    return this.readMacroAction(action);
            }

            return null;
        }

        private static SpecialKeysAction readModeAction(ProfileDataSet.ActionsRow action)
        {
            return new ModeActionClass(action.ID, action.Name);
        }

        private SpecialKeysAction readKeystrokeAction(ProfileDataSet.ActionsRow action)
        {
            ProfileDataSet.KeystrokeAndFunctionActionsRow[] functionRows = action.GetKeystrokeAndFunctionActionsRows();

            if(functionRows == null || functionRows.Length != 1)
            {
                return null;
            }

            ProfileDataSet.KeystrokeAndFunctionActionsRow functionRow = functionRows[0];

            // Keystroke and function actions share one detail table and each needs exactly one
            // detail row. They differ only in how modifiers are typed: ExtendedKeystrokeModifiers
            // here, KeystrokeModifiers for functions.
            return new KeystrokeActionClass(action.ID, action.Name, (byte)functionRow.VirtualKey, (ExtendedKeystrokeModifiers)functionRow.Modifiers, (uint)functionRow.Flags);
        }

        private SpecialKeysAction readFunctionAction(ProfileDataSet.ActionsRow action)
        {
            ProfileDataSet.KeystrokeAndFunctionActionsRow[] functionRows = action.GetKeystrokeAndFunctionActionsRows();

            if(functionRows == null || functionRows.Length != 1)
            {
                return null;
            }

            ProfileDataSet.KeystrokeAndFunctionActionsRow functionRow = functionRows[0];

            return new FunctionActionClass(action.ID, action.Name, (byte)functionRow.VirtualKey, (KeystrokeModifiers)functionRow.Modifiers, (uint)functionRow.Flags);
        }

        private SpecialKeysAction readShortcutAction(ProfileDataSet.ActionsRow action)
        {
            ProfileDataSet.ShortcutActionsRow[] shortcutRows = action.GetShortcutActionsRows();

            if(shortcutRows == null || shortcutRows.Length != 1)
            {
                return null;
            }

            return new ShortcutActionClass(action.ID, action.Name, shortcutRows[0].Path, shortcutRows[0].Arguments, shortcutRows[0].WorkingDirectory);
        }

        private SpecialKeysAction readTextBlockAction(ProfileDataSet.ActionsRow action)
        {
            ProfileDataSet.TextBlockActionsRow[] textBlockRows = action.GetTextBlockActionsRows();

            if(textBlockRows == null || textBlockRows.Length != 1)
            {
                return null;
            }

            return new TextBlockActionClass(action.ID, action.Name, textBlockRows[0].Text, textBlockRows[0].Delay, textBlockRows[0].UnicodePlayback);
        }

        private SpecialKeysAction readMacroAction(ProfileDataSet.ActionsRow action)
        {
            // Type is copied from the row rather than fixed, so this builder serves both key-bound
            // macros and the UnusedMacro rows, and each macro keeps the type it was stored with.
            return new MacroActionClass(action.ID, action.Name, readMacroEvent(action.GetMacroEventsActionsRows()))
            {
                Type = (ActionType)action.ActionType
            };
        }

        private List<MacroEvent> readMacroEvent(IEnumerable<ProfileDataSet.MacroEventsActionsRow> macroEventsActionsRow)
        {
            // Keeps row order. An event whose type is not handled becomes a null entry in the list
            // rather than being dropped.
            return macroEventsActionsRow.Select(readMacroEvent).ToList();
        }

        private MacroEvent readMacroEvent(ProfileDataSet.MacroEventsActionsRow macroEvent)
        {
            switch((MacroEventType)macroEvent.EventType)
            {
                case MacroEventType.TimeSpan:
                    return this.readTimeSpanEvent(macroEvent.GetTimeSpanEventsRows());
                case MacroEventType.Keyboard:
                    return this.readKeyboardEvent(macroEvent.GetKeyboardEventRows());
            }

            return null;
        }

        private MacroEvent readTimeSpanEvent(ProfileDataSet.TimeSpanEventsRow[] timeSpanEventsRow)
        {
            // A time-span or keyboard event needs exactly one detail row of its kind, otherwise it
            // is null.
            if(timeSpanEventsRow == null || timeSpanEventsRow.Length != 1)
            {
                return null;
            }

            return new TimeSpanEventClass(timeSpanEventsRow[0].ID, timeSpanEventsRow[0].Seconds);
        }
   
        private MacroEvent readKeyboardEvent(ProfileDataSet.KeyboardEventRow[] keyboardEventRow)
        {
            if(keyboardEventRow == null || keyboardEventRow.Length != 1)
            {
                return null;
            }

            // The stored numeric columns are narrowed by cast to the event's field types: ushort
            // for key and flags, short for scan code.
            return new KeyboardEventClass(keyboardEventRow[0].ID, (ushort)keyboardEventRow[0].VirtualKey, keyboardEventRow[0].Msg, (short)keyboardEventRow[0].ScanCode, (ushort)keyboardEventRow[0].Flags, keyboardEventRow[0].Extra); 
        }

        private List<SpecialKeysAction> readUnusedMacros()
        {
            // Takes the macro rows no key references, written with the UnusedMacro type.
            var unused = from x in this.profileDataset.Actions
                         where x.ActionType == (byte)ActionType.UnusedMacro
                         select x;

            // Reading these does not touch the macro cache, so an unused macro is never the same
            // instance as any key's action.
            return
                unused.Select(this.readMacroAction).ToList();
        }

        #endregion
    }
}
