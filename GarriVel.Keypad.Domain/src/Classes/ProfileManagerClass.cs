using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GarriVel.Keypad.Domain.Classes.Factories;

namespace GarriVel.Keypad.Domain.Classes
{
	/// <summary>
	/// The keypad profile of the user (Documents\Cyberel Macro Keys\default.akp) and its current
	/// mode. The remoting service hosts one for the controller and the plug-in; each falls back to
	/// its own when the service is not there.
	/// </summary>
	public class ProfileManagerClass : MarshalByRefObject, ProfileManager
	{
		public const string DefaultModeColor = "#FF0000FF";

		public ProfileReader Reader { get; set; }
		public ProfileWriter Writer { get; set; }
		public ProfileCreator Creator { get; set; }

		public ModeData CurrentMode { get; private set; }

		public List<ModeData> Modes
		{
			get { return Profile != null ? Profile.Modes : null; }
		}

		public Profile Profile { get; private set; }

		public event Action<bool, bool> CurrentModeChanged;

		public ProfileManagerClass()
		{
			Reader = ObjectFactory.NewProfileReaderClass();
			Writer = ObjectFactory.NewProfileWriterClass();
			Creator = ObjectFactory.NewProfileCreatorClass();
		}

		/// <summary>Reads the profile file; when there is none, or it cannot be read, the default profile is written in its place.</summary>
		public bool LoadProfile()
		{
			string fileName = PathProvider.FullDefaultProfileName;
			Profile profile = null;
			if (File.Exists(fileName))
			{
				try
				{
					profile = Reader.LoadFrom(fileName);
				}
				catch
				{
				}
			}
			bool loaded = profile != null && profile.Modes.Count > 0;
			Profile = loaded ? profile : Creator.CreatedDefaultProfileTemplate();
			CurrentMode = Modes.FirstOrDefault();
			LoadColorForBanks();
			return loaded || SaveProfile();
		}

		public bool SaveProfile()
		{
			return Profile != null && Writer.SaveTo(Profile, PathProvider.FullDefaultProfileName);
		}

		public void SelectNextMode(bool setModeAsBeingProcessed)
		{
			if (Modes == null || Modes.Count == 0)
			{
				return;
			}
			CurrentMode = Modes[(Modes.IndexOf(CurrentMode) + 1) % Modes.Count];
			onCurrentModeChanged(true, setModeAsBeingProcessed);
		}

		public void SelectMode(ModeData mode, bool showMsg)
		{
			ModeData found = mode == null || Modes == null ? null : Modes.FirstOrDefault(m => m.ID == mode.ID);
			if (found == null)
			{
				return;
			}
			CurrentMode = found;
			onCurrentModeChanged(showMsg, false);
		}

		/// <summary>The action the default profile holds on the key at the same place (mode and key order).</summary>
		public SpecialKeysAction GetDefaultActionFor(SpecialKeysData specialKey)
		{
			if (specialKey == null || Modes == null)
			{
				return null;
			}
			Profile template = Creator.CreatedDefaultProfileTemplate();
			for (int m = 0; m < Modes.Count && m < template.Modes.Count; m++)
			{
				int k = Modes[m].SpecialKeys.FindIndex(key => key.ID == specialKey.ID);
				if (k >= 0)
				{
					List<SpecialKeysData> keys = template.Modes[m].SpecialKeys;
					return k < keys.Count ? keys[k].Action : null;
				}
			}
			return null;
		}

		public SpecialKeysAction FindActionByID(Guid id)
		{
			if (Profile == null)
			{
				return null;
			}
			return allKeys().Select(key => key.Action).FirstOrDefault(action => action != null && action.ID == id)
				?? Profile.GetMacroFromID(id);
		}

