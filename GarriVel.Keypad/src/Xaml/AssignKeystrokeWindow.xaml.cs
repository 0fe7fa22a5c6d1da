using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Xaml
{
    /// <summary>The keystroke dialog: shows the chord being recorded, as key names joined by " + ".</summary>
    public partial class AssignKeystrokeWindow : Window, KeystrokeDataView
    {
        public List<MacroEvent> KeystrokeEvents { get; private set; }

        public event Action ClearClick;

        public AssignKeystrokeWindow()
        {
            InitializeComponent();
            KeystrokeEvents = new List<MacroEvent>();
        }

        public void SetKeystroke(List<MacroEvent> macroEvents)
        {
            KeystrokeEvents = macroEvents ?? new List<MacroEvent>();
            textBoxKeystroke.Text = GetKeystrokeName();
        }

        public string GetKeystrokeName()
        {
            return string.Join(" + ", KeystrokeEvents.OfType<KeyboardEventClass>()
                .Select(key => VirtualKeysUtilClass.ConvertToCaracter(key.VirtualKey, key.ScanCode, key.Flags)));
        }

        /// <summary>The keys pressed belong to the keystroke: none of them works the dialog.</summary>
        private void previewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void clearClick(object sender, RoutedEventArgs e)
        {
            if (ClearClick != null)
            {
                ClearClick();
            }
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void cancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
