/*
 * A WPF user control hosted as a command-center plug-in that forwards keypad editing requests to
 * an application controller and mirrors the controller's modes and colors in its child views. On
 * Loaded, outside design mode, it finds its top window, builds the controller, subscribes to three
 * of its events and loads data. The public Assign and Edit methods then pass along the special key
 * and, for some actions, that window. Controller events are queued on the dispatcher and end in
 * refresh or refreshData, which reselect the current mode and recolor the LED map from the
 * controller's current mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GarriVel.CC_PlugIn;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Classes;
using GarriVel.Keypad.Tools.Classes;
using GarriVel.Keypad.Classes.Factories;
using System.Windows.Media;

namespace GarriVel.Keypad.Controls
{
	public partial class KeypadPluginControlClass : GarriVel.CC_PlugIn.CommandCenter_UserControl
	{
		#region Variables

		private ApplicationController appController;
        private Window parentWindow;

		#endregion

		#region Constructor

		public KeypadPluginControlClass()
		{
			initialize();
		}

		public KeypadPluginControlClass(ICommandCenterPlugIn plugIn)
		: base(plugIn)
		{
			initialize();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Each public method hands the key straight to the controller. Those that pass
		/// parentWindow use the value found on Loaded, which is null when the top ancestor is not a
		/// Window.
		/// </summary>
		public void AssignKeystroke(SpecialKeysData specialKey)
		{
            appController.AssignKeystroke(specialKey, parentWindow);
		}

		public void AssignNewMacro(SpecialKeysData specialKey)
		{
            appController.AssignNewMacro(specialKey, parentWindow);
        }

		public void EditMacro(SpecialKeysData specialKey)
		{
            appController.EditMacro(specialKey, parentWindow);
        }

		/// <summary>
		/// No window is passed here or in AssignFunction, because the caller already supplies the
		/// macro id, or the function name and virtual key.
		/// </summary>
		public void AssignMacro(SpecialKeysData specialKey, Guid id)
		{
			appController.AssignMacro(specialKey, id);
		}

		public void AssignFunction(SpecialKeysData specialKey, string name, byte functionVirtualKey)
		{
			appController.AssignFunction(specialKey, name, functionVirtualKey);
		}

		public void AssignShortcut(SpecialKeysData specialKey)
		{
            appController.AssignShortcut(specialKey, parentWindow);
        }

		public void AssignTextBlock(SpecialKeysData specialKey)
		{
            appController.AssignTextBlock(specialKey, parentWindow);
		}

		public void OpenMacroManager(SpecialKeysData specialKey)
		{
            appController.OpenMacroManager(specialKey, parentWindow);
        }

		public void UseDefault(SpecialKeysData specialKey)
		{
            appController.SetDefaultAction(specialKey);
        }

		public void SetDisabled(SpecialKeysData specialKey)
		{
            appController.DisableSpecialKey(specialKey);
        }

		#endregion

		#region Private

		/// <summary>
		/// refresh keeps the existing mode list and only recolors and reselects; refreshData first
		/// reloads the list from the controller through setModes.
		/// </summary>
		private void refresh()
		{
			macroKeys.RefreshColors();
            updateListModesSelectedIndex();
		}

        private void refreshData()
        {
            setModes();
            refresh();
        }

		private void initialize()
		{
            InitializeComponent();
		}

		private void loaded(object sender, RoutedEventArgs e)
		{
            // Returning here in the designer means no controller is built, so the public methods
            // have nothing to call.
            if (DesignModeDetectorClass.IsInDesignMode)
            {
                return;
            }

            initData();
		}

        private void initData()
        {
            // parentWindow and appController are set only when Loaded runs, because the top
            // ancestor is unknown while constructing; until then every public method meets a
            // null controller, and Close has nothing to close.
            parentWindow = Utils.GetTopAncestor(this) as Window;
            appController = ObjectFactory.NewApplicationControllerClass(this);
            // The handlers are attached before Load, so any of these events raised during loading
            // are already handled.
            appController.CurentModeColorChanged += new Action(appController_CurentModeColorChanged);
            appController.RefreshDataView += new Action(appControllerRefreshDataView);
            appController.RefreshView += new Action(appControllerRefreshView);

            appController.Load();
            // Called after Load so the list shows the modes that Load produced.
            setModes();
        }
		
		private void setModes()
		{
			macroKeys.SetModes(appController.Modes);
            updateListModesSelectedIndex();
		}

        private void updateListModesSelectedIndex()
        {
            // IndexOf gives -1 when the current mode is not in Modes.
            macroKeys.SelectModeFromIndex(appController.Modes.IndexOf(appController.CurrentMode));
            macroKeys.SetCurrentModeSpecialKeys(appController.CurrentModeSpecialKeys);

            // The mode color is parsed as a string, e.g. "#FF0000" becomes a red brush. A null
            // mode gives a transparent keypad, and an unparseable string throws from the
            // converter.
            SolidColorBrush lastKeypadColor = appController.CurrentMode != null ?
                (SolidColorBrush)new BrushConverter().ConvertFromInvariantString(appController.CurrentMode.Color) : Brushes.Transparent;

            keypadLedsMap.KeypadColor = lastKeypadColor;
        }

        private void refreshCurrentColor()
        {
            setModes();
        }

        private void selectNextMode()
        {
            appController.SelectNextMode();
        }

        #region events

        /// <summary>
        /// A control that never loaded has no controller and always allows closing; otherwise the
        /// controller decides, and force is not consulted.
        /// </summary>
        public override bool Close(bool force)
        {
            return appController == null || appController.Close();
        }

        /// <summary>
        /// BeginInvoke runs the refresh on the control's dispatcher thread without waiting, so
        /// these handlers can be raised from any thread.
        /// </summary>
        private void appController_CurentModeColorChanged()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(refreshCurrentColor));
        }

        private void appControllerRefreshView()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(refresh));
        }

        private void appControllerRefreshDataView()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(refreshData));
        }

        /// <summary>
        /// Mode switching is queued too, so it runs after the current input handling finishes.
        /// </summary>
        private void macroKeys_SelectNextModeRequested()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(selectNextMode));
        }

        /// <summary>
        /// Unlike the handlers above, these forward directly on the calling thread.
        /// </summary>
        private void macroKeys_OpenColorWheelRequested()
        {
            appController.ShowColorWheel();
        }

        private void macroKeys_ImportProfileRequested()
        {
            appController.ImportProfile();
        }

        private void macroKeys_ExportProfileRequested()
        {
            appController.ExportProfile();
        }

        private void macroKeys_SelectMode(ModeData mode)
        {
            appController.SelectMode(mode);
        }

        #endregion
        #endregion

        #region Handlers

        private void callHelp(object sender, RoutedEventArgs e)
        {
            appController.CallHelp();
        }
        #endregion
    }
}
