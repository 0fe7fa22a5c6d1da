/*
 * A WPF dialog that lists the macros for a special key, shows the recorded events of a single
 * selected macro, and raises events so an outside listener can start or stop recording and delete
 * macros. The constructor fixes the working mode, which decides the title and what SetData selects
 * first. SetData must run before the selection, new-macro and event paths, since they read macros
 * and key. A new macro is inserted at index 0 and flagged, and the container-generator status
 * handler later switches that first item into edit mode. The listener feeds recorded events back
 * through SetEventToSelectedMacro and toggles the controls with the enable and disable methods.
 */
using GarriVel.Keypad.Controls;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Properties;
using GarriVel.Keypad.Tools.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GarriVel.Keypad.Xaml
{
    public partial class MacroManagerWindow : Window, MacrosDataView
    {
        /// <summary>
        /// Registered as dependency properties so bindings see changes; IsMacroSelected defaults to
        /// false and ThereIsNotMultiSelection to true.
        /// </summary>
        private static readonly DependencyProperty isMacroSelectedProperty = DependencyProperty.Register("IsMacroSelected", typeof(bool), typeof(MacroManagerWindow), new PropertyMetadata(false));
        private static readonly DependencyProperty thereIsNotMultiSelectionProperty = DependencyProperty.Register("ThereIsNotMultiSelection", typeof(bool), typeof(MacroManagerWindow), new PropertyMetadata(true));
        private MacroWorkingMode mode;
        private ObservableCollection<SpecialKeysAction> macros;
        private SpecialKeysData key;
        /// <summary>
        /// Flipped on each record button click, and the flipped value is what RecordingClick
        /// receives, so true means recording has just started.
        /// </summary>
        private bool recording = false;
        /// <summary>
        /// Set when a macro is created and cleared only once its edit control has been put into
        /// edit mode.
        /// </summary>
        private bool creatingNewMacro = false;
        public event Action<bool> RecordingClick;
        public event Action DeleteMacroClick;

    #region Properties
        
        public bool RecordDelays
        {
            // IsChecked is a nullable bool; the indeterminate (null) state counts as false.
            get { return checkBoxRecordDelays.IsChecked == null ? false : checkBoxRecordDelays.IsChecked.Value; }
        }

        public bool IsMacroSelected
        {
            get { return (bool)GetValue(isMacroSelectedProperty); }
            set { SetValue(isMacroSelectedProperty, value); }
        }

        public bool ThereIsNotMultiSelection
        {
            get { return (bool)GetValue(thereIsNotMultiSelectionProperty); }
            set { SetValue(thereIsNotMultiSelectionProperty, value); }
        }

        public List<SpecialKeysAction> SelectedMacros
        {
            // Returns an empty list instead of null when nothing is selected or SetData has not
            // run yet.
            get { return listBoxMacros.SelectedItems.Count == 0 || macros == null  ? new List<SpecialKeysAction>() : listBoxMacros.SelectedItems.Cast<SpecialKeysAction>().ToList(); }
        }

        /// <summary>
        /// Macros created in this dialog session; SetData resets it and deleting a selection
        /// removes its entries.
        /// </summary>
        public List<SpecialKeysAction> NewMacros { get; private set; }
        #endregion

        #region Constructors

        public MacroManagerWindow()
        {
            initialize(MacroWorkingMode.ListMacros);
        }
        public MacroManagerWindow(MacroWorkingMode workingmode)
        {
            initialize(workingmode);
        }

        #endregion

        #region Public Methods
        public void SetData(SpecialKeysData specialKey, ObservableCollection<SpecialKeysAction> macros)
        {
            // The caller's collection reference is kept, so macros inserted here appear in the
            // caller's collection too.
            this.macros = macros;
            this.NewMacros = new List<SpecialKeysAction>();
            this.key = specialKey;
            DataContext = specialKey;
            listBoxMacros.ItemsSource = macros;
            selectInitialMacro();
            TextBox macroName = new TextBox();
            
        }

        public void CleanData()
        {
            DataContext = null;
        }

        #endregion
        
        #region Private Methods
        private void initialize(MacroWorkingMode workingmode)
        {
            // mode must be set before setTitle reads it, and InitializeComponent must run before
            // listBoxMacros is used.
            mode = workingmode;
            InitializeComponent();
            setTitle();
            // Hooked so the new macro's container can be found once the list has generated its
            // items.
            listBoxMacros.ItemContainerGenerator.StatusChanged += new EventHandler(macroList_StatusChanged);
        }

        
        private void setTitle()
        {
            switch (mode)
            {
                case MacroWorkingMode.NewMacro:
                    // The menu texts carry a trailing " ..." that is stripped for the title, e.g.
                    // "Edit Macro ..." becomes "Edit Macro".
                    Title = GarriVel.Keypad.Properties.Resources.CreateNewMacroMenu.Replace(" ...", "");
                    break;
                case MacroWorkingMode.EditMacro:
                    Title = GarriVel.Keypad.Properties.Resources.EditMacroMenu.Replace(" ...", "");
                    break;
                case MacroWorkingMode.ListMacros:
                    Title = GarriVel.Keypad.Properties.Resources.MacroManagerMenu.Replace(" ...", "");
                    break;
            }
        }

        private void selectInitialMacro()
        {
            // NewMacro mode goes on even with an empty list, because it inserts a macro of its
            // own.
            if ((macros == null || macros.Count == 0) && mode != MacroWorkingMode.NewMacro)
                return;

            switch (mode)
            {
                case MacroWorkingMode.NewMacro:
                    processNewMacroClick();
                    break;
                case MacroWorkingMode.EditMacro:
                    // FirstOrDefault yields null when no macro matches the key's action, which
                    // leaves nothing selected.
                    listBoxMacros.SelectedItem = macros.Where(x => x.ID == this.key.Action.ID).FirstOrDefault();
                    break;
                default:
                    // List mode preselects the key's current macro when it has one, otherwise the
                    // first entry.
                    if (key.Action != null && key.Action.Type == ActionType.Macro)
                        listBoxMacros.SelectedItem = macros.Where(x => x.ID == this.key.Action.ID).FirstOrDefault();
                    else
                        listBoxMacros.SelectedIndex = 0;
                    break;
            }
        }

        private void processNewMacroClick()
        {
            creatingNewMacro = true;
            // The macro starts with no events; inserting at 0 and selecting index 0 keeps it at
            // the top, where macroList_StatusChanged looks for it.
            Guid newID = new IDFinderClass().GetNextActionIDAvailable();
            MacroActionClass newMacro = new MacroActionClass(newID, GarriVel.Keypad.Properties.Resources.NewMacro, null);
            macros.Insert(0, newMacro);
            NewMacros.Add(newMacro);
            listBoxMacros.SelectedIndex = 0;
        }

        public void SetEventToSelectedMacro(List<MacroEvent> macroEvents)
        {
            // SelectedIndex indexes macros directly because macros is the ItemsSource; a macro
            // must be selected when this is called.
            MacroActionClass macro = macros[listBoxMacros.SelectedIndex] as MacroActionClass;
            macro.Events = macroEvents;
            // Redraws the details, then scrolls to the last event so the newest recorded one is
            // visible.
            assignEventToListBox(new List<SpecialKeysAction> { macro });
            if (macroEvents != null && macroEvents.Count > 0)
                listBoxDetails.ScrollIntoView(listBoxDetails.Items[listBoxDetails.Items.Count-1]);
        }

		/// <summary>
		/// Disabling the grid blocks the non-recording controls while a recording runs.
		/// </summary>
		public void DisableAllControlsforRecording()
		{
			setEnabledStateForRecording(false);
		} 

		public void EnableAllControlsforRecording()
		{
			setEnabledStateForRecording(true);
		} 

		private void setEnabledStateForRecording(bool isEnabled)
		{
            gridNonRecordingControls.IsEnabled = isEnabled;
		}

        private void assignEventToListBox(List<SpecialKeysAction> selectedMacros)
        {
            // Copies of the events are shown, and only for a single selection; otherwise the empty
            // list clears the details. Events other than TimeSpan and Keyboard are left out.
            List<MacroEvent> events = new List<MacroEvent>();
            if (selectedMacros != null && selectedMacros.Count == 1)
            {
                MacroActionClass selectedMacro = selectedMacros[0] as MacroActionClass;
                if (selectedMacro.Events != null)
                {
                    foreach (MacroEvent macroEvent in selectedMacro.Events)
                    {
                        switch (macroEvent.Type)
                        {
                            case MacroEventType.TimeSpan:
                                TimeSpanEventClass timeEvent = macroEvent as TimeSpanEventClass;
                                events.Add(new TimeSpanEventClass(macroEvent.ID, timeEvent.Seconds));
                                break;
                            case MacroEventType.Keyboard:
                                KeyboardEventClass keyEvent = macroEvent as KeyboardEventClass;
                                events.Add(new KeyboardEventClass(macroEvent.ID, keyEvent.VirtualKey, keyEvent.Msg, keyEvent.ScanCode, keyEvent.Flags, keyEvent.Extra));
                                break;
                        }
                    }
                }
            }
            listBoxDetails.ItemsSource = events;
        }

        
        private void processCancelClick()
        {
            DialogResult = false;
            Close();
        }

        private void processOkClick()
        {
            // With nothing selected, OK selects the new macro at index 0 in NewMacro mode;
            // otherwise it reselects the key's current action when that is in the list, so the
            // selection read after the dialog points at a macro.
            if (listBoxMacros.SelectedIndex == -1)
                if (mode == MacroWorkingMode.NewMacro)
                    listBoxMacros.SelectedIndex = 0;
                else
                    if (macros.Contains(key.Action))
                        listBoxMacros.SelectedIndex = macros.IndexOf(key.Action);

            // Marks the dialog as accepted, unlike processCancelClick, which sets false.
            DialogResult = true;
            Close();
        }

        private void processRecordingControl(Button button)
        {
            setVisualState(button);
            onRecording();
        }

        private void onRecording()
        {
            if (RecordingClick != null)
                RecordingClick(recording);
        }

        private void onDeleteMacro()
        {
            if (DeleteMacroClick != null)
                DeleteMacroClick();
        }

        private void setVisualState(Button button)
        {
            // The flag is toggled before onRecording reports it, so listeners get the new state.
            recording = !recording;
            string state = recording ? "Recording" : "Stopped";
            VisualStateManager.GoToState(button, state, true);
        }

        private void processDeleteMacroClick()
        {
            if (SelectedMacros == null)
                return;
            
            // Only NewMacros is changed here; macros itself is not touched by this method before
            // DeleteMacroClick is raised.
            foreach (SpecialKeysAction action in SelectedMacros)
                NewMacros.Remove(action);

            onDeleteMacro();
        }
        #endregion

        
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A left press outside a ListBox drags the borderless window, while presses in a list
            // keep their selection behaviour.
            if (!(e.Source is ListBox))
                DragMove();
        }
        
        #region Events

        private void okClick(object sender, RoutedEventArgs e)
        {
            processOkClick();
        }

        private void cancelClick(object sender, RoutedEventArgs e)
        {
            processCancelClick();
        }

        private void recordingControlClick(object sender, RoutedEventArgs e)
        {
            processRecordingControl(sender as Button);
        }

        private void listBoxMacros_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // True for zero or one selected item; details are shown only then, and null clears
            // them.
            ThereIsNotMultiSelection = listBoxMacros.SelectedItems.Count <= 1;

            assignEventToListBox(ThereIsNotMultiSelection ? SelectedMacros : null);
            IsMacroSelected = SelectedMacros != null;
        }

        private void buttonRecordingControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key press handled so the record button does not react to keys such as
            // Space or Enter while they are being recorded.
            e.Handled = true;
        }

        private void newMacroClick(object sender, RoutedEventArgs e)
        {
            processNewMacroClick();
        }

        void macroList_StatusChanged(object sender, EventArgs e)
        {
            ItemContainerGenerator generator = sender as ItemContainerGenerator;
            // Status changes fire several times; act only once containers exist and a new macro is
            // waiting.
            if (generator == null || generator.Status != GeneratorStatus.ContainersGenerated || !creatingNewMacro)
                return;
            
            ListBoxItem item = listBoxMacros.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (item == null)
                return;
            
            // Finds the element named "UserControl" inside the first item's visual tree.
            MacroEditionControl macroEditionControl = Utils.GetDescendantByName(item, "UserControl") as MacroEditionControl;
            if (macroEditionControl == null)
                return;

            macroEditionControl.SetControlInEditMode();
            // Cleared only on success, so if the item or control was not found, the next status
            // change tries again.
            creatingNewMacro = false;
                
        }

        private void deleteMacroClick(object sender, RoutedEventArgs e)
        {
            processDeleteMacroClick();
        }

        #endregion

    }
}
