using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarriVel.Keypad.Classes.Factories;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using DomainFactory = GarriVel.Keypad.Domain.Classes.Factories.ObjectFactory;

namespace GarriVel.Keypad.Classes
{
    /// <summary>
    /// The plug-in page's controller over the shared profile manager, the one the keypad
    /// controller (CyberelTactXMacroController) reads: each assignment, macro change or mode change goes to it and is
    /// saved there; its mode changes come back as RefreshView.
    /// </summary>
    public class ApplicationControllerClass : ApplicationController
    {
        private AssignKeystrokePresenter keystrokePresenter;
        private AssignFunctionPresenter functionPresenter;
        private AssignShortcutPresenter shortcutPresenter;
        private AssignTextBlockPresenter textBlockPresenter;
        private MacroManagerPresenter macroManagerPresenter;
        private ColorWheelPresenter colorWheelPresenter;

        public ProfileManagerHolder ProfileManagerHolder { get; set; }

        public List<ModeData> Modes
        {
            get { return ProfileManagerHolder.Modes ?? new List<ModeData>(); }
        }

        public ModeData CurrentMode
        {
            get { return ProfileManagerHolder.CurrentMode; }
        }

        public List<SpecialKeysData> CurrentModeSpecialKeys
        {
            get { return CurrentMode != null ? CurrentMode.SpecialKeys : new List<SpecialKeysData>(); }
        }

        public event Action CurentModeColorChanged;
        public event Action RefreshView;
        public event Action RefreshDataView;

        /// <summary>The modes take the bank colours they have now, and each mode change refreshes the page.</summary>
        public void Load()
        {
            ProfileManagerHolder.LoadColorForBanks();
            ProfileManagerHolder.CurrentModeChanged += currentModeChanged;
        }

        public bool Close()
        {
            ProfileManagerHolder.CurrentModeChanged -= currentModeChanged;
            return true;
        }

        public void SelectNextMode()
        {
            ProfileManagerHolder.SelectNextMode(false);
        }

        public void SelectMode(ModeData mode)
        {
            ProfileManagerHolder.SelectMode(mode, true);
        }

        public void AssignKeystroke(SpecialKeysData specialKey, Window parentWindow)
        {
            keystrokePresenter = keystrokePresenter ?? ObjectFactory.NewAssignKeystrokePresenter();
            assign(specialKey, key => keystrokePresenter.AssignKeystrokeToSpecialKey(key, parentWindow));
        }

        public void AssignMacro(SpecialKeysData specialKey, Guid id)
        {
            ProfileManagerHolder.SetActionToSpecialKey(specialKey, ProfileManagerHolder.FindActionByID(id));
        }

        public void AssignFunction(SpecialKeysData specialKey, string name, byte functionVirtualKey)
        {
            functionPresenter = functionPresenter ?? ObjectFactory.NewAssignFunctionPresenter();
            assign(specialKey, key =>
            {
                functionPresenter.AssignFunctionToSpecialKey(key, name, functionVirtualKey);
                return true;
            });
        }

        public void AssignShortcut(SpecialKeysData specialKey, Window parentWindow)
        {
            shortcutPresenter = shortcutPresenter ?? ObjectFactory.NewAssignShortcutPresenter();
            assign(specialKey, key => shortcutPresenter.AssignShortcutToSpecialKey(key, parentWindow));
        }

        public void AssignTextBlock(SpecialKeysData specialKey, Window parentWindow)
        {
            textBlockPresenter = textBlockPresenter ?? ObjectFactory.NewAssignTextBlockPresenter();
            assign(specialKey, key => textBlockPresenter.AssignTextBlockToSpecialKey(key, parentWindow));
        }

        public void DisableSpecialKey(SpecialKeysData specialKey)
        {
            ProfileManagerHolder.SetActionToSpecialKey(specialKey, null);
        }

        public void SetDefaultAction(SpecialKeysData specialKey)
        {
            ProfileManagerHolder.SetActionToSpecialKey(specialKey, ProfileManagerHolder.GetDefaultActionFor(specialKey));
        }

