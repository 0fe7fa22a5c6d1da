using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace GarriVel.Keypad.Domain.Classes
{
	/// <summary>Runs the action a pressed special key holds.</summary>
	public class SpecialKeysActionExecutionerClass : SpecialKeysActionExecutioner
	{
		public event Action ChangeMode;

		public KeystrokeEmulator Emulator { get; set; }

		public SpecialKeysActionExecutionerClass()
		{
			Emulator = new KeystrokeEmulatorClass();
		}

		/// <summary>False when the key holds no action that can run.</summary>
		public bool ExecuteActionFor(SpecialKeysData key)
		{
			SpecialKeysAction action = key == null ? null : key.Action;
			if (action == null)
			{
				return false;
			}
			switch (action.Type)
			{
				case ActionType.Mode:
					if (ChangeMode != null)
					{
						ChangeMode();
					}
					return true;
				case ActionType.Keystroke:
					var keystroke = (KeystrokeActionClass)action;
					playKeystroke(keystroke.VirtualKey, keystroke.Flags, modifierKeys(keystroke.Modifiers));
					return true;
				case ActionType.Function:
					var function = (FunctionActionClass)action;
					playKeystroke(function.VirtualKey, function.Flags, modifierKeys(function.Modifiers));
					return true;
				case ActionType.Macro:
					playMacro((MacroActionClass)action);
					return true;
				case ActionType.TextBlock:
					playTextBlock((TextBlockActionClass)action);
					return true;
				case ActionType.Shortcut:
					return startShortcut((ShortcutActionClass)action);
			}
			return false;
		}

		private void playKeystroke(byte virtualKey, uint flags, Keys[] modifiers)
		{
			foreach (Keys modifier in modifiers)
			{
				Emulator.KeyDown(modifier, 0);
			}
			Emulator.KeyPress(virtualKey, flags);
			for (int i = modifiers.Length - 1; i >= 0; i--)
			{
				Emulator.KeyUp(modifiers[i], 0);
			}
		}

		private static Keys[] modifierKeys(ExtendedKeystrokeModifiers modifiers)
		{
			var map = new[]
			{
				new { Modifier = ExtendedKeystrokeModifiers.LControl, Key = Keys.LControlKey },
				new { Modifier = ExtendedKeystrokeModifiers.RControl, Key = Keys.RControlKey },
				new { Modifier = ExtendedKeystrokeModifiers.LShift, Key = Keys.LShiftKey },
				new { Modifier = ExtendedKeystrokeModifiers.RShift, Key = Keys.RShiftKey },
				new { Modifier = ExtendedKeystrokeModifiers.LAlt, Key = Keys.LMenu },
				new { Modifier = ExtendedKeystrokeModifiers.RAlt, Key = Keys.RMenu },
				new { Modifier = ExtendedKeystrokeModifiers.LWin, Key = Keys.LWin },
				new { Modifier = ExtendedKeystrokeModifiers.RWin, Key = Keys.RWin }
			};
			return Array.ConvertAll(Array.FindAll(map, m => (modifiers & m.Modifier) != 0), m => m.Key);
		}

		private static Keys[] modifierKeys(KeystrokeModifiers modifiers)
		{
			var map = new[]
			{
				new { Modifier = KeystrokeModifiers.Control, Key = Keys.ControlKey },
				new { Modifier = KeystrokeModifiers.Shift, Key = Keys.ShiftKey },
				new { Modifier = KeystrokeModifiers.Alt, Key = Keys.Menu },
				new { Modifier = KeystrokeModifiers.Win, Key = Keys.LWin }
			};
			return Array.ConvertAll(Array.FindAll(map, m => (modifiers & m.Modifier) != 0), m => m.Key);
		}

		/// <summary>
		/// Plays the recorded events in order: a key report goes down or up as its Break flag says,
		/// keeping its extended flag; a time span waits.
		/// </summary>
		private void playMacro(MacroActionClass macro)
		{
			if (macro.Events == null)
			{
				return;
			}
			foreach (MacroEvent macroEvent in macro.Events)
			{
				var timeSpan = macroEvent as TimeSpanEventClass;
				if (timeSpan != null)
				{
					Thread.Sleep(TimeSpan.FromSeconds(timeSpan.Seconds));
					continue;
				}
				var keyboard = macroEvent as KeyboardEventClass;
				if (keyboard == null)
				{
					continue;
				}
				var flags = (Win32InputAPI.RawKeyboardFlags)keyboard.Flags;
				uint extended = (flags & Win32InputAPI.RawKeyboardFlags.KeyE0) != 0 ? Win32InputAPI.KEYEVENTF_EXTENDEDKEY : 0;
				if ((flags & Win32InputAPI.RawKeyboardFlags.Break) != 0)
				{
					Emulator.KeyUp((byte)keyboard.VirtualKey, extended);
				}
				else
				{
					Emulator.KeyDown((byte)keyboard.VirtualKey, extended);
				}
			}
		}

		private void playTextBlock(TextBlockActionClass textBlock)
		{
			foreach (char ch in textBlock.Text ?? "")
			{
				if (ch == '\r')
				{
					continue;
				}
				if (ch == '\n')
				{
					Emulator.KeyPress(Keys.Return, 0);
				}
				else
				{
					Emulator.KeyPress(new CharDataClass(ch), textBlock.UnicodePlayback);
				}
				if (textBlock.Delay > 0)
				{
					Thread.Sleep(textBlock.Delay);
				}
			}
		}

		private static bool startShortcut(ShortcutActionClass shortcut)
		{
			try
			{
				var info = new ProcessStartInfo(shortcut.Path, shortcut.Arguments ?? "");
				if (!string.IsNullOrEmpty(shortcut.WorkingDirectory))
				{
					info.WorkingDirectory = shortcut.WorkingDirectory;
				}
				Process.Start(info);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
