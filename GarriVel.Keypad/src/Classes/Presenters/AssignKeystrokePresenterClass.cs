namespace GarriVel.Keypad.Classes.Presenters
{
    using GarriVel.Keypad.Domain;
    using GarriVel.Keypad.Domain.Classes;
    using GarriVel.Keypad.Domain.Classes.Repositories;
    using GarriVel.Keypad.Xaml;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Presenter for the keystroke dialog: while it is open the keypad controller sends every key
    /// to the keystroke recorder (modifiers and one main key), whose chord the dialog shows; OK
    /// puts that chord on the key.
    /// </summary>
    public class AssignKeystrokePresenterClass : AssignKeystrokePresenter, KeyboardInputConsumer
    {
        private KeystrokeDataView keystrokeView;
        private MacroRecordingSynchronizerClient macroRecordingSynchronizer;
        private RecordingProcessor keystrokeRecorderProcessor;

        public bool AssignKeystrokeToSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            initRecorderIfNeeded();
            keystrokeView = new AssignKeystrokeWindow { Owner = parentWindow };
            keystrokeView.ClearClick += clearClick;

            keystrokeRecorderProcessor.Start(false);
            macroRecordingSynchronizer.StopSpecialKeysProcessing();
            macroRecordingSynchronizer.StartRecording();
            bool ok = keystrokeView.ShowDialog() ?? false;
            macroRecordingSynchronizer.StopRecording();
            macroRecordingSynchronizer.RestartSpecialKeysProcessing();
            keystrokeRecorderProcessor.Stop();

            SpecialKeysAction keystroke = ok ? NewKeystrokeAction(specialKey, keystrokeView.KeystrokeEvents, keystrokeView.GetKeystrokeName()) : null;
            if (keystroke == null)
            {
                return false;
            }
            specialKey.Action = keystroke;
            return true;
        }

        /// <summary>
        /// The chord as a keystroke action: the modifiers held, each on its side, and the main key
        /// (extended when it came with E0). Null when no main key was pressed.
        /// </summary>
        public static SpecialKeysAction NewKeystrokeAction(SpecialKeysData specialKey, List<MacroEvent> events, string name)
        {
            ExtendedKeystrokeModifiers modifiers = ExtendedKeystrokeModifiers.None;
            KeyboardEventClass mainKey = null;
            foreach (KeyboardEventClass keyEvent in (events ?? new List<MacroEvent>()).OfType<KeyboardEventClass>())
            {
                ExtendedKeystrokeModifiers modifier = modifierOf(keyEvent);
                if (modifier == ExtendedKeystrokeModifiers.None)
                {
                    mainKey = keyEvent;
                }
                modifiers |= modifier;
            }
            if (mainKey == null)
            {
                return null;
            }
            bool extended = (mainKey.Flags & (ushort)Win32InputAPI.RawKeyboardFlags.KeyE0) != 0;
            Guid idToSkip = specialKey.Action != null ? specialKey.Action.ID : Guid.Empty;
            return new KeystrokeActionClass(new IDFinderClass().GetNextActionIDAvailable(),
                                            new UniqueNameGeneratorClass().Generate(name, idToSkip, 50),
                                            (byte)mainKey.VirtualKey,
                                            modifiers,
                                            extended ? Win32InputAPI.KEYEVENTF_EXTENDEDKEY : 0u);
        }

        private static ExtendedKeystrokeModifiers modifierOf(KeyboardEventClass keyEvent)
        {
            bool right = (keyEvent.Flags & (ushort)Win32InputAPI.RawKeyboardFlags.KeyE0) != 0;
            switch (keyEvent.VirtualKey)
            {
                case 0x10:
                    return keyEvent.ScanCode == 0x36 ? ExtendedKeystrokeModifiers.RShift : ExtendedKeystrokeModifiers.LShift;
                case 0xA0: return ExtendedKeystrokeModifiers.LShift;
                case 0xA1: return ExtendedKeystrokeModifiers.RShift;
                case 0x11:
                    return right ? ExtendedKeystrokeModifiers.RControl : ExtendedKeystrokeModifiers.LControl;
                case 0xA2: return ExtendedKeystrokeModifiers.LControl;
                case 0xA3: return ExtendedKeystrokeModifiers.RControl;
                case 0x12:
                    return right ? ExtendedKeystrokeModifiers.RAlt : ExtendedKeystrokeModifiers.LAlt;
                case 0xA4: return ExtendedKeystrokeModifiers.LAlt;
                case 0xA5: return ExtendedKeystrokeModifiers.RAlt;
                case 0x5B: return ExtendedKeystrokeModifiers.LWin;
                case 0x5C: return ExtendedKeystrokeModifiers.RWin;
            }
            return ExtendedKeystrokeModifiers.None;
        }

        /// <summary>Clear empties the dialog; the recorder starts a new chord at the next key anyway.</summary>
        private void clearClick()
        {
            keystrokeView.SetKeystroke(new List<MacroEvent>());
        }

        private void initRecorderIfNeeded()
        {
            if (macroRecordingSynchronizer == null)
            {
                macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Client;
                macroRecordingSynchronizer.AddKeyboardData += AddKeyboardData;
            }
            if (keystrokeRecorderProcessor == null)
            {
                keystrokeRecorderProcessor = new KeystrokeRecordingProcessorClass();
            }
            keystrokeRecorderProcessor.InputConsumer = this;
        }

        /// <summary>The recorder's chord so far, shown by the dialog on its own thread.</summary>
        public void ProcessInput(List<MacroEvent> eventList)
        {
            if (keystrokeView != null)
            {
                ((Window)keystrokeView).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<List<MacroEvent>>(keystrokeView.SetKeystroke), new List<MacroEvent>(eventList));
            }
        }

        public void AddKeyboardData(ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
        {
            keystrokeRecorderProcessor.AddKeyboardEvent(virtualKey, msg, scanCode, flags, extra);
        }
    }
}