		/// <summary>
		/// Puts a copy of the action on the key and saves, so the profile holds nothing of the
		/// caller's process. A macro the key held goes back to the unused list once no key holds
		/// it; a macro put on a key leaves that list.
		/// </summary>
		public void SetActionToSpecialKey(SpecialKeysData specialKey, SpecialKeysAction action)
		{
			SpecialKeysData key = specialKey == null ? null : allKeys().FirstOrDefault(k => k.ID == specialKey.ID);
			if (key == null)
			{
				return;
			}
			SpecialKeysAction old = key.Action;
			if (action != null && (action.Type == ActionType.Macro || action.Type == ActionType.UnusedMacro))
			{
				SpecialKeysAction macro = Profile.GetMacroFromID(action.ID) ?? action;
				Profile.AssignMacro(macro);
				action = Profile.GetMacroFromID(action.ID);
			}
			else
			{
				action = new ActionCopierClass().Copy(action);
			}
			key.Action = action;
			if (old != null && old.Type == ActionType.Macro && (action == null || old.ID != action.ID) &&
			    !allKeys().Any(k => k.Action != null && k.Action.ID == old.ID))
			{
				Profile.ReleaseMacro(old);
			}
			SaveProfile();
			RefreshCurrentMode();
		}

		public void DeleteMacros(List<SpecialKeysAction> macrosToDelete)
		{
			if (Profile == null || macrosToDelete == null)
			{
				return;
			}
			foreach (SpecialKeysAction macro in macrosToDelete)
			{
				foreach (SpecialKeysData key in allKeys().Where(k => k.Action != null && k.Action.ID == macro.ID))
				{
					key.Action = null;
				}
				Profile.DeleteMacro(macro);
			}
			SaveProfile();
			RefreshCurrentMode();
		}

		public void SetColorToCurrentMode(string color)
		{
			if (CurrentMode == null)
			{
				return;
			}
			CurrentMode.Color = color;
			ObjectFactory.NewBankColorDataWriterClass().Write(bankName(CurrentMode), color);
		}

		public void RefreshCurrentMode()
		{
			onCurrentModeChanged(false, false);
		}

		/// <summary>Each mode takes the colour of its bank ("Mode n") from the registry.</summary>
		public void LoadColorForBanks()
		{
			if (Modes == null)
			{
				return;
			}
			var reader = ObjectFactory.NewBankColorReaderClass();
			foreach (ModeData mode in Modes)
			{
				mode.Color = reader.Read(bankName(mode), DefaultModeColor);
			}
		}

		public Dictionary<Guid, string> GetMacroNames()
		{
			return Profile != null ? Profile.GetMacroNames() : new Dictionary<Guid, string>();
		}

		public List<SpecialKeysAction> GetMacros()
		{
			return Profile != null ? Profile.GetMacros() : new List<SpecialKeysAction>();
		}

		public void AddNewUnusedMacros(List<SpecialKeysAction> newMacros)
		{
			if (Profile != null)
			{
				Profile.AddNewUnusedMacros(newMacros);
				SaveProfile();
			}
		}

		/// <summary>The macros as the Macro Manager left them: each macro of the profile takes their name and a copy of their events.</summary>
		public void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros)
		{
			if (Profile != null && macros != null)
			{
				Profile.RenameMacrosIfNeeded(macros);
				var copier = new ActionCopierClass();
				foreach (MacroActionClass macro in macros.OfType<MacroActionClass>())
				{
					var kept = Profile.GetMacroFromID(macro.ID) as MacroActionClass;
					if (kept != null)
					{
						kept.Events = ((MacroActionClass)copier.Copy(macro)).Events;
					}
				}
				SaveProfile();
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		private static string bankName(ModeData mode)
		{
			return string.Format(Properties.Resources.Mode, mode.Name);
		}

		private IEnumerable<SpecialKeysData> allKeys()
		{
			return Modes == null ? Enumerable.Empty<SpecialKeysData>() : Modes.SelectMany(mode => mode.SpecialKeys);
		}

		private void onCurrentModeChanged(bool showMsg, bool setModeAsBeingProcessed)
		{
			if (CurrentModeChanged == null)
			{
				return;
			}
			foreach (Action<bool, bool> handler in CurrentModeChanged.GetInvocationList())
			{
				try
				{
					handler(showMsg, setModeAsBeingProcessed);
				}
				catch
				{
					CurrentModeChanged -= handler;
				}
			}
		}
	}
}
