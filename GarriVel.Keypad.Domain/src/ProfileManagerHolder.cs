/*
 * Offers the same profile, mode, action and macro operations as ProfileManager, but without the
 * Reader, Writer and Creator properties. It returns macros through GetCopyOfMacros instead of
 * GetMacros. Mode changes are reported through CurrentModeChanged with two bool arguments, and
 * bank colors and the current mode's color can be set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarriVel.Keypad.Domain
{
    public interface ProfileManagerHolder
    {
        ModeData CurrentMode { get; }
        List<ModeData> Modes { get; }
        Profile Profile { get; }

        event Action<bool, bool> CurrentModeChanged;

        bool LoadProfile();
        bool SaveProfile();
        void SelectNextMode(bool setModeAsBeingProcessed);
        void SelectMode(ModeData mode, bool showMsg);
        SpecialKeysAction GetDefaultActionFor(SpecialKeysData specialKey);
        SpecialKeysAction FindActionByID(Guid id);
        void SetActionToSpecialKey(SpecialKeysData specialKey, SpecialKeysAction action);
        void DeleteMacros(List<SpecialKeysAction> macrosToDelete);
        void SetColorToCurrentMode(string color);
        void RefreshCurrentMode();
        void LoadColorForBanks();
        Dictionary<Guid, string> GetMacroNames();
        List<SpecialKeysAction> GetCopyOfMacros();
        void AddNewUnusedMacros(List<SpecialKeysAction> newMacros);
        void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros);
    }
}
