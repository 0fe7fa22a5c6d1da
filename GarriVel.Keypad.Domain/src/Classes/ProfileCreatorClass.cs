/*
 * Builds in-memory profile templates of three modes, each a list of special keys of which some
 * carry actions, wrapped in a ProfileClass with an empty unused-macro list. A fresh IDFinderClass
 * per build hands out the Guid IDs of actions and macro events in creation order, while special
 * key and mode IDs are hard-coded integers. CreatedDefaultProfileTemplate returns the default
 * layout; the second builder assembles a layout that holds one action of several kinds.
 */
using System.Collections.Generic;
using GarriVel.Keypad.Domain.Classes.Factories;
using GarriVel.Keypad.Domain.Datasets;
using System;
using static GarriVel.Keypad.Domain.Classes.Win32InputAPI;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ProfileCreatorClass : ProfileCreator
	{
		/// <summary>
		/// Every call builds new key, mode and action objects, so two templates never share
		/// instances.
		/// </summary>
		public Profile CreatedDefaultProfileTemplate()
		{
			return createDefaultModeDefinition();
		}

		private static Profile createDefaultModeDefinition()
		{
			var idFinder = new IDFinderClass();

			//Profile MODE 1. Typical keyboard layout
			#region Actions
			var modeOneNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "1");
			// Each mode gets one mode action named after its mode number, placed on that mode's
			// first key.
			var modeTwoNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "2");
			var modeTreeNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "3");
			// The F1 to F5 keystroke actions carry no modifiers and zero flags.
			var keystrokeAction1 = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "F1", (byte)EOtherVKey.VK_F1,
			                                                 ExtendedKeystrokeModifiers.None, 0);
			var keystrokeAction2 = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "F2", (byte)EOtherVKey.VK_F2,
			                                                ExtendedKeystrokeModifiers.None, 0);
			var keystrokeAction3 = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "F3", (byte)EOtherVKey.VK_F3,
			                                                ExtendedKeystrokeModifiers.None, 0);
			var keystrokeAction4 = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "F4", (byte)EOtherVKey.VK_F4,
			                                                ExtendedKeystrokeModifiers.None, 0);
			var keystrokeAction5 = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "F5", (byte)EOtherVKey.VK_F5,
			                                                ExtendedKeystrokeModifiers.None, 0);
			#endregion
			#region SpecialKeys
			// Mode one: key 0 holds the mode action and keys 1 to 5 the F1 to F5 keystrokes, on
			// scan codes 17 to 22 with the KeyE0 flag.
			var modeOneKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(0, String.Empty, 17, RawKeyboardFlags.KeyE0){ Action = modeOneNullAction},
					new SpecialKeysDataClass(1, "1", 18, RawKeyboardFlags.KeyE0){ Action = keystrokeAction1},
					new SpecialKeysDataClass(2, "2", 19, RawKeyboardFlags.KeyE0){ Action = keystrokeAction2},
					new SpecialKeysDataClass(3, "3", 20, RawKeyboardFlags.KeyE0){ Action = keystrokeAction3},
					new SpecialKeysDataClass(4, "4", 21, RawKeyboardFlags.KeyE0){ Action = keystrokeAction4},
					new SpecialKeysDataClass(5, "5", 22, RawKeyboardFlags.KeyE0){ Action = keystrokeAction5},
				});
			// Modes two and three repeat the same scan codes and flags with new integer IDs, 6 to
			// 11 and then 12 to 17; only their first key has an action, so the writer stores no
			// action for the rest.
			var modeTwoKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(6, String.Empty, 17, RawKeyboardFlags.KeyE0){ Action = modeTwoNullAction},
					new SpecialKeysDataClass(7, "1", 18, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(8, "2", 19, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(9, "3", 20, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(10, "4", 21, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(11, "5", 22, RawKeyboardFlags.KeyE0),
				});
			var modeTreeKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(12, String.Empty, 17, RawKeyboardFlags.KeyE0){ Action = modeTreeNullAction},
					new SpecialKeysDataClass(13, "1", 18, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(14, "2", 19, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(15, "3", 20, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(16, "4", 21, RawKeyboardFlags.KeyE0),
					new SpecialKeysDataClass(17, "5", 22, RawKeyboardFlags.KeyE0),
				});
			#endregion
			// Mode IDs 0, 1 and 2 follow list order, and each mode's name equals the name of the
			// mode action on its first key.
			var modes = new List<ModeData>(
				new ModeData[] {
									new ModeDataClass(0, "1", modeOneKeys),
									new ModeDataClass(1, "2", modeTwoKeys),
									new ModeDataClass(2, "3", modeTreeKeys),
								});
			//No more profiles.

			//Macros and Unused Macros
			var unusedMacros = new List<SpecialKeysAction>();

			//Finally, the Profile
			var profile = new ProfileClass(modes, unusedMacros);
			return profile;
		}

		/// <summary>
		/// Builds three modes of three keys whose actions are, besides the three mode actions, a
		/// shortcut, a function, a macro, a keystroke with the LWin modifier and a text block.
		/// </summary>
		private static Profile createDebugModeDefinition()
		{
			// Macro events and actions draw their Guid IDs from this one finder through separate
			// calls.
			var idFinder = new IDFinderClass();

			//Profile MODE 1. Typical keyboard layout
			#region MacroEvents
			var events = new List<MacroEvent>(
				new MacroEvent[] {
			                                 	new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_U, 256, 22, 0, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_R, 256, 19, 0, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_U, 257, 22, 1, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_R, 257, 19, 1, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_Y, 256, 21, 0, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_Y, 257, 21, 1, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_RETURN, 256, 28, 0, 0),
											new KeyboardEventClass(idFinder.GetNextMacroEventIDAvailable(), (byte)EOtherVKey.VK_RETURN, 257, 28, 1, 0),
			                                 });
			#endregion

			#region Actions
			var modeOneNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "1");
			var modeTwoNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "2");
			var modeTreeNullAction = new ModeActionClass(idFinder.GetNextActionIDAvailable(), "3");
			var shortcut = new ShortcutActionClass(idFinder.GetNextActionIDAvailable(), "Notepad", "notepad.exe", String.Empty, String.Empty);
			var function = new FunctionActionClass(idFinder.GetNextActionIDAvailable(), "My computer",
			                                       182, KeystrokeModifiers.None, 0);
			// Type is set again in the initializer, so this action is stored as Macro whatever the
			// constructor assigns.
			var macroAction = new MacroActionClass(idFinder.GetNextActionIDAvailable(), "Macro sample", events) { Type = ActionType.Macro };
			var keystrokeAction = new KeystrokeActionClass(idFinder.GetNextActionIDAvailable(), "WIN + E", (byte)EOtherVKey.VK_E,
			                                               ExtendedKeystrokeModifiers.LWin, 0);
			// The text holds line breaks and non-ASCII letters, which the writer passes to the XML
			// file as given.
			var textBlock = new TextBlockActionClass(idFinder.GetNextActionIDAvailable(), "TextBlock sample",
			                                         "This is a TeSt." + Environment.NewLine + "1, 2 ó 3" + Environment.NewLine + "ÖöÓóçÇñÑ", 0, true);
			#endregion
			#region SpecialKeys
			// Here the scan-code argument gets virtual-key values cast to int, with the KeyMake
			// flag; key IDs run 0 to 8 across the three modes.
			var modeOneKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(0, String.Empty, (int)EOtherVKey.VK_B, RawKeyboardFlags.KeyMake){ Action = modeOneNullAction},
					new SpecialKeysDataClass(1, "1", (int)EOtherVKey.VK_W, RawKeyboardFlags.KeyMake){ Action = shortcut},
					new SpecialKeysDataClass(2, "2", (int)EOtherVKey.VK_X, RawKeyboardFlags.KeyMake){ Action = function},
				});
			var modeTwoKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(3, String.Empty, (int)EOtherVKey.VK_B, RawKeyboardFlags.KeyMake){ Action = modeTwoNullAction},
					new SpecialKeysDataClass(4, "1", (int)EOtherVKey.VK_W, RawKeyboardFlags.KeyMake){ Action = keystrokeAction},
					new SpecialKeysDataClass(5, "2", (int)EOtherVKey.VK_X, RawKeyboardFlags.KeyMake){ Action = macroAction},
				});
			// Key 8 gets no action, so one key of this layout stays unassigned.
			var modeTreeKeys = new List<SpecialKeysData>(
				new SpecialKeysData[]
				{
					new SpecialKeysDataClass(6, String.Empty, (int)EOtherVKey.VK_B,RawKeyboardFlags.KeyMake){ Action = modeTreeNullAction},
					new SpecialKeysDataClass(7, "1", (int)EOtherVKey.VK_W, RawKeyboardFlags.KeyMake){ Action = textBlock},
					new SpecialKeysDataClass(8, "2", (int)EOtherVKey.VK_X, RawKeyboardFlags.KeyMake),
				});
			#endregion
			var modes = new List<ModeData>(
				new ModeData[] {
									new ModeDataClass(0, "1", modeOneKeys),
									new ModeDataClass(1, "2", modeTwoKeys),
									new ModeDataClass(2, "3", modeTreeKeys),
								});
			//No more profiles.

			//Macros and Unused Macros
			var unusedMacros = new List<SpecialKeysAction>();

			//Finally, the Profile
			var profile = new ProfileClass(modes, unusedMacros);
			return profile;
		}
	}
}
