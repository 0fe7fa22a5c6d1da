using System;
using System.Collections.Generic;
namespace GarriVel.Keypad.Domain.Classes
{
    /// <summary>
    /// Produces independent copies of actions so edits to a copy never reach the profile it came
    /// from; the copy keeps the source's ID.
    /// </summary>
    public class ActionCopierClass : ActionCopier
    {
        public SpecialKeysAction Copy(SpecialKeysAction action)
        {
			if (action == null)
			{
				return null;
			}
			// An unknown action type yields null rather than a partial copy.
			switch (action.Type)
			{
				case ActionType.Mode:
					ModeActionClass ma = action as ModeActionClass;
					return new ModeActionClass(action.ID, ma.Name);
				case ActionType.Keystroke:
					KeystrokeActionClass ka = action as KeystrokeActionClass;
					return new KeystrokeActionClass(action.ID, ka.Name, ka.VirtualKey, ka.Modifiers, ka.Flags);
				case ActionType.Function:
					FunctionActionClass fa = action as FunctionActionClass;
					return new FunctionActionClass(action.ID, fa.Name, fa.VirtualKey, fa.Modifiers, fa.Flags);
				case ActionType.Shortcut:
					ShortcutActionClass sa = action as ShortcutActionClass;
					return new ShortcutActionClass(action.ID, sa.Name, sa.Path, sa.Arguments, sa.WorkingDirectory);
				case ActionType.TextBlock:
					TextBlockActionClass tba = action as TextBlockActionClass;
					return new TextBlockActionClass(action.ID, tba.Name, tba.Text, tba.Delay, tba.UnicodePlayback);
				case ActionType.Macro:
				case ActionType.UnusedMacro:
					MacroActionClass ma2 = action as MacroActionClass;
					// The copy starts with an empty event list, so a null source event list
					// becomes an empty one, not null.
					MacroActionClass macro = new MacroActionClass(action.ID, ma2.Name, new List<MacroEvent>());
					// Set the type explicitly so an UnusedMacro stays UnusedMacro instead of
					// taking the constructor's type.
					macro.Type = action.Type;
					if (ma2.Events != null)
					{
						foreach (MacroEvent me in ma2.Events)
						{
							// Only time-span and keyboard events are copied; any other event type
							// is dropped from the copy.
							switch (me.Type)
							{
								case MacroEventType.TimeSpan:
									TimeSpanEventClass tmse = me as TimeSpanEventClass;
									macro.Events.Add(new TimeSpanEventClass(me.ID, tmse.Seconds));
									break;
								case MacroEventType.Keyboard:
									KeyboardEventClass kbe = me as KeyboardEventClass;
									macro.Events.Add(new KeyboardEventClass(me.ID, kbe.VirtualKey, kbe.Msg, kbe.ScanCode, kbe.Flags, kbe.Extra));
									break;
							}
						}
					}
					return macro;
				default:
					return null;
			}
        }
    }
}
