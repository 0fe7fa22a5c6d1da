/*
 * Turns a profile into rows of a typed ProfileDataSet and writes it as XML with its schema. SaveTo
 * replaces the shared dataset field, then walks modes, their special keys, each key's action and,
 * for macros, each macro event, adding one row per level and linking each child through the ID of
 * a parent row already added. Every step reports success as a bool and turns its own exceptions
 * into false, and the file is written only when all steps return true.
 */
using System;
using System.Data;
using System.Linq;
using GarriVel.Keypad.Domain.Classes.Factories;
using GarriVel.Keypad.Domain.Datasets;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ProfileWriterClass : ProfileWriter
	{
		/// <summary>
		/// Rebuilt by each SaveTo call; every save helper adds rows to it, so they only work inside
		/// a SaveTo run.
		/// </summary>
		private ProfileDataSet profileDataset;
		/// <summary>
		/// Supplies Guid IDs for detail and event rows; one finder serves every save made with this
		/// writer.
		/// </summary>
		private IDFinder idFinder = new IDFinderClass();

		public bool SaveTo(Profile profile, string fileName)
		{
			profileDataset = new ProfileDataSet();
			try
			{
				var ok = true;
				// The &= operator does not short-circuit, so every mode is still saved after one
				// fails, but any failure leaves ok false.
				profile.Modes.ForEach(x => ok &= saveMode(x));
				if (ok)
				{
					// Unused macros are stored only after all modes saved.
					profile.UnusedMacros.ForEach(x => ok &= saveUnusedMacro(x));
					if (ok)
					{
						// Written only when every mode and unused macro saved; otherwise nothing
						// is written and false is returned.
						profileDataset.WriteXml(fileName, XmlWriteMode.WriteSchema);
					}
				}
				// Exceptions from any step, WriteXml included, reach the empty catch below and end
				// as false.
				return ok;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
			}
	// ReSharper restore EmptyGeneralCatchClause
			return false;
		}

		private bool saveMode(ModeData mode)
		{
			try
			{
				// The row's ID is read only after AddModesRow, and that value, not mode.ID, is
				// what the special key rows point to.
				var modeRow = profileDataset.Modes.NewModesRow();
				modeRow.Name = mode.Name;
				profileDataset.Modes.AddModesRow(modeRow);
				var ok = true;
				mode.SpecialKeys.ForEach(key => ok &= saveSpecialKeyForMode(modeRow.ID, key));
				return ok;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveSpecialKeyForMode(int modeID, SpecialKeysData specialKey)
		{
			try
			{
				var specialKeyRow = profileDataset.SpecialKeys.NewSpecialKeysRow();
				specialKeyRow.ModeID = modeID;
				specialKeyRow.Name = specialKey.Name;
				specialKeyRow.ScanCode = specialKey.ScanCode;
				// The flags enum is narrowed to ushort for its column.
				specialKeyRow.Flags = (ushort)specialKey.Flags;
				profileDataset.SpecialKeys.AddSpecialKeysRow(specialKeyRow);
				// The key row's own ID, read after adding it, links the key to its action.
				return saveActionForSpecialKey(specialKeyRow.ID, specialKey.Action);
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveActionForSpecialKey(int specialKeyID, SpecialKeysAction action)
		{
			// A key with no action adds no further rows and counts as saved.
			if (action == null)
				return true;
			try
			{
				var ok = true;
				// When an Actions row with this ID and stored type 2 already exists, neither a new
				// row nor detail data is written; only a link row is added.
				var actionID = getActionIDIfItIsMacroAndExist(action.ID);
				if (actionID == Guid.Empty)
				{
					var actionRow = profileDataset.Actions.NewActionsRow();
					// New action rows keep the action's own Guid, so link rows refer to the same
					// ID the in-memory action has.
					actionRow.ID = action.ID;
					actionRow.Name = action.Name;
					actionRow.ActionType = (int)action.Type;
					profileDataset.Actions.AddActionsRow(actionRow);
					actionID = actionRow.ID;

					ok = saveSpecificActionDataFor(actionID, action);
				}
				// The link row is added only when the detail data saved, because && stops at
				// false.
				return ok && saveSpecialKeysActionRelationship(specialKeyID, actionID);
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private Guid getActionIDIfItIsMacroAndExist(Guid id)
		{
			// Compares the stored ActionType with the literal 2; rows of any other type are never
			// reused here.
			var row = profileDataset.Actions.FirstOrDefault(x => x.ID == id && x.ActionType == 2);
			if (row != null)
				return row.ID;
			return Guid.Empty;
		}

		private bool saveSpecialKeysActionRelationship(int specialKeyID, Guid actionID)
		{
			try
			{
				var specialKeysActionRow = profileDataset.SpecialKeysAction.NewSpecialKeysActionRow();
				specialKeysActionRow.SpecialKeyID = specialKeyID;
				specialKeysActionRow.ActionID = actionID;
				profileDataset.SpecialKeysAction.AddSpecialKeysActionRow(specialKeysActionRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		/// <summary>
		/// The as-casts give null when the runtime class does not match; the keystroke, function,
		/// shortcut and text-block savers then fail inside their try and return false, while
		/// saveMacroData treats null as nothing to save. Mode actions need no detail rows, and any
		/// other type returns false.
		/// </summary>
		private bool saveSpecificActionDataFor(Guid actionID, SpecialKeysAction action)
		{
			switch (action.Type)
			{
				case ActionType.Keystroke:
					return saveKeystrokeData(actionID, action as KeystrokeActionClass);
				case ActionType.Function:
					return saveFunctionData(actionID, action as FunctionActionClass);
				case ActionType.Shortcut:
					return saveShorcutData(actionID, action as ShortcutActionClass);
				case ActionType.TextBlock:
					return saveTextBlockData(actionID, action as TextBlockActionClass);
				case ActionType.Macro:
				case ActionType.UnusedMacro:
					return saveMacroData(actionID, action as MacroActionClass);
				case ActionType.Mode:
					return true;
			}
			return false;
		}

		private bool saveKeystrokeData(Guid actionID, KeystrokeActionClass action)
		{
			try
			{
				// Keystroke and function actions share one detail table, each row with a fresh ID
				// and the action ID as its link.
				var keystrokeDataRow = profileDataset.KeystrokeAndFunctionActions.NewKeystrokeAndFunctionActionsRow();
				keystrokeDataRow.ID = idFinder.GetNextActionIDAvailable();
				keystrokeDataRow.ActionID = actionID;
				keystrokeDataRow.VirtualKey = action.VirtualKey;
				// Modifiers and flags are stored as int.
				keystrokeDataRow.Modifiers = (int)action.Modifiers;
				keystrokeDataRow.Flags = (int)action.Flags;
				profileDataset.KeystrokeAndFunctionActions.AddKeystrokeAndFunctionActionsRow(keystrokeDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveFunctionData(Guid actionID, FunctionActionClass action)
		{
			try
			{
				var keystrokeDataRow = profileDataset.KeystrokeAndFunctionActions.NewKeystrokeAndFunctionActionsRow();
				keystrokeDataRow.ID = idFinder.GetNextActionIDAvailable();
				keystrokeDataRow.ActionID = actionID;
				keystrokeDataRow.VirtualKey = action.VirtualKey;
				keystrokeDataRow.Modifiers = (int)action.Modifiers;
				keystrokeDataRow.Flags = (int)action.Flags;
				profileDataset.KeystrokeAndFunctionActions.AddKeystrokeAndFunctionActionsRow(keystrokeDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveShorcutData(Guid actionID, ShortcutActionClass action)
		{
			try
			{
				var shortcutDataRow = profileDataset.ShortcutActions.NewShortcutActionsRow();
				shortcutDataRow.ID = idFinder.GetNextActionIDAvailable();
				shortcutDataRow.ActionID = actionID;
				shortcutDataRow.Path = action.Path;
				shortcutDataRow.Arguments = action.Arguments;
				shortcutDataRow.WorkingDirectory = action.WorkingDirectory;
				profileDataset.ShortcutActions.AddShortcutActionsRow(shortcutDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveTextBlockData(Guid actionID, TextBlockActionClass action)
		{
			try
			{
				var textBlockDataRow = profileDataset.TextBlockActions.NewTextBlockActionsRow();
				textBlockDataRow.ID = idFinder.GetNextActionIDAvailable();
				textBlockDataRow.ActionID = actionID;
				textBlockDataRow.Text = action.Text;
				textBlockDataRow.Delay = action.Delay;
				textBlockDataRow.UnicodePlayback = action.UnicodePlayback;
				profileDataset.TextBlockActions.AddTextBlockActionsRow(textBlockDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveMacroData(Guid actionID, MacroActionClass action)
		{
			var ok = true;
			// A null macro or one with no events counts as saved and adds no event rows; otherwise
			// &= saves every event even after one fails.
			if (action != null && action.Events != null)
				action.Events.ForEach(macroEvent => ok &= saveMacroEvent(actionID, macroEvent));
			return ok;
		}

		private bool saveMacroEvent(Guid actionID, MacroEvent macroEvent)
		{
			try
			{
				var macroEventRow = profileDataset.MacroEventsActions.NewMacroEventsActionsRow();
				// Event rows take IDs from GetNextActionIDAvailable, while their detail rows below
				// use GetNextMacroEventIDAvailable.
				macroEventRow.ID = idFinder.GetNextActionIDAvailable();
				macroEventRow.ActionID = actionID;
				macroEventRow.EventType = (int)macroEvent.Type;
				profileDataset.MacroEventsActions.AddMacroEventsActionsRow(macroEventRow);
				// The detail row is linked through the event row's ID, so the event row must be
				// added first.
				return saveSpecificEventDataFor(macroEventRow.ID, macroEvent);
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		/// <summary>
		/// Only time-span and keyboard events are handled; any other event type makes the save
		/// fail.
		/// </summary>
		private bool saveSpecificEventDataFor(Guid macroEventID, MacroEvent macroEvent)
		{
			switch (macroEvent.Type)
			{
				case MacroEventType.TimeSpan:
					return saveTimeSpanData(macroEventID, macroEvent as TimeSpanEventClass);
				case MacroEventType.Keyboard:
					return saveKeyboardData(macroEventID, macroEvent as KeyboardEventClass);
			}
			return false;
		}

		private bool saveTimeSpanData(Guid macroEventID, TimeSpanEventClass macroEvent)
		{
			try
			{
				var timespanEventDataRow = profileDataset.TimeSpanEvents.NewTimeSpanEventsRow();
				timespanEventDataRow.ID = idFinder.GetNextMacroEventIDAvailable();
				timespanEventDataRow.EventID = macroEventID;
				timespanEventDataRow.Seconds = macroEvent.Seconds;
				profileDataset.TimeSpanEvents.AddTimeSpanEventsRow(timespanEventDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		private bool saveKeyboardData(Guid macroEventID, KeyboardEventClass macroEvent)
		{
			try
			{
				var keyboardEventDataRow = profileDataset.KeyboardEvent.NewKeyboardEventRow();
				keyboardEventDataRow.ID = idFinder.GetNextMacroEventIDAvailable();
				keyboardEventDataRow.EventID = macroEventID;
				keyboardEventDataRow.VirtualKey = macroEvent.VirtualKey;
				keyboardEventDataRow.Msg = macroEvent.Msg;
				keyboardEventDataRow.ScanCode = macroEvent.ScanCode;
				keyboardEventDataRow.Flags = macroEvent.Flags;
				keyboardEventDataRow.Extra = macroEvent.Extra;
				profileDataset.KeyboardEvent.AddKeyboardEventRow(keyboardEventDataRow);
				return true;
			}
	// ReSharper disable EmptyGeneralCatchClause
			catch
			{
	// ReSharper restore EmptyGeneralCatchClause
			}
			return false;
		}

		/// <summary>
		/// Unused macros get a new Guid instead of their own ID and no link row; with no try block
		/// here, an exception reaches SaveTo's catch and the whole save returns false.
		/// </summary>
		private bool saveUnusedMacro(SpecialKeysAction macro)
		{
			var actionRow = profileDataset.Actions.NewActionsRow();
			actionRow.ID = idFinder.GetNextActionIDAvailable();
			actionRow.Name = macro.Name;
			actionRow.ActionType = (int)macro.Type;
			profileDataset.Actions.AddActionsRow(actionRow);
			var actionID = actionRow.ID;

			return saveSpecificActionDataFor(actionID, macro);
		}
	}
}
