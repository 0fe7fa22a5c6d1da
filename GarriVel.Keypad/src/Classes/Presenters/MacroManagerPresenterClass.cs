/*
 * Runs the macro manager window in one of three modes for a special key, and records keyboard
 * input into the selected macro. Each time the window is shown, the presenter reloads a working
 * copy of the profile's macros and resets the deleted list. It then wires the window's record and
 * delete events and shows it modally. Recording chains three parts: the synchronizer delivers raw
 * keyboard data, the recording processor turns it into events, and the processor passes them back
 * through ProcessInput. ProcessInput marshals the events onto the window's dispatcher. After the
 * dialog closes, macros created but neither deleted nor selected are left in NewUnusedMacros.
 */
namespace GarriVel.Keypad.Classes.Presenters
{
    using GarriVel.Keypad.Domain;
    using GarriVel.Keypad.Domain.Classes;
    using GarriVel.Keypad.Domain.Classes.Repositories;
    using GarriVel.Keypad.Xaml;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;

    public class MacroManagerPresenterClass : MacroManagerPresenter, KeyboardInputConsumer
    {
        #region Members

        private MacrosDataView macroManagerView;

        private SpecialKeysData key;

        private MacroRecordingSynchronizerClient macroRecordingSynchronizer;

        private RecordingProcessor macroRecorderProcessor;
        #endregion // Members

        #region Properties

        public ObservableCollection<SpecialKeysAction> Macros { get; private set; }
        public List<SpecialKeysAction> DeletedMacros { get; private set; }
        public List<SpecialKeysAction> NewUnusedMacros { get; private set; }

        /// <summary>
        /// Once the dialog has closed, this still reads the last window's selection. Before any
        /// window exists, it returns an empty list.
        /// </summary>
        public List<SpecialKeysAction> SelectedMacros
        {
            get 
            {
                if (macroManagerView != null)
                {
                    return macroManagerView.SelectedMacros;
                }

                return new List<SpecialKeysAction>(); 
            }
            
        }
        #endregion // Properties

        #region MacroManagerPresenter
        public bool AssignNewMacroInSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            key = specialKey;
            return showMacroManagerInMode(MacroWorkingMode.NewMacro, parentWindow);
        }

        public bool EditMacroInSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            key = specialKey;
            return showMacroManagerInMode(MacroWorkingMode.EditMacro, parentWindow);
        }

        public bool OpenMacroManagerWithSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            key = specialKey;
            return showMacroManagerInMode(MacroWorkingMode.ListMacros, parentWindow);
        }
        #endregion // MacroManagerPresenter

        #region Private Methods

        /// <summary>
        /// Shows and configures the main control for macro managing
        /// </summary>
        private bool showMacroManagerInMode(MacroWorkingMode mode, Window parentWindow)
        {
            cleanDataIfNeeded();
            DeletedMacros = new List<SpecialKeysAction>();
            // Macros is rebuilt from a fresh copy of the profile's macros on every show, so
            // deletions from an earlier session do not carry over.
            Macros = new ObservableCollection<SpecialKeysAction>(ProfileManagerRepositoryClass.Instance.GetCopyOfMacros());

            macroManagerView = new MacroManagerWindow(mode) { Owner = parentWindow };
            macroManagerView.RecordingClick += recordingClick;
            macroManagerView.DeleteMacroClick += deleteMacroClick;
            macroManagerView.SetData(key, Macros);

            var result = macroManagerView.ShowDialog();
            // This runs after the dialog closes. For example, if the new macros are A, B and C, B
            // was deleted and C is selected, the list holds only A.
            NewUnusedMacros = macroManagerView.NewMacros.Where(macro => !DeletedMacros.Contains(macro) && !SelectedMacros.Contains(macro)).ToList();
            return result.HasValue ? result.Value : false;
        }

        private void cleanDataIfNeeded()
        {
            if (macroManagerView != null)
            {
                macroManagerView.CleanData();
            }
        }

        /// <summary>
        /// Process the record button pressed
        /// </summary>
        private void processRecordingClick(bool recording)
        {
            initRecorderIfNeeded();

            // Start order: lock the controls, clear the selected macro's events, start the
            // processor with the view's delay setting, pause special keys, then begin recording.
            // Stopping undoes these steps in reverse order.
            if (recording)
            {
                macroManagerView.DisableAllControlsforRecording();
                macroManagerView.SetEventToSelectedMacro(null);
                macroRecorderProcessor.Start(macroManagerView.RecordDelays);
                macroRecordingSynchronizer.StopSpecialKeysProcessing();
                macroRecordingSynchronizer.StartRecording();
            }
            else
            {
                macroRecordingSynchronizer.StopRecording();
                macroRecordingSynchronizer.RestartSpecialKeysProcessing();
                macroRecorderProcessor.Stop();
                macroManagerView.EnableAllControlsforRecording();
            }
        }

        /// <summary>
        /// Initializes the recorder if it it's not already set
        /// </summary>
        private void initRecorderIfNeeded()
        {
            // The synchronizer is fetched only once, so AddKeyboardData is subscribed just once.
            // Because this same method creates the processor, the processor exists before any
            // keyboard data arrives.
            if (macroRecordingSynchronizer == null)
            {
                macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Client;
                macroRecordingSynchronizer.AddKeyboardData += AddKeyboardData;
            }

            if (macroRecorderProcessor == null)
            {
                macroRecorderProcessor = new MacroRecordingProcessorClass();
            }

            // The consumer is set again on every call, so processed events always come back to
            // this presenter.
            macroRecorderProcessor.InputConsumer = this;
        }

        /// <summary>
        /// Processes the delete macro button pressed
        /// </summary>
        private void processDeleteMacroClick()
        {
            if (macroManagerView.SelectedMacros == null)
            {
                return;
            }

            // The selection is recorded as deleted before those macros are removed from Macros.
            // NewUnusedMacros is later built from this list.
            DeletedMacros.AddRange(macroManagerView.SelectedMacros);

            foreach (var macro in macroManagerView.SelectedMacros)
            {
                Macros.Remove(macro);
            }
        }

        private void recordingClick(bool recording)
        {
            processRecordingClick(recording);
        }

        private void deleteMacroClick()
        {
            processDeleteMacroClick();
        }
        #endregion // Private Methods

        #region KeyboardInputConsumer

        /// <summary>
        /// This may be called away from the UI thread. It queues SetEventToSelectedMacro on the
        /// window's dispatcher and does not wait. The view must be a Window for the cast.
        /// </summary>
        public void ProcessInput(List<MacroEvent> eventList)
        {
            if (macroManagerView != null)
            {
                var macroEventList = (eventList as List<MacroEvent>);
                ((Window)macroManagerView).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<List<MacroEvent>>(macroManagerView.SetEventToSelectedMacro), macroEventList);
            }
        }

        #endregion // KeyboardInputConsumer

        /// <summary>
        /// Raw keyboard data from the synchronizer goes straight to the recording processor, which
        /// builds the macro events.
        /// </summary>
        public void AddKeyboardData(ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
        {
            macroRecorderProcessor.AddKeyboardEvent(virtualKey, msg, scanCode, flags, extra);
        }
    }
}
