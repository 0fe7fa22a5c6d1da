/*
 * Runs the modal dialog that assigns a shortcut to a special key. Each call reuses the presenter's
 * fields: it clears the previous view's data, fetches the recording synchronizer on first use,
 * opens a new AssignShortcutWindow seeded with a copy of the key's shortcut or a blank one, and
 * pauses special-key processing while the dialog is open. The edited shortcut is written back to
 * the key only when the dialog returns true.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;
using System.Xml.Serialization;


namespace GarriVel.Keypad.Classes.Presenters
{
    public class AssignShortcutPresenterClass : AssignShortcutPresenter
    {
        ShortcutDataView assignShortcutView;
        SpecialKeysData key;

        MacroRecordingSynchronizerClient macroRecordingSynchronizer;

        public bool AssignShortcutToSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            cleanDataIfNeeded();
            initRecorderIfNeeded();

            key = specialKey;            
            assignShortcutView = new Xaml.AssignShortcutWindow() { Owner = parentWindow };
            assignShortcutView.BrowseClick += new Func<String, String>(browseClick);
            assignShortcutView.SetData(getActionToSet(specialKey.Action));
            
            // Special-key processing is paused only while the dialog is shown and restarts after
            // it closes, whether the user confirms or cancels.
            macroRecordingSynchronizer.StopSpecialKeysProcessing();            
            Boolean ok = assignShortcutView.ShowDialog() ?? false;
            macroRecordingSynchronizer.RestartSpecialKeysProcessing();

            if (ok) { processOkClick(); }

            return ok;
        }

        private String browseClick(String path)
        {
            OpenFileDialog openDialog = new OpenFileDialog()
            {
                DefaultExt = ".exe",
                Filter = "Executables|*.exe|All files|*.*"
            };

            // A null or blank path leaves the dialog's default folder, and any other path opens it
            // in that path's folder. Cancelling returns the path unchanged.
            if (path != null && path.Trim().Length > 0) { openDialog.InitialDirectory = System.IO.Path.GetDirectoryName(path); }

            Boolean ok = openDialog.ShowDialog() ?? false;

            if (ok) { path = openDialog.FileName; }

            return path;
        }


        private SpecialKeysAction getActionToSet(SpecialKeysAction action)
        {
            if (action != null && action.Type == ActionType.Shortcut)
            {
                // An existing shortcut is edited as a copy, so cancelling leaves the key's action
                // untouched.
                return new ActionCopierClass().Copy(action);
            }
            else
            {                
                return new ShortcutActionClass(new IDFinderClass().GetNextActionIDAvailable(), "", "", "", "");                
            }
        }

        private void cleanDataIfNeeded()
        {
            if (assignShortcutView != null)
            {
                assignShortcutView.CleanData();
            }
        }

        private void processOkClick()
        {
            key.Action = assignShortcutView.Shortcut;
        }
        
        private void initRecorderIfNeeded()
        {
            if (macroRecordingSynchronizer == null) { macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Client; }
        }
    }
}
