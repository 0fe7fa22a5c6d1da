/*
 * Exposes a ProfileManager as a remotable object, with almost every member forwarding to the
 * wrapped manager. Without a manager, the properties, GetDefaultActionFor, FindActionByID and
 * GetMacroNames return null. LoadProfile and SaveProfile return false, GetCopyOfMacros returns an
 * empty list, and the void methods do nothing. Mode change notifications from the manager are
 * re-raised through CurrentModeChanged, and subscribers that throw are removed. GetCopyOfMacros
 * passes each macro through ActionCopierClass.Copy into a new list rather than handing out the
 * manager's list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarriVel.Keypad.Domain.Classes
{
	public class ProfileManagerHolderClass : MarshalByRefObject, ProfileManagerHolder
	{
		private readonly ProfileManager profileManager;
		
		public ModeData CurrentMode {
			get { return profileManager != null ? profileManager.CurrentMode : null; }
		}
		
		public List<ModeData> Modes {
			get { return profileManager != null ? profileManager.Modes : null; }
		}
		
		public Profile Profile {
			get { return profileManager != null ? profileManager.Profile : null; }
		}
		
		public event Action<bool, bool> CurrentModeChanged;
		
		public ProfileManagerHolderClass(ProfileManager profileMgr) {
			profileManager = profileMgr;
			// profileMgr must be non-null, since it is dereferenced here.
			profileManager.CurrentModeChanged += ProfileManager_CurrentModeChangedEvent;
		}
		
		/// <summary>
		/// Forwards both flags unchanged to each subscriber over a snapshot of the invocation list.
		/// A subscriber that throws is unsubscribed so it is not called again.
		/// </summary>
		public void ProfileManager_CurrentModeChangedEvent(bool showMsg, bool setModeAsBeingProcessed) {
			if(this.CurrentModeChanged != null) {
				foreach(Action<bool, bool> action in CurrentModeChanged.GetInvocationList()) {
					try {
						action(showMsg, setModeAsBeingProcessed);
					} catch {
						this.CurrentModeChanged -= action;
					}
				}
			}
		}
		
		/// <summary>
		/// A null lease keeps the holder alive for the life of its application domain.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}
		
		public bool LoadProfile() {
			return profileManager != null ? profileManager.LoadProfile() : false;
		}
		
		public bool SaveProfile() {
			return profileManager != null ? profileManager.SaveProfile() : false;
		}
		
		public void SelectNextMode(bool setModeAsBeingProcessed) {
			if(profileManager != null) {
				profileManager.SelectNextMode(setModeAsBeingProcessed);
			}
		}
		
		public void SelectMode(ModeData mode, bool showMsg) {
			if(profileManager != null) {
				profileManager.SelectMode(mode, showMsg);
			}
		}

		public SpecialKeysAction GetDefaultActionFor(SpecialKeysData specialKey) {
			return profileManager != null ? profileManager.GetDefaultActionFor(specialKey) : null;
		}
		
		public SpecialKeysAction FindActionByID(Guid id) {
			return profileManager != null ? profileManager.FindActionByID(id) : null;
		}
		
		public void SetActionToSpecialKey(SpecialKeysData specialKey, SpecialKeysAction action) {
			if(profileManager != null) {
				profileManager.SetActionToSpecialKey(specialKey, action);
			}
		}

		public void DeleteMacros(List<SpecialKeysAction> macrosToDelete) {
			if(profileManager != null) {
				profileManager.DeleteMacros(macrosToDelete);
			}
		}

		public void SetColorToCurrentMode(string color) {
			if(profileManager != null) {
				profileManager.SetColorToCurrentMode(color);
			}
		}
		
		public void RefreshCurrentMode() {
			if(profileManager != null) {
				profileManager.RefreshCurrentMode();
			}
		}

		public void LoadColorForBanks() {
			if(profileManager != null) {
				profileManager.LoadColorForBanks();
			}
		}
		
		public Dictionary<Guid, string> GetMacroNames() {
			if(profileManager != null) {
				return profileManager.GetMacroNames();
			}
			// Callers get null, not an empty dictionary, when there is no manager.
			return null;
		}
		
		/// <summary>
		/// Unlike GetMacroNames, this method never returns null, so callers can enumerate the
		/// result directly.
		/// </summary>
		public List<SpecialKeysAction> GetCopyOfMacros() {
			if(profileManager == null) {
				return new List<SpecialKeysAction>();
			}
			
			var originalMacros = profileManager.GetMacros();
			// A null macro list and an empty one give the same result: a fresh empty list.
			if(originalMacros == null || originalMacros.Count == 0) {
				return new List<SpecialKeysAction>();
			}
			
			var copier = new ActionCopierClass();
			// ToList runs the copy immediately, so each macro is passed through Copy before the
			// list is returned, not lazily when a caller enumerates it.
			return originalMacros.Select(copier.Copy).ToList();
		}
		
		public void AddNewUnusedMacros(List<SpecialKeysAction> newMacros) {
			if(profileManager != null) {
				profileManager.AddNewUnusedMacros(newMacros);
			}
		}

		public void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros) {
			if(profileManager != null) {
				profileManager.RenameMacrosIfNeeded(macros);
			}
		}
	}
}
