/*
 * Shows a vertical list of zones beside a matching vertical list of rows, each row holding a
 * horizontal list of that zone's action steps, and lets the user select, add, edit, delete, cut,
 * copy and paste those steps. InitData binds a copy of the zones sorted by zone ID as DataContext
 * and finds both scroll viewers; the two lists' scroll offsets are then kept equal. Selection is
 * tracked by checking radio buttons by hand, with focus and SelectionChanged handlers feeding one
 * another. Adding or editing a step shows the ActionColorPickerControl and pumps UI events until
 * its ButtonPressed reports accept or cancel. Every change marks the zones modified and is
 * reported through the public events.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;
using GarriVel.GalraLix.Tools.Classes;
using GarriVel.GalraLix.Editor.Properties;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// Interaction logic for ZonesActionsControl.xaml
    /// </summary>
    public partial class ZonesActionsControl : UserControl
    {
        #region Static Variables
        /// <summary>
        /// Registered without metadata, so the default is Visibility.Visible, the enum's zero
        /// value.
        /// </summary>
        private static readonly DependencyProperty UITextVisibilityProperty = DependencyProperty.Register("UITextVisibility", typeof(Visibility), typeof(ZonesActionsControl));
        /// <summary>
        /// Registered without metadata, so the default is false.
        /// </summary>
        private static readonly DependencyProperty allowChangeLoopProperty = DependencyProperty.Register("AllowChangeLoop", typeof(bool), typeof(ZonesActionsControl));
        #endregion
        #region Private Variables
        /// <summary>
        /// Sorted copy of the zones given to InitData, used as DataContext; null until InitData and
        /// after ClearData.
        /// </summary>
        private Zones _zones;

        private ScrollViewer _zonesScrollViewer;
        private ScrollViewer _actionsScrollViewer;
        /// <summary>
        /// Set when one list is scrolled to follow the other; the zone generator's StatusChanged
        /// handler clears it instead of reselecting the zone.
        /// </summary>
        private bool _scrolling;

        /// <summary>
        /// Zone and action radio buttons are checked and unchecked by hand; these hold the
        /// currently checked ones so the previous one can be cleared.
        /// </summary>
        private RadioButton _lastZoneChecked;
        private RadioButton _lastActionChecked;
        private Zone _lastZone;

        /// <summary>
        /// Tempo given to every new, edited or pasted step.
        /// </summary>
        private int themeTempo;

        /// <summary>
        /// Result of the last setMinWith: true while some action row had no container or no width
        /// yet.
        /// </summary>
        private bool _needSetMinWidth = true;

        public ActionColorPickerControl actionControl;
        /// <summary>
        /// Public flags that gate the paste, cut and double-click edit paths below.
        /// </summary>
        public bool AllowAddActions;
        public bool AllowDeleteActions;
        public bool AllowChangeActions;
        /// <summary>
        /// Goes from NotAvailable to Accepted or Canceled when the picker's button is pressed;
        /// getActionData waits on this and then resets it.
        /// </summary>
        private ChangesStatus changesWereAccepted = ChangesStatus.NotAvailable;
        private ClipboardHelper clipboardHelper;
        #endregion
        #region Events
        /// <summary>
        /// Event raised when color is changed.
        /// </summary>
        public event ZoneColorChangedEventHandler ZoneColorChanged;

        /// <summary>
        /// Event raised when zone name is changed.
        /// </summary>
        public event ZoneNameChangedEventHandler ZoneNameChanged;

        /// <summary>
        /// Event raised when selected zone is changed.
        /// </summary>
        public event SelectedZoneChangedEventHandler SelectedZoneChanged;

        /// <summary>
        /// Event raised when selected zone actions are changed.
        /// </summary>
        public event SelectedZoneActionsChangedEventHandler SelectedZoneActionsChanged;

        /// <summary>
        /// Event raised when pps colors are changed.
        /// </summary>
        public event PPSColorsChangedEventHandler PPSColorsChanged;

        /// <summary>
        /// Event raised when main window should change its enabled state.
        /// </summary>
        public event EnabledStateChangeRequestedEventHandler EnabledStateChangeRequested;
        #endregion
        #region Public Properties
        /// <summary>
        /// Selected zone.
        /// </summary>
        public Zone SelectedZone { get { return _lastZone; } }

        /// <summary>
        /// Get if need to set min width to actions list
        /// </summary>
        public bool needSetMinWidth { get { return _needSetMinWidth; } }

        /// <summary>
        /// Get and set action control.
        /// </summary>
        public ActionColorPickerControl ActionControl
        {
            // Returns the picker control, or null until one is assigned.
            get { return actionControl; }
            set 
            {
                actionControl = value;
                // This subscription is what ends the wait loop in getActionData; without it an
                // edit would never return.
                actionControl.ButtonPressed += actionControl_ButtonPressed;
            }
        }

        /// <summary>
        /// UITextVisibility change handler.
        /// </summary>
        public Visibility UITextVisibility //For change visibility zone name and actions to False
        {
            set { this.SetValue(UITextVisibilityProperty, value); }
            get { return (Visibility)this.GetValue(UITextVisibilityProperty); }
        }

        /// <summary>
        /// AllowChangeLoop change handler.
        /// </summary>
        public bool AllowChangeLoop
        {
            set { this.SetValue(allowChangeLoopProperty, value); }
            get { return (bool)this.GetValue(allowChangeLoopProperty); }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ZonesActionsControl()
        {
            // Must run first, since the next two calls use the list boxes it creates.
            InitializeComponent();

            initEventForContainersGenerators();

            initClipboardAndCommands();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// ScrollChanged event handler for zones and actions ScrollView.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void scrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Row containers can appear or change width on any scroll, so the common minimum width
            // is recomputed here.
            _needSetMinWidth = setMinWith();

            // A zero extent means the list has no content, so there is nothing to keep in step.
            if (e.ExtentHeight != 0)
            {
                processVerticalListsScrollChange(sender as ScrollViewer, e.VerticalOffset);
            }
        }

        /// <summary>
        /// GotFocus event handler for zone RadionButton.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void zoneButtonGotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a zone button only changes the zone list's selection; the SelectionChanged
            // handler does the rest.
            processZoneButtonFocus(sender as RadioButton);
        }

        /// <summary>
        /// SelectionChanged event handler for zone ListBox.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void listboxZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectZone(listboxZones.SelectedIndex);
        }

        // List Zones zonesItemContainerGenerator StatusChanged event handler.
        public void ZonesItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Fires for every generator status change; only a finished generation has containers
            // that SelectZone can find.
            ItemContainerGenerator generator = sender as ItemContainerGenerator;
            if (generator != null && generator.Status == GeneratorStatus.ContainersGenerated)
            {
                if (!_scrolling)
                {
                    // Reselects the zone so its button is checked once its container exists.
                    SelectZone(listboxZones.SelectedIndex);
                }
                else
                {
                    _scrolling = false;
                }
            }
        }

        // List Actions actionsItemsContainerGenerator StatusChanged event handler.
        public void ActionsItemsContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            ItemContainerGenerator generator = sender as ItemContainerGenerator;
            if (generator != null && generator.Status == GeneratorStatus.ContainersGenerated)
            {
                if (_lastActionChecked == null)
                {
                    // The zone list's selected index is used as the row index in the actions list,
                    // so both lists are expected to show the zones in the same order.
                    ListBoxItem itemSelected = listboxActions.ItemContainerGenerator.ContainerFromIndex(listboxZones.SelectedIndex) as ListBoxItem;
                    ListBox listBoxHorizontalActions = Utils.GetDescendantByName(itemSelected, "ListBoxHorizontalActions") as ListBox;
                    if (listBoxHorizontalActions != null)
                    {
                        // With no step checked, the first step of the selected zone's row is
                        // selected once its row exists.
                        selectAction(listBoxHorizontalActions, 0);
                    }
                }
            }
        }

        /// <summary>
        /// GotFocus event handler for zone actions.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void actionButtonGotFocus(object sender, RoutedEventArgs e)
        {
            processActionButtonFocus(sender as RadioButton);
        }
        /// <summary>
        /// SelectionChanged eventHandler for zone list box.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void listBoxHorizontalActionsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            processListBoxHorizontalActionsSelectionChanged(sender as ListBox);
        }

        /// <summary>
        /// MouseDoubleClick event handler for zone action.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void actionButtonMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            processActionButtonDoubleClick();
        }

        /// <summary>
        /// Checked event handler for zone loop CheckBox.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void checkBoxLoop_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked share one handler, which re-reads the zone's state.
            processCheckBoxLoopChecked(sender as CheckBox);
        }

        /// <summary>
        /// Unchecked event handler for zone loop CheckBox.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void checkBoxLoop_Unchecked(object sender, RoutedEventArgs e)
        {
            processCheckBoxLoopChecked(sender as CheckBox);
        }

        // ActionColorPickerControl ButtonPressed event Handler.
        private void actionControl_ButtonPressed(bool accepted)
        {
            // Only the pressed button's result is stored; getActionData reads it and returns.
            changesWereAccepted = accepted ? ChangesStatus.Accepted : ChangesStatus.Canceled;
        }

        // cut command executed handler
        void onExecutedCut(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies before deleting, because DeleteAction clears _lastActionChecked; false skips
            // the confirmation box.
            copyAction();
            DeleteAction(false);
        }

        // cut command can execute handler
        void onCanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
        {
            canExecuteCut(e);
        }

        // copy command executed handler
        void onExecutedCopy(object sender, ExecutedRoutedEventArgs e)
        {
            copyAction();
        }

        // copy command can execute handler
        void onCanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            canExecuteCopy(e);
        }

        // paste command executed handler
        void onExecutedPaste(object sender, ExecutedRoutedEventArgs e)
        {
            pasteAction();
        }

        // paste command can execute handler
        void onCanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            canExecutePaste(e);
        }
        #endregion
        #region Private Methods
        private void initClipboardAndCommands()
        {
            // Each clipboard operation below goes through this helper, which also rebuilds a
            // pasted step with the current tempo.
            clipboardHelper = new ClipboardHelperClass();

            // Each instance binds the commands to its own handlers.
            CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Cut, onExecutedCut, onCanExecuteCut));

            CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Copy, onExecutedCopy, onCanExecuteCopy));

            CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Paste, onExecutedPaste, onCanExecutePaste));
        }

        private void initEventForContainersGenerators()
        {
            // Each list reports when its item containers are regenerated, which drives reselecting
            // the zone and its first step.
            listboxZones.ItemContainerGenerator.StatusChanged += ZonesItemContainerGenerator_StatusChanged;
            listboxActions.ItemContainerGenerator.StatusChanged += ActionsItemsContainerGenerator_StatusChanged;
        }

        /// <summary>
        /// Gives every realized action row the width of the widest one so the rows line up, and
        /// returns true while that width may still be incomplete. The first pass finds the largest
        /// ActualWidth and notes any zone without a container; the second sets MinWidth on every
        /// realized container. Example: widths 120 and 180 with a third container missing set both
        /// to 180 and return true. An empty list gives a width of 0 and also returns true.
        /// </summary>
        private bool setMinWith()
        {
            bool needSet = false;
            if (listboxActions == null)
            {
                // Called before the list exists, which is reported as still needing the width set.
                return true;
            }
            double maxWidth = 0;
            foreach (Zone zone in listboxActions.Items)
            {
                ListBoxItem item = listboxActions.ItemContainerGenerator.ContainerFromItem(zone) as ListBoxItem;
                if (item != null)
                {
                    maxWidth = Math.Max(maxWidth, item.ActualWidth);
                }
                else
                {
                    needSet = true;
                }
            }
            if (maxWidth == 0)
            {
                needSet = true;
            }

            foreach (Zone zone in listboxActions.Items)
            {
                ListBoxItem item = listboxActions.ItemContainerGenerator.ContainerFromItem(zone) as ListBoxItem;
                if (item != null)
                {
                    item.MinWidth = maxWidth;
                }
            }
            return needSet;
        }

        /// <summary>
        /// Because MinWidth keeps a row from shrinking below the last maximum, this resets it to 0
        /// so widths can be measured afresh after a step is removed.
        /// </summary>
        private void clearMinWith()
        {
            if (listboxActions == null)
            {
                return;
            }
            foreach (Zone zone in listboxActions.Items)
            {
                ListBoxItem item = listboxActions.ItemContainerGenerator.ContainerFromItem(zone) as ListBoxItem;
                if (item != null)
                {
                    item.MinWidth = 0;
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Clear Data.
        /// </summary>
        public void ClearData()
        {
            // Leaves the control with no zones and no selection; setting DataContext to null below
            // empties both bound lists.
            _zones = null;
            _zonesScrollViewer = null;
            _actionsScrollViewer = null;
            _scrolling = false;

            _lastZoneChecked = null;
            _lastActionChecked = null;
            _lastZone = null;

            DataContext = null;
            themeTempo = 0;
        }

        /// <summary>
        /// Init Data.
        /// </summary>
        /// <param name="zones">The zone collection.</param>
        /// <param name="tempo">The tempo.</param>
        public void InitData(Zones zones, int tempo)
        {
            // Clears first so no selection or scroll viewer from the previous zones survives.
            ClearData();

            themeTempo = tempo;
            _zones = getSortedZones(zones);

            DataContext = _zones;
            // The scroll viewers are found inside the list templates, so this follows the
            // DataContext assignment.
            setScrollViewers();
            if (zones != null)
            {
                _zonesScrollViewer.ScrollToHome();
                // Selecting the first zone raises SelectionChanged, which checks its button and
                // selects its first step. With null zones both lists stay empty and nothing is
                // selected.
                listboxZones.SelectedIndex = 0;
            }
        }

        // Get sorted zones by zoneId
        private Zones getSortedZones(Zones zones)
        {
            // Null zones give a null DataContext, i.e. empty lists.
            if (zones == null)
            {
                return null;
            }
            Zones newZones = new Zones();
            foreach (Zone zone in zones.GetSortedZonesByZoneID())
            {
                // The same Zone instances are added, so edits to a zone's steps made here are
                // visible through the collection passed in.
                newZones.Add(zone);
            }
            // A DataModified raised on the copy also runs the handler the source collection
            // supplies.
            newZones.DataModified += zones.GetDataModifiedHandler();
            return newZones;
        }

        /// <summary>
        /// Set the ScrollViewers.
        /// </summary>
        private void setScrollViewers()
        {
            // Both names are looked up inside the list boxes' visual trees; a missing name yields
            // null.
            _zonesScrollViewer = Utils.GetDescendantByName(listboxZones, "scrollViewerZones") as ScrollViewer;
            _actionsScrollViewer = Utils.GetDescendantByName(listboxActions, "scrollViewerActions") as ScrollViewer;
        }

        private void processZoneButtonFocus(RadioButton button)
        {
            if (button != null)
            {
                Zone zone = button.DataContext as Zone;
                if (zone != null)
                {
                    // Selecting the item raises the zone list's SelectionChanged, which leads to
                    // SelectZone.
                    listboxZones.SelectedItem = zone;
                }
            }
        }
        /// <summary>
        /// Scrolls the other list to the offset just reached by the one that moved, identified by
        /// its name.
        /// </summary>
        private void processVerticalListsScrollChange(ScrollViewer scrollViewer, double verticalOffset)
        {
            if (scrollViewer == null || _zones == null)
            {
                return;
            }
            // Stops the echo: when the partner scroll viewer raises its own ScrollChanged, the
            // offsets are already equal and nothing is scrolled again.
            if (_actionsScrollViewer.VerticalOffset == _zonesScrollViewer.VerticalOffset)
            {
                return;
            }
            // Set before scrolling so the container regeneration it causes does not reselect the
            // zone.
            _scrolling = true;
            if (scrollViewer.Name == "scrollViewerZones")
            {
                _actionsScrollViewer.ScrollToVerticalOffset(verticalOffset);
            }
            else
            {
                _zonesScrollViewer.ScrollToVerticalOffset(verticalOffset);
            }
        }
        // Set focus to zone control.
        private void setFocusToZoneControl(ListBoxItem item)
        {
            if (item == null)
            {
                return;
            }
            RadioButton zoneButton = Utils.GetDescendantByName(item, "ZoneButton") as RadioButton;
            if (zoneButton != null)
            {
                // The previous zone button is cleared here rather than left to the template's
                // grouping, so only the latest one stays checked.
                if (_lastZoneChecked != null)
                {
                    _lastZoneChecked.IsChecked = false;
                }
                if (zoneButton.IsChecked == null || !zoneButton.IsChecked.Value)
                {
                    zoneButton.IsChecked = true;
                    // Compared before _lastZone is updated below: moving to another zone selects
                    // that zone's first step, while re-checking the same zone keeps its step.
                    if ((_lastZone != zoneButton.DataContext as Zone))
                    {
                        selectAction(0);
                    }
                }
                _lastZoneChecked = zoneButton;

                _lastZone = _lastZoneChecked.DataContext as Zone;
            }
        }

        private void selectAction(int index)
        {
            // Uses the zone list's selected index to find the matching row in the actions list,
            // then picks the step inside that row.
            ListBoxItem itemSelected = listboxActions.ItemContainerGenerator.ContainerFromIndex(listboxZones.SelectedIndex) as ListBoxItem;
            ListBox listBoxHorizontalActions = Utils.GetDescendantByName(itemSelected, "ListBoxHorizontalActions") as ListBox;
            selectAction(listBoxHorizontalActions, index);
        }

        public void SelectZone(int index)
        {
            // -1 means no zone is selected, for example while the lists are empty.
            if (index == -1)
            {
                return;
            }
            // The container is null when the row is not generated yet; then nothing is checked and
            // _lastZone stays as before.
            setFocusToZoneControl(listboxZones.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem);

            if (_lastZone != null)
            {
                // Reports _lastZone, which may still be the previous zone if the container above
                // was missing.
                onSelectedZoneChanged(_lastZone.Name);
            }
        }

        public void SelectZone(Zone zone)
        {
            if (zone == null)
            {
                return;
            }
            // Raises SelectionChanged, which calls SelectZone(int); the code below only brings an
            // unrealized row into view.
            listboxZones.SelectedItem = zone;
            int index = _zones.IndexOf(zone);
            if (listboxZones.ItemContainerGenerator.ContainerFromIndex(index) == null)
            {
                // Scrolls so the zone lands about five rows from the top: index 10 gives offset 6,
                // while an index of 4 or less, or -1 for an unknown zone, does not scroll.
                double offset = index - 4;
                if (offset > 0)
                {
                    _zonesScrollViewer.ScrollToVerticalOffset(offset);
                }
            }
        }

        private void selectZoneFromAction(RadioButton button)
        {
            // Level 1 is the step's own item in the horizontal list; level 2 is the zone row that
            // contains that list.
            ListBoxItem item = Utils.GetAncestor(button, typeof(ListBoxItem), 2) as ListBoxItem;
            if (item != null)
            {
                Zone z = (Zone)item.DataContext;
                if (z != null)
                {
                    // Sets the current zone directly from the row, without changing the zone
                    // list's selection.
                    _lastZone = z;
                    listboxActions.SelectedItem = z;
                }
            }
        }

        private void setFocusToActionControl(ListBoxItem item)
        {
            if (item == null)
            {
                return;
            }
            RadioButton actionButton = Utils.GetDescendantByName(item, "ActionButton") as RadioButton;
            if (actionButton != null)
            {
                // Focusing the button raises its GotFocus, which leads to the RadioButton overload
                // below and to the zone of that step.
                actionButton.Focus();
            }
        }

        private void setFocusToActionControl(RadioButton buttonAction)
        {
            if (buttonAction == null)
            {
                return;
            }
            // Clears the previous step's button so only one step appears checked across all rows.
            if (_lastActionChecked != null)
            {
                _lastActionChecked.IsChecked = false;
            }

            if (buttonAction.IsChecked == null || !buttonAction.IsChecked.Value)
            {
                buttonAction.IsChecked = true;
            }
            _lastActionChecked = buttonAction;

            ListBoxItem itemAction = Utils.GetAncestor(_lastActionChecked, typeof(ListBoxItem), 1) as ListBoxItem;
            ListBox listHorizontalActions = Utils.GetAncestor(_lastActionChecked, typeof(ListBox), 1) as ListBox;
            if (listHorizontalActions != null)
            {
                Action actionSelected = itemAction.DataContext as Action;
                if (actionSelected != null)
                {
                    // Keeps the horizontal list's selection on the checked step; this raises
                    // SelectionChanged, which routes back through selectAction to the same button.
                    listHorizontalActions.SelectedItem = actionSelected;
                }
            }
        }

        private void processActionButtonFocus(RadioButton buttonAction)
        {
            // Checks the button first, then makes its zone current, so _lastZone matches the
            // checked step.
            setFocusToActionControl(buttonAction);
            selectZoneFromAction(buttonAction);
        }

        public void AddAction()
        {
            // Needs a current zone and a picker; otherwise the call does nothing.
            if (_lastZone == null || actionControl == null)
            {
                return;
            }
            // Blocks until the user accepts or cancels; null means canceled and nothing is added.
            Action action = getActionData(null);
            if (action == null)
            {
                return;
            }
            // -1 appends the step at the end of the zone.
            insertActionSteps(action, -1);
        }

        /// <summary>
        /// Puts a step into the current zone at position, or at the end for -1, and computes the
        /// index to select afterwards. Example: with three steps, -1 appends at index 3; position 1
        /// inserts before the old second step and selects index 1.
        /// </summary>
        private void insertActionSteps(Action action, int position)
        {
            int newIncremental = 0;
            if (position == -1)
            {
                _lastZone.Actions.Add(action);
                // Always true right after Add, so the index is that of the appended step.
                if (_lastZone.Actions.Count > 0)
                {
                    newIncremental = _lastZone.Actions.Count - 1;
                }
            }
            else
            {
                newIncremental = position;
                _lastZone.Actions.Insert(newIncremental, action);
            }
            // Zones that require looping once they have steps get Loop switched on by the first
            // insert.
            if (_lastZone.ForceLoopIfActionsPresent && !_lastZone.Loop)
            {
                _lastZone.Loop = true;
            }

            // The list made the new step's container inside Add/Insert, and its button exists once
            // the list is laid out, so the step is selected then.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Action(() => selectAction(newIncremental)));

            _zones.SetDataModified(false);

            onSelectedZoneActionsChanged(_lastZone.Name);
            // The zone's color follows its first step, which an insert at position 0 changes.
            onZoneColorChanged(_lastZone.Name, _lastZone.FirstAction.Color1);
        }

        /// <summary>
        /// Shows the picker for action, or for a new default step when action is null, and returns
        /// the edited step on accept or null on cancel. The picker works on a duplicate, so
        /// canceling leaves the original untouched. Only accepted values are copied back into
        /// action.
        /// </summary>
        private Action getActionData(Action action)
        {
            DoEventsService doEvents = new DoEventsService();

            if (action == null)
            {
                // A new step starts light grey in both colors, with the first type the zone allows
                // among color, morph and pulse; otherwise pulse.
                Color backGroundColor = new Color { A = 255, R = 240, G = 240, B = 240 };
                ActionEnum actionType = _lastZone.IsColorAllowed ? ActionEnum.Color : _lastZone.IsMorphAllowed ? ActionEnum.Morph : ActionEnum.Pulse;
                action = new Action(-1, actionType, backGroundColor, backGroundColor, themeTempo, DurationEnum.Momemtary);
            }

            Action newAction = action.Duplicate();
            // The last argument is true when the zone is not fixed.
            actionControl.SetData(newAction, _lastZone.IsColorAllowed, _lastZone.IsMorphAllowed, _lastZone.IsPulseAllowed, !_lastZone.Fixed);

            // Set main window as disabled
            onEnabledStateChangeRequested(false);
            actionControl.Visibility = Visibility.Visible;
            // The picker is waited on by pumping UI events here; the loop ends only when
            // actionControl_ButtonPressed changes the status.
            while (changesWereAccepted == ChangesStatus.NotAvailable)
            {
                doEvents.Do(); // Handle UI events
            }

            // Set main window as enabled
            onEnabledStateChangeRequested(true);

            if (changesWereAccepted == ChangesStatus.Accepted)
            {
                // Compared before SetData overwrites the color.
                bool color1IsChange = action.Color1 != newAction.Color1;
                // The tempo is set to themeTempo, not taken from the picker.
                action.SetData(newAction.Type, newAction.Color1, newAction.Color2, themeTempo, newAction.Duration);
                _zones.SetDataModified(false);

                if (action.Type == ActionEnum.PPSColors)
                {
                    onPPSColorsChanged(action.Color1, action.Color2);
                }
                // A new step is not in the zone yet, so its IndexOf is -1; the zone color is
                // raised here only for an edit of the first step or a new step in an empty zone.
                // For other new steps, insertActionSteps raises it.
                if (color1IsChange && (_lastZone.Actions.Count == 0 || _lastZone.Actions.IndexOf(action) == 0))
                {
                    onZoneColorChanged(_lastZone.Name, action.Color1);
                }
            }
            else
            {
                action = null;
            }
            // Resets so the next edit waits for a fresh button press.
            changesWereAccepted = ChangesStatus.NotAvailable;
            return action;
        }

        /// <summary>
        /// Removes the checked step from the current zone, optionally after a Yes/No question, then
        /// selects a neighbouring step and updates the zone color.
        /// </summary>
        public void DeleteAction(bool showMsg)
        {
            if (_lastZone == null || _lastActionChecked == null)
            {
                return;
            }
            ListBoxItem itemAction = Utils.GetAncestor(_lastActionChecked, typeof(ListBoxItem), 1) as ListBoxItem;
            if (itemAction == null)
            {
                return;
            }
            if (showMsg)
            {
                string msg = Properties.Resources.RemoveActionQuestion;
                if (MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), msg, MsgBoxIcon.Warning, MsgBoxButtons.YesNo) == MsgBoxResult.No)
                {
                    return;
                }
            }
            Action action = itemAction.DataContext as Action;
            if (action != null)
            {
                // Row widths are reset because removing a step can narrow its row; the flag asks
                // for them to be set again.
                clearMinWith();
                _needSetMinWidth = true;

                ListBox listHorizontalActions = Utils.GetAncestor(_lastActionChecked, typeof(ListBox), 1) as ListBox;
                // Read before removal, since the list's selection changes once the item is gone.
                int index = listHorizontalActions.SelectedIndex;
                // The checked button belongs to the removed step, so it is dropped before the
                // collection changes.
                _lastActionChecked = null;
                _lastZone.Actions.Remove(action);

                // Items already reflects the removal here.
                int count = listHorizontalActions.Items.Count;
                if (count > 0)
                {
                    // Reset to -1 first so setting the new index raises SelectionChanged even if
                    // it equals the old one; the -1 itself is ignored by
                    // processListBoxHorizontalActionsSelectionChanged.
                    listHorizontalActions.SelectedIndex = -1;
                    // Example: deleting index 2 of four steps leaves three and selects index 1;
                    // deleting index 0 selects the new first step and updates the zone color from
                    // it.
                    if (count == 1 || index == 0)
                    {
                        listHorizontalActions.SelectedIndex = 0;
                        onZoneColorChanged(_lastZone.Name, _lastZone.Actions[0].Color1);
                    }
                    else
                    {
                        listHorizontalActions.SelectedIndex = index - 1;
                    }
                }
                else
                {
                    // A zone with no steps stops looping and is shown black.
                    _lastZone.Loop = false;
                    onZoneColorChanged(_lastZone.Name, Colors.Black);
                }
                _zones.SetDataModified(false);

                onSelectedZoneActionsChanged(_lastZone.Name);
            }
        }
        private void processListBoxHorizontalActionsSelectionChanged(ListBox list)
        {
            // -1 comes from a cleared selection, such as the reset in DeleteAction, and is
            // ignored.
            if (list != null && list.SelectedIndex != -1)
            {
                selectAction(list, list.SelectedIndex);
            }
        }

        private void selectAction(ListBox list, int index)
        {
            // Out-of-range indexes, such as 0 on an empty row, or a null list clear the checked
            // step instead.
            if (list != null && index >= 0 && index < list.Items.Count)
            {
                setFocusToActionControl(list.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem);
            }
            else
            {
                if (_lastActionChecked != null)
                {
                    _lastActionChecked.IsChecked = false;
                    _lastActionChecked = null;
                }
            }
        }
        private void processActionButtonDoubleClick()
        {
            // Editing requires both the zone's permission and AllowChangeActions.
            if (!_lastZone.IsUpdateAllowed || !AllowChangeActions)
            {
                return;
            }

            if (_lastZone == null || _lastActionChecked == null || actionControl == null)
            {
                return;
            }
            ListBoxItem itemAction = Utils.GetAncestor(_lastActionChecked, typeof(ListBoxItem), 1) as ListBoxItem;
            if (itemAction == null)
            {
                return;
            }
            Action action = itemAction.DataContext as Action;
            // The step is edited in place, so the returned value is not needed.
            getActionData(action);
        }

        private void processCheckBoxLoopChecked(CheckBox checkBox)
        {
            Zone zone = checkBox.DataContext as Zone;
            if (zone != null)
            {
                // Ticking a zone's loop box also makes that zone the selected one.
                listboxZones.SelectedItem = zone;
            }
            if (zone.Actions.Count == 0)
            {
                // A zone without steps cannot loop; unchecking raises Unchecked, which runs this
                // method again with the box already false.
                checkBox.IsChecked = false;
            }
            _zones.SetDataModified(false);
        }

        private void onZoneColorChanged(string zoneName, Color newColor)
        {
            // Each raiser does nothing when no handler is attached.
            if (ZoneColorChanged != null)
            {
                ZoneColorChanged(zoneName, newColor);
            }
        }

        private void onSelectedZoneChanged(string zoneName)
        {
            if (SelectedZoneChanged != null)
            {
                SelectedZoneChanged(zoneName);
            }
        }

        private void onSelectedZoneActionsChanged(string zoneName)
        {
            if (SelectedZoneActionsChanged != null)
            {
                SelectedZoneActionsChanged(zoneName);
            }
        }

        private void onEnabledStateChangeRequested(bool enabled)
        {
            if (this.EnabledStateChangeRequested != null)
            {
                this.EnabledStateChangeRequested(enabled);
            }
        }

        private void onPPSColorsChanged(Color color1, Color color2)
        {
            if (PPSColorsChanged != null)
            {
                PPSColorsChanged(color1, color2);
            }
        }

        // can execute cut
        private void canExecuteCut(CanExecuteRoutedEventArgs e)
        {
            canExecuteCopy(e);

            // Cut is copy followed by delete, so it also needs permission to delete.
            e.CanExecute &= AllowDeleteActions;
        }

        // can execute copy
        private void canExecuteCopy(CanExecuteRoutedEventArgs e)
        {
            // Needs a checked step; PPSColors steps cannot be copied.
            e.CanExecute = _lastActionChecked != null
                && (_lastActionChecked.DataContext as Action).Type != ActionEnum.PPSColors;

            // Marked handled so the command's state is decided here and not by an outer binding.
            e.Handled = true;
        }

        // can execute paste
        private void canExecutePaste(CanExecuteRoutedEventArgs e)
        {
            // Pasting needs a zone selected and permission to add; the clipboard is then read on
            // every query to check the step's type.
            e.CanExecute = _lastZoneChecked != null && AllowAddActions;
            if (e.CanExecute)
            {
                Action action = clipboardHelper.GetAction(themeTempo);
                // A pasted step is accepted only if the selected zone allows its type; every other
                // type is refused, as is an empty clipboard (no action).
                switch (action == null ? default(ActionEnum) : action.Type)
                {
                    case ActionEnum.Morph:
                        e.CanExecute = _lastZone.IsMorphAllowed;
                        break;
                    case ActionEnum.Pulse:
                        e.CanExecute = _lastZone.IsPulseAllowed;
                        break;
                    case ActionEnum.Color:
                        e.CanExecute = _lastZone.IsColorAllowed;
                        break;
                    default:
                        e.CanExecute = false;
                        break;
                }
            }

            e.Handled = true;
        }

        // copy action to clipboard
        private void copyAction()
        {
            // Runs only when canExecuteCopy allowed it, which requires a checked step.
            Action action = _lastActionChecked.DataContext as Action;
            if (action == null)
            {
                return;
            }

            clipboardHelper.CopyAction(action);
        }

        // paste action from clipboard
        private void pasteAction()
        {
            Action action = clipboardHelper.GetAction(themeTempo);
            // Inserts right after the checked step, e.g. checked index 1 gives position 2, or
            // appends with -1 when no step is checked. A checked step not found in the zone gives
            // position 0.
            int position = _lastActionChecked != null ? _lastZone.Actions.IndexOf(_lastActionChecked.DataContext as Action) + 1 : -1;
            insertActionSteps(action, position);
        }
        #endregion
    }
}
