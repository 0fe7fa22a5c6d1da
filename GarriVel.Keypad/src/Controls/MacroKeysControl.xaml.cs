using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad.Controls
{
    /// <summary>
    /// The modes with their colours and the current mode's keys; it asks its page for a mode
    /// change, the colour wheel and profile import or export.
    /// </summary>
    public partial class MacroKeysControl : UserControl
    {
        private bool settingSelection;

        public event Action<ModeData> SelectMode;
        public event Action SelectNextModeRequested;
        public event Action OpenColorWheelRequested;
        public event Action ImportProfileRequested;
        public event Action ExportProfileRequested;

        public MacroKeysControl()
        {
            InitializeComponent();
        }

        /// <summary>The modes, with the colours they hold now (a local profile hands back the same list).</summary>
        public void SetModes(List<ModeData> modes)
        {
            settingSelection = true;
            listModes.ItemsSource = modes;
            listModes.Items.Refresh();
            settingSelection = false;
        }

        public void SelectModeFromIndex(int index)
        {
            settingSelection = true;
            listModes.SelectedIndex = index;
            settingSelection = false;
        }

        public void SetCurrentModeSpecialKeys(List<SpecialKeysData> specialKeys)
        {
            listKeys.ItemsSource = specialKeys;
            listKeys.Items.Refresh();
        }

        /// <summary>The modes are shown again, with the colours they hold now.</summary>
        public void RefreshColors()
        {
            settingSelection = true;
            listModes.Items.Refresh();
            settingSelection = false;
        }

        /// <summary>Only a choice of the user asks for the mode; the page's own selection does not.</summary>
        private void listModesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mode = listModes.SelectedItem as ModeData;
            if (!settingSelection && mode != null && SelectMode != null)
            {
                SelectMode(mode);
            }
        }

        private void nextModeClick(object sender, RoutedEventArgs e)
        {
            raise(SelectNextModeRequested);
        }

        private void colorClick(object sender, RoutedEventArgs e)
        {
            raise(OpenColorWheelRequested);
        }

        private void importClick(object sender, RoutedEventArgs e)
        {
            raise(ImportProfileRequested);
        }

        private void exportClick(object sender, RoutedEventArgs e)
        {
            raise(ExportProfileRequested);
        }

        private static void raise(Action request)
        {
            if (request != null)
            {
                request();
            }
        }
    }
}