        public void AssignNewMacro(SpecialKeysData specialKey, Window parentWindow)
        {
            MacroManagerPresenter presenter = macroManager();
            applyMacroChanges(specialKey, presenter, presenter.AssignNewMacroInSpecialKey(specialKey, parentWindow));
        }

        public void EditMacro(SpecialKeysData specialKey, Window parentWindow)
        {
            MacroManagerPresenter presenter = macroManager();
            applyMacroChanges(specialKey, presenter, presenter.EditMacroInSpecialKey(specialKey, parentWindow));
        }

        public void OpenMacroManager(SpecialKeysData specialKey, Window parentWindow)
        {
            MacroManagerPresenter presenter = macroManager();
            applyMacroChanges(specialKey, presenter, presenter.OpenMacroManagerWithSpecialKey(specialKey, parentWindow));
        }

        /// <summary>The colour picked goes to the current mode and its bank, where the keypad controller takes it.</summary>
        public void ShowColorWheel()
        {
            if (CurrentMode == null)
            {
                return;
            }
            ColorWheelPresenter presenter = colorWheelPresenter = colorWheelPresenter ?? ObjectFactory.NewColorWheelPresenter();
            if (presenter.SelectColor(CurrentMode.Color, new List<string>()) && presenter.Color != null)
            {
                ProfileManagerHolder.SetColorToCurrentMode(presenter.Color.Color.ToString());
                if (CurentModeColorChanged != null)
                {
                    CurentModeColorChanged();
                }
            }
        }

        public void ExportProfile()
        {
            DomainFactory.NewProfileExporterClass().Export(ProfileManagerHolder.Profile);
        }

        /// <summary>The imported file becomes the profile of both the page and the keypad controller.</summary>
        public void ImportProfile()
        {
            if (!DomainFactory.NewProfileImporterClass().Import())
            {
                return;
            }
            ProfileManagerHolder.LoadProfile();
            ProfileManagerHolder.RefreshCurrentMode();
            if (RefreshDataView != null)
            {
                RefreshDataView();
            }
        }

        public void CallHelp()
        {
            HelpFileHelperClass.Show();
        }

        private MacroManagerPresenter macroManager()
        {
            return macroManagerPresenter = macroManagerPresenter ?? ObjectFactory.NewMacroManagerPresenter();
        }

        /// <summary>
        /// The presenters put the new action on the key they are given; the profile manager then
        /// takes it from the key's former action, so that a macro the key held is released.
        /// </summary>
        private void assign(SpecialKeysData specialKey, Func<SpecialKeysData, bool> presenterAssign)
        {
            SpecialKeysAction former = specialKey.Action;
            if (!presenterAssign(specialKey))
            {
                return;
            }
            SpecialKeysAction action = specialKey.Action;
            specialKey.Action = former;
            ProfileManagerHolder.SetActionToSpecialKey(specialKey, action);
        }

        /// <summary>
        /// What the macro manager did on its copies, once confirmed: deleted macros go, recorded
        /// events and names are kept, new macros join the unused list, and the one macro selected
        /// goes on the key.
        /// </summary>
        private void applyMacroChanges(SpecialKeysData specialKey, MacroManagerPresenter presenter, bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }
            ProfileManagerHolder.DeleteMacros(presenter.DeletedMacros);
            ProfileManagerHolder.RenameMacrosIfNeeded(presenter.Macros);
            List<SpecialKeysAction> selected = presenter.SelectedMacros;
            // Of several macros selected none goes on the key; the new ones among them are kept unused.
            List<SpecialKeysAction> newUnused = presenter.NewUnusedMacros.Concat(selected.Skip(selected.Count == 1 ? 1 : 0)
                .Where(macro => ProfileManagerHolder.FindActionByID(macro.ID) == null)).ToList();
            ProfileManagerHolder.AddNewUnusedMacros(newUnused);
            if (selected.Count == 1)
            {
                ProfileManagerHolder.SetActionToSpecialKey(specialKey, selected[0]);
            }
        }

        private void currentModeChanged(bool showMsg, bool setModeAsBeingProcessed)
        {
            if (RefreshView != null)
            {
                RefreshView();
            }
        }
    }
}
