/*
 * Shows a power plan's settings either as a flat quick-settings list or as advanced-setting
 * subgroups, and reports user actions to whoever listens through the PowerPlanView interface.
 * Callers fill it through ShowQuickSettings or ShowAdvancedSettings; each first clears both list
 * sources via clearData, then fills one list, checks the matching radio button and sets the mode
 * flag. Radio-button clicks and the save-to-all checkbox do not swap data themselves; they raise
 * ChangeModeWasRequested or SaveToAllValueWasChanged for a listener to act on. A counter of
 * expanded advanced expanders, combined with IsMobile and the mode, decides IsPowerIconVisible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarriVel.AlienFusion.Domain;
using GarriVel.AlienFusion.Classes.Helpers;

namespace GarriVel.AlienFusion.Controls
{
    public partial class PowerPlanControl : UserControl, PowerPlanView
    {
        /// <summary>
        /// Registered in the static constructor; the public wrappers below read and write through
        /// GetValue and SetValue, so bindings and the change callback see every assignment.
        /// </summary>
        private static readonly DependencyProperty isQuickSettingsVisible;
        private static readonly DependencyProperty toggleButtonText;
        private static readonly DependencyProperty isMobile;
        private static readonly DependencyProperty saveToAll;
        private static readonly DependencyProperty isPowerIconVisible;

        public bool IsQuickSettingsVisible
        {
            get { return (bool)GetValue(isQuickSettingsVisible); }
            set { this.SetValue(isQuickSettingsVisible, value); }
        }

        public string ToggleButtonText
        {
            get { return (string)GetValue(toggleButtonText); }
            set { this.SetValue(toggleButtonText, value); }
        }

        public bool IsMobile
        {
            get { return (bool)GetValue(isMobile); }
            set { this.SetValue(isMobile, value); }
        }

        public bool SaveToAll
        {
            get { return (bool)GetValue(saveToAll); }
            set { this.SetValue(saveToAll, value); }
        }

        public bool IsPowerIconVisible
        {
            get { return (bool)GetValue(isPowerIconVisible); }
            set { this.SetValue(isPowerIconVisible, value); }
        }

        public PowerPlanInfoView PowerPlanInfoView { get { return powerPlanInfoControl; } }
        /// <summary>
        /// Count of advanced expanders currently open, raised and lowered by the Expanded and
        /// Collapsed handlers and reset to 0 whenever the list sources are cleared or refreshed.
        /// </summary>
        public int AdvancedSettingsExpanded { get; set; }
        public IPowerPlan PreviousPowerPlanSelected { get; set; }

        /// <summary>
        /// Backing delegate for the explicit add and remove accessors; it is raised only through
        /// onChangeModeWasRequested, which skips the call when nothing is subscribed.
        /// </summary>
        private Action<bool> changeModeWasRequested;
        public event Action<bool> ChangeModeWasRequested
        {
            add { changeModeWasRequested += value; }
            remove { changeModeWasRequested -= value; }
        }

        private Action<bool> saveToAllValueWasChanged;
        public event Action<bool> SaveToAllValueWasChanged
        {
            add { saveToAllValueWasChanged += value; }
            remove { saveToAllValueWasChanged -= value; }
        }

        /// <summary>
        /// Forwards the interface's Loaded event to the control's own FrameworkElement.Loaded, so
        /// interface callers subscribe to the real event.
        /// </summary>
        event RoutedEventHandler PowerPlanView.Loaded
        {
            add { this.Loaded += value; }
            remove { this.Loaded -= value; }
        }

        static PowerPlanControl()
        {
            // Only this property has a change callback, and it runs only when the value actually
            // changes, so assigning false while it is already false leaves the mode label
            // untouched.
            isQuickSettingsVisible = DependencyProperty.Register("IsQuickSettingsVisible", typeof(bool), typeof(PowerPlanControl), new PropertyMetadata(false, isQuickSettingsVisibleChanged));
            toggleButtonText = DependencyProperty.Register("ToggleButtonText", typeof(string), typeof(PowerPlanControl), new PropertyMetadata(Properties.Resources.ShowQuickSettings));
            isMobile = DependencyProperty.Register("IsMobile", typeof(bool), typeof(PowerPlanControl), new PropertyMetadata(false));
            saveToAll = DependencyProperty.Register("SaveToAll", typeof(bool), typeof(PowerPlanControl), new PropertyMetadata(false));
            isPowerIconVisible = DependencyProperty.Register("IsPowerIconVisible", typeof(bool), typeof(PowerPlanControl), new PropertyMetadata(false));
        }

        public PowerPlanControl()
        {
            InitializeComponent();
        }

        public void ShowQuickSettings(IList<ISetting> settings, bool clearSaveToAll)
        {
            // Clearing before assigning drops the previous sources; clearSaveToAll lets the caller
            // keep the current save-to-all choice.
            clearData(clearSaveToAll);
            this.listboxQuickSettings.ItemsSource = settings;
            this.radioButtonQuickSettings.IsChecked = true;
            IsQuickSettingsVisible = true;
        }

        public void ShowAdvancedSettings(List<SubgroupUpdateNotifierClass> subgroups)
        {
            // Switching to advanced settings always resets SaveToAll.
            clearData(true);
            this.listboxAdvancedSettings.ItemsSource = subgroups;
            this.radioButtonAdvancedSettings.IsChecked = true;
            IsQuickSettingsVisible = false;
        }

        public void RefreshSelectedSettings()
        {
            // Keeps both sources, nulls them through clearData and puts them back so both list
            // boxes rebuild their items from the same collections, while SaveToAll is left as it
            // was.
            var oldQuickSettings = this.listboxQuickSettings.ItemsSource;
            var oldAdvancedSettings = this.listboxAdvancedSettings.ItemsSource;
            clearData(false);
            this.listboxQuickSettings.ItemsSource = oldQuickSettings;
            this.listboxAdvancedSettings.ItemsSource = oldAdvancedSettings;
            AdvancedSettingsExpanded = 0;
            UpdateIsPowerIconVisible();
        }

        private void clearData(bool clearSaveToAll)
        {
            this.listboxQuickSettings.ItemsSource = null;
            this.listboxAdvancedSettings.ItemsSource = null;
            if (clearSaveToAll)
                SaveToAll = false;
            // Resetting the counter and recomputing means that on mobile in advanced mode the
            // power icon stays hidden until an expander is opened again.
            AdvancedSettingsExpanded = 0;
            UpdateIsPowerIconVisible();
        }

        public void RefreshControlPositionPerPlatform()
        {
            // Mobile gives 656 + 2 = 658 units of width, otherwise 600.
            this.listboxAdvancedSettings.Width = IsMobile ? (double)656+2 : (double)600;

            if (IsQuickSettingsVisible)
                setCaptionPositionForQuickSettings();
            else
                setCaptionPositionForAdvancedSettings();
        }

        public void UpdateIsPowerIconVisible()
        {
            // Example: mobile, advanced mode, two expanders open gives a counter of 2 and true;
            // collapsing both brings it to 0 and false. When not mobile the result is always
            // false.
            IsPowerIconVisible = IsMobile && (IsQuickSettingsVisible || AdvancedSettingsExpanded > 0);
        }

        private void onChangeModeWasRequested(bool selectQuickSettings)
        {
            if (changeModeWasRequested != null)
                changeModeWasRequested(selectQuickSettings);
        }

        private void setCaptionPositionForQuickSettings()
        {
            // Both branches give a zero margin, so the quick-settings caption sits at the left
            // edge on every platform.
            this.stackCaption.Margin = IsMobile ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 0, 0);
        }

        private void setCaptionPositionForAdvancedSettings()
        {
            // On desktop the advanced caption is indented 110 units; on mobile it is not indented.
            this.stackCaption.Margin = IsMobile ? new Thickness(0, 0, 0, 0) : new Thickness(110, 0, 0, 0);
        }

        private void onSaveToAllValueWasChanged(bool saveToAllPlans)
        {
            // While saving to all plans, the advanced radio button is hidden, and Hidden keeps its
            // layout space, so nothing shifts; listeners are notified afterwards.
            this.radioButtonAdvancedSettings.Visibility = saveToAllPlans ? Visibility.Hidden : Visibility.Visible;
            if (saveToAllValueWasChanged != null)
                saveToAllValueWasChanged(saveToAllPlans);
        }

        private static void isQuickSettingsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var powerPlanControl = sender as PowerPlanControl;
            if (powerPlanControl == null)
                return;
            // Both branches set the same height of 520 and the same margin; only the mode label
            // text differs.
            bool mode = (bool)e.NewValue;

            if (mode)
            {
                powerPlanControl.labelMode.Content = Properties.Resources.QuickSettings;
                powerPlanControl.Height = 520;
                powerPlanControl.Margin = new Thickness(0, 20, 4, 0);
            }
            else
            {
                powerPlanControl.labelMode.Content = Properties.Resources.AdvancedSettings;
                powerPlanControl.Height = 520;
                powerPlanControl.Margin = new Thickness(0, 20, 4, 0);
            }
        }

        private void checkboxSaveToAll_Checked(object sender, RoutedEventArgs e)
        {
            onSaveToAllValueWasChanged(true);
        }

        private void checkboxSaveToAll_Unchecked(object sender, RoutedEventArgs e)
        {
            onSaveToAllValueWasChanged(false);
        }

        private void radioButtonQuickSettings_Click(object sender, RoutedEventArgs e)
        {
            // The caption moves at once, but the list contents change only if a listener answers
            // ChangeModeWasRequested.
            setCaptionPositionForQuickSettings();
            onChangeModeWasRequested(true);
        }

        private void radioButtonAdvancedSettings_Click(object sender, RoutedEventArgs e)
        {
            setCaptionPositionForAdvancedSettings();
            onChangeModeWasRequested(false);
        }

        private void expanderAdvancedSettings_Collapsed(object sender, RoutedEventArgs e)
        {
            // Each collapse undoes one expand, keeping the counter equal to the number of open
            // expanders.
            AdvancedSettingsExpanded--;
            UpdateIsPowerIconVisible();
        }

        private void expanderAdvancedSettings_Expanded(object sender, RoutedEventArgs e)
        {
            AdvancedSettingsExpanded++;
            UpdateIsPowerIconVisible();
        }
    }
}
