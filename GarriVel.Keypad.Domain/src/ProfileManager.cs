/*
 * Manages the loaded profile. The Reader, Writer and Creator properties hold the objects used to
 * load, save and create profiles, and each can be replaced. The manager exposes the current mode
 * and all modes, moves to the next mode or selects one, refreshes the current mode and raises
 * CurrentModeChanged with two bool arguments. It also finds default and stored actions, binds
 * actions to special keys, and deletes, lists, adds and renames macros. Bank colors can be loaded
 * and the current mode's color set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarriVel.Keypad.Domain
{
    public interface ProfileManager
    {
        ProfileReader Reader { get; set; }
        ProfileWriter Writer { get; set; }
        ProfileCreator Creator { get; set; }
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
        List<SpecialKeysAction> GetMacros();
        void AddNewUnusedMacros(List<SpecialKeysAction> newMacros);
        void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros);
    }
}
