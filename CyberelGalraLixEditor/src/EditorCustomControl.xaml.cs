/*
 * Hosts the lighting-theme editor: it loads, creates, edits, saves, applies and closes themes, and
 * keeps the device list, zone LED map, zone and action panels, and visualization list in step with
 * the theme held by EditorManagement. At startup, initialize wires the child-control events and
 * picks the first theme; loaded then shows any tutorial and fills the panels for the current
 * device. Most user actions follow one path: change EditorManagement, reread model settings for
 * the selected device, rebuild the panels with initData and showModeTabAndButtons, then recompute
 * which menus and buttons are enabled. Events from the update monitor and the device repository
 * can arrive off the UI thread and are passed through the Dispatcher. The fields noApplyMode,
 * isPredefineTheme and shouldClose carry state between these steps and gate which controls are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Editor.Classes;
using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.ModelResources;
using GarriVel.GalraLix.Tools.Classes;
using GarriVel.CC_PlugIn;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.Tools;
using Action = GarriVel.GalraLix.Tools.Action;
using ApplicationSettings = GarriVel.GalraLix.Tools.ApplicationSettings;
using ObjectFactory = GarriVel.GalraLix.Tools.Classes.ObjectFactory;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = GarriVel.Tools.MsgBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using UserControl = System.Windows.Controls.UserControl;

namespace GarriVel.GalraLix.Editor
{
	public partial class EditorCustomControl : CommandCenter_UserControl
	{
		/// <summary>
		/// Upper bound on actions summed over every zone of a visualization; it is used only when
		/// EditorManagement.ActionsPerZoneAllowed is 0.
		/// </summary>
		private const int MAXIMUM_ACTIONS_PER_VISUALIZATION = 60;

		/// <summary>
		/// Raises update-system and quick-change notifications; its handlers below pass them to the
		/// UI thread with Dispatcher.Invoke.
		/// </summary>
		private readonly EditorEventManager updateEventManager = new EditorEventManager();
		private readonly QuickChangeNamedEvents quickChangeEventManager = new QuickChangeNamedEvents();
		private readonly ThemeOperations themeOperations = EditorObjectFactory.NewThemeOperations();
		private readonly TutorialOperations tutorialOperations = EditorObjectFactory.NewTutorialOperations();
		private readonly ControllerOperations controllerOperations = EditorObjectFactory.NewControllerOperations();
		private readonly PredifinedThemesRepository predefinedThemes = EditorObjectFactory.NewPredifinedThemesRepository();
		private Storyboard openAdvanced = new Storyboard();
		private Storyboard openBasic = new Storyboard();
		private VisualizationsController visualizationsController;
		/// <summary>
		/// Plays a timed preview of the current visualization on zoneLedMap; it is created in
		/// initialize as a PlayPreviewManager, and processTempoClick relies on that concrete type.
		/// </summary>
		private IPreviewManager _previewManager;
		/// <summary>
		/// When true, Apply stays disabled; it is set when the loaded theme refers to devices that
		/// are not connected, or when EditorManagement reports the theme as not valid.
		/// </summary>
		private bool noApplyMode;
		private UpdateAnimationWindow animationWindow;
		private GalraLixDeviceRepository deviceRepository;
		private string mainDeviceModel;
		private EditorManagement editorManagement;
		private ModelSettings modelSettings;
		/// <summary>
		/// Set during construction when lite mode meets an advanced theme that cannot be replaced;
		/// loaded then closes the control instead of showing it.
		/// </summary>
		private bool shouldClose;
		private BasicZoneController basicZoneController;
		/// <summary>
		/// Shows previews on the physical device through showPreviewInCurrentDevice; it is distinct
		/// from _previewManager, which plays on the on-screen map.
		/// </summary>
		private PreviewManager previewManager;
		/// <summary>
		/// True for themes whose file name ends in ".apt"; such themes are opened read-only, with
		/// add, delete and edit paths disabled.
		/// </summary>
		private bool isPredefineTheme;
		private MenuItem openedPredefinedThemeMenuItem;
		/// <summary>
		/// Records that a quick-change active-theme event arrived, so the theme can be reloaded
		/// when the control next becomes visible.
		/// </summary>
		private bool quickChangeActiveThemeSetEventArrived;

		#region public

		/// <summary>
		/// Visible only in full UI mode; setCorrectLanguage uses it to leave the Apply and Cancel
		/// captions empty in other modes.
		/// </summary>
		public Visibility UITextVisibility => CommandCenter.Tools.Classes.UIModeServiceProvider.IsFullMode ? Visibility.Visible : Visibility.Hidden;

		/// <summary>
		/// When true, device add and remove notifications from the repository are ignored.
		/// </summary>
		public bool S3Mode { get; set; }

		#endregion

		/// <summary>
		/// Parameterless constructor; all setup is done in initialize.
		/// </summary>
		public EditorCustomControl()
		{
			initialize();
		}

		/// <summary>
		/// Passes the plug-in host to the base control before running the same setup.
		/// </summary>
		public EditorCustomControl(ICommandCenterPlugIn plugIn) : base(plugIn)
		{
			initialize();
		}

		/// <summary>
		/// The design-mode check keeps the designer from touching devices. When construction set
		/// shouldClose, the theme is closed without a question and the host is told to close. A
		/// tutorial the user aborts stops the rest of the load, so the panels are not filled in
		/// that case.
		/// </summary>
		private void loaded(object sender, RoutedEventArgs e)
		{
			if (ApplicationSettings.IsInDesignMode) return;
			if (shouldClose)
			{
				closeThemeAndDisposeClasses(false, true);
				Closing();
				return;
			}

			if (!launchTutorial(true)) return;
			initData(devices.CurrentDevice);
			initPreviewManager();
		}

		/// <summary>
		/// Quick-change events are disabled while the editor is visible and enabled while it is
		/// hidden. A pending active-theme event is handled only when the control becomes visible,
		/// and the flag is cleared on every visibility change, including a change to hidden.
		/// </summary>
		private void isVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			updateQuickChangeController();
			if (IsVisible && quickChangeActiveThemeSetEventArrived) loadThemeOnQuickChangeActiveThemeSet();
			quickChangeActiveThemeSetEventArrived = false;
		}

		/// <summary>
		/// Updates the zone panels for the chosen visualization; adding an application is blocked
		/// for predefined themes, and only Application-type visualizations can be deleted. A null
		/// visualization clears the panels and disables both buttons.
		/// </summary>
		private void visualizations_CurrentVisualizationChanged(Visualization currentVisualization)
		{
			editorManagement.SetCurrentVisualization(currentVisualization);
			if (editorManagement.CurrentVisualization != null)
			{
				zoneActions.InitData(editorManagement.CurrentVisualization.Zones, editorManagement.ThemeTempo);
				zoneLedMap.InitData(editorManagement.CurrentVisualization.Zones);
				buttonAddApplication.IsEnabled = !isPredefineTheme;
				buttonDeleteApplication.IsEnabled = editorManagement.CurrentVisualization.Type == VisualizationType.Application;
			}
			else
			{
				zoneActions.ClearData();
				zoneLedMap.InitData(null);
				buttonAddApplication.IsEnabled = false;
				buttonDeleteApplication.IsEnabled = false;
			}
		}

		private void menuNew_Click(object sender, ExecutedRoutedEventArgs e)
		{
			newTheme();
		}

		private void menuOpen_Click(object sender, ExecutedRoutedEventArgs e)
		{
			openTheme();
		}

		/// <summary>
		/// In basic mode Save applies the theme, which also saves it; only advanced themes are
		/// saved without being applied.
		/// </summary>
		private void menuSave_Click(object sender, ExecutedRoutedEventArgs e)
		{
			if (isWorkingWithAnAdvancedTheme()) saveTheme();
			else applyTheme();
		}

		private void menuSaveAs_Click(object sender, ExecutedRoutedEventArgs e)
		{
			saveThemeAs();
		}

		private void menuApply_Click(object sender, ExecutedRoutedEventArgs e)
		{
			applyTheme();
		}

		private void menuClose_Click(object sender, ExecutedRoutedEventArgs e)
		{
			closeTheme(true, false);
		}

		/// <summary>
		/// Close(false) asks about unsaved changes; Closing is called only when the theme really
		/// closed.
		/// </summary>
		private void menuExit_Click(object sender, ExecutedRoutedEventArgs e)
		{
			if (Close(false)) Closing();
		}
		
		private void menuShowTutorials_Click(object sender, ExecutedRoutedEventArgs e)
		{
			launchTutorial(false);
		}

		private void menuTempo_Click(object sender, ExecutedRoutedEventArgs e)
		{
			processTempoClick();
		}

		private void menuContent_Click(object sender, ExecutedRoutedEventArgs e)
		{
			showHelp();
		}

		void zoneActions_ZoneColorChanged(string zoneName, Color newColor)
		{
			zoneLedMap.PaintZone(editorManagement.CurrentVisualization, zoneName, newColor);
		}

		/// <summary>
		/// Maps a clicked LED group to its zone and ignores clicks outside any zone. An open keypad
		/// colour filter is removed first, then the zone is selected in the advanced list or the
		/// basic controller, depending on the theme mode.
		/// </summary>
		void zoneLedMap_GroupClicked(string groupID)
		{
			var selectedZone = editorManagement.CurrentVisualization.Zones.GetZoneFromGroupName(groupID);
			if (selectedZone == null) return;
			if (actionColorControl.IsShowingKeypad) actionColorControl.RemoveColorFilter();
			if (isWorkingWithAnAdvancedTheme()) zoneActions.SelectZone(selectedZone);
			else basicZoneController.SelectZone(selectedZone);
		}

		void zoneLedMap_IndependendtLedClicked()
		{
			actionColorControl.SetKeypadData();
		}

		/// <summary>
		/// After a rename the LED groups are rebuilt, so the renamed zone has to be selected again
		/// on the map.
		/// </summary>
		private void zoneActions_ZoneNameChanged()
		{
			zoneLedMap.ResetZoneGroups();

			var selectedZones = new List<string>();
			selectedZones.Add(zoneActions.SelectedZone.Name);
			zoneLedMap.SelectZone(selectedZones);
		}

		void zoneActions_SelectedZoneChanged(string zoneName)
		{
			var selectedZones = new List<string>();
			selectedZones.Add(zoneName);
			zoneLedMap.SelectZone(selectedZones);
			refreshActionButtonsStatus(zoneName);
		}

		private void zoneActions_SelectedZoneActionsChanged(string zoneName)
		{
			refreshActionButtonsStatus(zoneName);
		}

		/// <summary>
		/// Runs only when the advanced check box is exactly false; both true and an indeterminate
		/// null return early.
		/// </summary>
		private void zoneControl_SelectedZoneChanged(List<string> zoneNames)
		{
			if (checkBoxAdvancedSettings.IsChecked != false) return;
			processBasicSelectedZoneChange(zoneNames);
		}

		private void actionColorControl_ActionDataChanged(Action action)
		{
			processActionDataChanged(action);
		}

		private void actionColorControl_KeypadColorChanged(string bank, string color, bool isFirstBank)
		{
			processKeypadColorChanged(bank, color, isFirstBank);
		}

		/// <summary>
		/// Handler for EditorManagement.ModifiedChanged; it applies the same Cancel, Save and Apply
		/// rules as refreshMenuItemsAndButtonsIsEnabledState. For example, an unmodified theme that
		/// is already active leaves Apply disabled.
		/// </summary>
		private void modifiedChanged()
		{
			buttonCancel.IsEnabled = editorManagement.IsThemeLoaded && editorManagement.Modified;
			menuSave.IsEnabled = editorManagement.IsThemeLoaded && (editorManagement.Modified || editorManagement.IsNewTheme);
			buttonApply.IsEnabled = menuApply.IsEnabled = editorManagement.IsThemeLoaded
				&& (editorManagement.Modified || !editorManagement.IsActiveTheme(editorManagement.ThemeFullName))
				&& !noApplyMode;
		}

		private void buttonPreview_Click(object sender, RoutedEventArgs e)
		{
			doPreview();
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			cancelChanges();
		}

		/// <summary>
		/// Restores the cursor, controls and button states that prepareButtonsAndMenuForPreview
		/// changed, and reselects the zone, because the preview repaints the map.
		/// </summary>
		private void previewManager_PreviewDone()
		{
			Cursor = Cursors.Arrow;
			isEnabledControls(true);
			refreshMenuItemsAndButtonsIsEnabledState();
			zoneLedMap.ResetZoneGroups();
			var selectedZones = new List<string>();
			selectedZones.Add(zoneActions.SelectedZone.Name);
			zoneLedMap.SelectZone(selectedZones);
		}

		/// <summary>
		/// Escape stops a running map preview and is ignored otherwise.
		/// </summary>
		private void keyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape && _previewManager.IsBusy)
			{
				_previewManager.AbortPreview();
			}
		}

		private void buttonAddApplication_Click(object sender, RoutedEventArgs e)
		{
			visualizationsController.AddVisualization(devices.CurrentDevice);
		}

		private void buttonDeleteApplication_Click(object sender, RoutedEventArgs e)
		{
			visualizationsController.DeleteVisualization();
		}

		private void buttonAddAction_Click(object sender, RoutedEventArgs e)
		{
			zoneActions.AddAction();
		}

		private void buttonDeleteAction_Click(object sender, RoutedEventArgs e)
		{
			zoneActions.DeleteAction(showMsg: true);
		}

		private void buttonDeleteApplication_ToolTipOpening(object sender, ToolTipEventArgs e)
		{
			setTooltip(sender as Button, Properties.Resources.RemoveApplication, Properties.Resources.RemoveApplicationDisabled);
		}

		private void buttonAddAction_ToolTipOpening(object sender, ToolTipEventArgs e)
		{
			setTooltip(sender as Button, Properties.Resources.AddAction, Properties.Resources.AddActionDisabled);
		}

		private void buttonDeleteAction_ToolTipOpening(object sender, ToolTipEventArgs e)
		{
			setTooltip(sender as Button, Properties.Resources.RemoveAction, Properties.Resources.RemoveActionDisabled);
		}

		/// <summary>
		/// Update notifications can come from outside the UI thread, so the window work is run
		/// synchronously on the control's dispatcher.
		/// </summary>
		void updateEventManager_UpdateSystemStartedArrived(object sender, EventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new ThemeModifiedChangedEventHandler(showWindowUpdating));
		}
		private void eventManager_UpdateSystemEndedArrived(object sender, EventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new ThemeModifiedChangedEventHandler(closeWindowUpdating));
		}
		private void eventManager_UpdateControllerLoadedArrived(object sender, EventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new ThemeModifiedChangedEventHandler(updateQuickChangeController));
		}

		/// <summary>
		/// Only records the event here; isVisibleChanged acts on it when the editor is shown.
		/// </summary>
		private void eventManager_UpdateQuickChangeActiveThemeSetArrived(object sender, EventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new ThemeModifiedChangedEventHandler(() =>
			{
				quickChangeActiveThemeSetEventArrived = true;
			}));
		}
		private void themeNameChanged()
		{
			labelTheme.Content = System.IO.Path.GetFileName(editorManagement.ThemeFullName);
		}

		void zonePPSColorsChanged(Color color1, Color color2)
		{
			editorManagement.SetPowerStatusColors(color1, color2);
		}

		void devices_SyncChanged(bool sync)
		{
			visualizationsController.SetSyncMode(sync);
		}

		private void devices_DeviceSelectedChanged(string model)
		{
			processDeviceSelectedChanged(model);
		}

		/// <summary>
		/// Repository changes are passed to the UI thread; in S3Mode they are dropped.
		/// </summary>
		private void deviceRepository_DevicesChanged()
		{
			if (S3Mode) return;
			Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(processDeviceRepositoryDevicesChanged));
		}

		/// <summary>
		/// Turns the input area and the device selector on or off together, as requested by the
		/// zone actions panel.
		/// </summary>
		void zoneActions_EnabledStateChangeRequested(bool enabled)
		{
			gridInputControlsMinZOrder.IsEnabled = enabled;
			// The colour picker that asked for it stays enabled beside the devices.
			devices.IsEnabled = enabled;
		}

		private void checkBoxAdvancedSettings_Checked(object sender, RoutedEventArgs e)
		{
			setThemeMode(WorkingMode.Advanced);
		}

		private void checkBoxAdvancedSettings_Unchecked(object sender, RoutedEventArgs e)
		{
			setThemeMode(WorkingMode.Basic);
		}

		private void predefinedThemes_Click(object sender, RoutedEventArgs e)
		{
			processPredefinedThemesClick(sender as MenuItem);
		}

		#region private
		/// <summary>
		/// The order matters here. The device repository must exist before EditorManagement is
		/// built on it, and design mode stops once the core objects exist. Event wiring, which
		/// includes starting the update monitor, comes before setInitialTheme so the panels receive
		/// the opened theme. _previewManager is created after the theme is loaded so that it uses
		/// the theme's tempo.
		/// </summary>
		private void initialize()
		{
			InitializeComponent();
			initializeDevices();
			editorManagement = new EditorManagement(deviceRepository);
			modelSettings = new ModelSettings(mainDeviceModel);
			if (ApplicationSettings.IsInDesignMode) return;
			editorManagement.ModifiedChanged += modifiedChanged;
			editorManagement.ThemeNameChanged += themeNameChanged;
			customInitializeComponent();
			initializeMenuCommands();
			setInitialTheme();
			refreshMenuItemsAndButtonsIsEnabledState();
			setCorrectLanguage();
			runController();
			initAnimations();
			_previewManager = new PlayPreviewManager(zoneLedMap, getTimerInterval(editorManagement.ThemeTempo));
			_previewManager.PreviewDone += previewManager_PreviewDone;
			ToolTipService.SetShowOnDisabled(buttonDeleteApplication, true);
			ToolTipService.SetShowOnDisabled(buttonAddAction, true);
			ToolTipService.SetShowOnDisabled(buttonDeleteAction, true);
		}

		/// <summary>
		/// Loads the mode storyboards from resources and sets the action panel and tab to match the
		/// theme mode; the tab index is the WorkingMode value cast to int.
		/// </summary>
		private void initAnimations()
		{
			openAdvanced = (Storyboard)FindResource("openAdvanced");
			openBasic = (Storyboard)FindResource("openBasic");
			actionColorControl.Mode = editorManagement.ThemeMode;
			actionColorControl.Visibility = editorManagement.ThemeMode == WorkingMode.Advanced ? Visibility.Hidden : Visibility.Visible;
			tabControlMode.SelectedIndex = (int) editorManagement.ThemeMode;
		}

		/// <summary>
		/// A tempo of 0 means unset and maps to a 200 interval; any other value, such as 150, is
		/// used as is.
		/// </summary>
		private int getTimerInterval(int tempo)
		{
			return tempo == 0 ? 200 : tempo;
		}

		/// <summary>
		/// Opens the theme named on the command line, or the active theme when none is given, and
		/// returns at once if a theme is already loaded.
		/// </summary>
		private void setInitialTheme()
		{
			devices.Mode = WorkingMode.Basic;
			if (editorManagement.IsThemeLoaded) return;
			var themeNameFromCommandLine = (string) Application.Current.Properties["ThemeNameFromCommandLine"];
			var result = string.IsNullOrEmpty(themeNameFromCommandLine)
				? editorManagement.OpenActiveTheme(themeOperations.ShouldShowMessage())
				: editorManagement.OpenTheme(themeNameFromCommandLine, themeOperations.ShouldShowMessage());

			// A new theme, here or below, starts from the connected devices and the main one's model.
			initDeviceData(DevicesPresenceStatus.Connected);
			// In lite mode an advanced theme is swapped for a new theme or marks the control to
			// close, so the rest of the setup is skipped.
			if (isLiteModeWithAdvancedTheme(editorManagement.ThemeFullName)) return;
			// A missing active-theme file leaves nothing to sync, so the device list is synced
			// only for other results.
			if (result != LoadingThemeResult.ActiveThemeFileNotFound)
			{
				initDevicesFromSystemAndSyncWithTheme();
				devices.Mode = editorManagement.ThemeMode;
			}

			modelSettings.ReadModelDataFor(mainDeviceModel);

			// With no active-theme file, a new basic theme is created; otherwise Apply is blocked
			// when the theme refers to devices that are not connected.
			if (result == LoadingThemeResult.ActiveThemeFileNotFound)
			{
				newTheme();
			}
			else
			{
				noApplyMode = result == LoadingThemeResult.NotConnectedDeviceDataInThemeFile;
				actionColorControl.RefreshLayout(mainDeviceModel);
			}
			checkBoxAdvancedSettings.IsChecked = isWorkingWithAnAdvancedTheme();
			zoneLedMap.InitModel(mainDeviceModel);
			showModeTabAndButtons();

			// Predefined themes are recognised only by their ".apt" extension.
			isPredefineTheme = editorManagement.ThemeFullName.EndsWith(".apt");
			if (isPredefineTheme) prepareOptionsForPredefinedThemes();
		}

		/// <summary>
		/// Marks each device stored in the theme in the selector, takes the main model from the
		/// devices present there, and hands the repository back to EditorManagement.
		/// </summary>
		private void syncDevicesListWithTheme()
		{
			foreach (var device in editorManagement.GetDevices())
			{
				devices.SetDeviceAsPresentInTheme(device);
			}
			mainDeviceModel = devices.GetDominatDevicePresentInTheme();
			editorManagement.SetDevices(deviceRepository);
		}

		/// <summary>
		/// Removing the handler before adding it keeps a single subscription if this runs more than
		/// once.
		/// </summary>
		private void initializeDevices()
		{
			deviceRepository = ObjectFactory.NewGalraLixDeviceRepository();
			deviceRepository.DevicesAddedRemoved -= deviceRepository_DevicesChanged;
			deviceRepository.DevicesAddedRemoved += deviceRepository_DevicesChanged;
		}

		/// <summary>
		/// A loaded, saved theme lists only the devices that are plugged in; with no theme or a new
		/// theme, every known device is listed. The main model falls back to the Unsupported name
		/// when the repository has no main device. Unsupported models are always marked NotPresent,
		/// whatever status is passed in. The selection handler is detached while the list is
		/// replaced, so filling it does not run processDeviceSelectedChanged.
		/// </summary>
		private void initDeviceData(DevicesPresenceStatus presenceStatus)
		{
			List<GalraLixCapableDevice> list = editorManagement.IsThemeLoaded && !editorManagement.IsNewTheme ? getConnectedDevices() : deviceRepository.AllDevices;
			mainDeviceModel = deviceRepository.MainDevice == null ? DeviceModels.Unsupported.ToString() : deviceRepository.MainDevice.Model;
			var myDevices = new Devices();
			foreach (GalraLixCapableDevice newData in list)
			{
				var image = ThumbReader.GetThumbImage(newData.Model);
				var supported = ModelValidator.IsSupported(newData.Model);
				myDevices.Add(new Device(newData.Description, newData.DeviceType, newData.ProductId, newData.Model, "", 0, image, supported ? presenceStatus : DevicesPresenceStatus.NotPresent));
			}
			devices.DeviceSelectedChanged -= devices_DeviceSelectedChanged;
			devices.SetData(myDevices);
			devices.DeviceSelectedChanged += devices_DeviceSelectedChanged;
		}

		private List<GalraLixCapableDevice> getConnectedDevices()
		{
			return deviceRepository.AllDevices.FindAll(device => device.IsPresent);
		}

		private void runController()
		{
			controllerOperations.RunController();
		}

		/// <summary>
		/// Shows the tutorial the operations object picks, if any; checkRegister is passed through
		/// to it. The result is false when the user aborted the tutorial.
		/// </summary>
		private bool launchTutorial(bool checkRegister)
		{
			var tutorialName = tutorialOperations.GetTutorialName(checkRegister, this);
			if (!string.IsNullOrEmpty(tutorialName)) showTutorial(tutorialName);
			return !tutorialOperations.Aborted;
		}

		private void showTutorial(object tutorialName)
		{
			var tutorialLauncher = new TutorialLauncher
			{
				ParentWindow = Utils.GetTopAncestor(this) as Window,
				Model = mainDeviceModel
			};
			tutorialLauncher.Show(tutorialName.ToString());
		}

		/// <summary>
		/// Advanced mode hides the basic action colour panel and plays the advanced storyboard;
		/// basic mode shows the panel, plays the basic storyboard and fills the basic zone
		/// controller when a visualization exists.
		/// </summary>
		private void showModeTabAndButtons()
		{
			if (isWorkingWithAnAdvancedTheme())
			{
				actionColorControl.Mode = WorkingMode.Advanced;
				actionColorControl.Visibility = Visibility.Hidden;
				openAdvanced.Begin(this, true);
			}
			else
			{
				actionColorControl.Mode = WorkingMode.Basic;
				actionColorControl.Visibility = Visibility.Visible;
				openBasic.Begin(this, true);
				if (editorManagement.CurrentVisualization != null) basicZoneController.InitData(editorManagement.CurrentVisualization.Zones, devices.CurrentDevice);
			}

			refreshPreviewButtonState();
		}

		/// <summary>
		/// Preview is shown only for advanced themes on models that support preview; otherwise it
		/// is collapsed, not just disabled.
		/// </summary>
		private void refreshPreviewButtonState()
		{
			buttonPreview.Content = Properties.Resources.Preview.ToUpper();
			buttonPreview.Visibility = isWorkingWithAnAdvancedTheme() && modelSettings.SupportPreview ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Creates the controllers over the XAML controls and subscribes to every child-control
		/// event. It starts the update monitor, which closeThemeAndDisposeClasses stops. The basic
		/// and advanced zone panels share zonePPSColorsChanged, so either one updates the
		/// power-status colours.
		/// </summary>
		private void customInitializeComponent()
		{
			visualizationsController = new VisualizationsController(visualizationsControl, editorManagement);
			zoneActions.ZoneColorChanged += zoneActions_ZoneColorChanged;
			zoneActions.ZoneNameChanged += zoneActions_ZoneNameChanged;
			zoneActions.SelectedZoneChanged += zoneActions_SelectedZoneChanged;
			zoneActions.SelectedZoneActionsChanged += zoneActions_SelectedZoneActionsChanged;
			zoneActions.PPSColorsChanged += zonePPSColorsChanged;
			zoneActions.EnabledStateChangeRequested += zoneActions_EnabledStateChangeRequested;
			zoneActions.ActionControl = actionColorControl;
			basicZoneController = new BasicZoneController(zoneControl);
			zoneControl.SelectedZoneChanged += zoneControl_SelectedZoneChanged;
			zoneControl.PPSColorsChanged += zonePPSColorsChanged;
			actionColorControl.DataChanged += actionColorControl_ActionDataChanged;
			actionColorControl.KeypadColorChanged += actionColorControl_KeypadColorChanged;
			visualizationsControl.CurrentVisualizationChanged += visualizations_CurrentVisualizationChanged;
			zoneLedMap.GroupClicked += zoneLedMap_GroupClicked;
			zoneLedMap.IndependendtLedClicked += zoneLedMap_IndependendtLedClicked;
			updateEventManager.UpdateSystemStartedArrived += updateEventManager_UpdateSystemStartedArrived;
			updateEventManager.UpdateSystemEndedArrived += eventManager_UpdateSystemEndedArrived;
			updateEventManager.UpdateControllerLoadedArrived += eventManager_UpdateControllerLoadedArrived;
			updateEventManager.UpdateQuickChangeActiveThemeSetArrived += eventManager_UpdateQuickChangeActiveThemeSetArrived;
			updateEventManager.StartMonitoring();
			devices.SyncChanged += devices_SyncChanged;
			actionColorControl.Margin = new Thickness(527, 280, 0, 0);
		}

		/// <summary>
		/// Enables or disables the editing panels together; menus and buttons are handled
		/// separately in refreshMenuItemsAndButtonsIsEnabledState.
		/// </summary>
		private void isEnabledControls(bool enabled)
		{
			visualizationsControl.IsEnabled = enabled;
			zoneActions.IsEnabled = enabled;
			actionColorControl.IsEnabled = enabled;
			zoneLedMap.IsEnabled = enabled;
			checkBoxAdvancedSettings.IsEnabled = enabled;
		}

		/// <summary>
		/// Apply is always set up; lite mode stops there, so the full Theme, Edit and Help menus
		/// and the predefined-themes menu exist only in full mode.
		/// </summary>
		private void initializeMenuCommands()
		{
			setLiteActions();
			if (CommandCenter.Tools.Classes.UIModeServiceProvider.IsLiteMode) return;
			setFullMenu();
			loadPredefinedThemesMenu();
		}

		private void setLiteActions()
		{
			var text = $"{Properties.Resources.Apply}";
			addMenuCommand(text, menuApply, menuApply_Click, null);
			bindMenuCommandWithButton(menuApply, buttonApply);
		}

		private void setFullMenu()
		{
			var text = $"_{Properties.Resources.ThemeMenu}";
			menuTheme.Header = text.ToUpper();
			text = $"_{Properties.Resources.NewThemeMenu}";
			var hotKey = new KeyGesture(Key.N, ModifierKeys.Control);
			addMenuCommand(text, menuNew, menuNew_Click, hotKey);
			text = $"_{Properties.Resources.OpenThemeMenu}";
			hotKey = new KeyGesture(Key.O, ModifierKeys.Control);
			addMenuCommand(text, menuOpen, menuOpen_Click, hotKey);
			text = $"_{Properties.Resources.SaveThemeMenu}";
			hotKey = new KeyGesture(Key.S, ModifierKeys.Control);
			addMenuCommand(text, menuSave, menuSave_Click, hotKey);
			text = $"{Properties.Resources.SaveAs}";
			hotKey = null;
			addMenuCommand(text, menuSaveAs, menuSaveAs_Click, hotKey);
			text = $"_{Properties.Resources.CloseThemeMenu}";
			hotKey = new KeyGesture(Key.F4, ModifierKeys.Control);
			addMenuCommand(text, menuClose, menuClose_Click, hotKey);
			text = $"_{Properties.Resources.Exit}";
			hotKey = null;
			addMenuCommand(text, menuExit, menuExit_Click, hotKey);

			text = $"_{Properties.Resources.Edit}";
			menuEdit.Header = text.ToUpper();
			text = $"{Properties.Resources.ThemeTempo}";
			addMenuCommand(text, menuTempo, menuTempo_Click, hotKey);

			text = $"_{Properties.Resources.HelpMenu}";
			menuHelp.Header = text.ToUpper();
			text = $"_{Properties.Resources.ContentsMenu}";
			hotKey = new KeyGesture(Key.F1, ModifierKeys.None);
			addMenuCommand(text, menuContent, menuContent_Click, hotKey);
			bindMenuCommandWithButton(menuContent, buttonHelp);
			text = $"{Properties.Resources.ShowTutorials}";
			hotKey = null;
			addMenuCommand(text, menuShowTutorials, menuShowTutorials_Click, hotKey);
		}

		/// <summary>
		/// The menu stays collapsed when the repository has no themes. Each item shows the theme
		/// key and keeps the theme value in Tag, which processPredefinedThemesClick opens as a
		/// path.
		/// </summary>
		private void loadPredefinedThemesMenu()
		{
			menuPredefinedThemes.Items.Clear();
			menuPredefinedThemes.Visibility = Visibility.Collapsed;
			if (predefinedThemes.Themes.Count == 0) return;
			menuPredefinedThemes.Header = $"_{Properties.Resources.PredefinedThemesMenu}";
			menuPredefinedThemes.Visibility = Visibility.Visible;
			foreach (var menuItem in predefinedThemes.Themes.Select(theme => new MenuItem { Header = theme.Key, Tag = theme.Value }))
			{
				menuItem.Click += predefinedThemes_Click;
				menuPredefinedThemes.Items.Add(menuItem);
			}
		}

		/// <summary>
		/// Each menu gets its own RoutedUICommand with an optional shortcut. The handler is
		/// registered as a class command binding on EditorCustomControl, so the command works
		/// anywhere inside the control.
		/// </summary>
		private void addMenuCommand(string text, MenuItem menuAffected, ExecutedRoutedEventHandler eventHandler, KeyGesture hotKey)
		{
			var executed = new RoutedUICommand();
			if (hotKey != null) executed.InputGestures.Add(hotKey);
			menuAffected.Command = executed;
			menuAffected.Header = text;
			var commandBinding = new CommandBinding(executed, eventHandler);
			CommandManager.RegisterClassCommandBinding(typeof(EditorCustomControl), commandBinding);
		}

		/// <summary>
		/// The button reuses the menu's command, so clicking it runs the same class-level handler,
		/// and its enabled state follows that command.
		/// </summary>
		private void bindMenuCommandWithButton(MenuItem menu, Button button)
		{
			button.Command = menu.Command;
			button.CommandBindings.AddRange(menu.CommandBindings);
		}

		/// <summary>
		/// Rereads the model settings when the selected device differs from the main model.
		/// Creating a new theme stops if the user cancels closing the current one.
		/// </summary>
		private void newTheme()
		{
			var oldDevice = devices.CurrentDevice;
			var newDevice = oldDevice != mainDeviceModel;
			if (newDevice) modelSettings.ReadModelDataFor(mainDeviceModel);

			var canCreateNewTheme = true;
			if (editorManagement.IsThemeLoaded) canCreateNewTheme = closeTheme(showQuestion: true, force: false);
			if (!canCreateNewTheme) return;
			newThemeSteps(WorkingMode.Basic, modelSettings.DefaultTempo);
		}

		/// <summary>
		/// Starts with the connected devices and the main device selected before EditorManagement
		/// creates the theme, so the new theme records them. The controls are enabled only if
		/// creation succeeded. Advanced settings are then unchecked, because every new theme here
		/// starts in basic mode.
		/// </summary>
		private void newThemeSteps(WorkingMode mode, int tempo)
		{
			initDeviceData(DevicesPresenceStatus.Connected);
			selectMainDevice();

			isEnabledControls(editorManagement.CreateNewTheme(mode, tempo));
			// The main device was selected while the theme had no name yet; Apply follows the new theme.
			noApplyMode = !editorManagement.IsValidTheme(editorManagement.ThemeFullName);
			refreshMenuItemsAndButtonsIsEnabledState();
			editorManagement.UpdateDevicesInTheme(devices.DeviceList);
			modelSettings.ReadModelDataFor(devices.CurrentDevice);
			actionColorControl.RefreshLayout(devices.CurrentDevice);
			devices.Mode = mode;
			checkBoxAdvancedSettings.IsChecked = false;
			initData(devices.CurrentDevice);
			showModeTabAndButtons();
		}

		/// <summary>
		/// The current theme must close first; if the user cancels, nothing is opened. Only the two
		/// results that carry device data rebuild the device list and panels; the other results
		/// leave them unchanged. Any exception is shown in a message box, and the menus are still
		/// refreshed afterwards.
		/// </summary>
		public void OpenTheme(string themeName)
		{
			try
			{
				if (closeTheme(showQuestion: true, force: false))
				{
					var result = editorManagement.OpenTheme(themeName, themeOperations.ShouldShowMessage());
					// This returns from the whole method, so the refresh and predefined-theme
					// steps at the end are skipped in this case.
					if (isLiteModeWithAdvancedTheme(themeName)) return;

					switch (result)
					{
						case LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile:
						case LoadingThemeResult.NotConnectedDeviceDataInThemeFile:
							initDevicesFromSystemAndSyncWithTheme();
							modelSettings.ReadModelDataFor(devices.CurrentDevice);
							isEnabledControls(true);
							showModeTabAndButtons();
							actionColorControl.RefreshLayout(devices.CurrentDevice);
							initData(devices.CurrentDevice);
							noApplyMode = result == LoadingThemeResult.NotConnectedDeviceDataInThemeFile;
							zoneLedMap.InitModel(devices.CurrentDevice);
							devices.Mode = editorManagement.ThemeMode;
							break;
						case LoadingThemeResult.ThereAreNoDeviceDataInThemeFile:
							break;
						case LoadingThemeResult.ActiveThemeFileNotFound:
							break;
						case LoadingThemeResult.UnknownDefaultThemeFile:
							break;
					}
					checkBoxAdvancedSettings.IsChecked = isWorkingWithAnAdvancedTheme();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ApplicationSettings.ProductName.ToUpper(), ex.Message);
			}
			refreshMenuItemsAndButtonsIsEnabledState();
			// Predefined themes are detected by extension and switched to read-only only when the
			// open actually loaded a theme.
			if (editorManagement.IsThemeLoaded && themeName.EndsWith(".apt")) prepareOptionsForPredefinedThemes();
		}

		/// <summary>
		/// In lite mode advanced themes cannot be edited. With no name, or when the theme is the
		/// active one, a new theme replaces it; otherwise shouldClose is set so loaded closes the
		/// control. Both paths return true so callers stop their own setup.
		/// </summary>
		private bool isLiteModeWithAdvancedTheme(string themeName)
		{
			if (CommandCenter.Tools.Classes.UIModeServiceProvider.IsLiteMode && isWorkingWithAnAdvancedTheme())
			{
				if (string.IsNullOrEmpty(themeName) || editorManagement.IsActiveTheme(themeName)) newTheme();
				else shouldClose = true;
				return true;
			}
			return false;
		}

		private bool isWorkingWithAnAdvancedTheme()
		{
			return editorManagement.ThemeMode == WorkingMode.Advanced;
		}

		private void openTheme()
		{
			var newFile = themeOperations.GetThemeFullPath(this);
			if (string.IsNullOrEmpty(newFile)) return;
			OpenTheme(newFile);
		}

		/// <summary>
		/// Selects the theme's Generic visualization for the model. The map is cleared before its
		/// model changes and then filled with that visualization's zones. Keypad models get the
		/// first bank colour, or black when there is no visualization. Unsupported models clear the
		/// visualization list and the zone actions.
		/// </summary>
		private void initData(string modelDevice)
		{
			editorManagement.SetCurrentVisualization(modelDevice, VisualizationType.Generic);
			zoneLedMap.InitData(null);
			zoneLedMap.InitModel(modelDevice);
			zoneLedMap.InitData(editorManagement.CurrentVisualization != null ? editorManagement.CurrentVisualization.Zones : null);
			if (modelSettings.SupportKeypad) zoneLedMap.PaintIndependentLed(editorManagement.CurrentVisualization != null ? getColorForFistBank() : Colors.Black, forceSet: true);
			if (visualizationsController != null)
			{
				if (ModelValidator.IsSupported(modelDevice)) visualizationsController.InitData(modelDevice);
				else
				{
					visualizationsController.Clear();
					zoneActions.ClearData();
				}
			}
			basicZoneController.InitData(editorManagement.CurrentVisualization != null ? editorManagement.CurrentVisualization.Zones : null, devices.CurrentDevice);
		}

		/// <summary>
		/// Returns the colour of the first keypad bank read from storage, or Transparent when the
		/// list is null or empty.
		/// </summary>
		private Color getColorForFistBank()
		{
			var bankDataListReaderClass = new BankDataListReaderClass();
			var bankDataList = bankDataListReaderClass.Read();
			return bankDataList != null && bankDataList.Count > 0 ? bankDataList[0].Color.Color : Colors.Transparent;
		}

		/// <summary>
		/// Does nothing for an unmodified saved theme and returns false. A new theme goes through
		/// Save As. In basic mode a successful save reloads the visualization list. An info message
		/// is shown when the saved theme is the active one and the controller is not running.
		/// </summary>
		private bool saveTheme()
		{
			var isSaved = false;
			if (editorManagement.Modified || editorManagement.IsNewTheme)
			{
				if (!editorManagement.IsNewTheme)
				{
					var themeFullName = editorManagement.ThemeFullName;
					var themeName = editorManagement.ThemeName;
					if (editorManagement.SaveTheme(themeFullName, themeName, themeOperations.ShouldShowMessage()))
					{
						if (!isWorkingWithAnAdvancedTheme()) visualizationsController.InitData(devices.CurrentDevice);
						isSaved = true;
						if (editorManagement.IsActiveTheme(editorManagement.ThemeFullName) && !controllerOperations.IsControllerRunning() && themeOperations.ShouldShowMessage()) MessageBox.Show(ApplicationSettings.ProductName.ToUpper(), Properties.Resources.SystemNotAffectedInfo, MsgBoxIcon.Information, MsgBoxButtons.OK);
					}
				}
				else
				{
					isSaved = saveThemeAs();
				}
			}
			return isSaved;
		}

		/// <summary>
		/// Offers a save dialog for ".ath" files in the documents folder; the filter text becomes
		/// "ath (*.ath)". A predefined theme is offered under a name built from the CopyOf resource
		/// with the original name as format argument {0}. The theme name is cut to at most 260
		/// characters, and the saved file is reopened through OpenTheme. The method returns false
		/// when the user cancels, the save fails, or an exception occurs.
		/// </summary>
		private bool saveThemeAs()
		{
			var saved = false;
			try
			{
				string themeName, filePathName;
				var dlg = new CommonDialog();
				dlg.DefaultExtension = ".ath";
				dlg.Filter.Add(new FilterEntry(string.Format("{1} (*{0})", ".ath", ".ath".Replace(".", "")), "*.ath"));
				dlg.InitialDirectory = ApplicationSettings.MyDocumentsPath;
				// open a copy of a predefined theme
				var fileName = System.IO.Path.GetFileName(editorManagement.ThemeFullName);
				if (isPredefineTheme) fileName = string.Format(Properties.Resources.CopyOf + ".ath", System.IO.Path.GetFileNameWithoutExtension(fileName));
				dlg.FileName = fileName;
				var result = dlg.ShowSave((Window)Utils.GetTopAncestor(this));
				if (result)
				{
					filePathName = dlg.FileName;
					themeName = System.IO.Path.GetFileNameWithoutExtension(filePathName);
					themeName = themeName.Substring(0, Math.Min(themeName.Length, 260));
					if (!editorManagement.SaveTheme(filePathName, themeName, themeOperations.ShouldShowMessage())) return false;
					OpenTheme(filePathName);
					saved = true;
				}
			}
			catch (Exception ex)
			{
				saved = false;
				MessageBox.Show(ApplicationSettings.ProductName.ToUpper(), ex.Message);
			}
			return saved;
		}

		/// <summary>
		/// Starts the controller first. A modified quick-change theme must be saved as a copy;
		/// answering No, or cancelling Save As, stops the apply. Any remaining changes or a new
		/// theme are saved, and the theme is then made active if it is not already. The method
		/// waits three seconds before refreshing the buttons.
		/// </summary>
		private void applyTheme()
		{
			controllerOperations.RunController();
			var isSaved = true;
			if (editorManagement.Modified && editorManagement.IsQuickChangeTheme)
			{
				if (MessageBox.Show(ApplicationSettings.ProductName.ToUpper(), Properties.Resources.SaveQuickChangeThemeQuestion, MsgBoxIcon.Question, MsgBoxButtons.YesNo) == MsgBoxResult.No) return;
				isSaved = saveThemeAs();
				if (!isSaved) return;
			}
			if (editorManagement.Modified || editorManagement.IsNewTheme) isSaved = saveTheme();
			if (!isSaved) return;
			if (!editorManagement.IsActiveTheme(editorManagement.ThemeFullName)) editorManagement.SetThemeAsActive(editorManagement.ThemeFullName, themeOperations.ShouldShowMessage());
			sleep(3000);
			refreshMenuItemsAndButtonsIsEnabledState();
		}

		/// <summary>
		/// The event is never signalled, so WaitOne blocks the calling thread for the full time
		/// while the wait cursor is set.
		/// </summary>
		private void sleep(int milliseconds)
		{
			var previousCursor = Cursor;
			Cursor = Cursors.Wait;
			var autoResetEvent = new AutoResetEvent(false);
			autoResetEvent.Reset();
			autoResetEvent.WaitOne(milliseconds, false);
			Cursor = previousCursor;
		}

		/// <summary>
		/// Opens the update window owned by the top window and disables that window until
		/// closeWindowUpdating runs.
		/// </summary>
		private void showWindowUpdating()
		{
			animationWindow = new UpdateAnimationWindow(Properties.Resources.UpdatingSystemTitle, Properties.Resources.UpdatingSystemInfo)
			{
				Owner = (Window)Utils.GetTopAncestor(this)
			};

			animationWindow.Owner.IsEnabled = false;
			animationWindow.Show();
		}

		/// <summary>
		/// Expects the window created by showWindowUpdating. It re-enables the owner and drops the
		/// reference.
		/// </summary>
		private void closeWindowUpdating()
		{
			animationWindow.Close();
			animationWindow.Owner.IsEnabled = true;
			animationWindow = null;
		}

		/// <summary>
		/// Asks about saving only when the theme is modified and showQuestion is set. For a
		/// quick-change theme, Yes asks again whether to save a copy, and answering No to that
		/// closes the theme without saving. No sends the active-theme notification, and Cancel
		/// keeps the theme open. On close, the editor is reset to its no-theme state, with devices
		/// listed as NoVisible and the main device selected. Returns whether the theme was closed.
		/// </summary>
		private bool closeTheme(bool showQuestion, bool force)
		{
			var closeIt = true;
			if (editorManagement.Modified &&showQuestion)
			{
				switch (themeOperations.ShouldSaveChangesOnClosing(force))
				{
					case MsgBoxResult.Yes:
						if (editorManagement.IsQuickChangeTheme)
						{
							if (MessageBox.Show(ApplicationSettings.ProductName.ToUpper(), Properties.Resources.SaveQuickChangeThemeQuestion, MsgBoxIcon.Question, MsgBoxButtons.YesNo) == MsgBoxResult.No) break;
							closeIt = saveThemeAs();
						}
						else closeIt = saveTheme();
						break;
					case MsgBoxResult.No:
						editorManagement.SendActiveThemeNotification();
						break;
					case MsgBoxResult.Cancel:
						closeIt = false;
						break;
				}
			}
			if (closeIt)
			{
				editorManagement.CloseTheme();
				isEnabledControls(false);
				noApplyMode = false;
				isPredefineTheme = false;
				initDeviceData(DevicesPresenceStatus.NoVisible);
				selectMainDevice();
				initData(mainDeviceModel);
				modelSettings.ReadModelDataFor(mainDeviceModel);
				actionColorControl.CleanLayout(mainDeviceModel);
				devices.Sync = false;
				visualizationsController.Clear();
				basicZoneController.Clear();
				checkBoxAdvancedSettings.IsChecked = false;
				devices.IsEnabled = true;
				cleanPredefinedThemeMenuItem();
			}
			refreshMenuItemsAndButtonsIsEnabledState();
			return closeIt;
		}

		private void cleanPredefinedThemeMenuItem()
		{
			if (openedPredefinedThemeMenuItem == null) return;
			openedPredefinedThemeMenuItem.IsChecked = false;
			openedPredefinedThemeMenuItem = null;
		}

		/// <summary>
		/// Checks the predefined menu item whose Tag equals the open theme path, and only when
		/// exactly one item matches.
		/// </summary>
		private void selectPredefinedThemeMenuItem()
		{
			if (menuPredefinedThemes.Visibility != Visibility.Visible || menuPredefinedThemes.Items.Count == 0) return;
			var itemList = menuPredefinedThemes.Items.Cast<MenuItem>().Where(item => item.Tag.Equals(editorManagement.ThemeFullName)).ToList();
			if (itemList.Count != 1) return;
			openedPredefinedThemeMenuItem = itemList[0];
			openedPredefinedThemeMenuItem.IsChecked = true;
		}

		/// <summary>
		/// Apply needs a loaded theme that is modified or not yet active, and noApplyMode off. Save
		/// needs changes or a new theme. The Edit menu, which holds Tempo, is hidden for predefined
		/// themes and for models without tempo support.
		/// </summary>
		private void refreshMenuItemsAndButtonsIsEnabledState()
		{
			menuMain.IsEnabled = true;
			menuSaveAs.IsEnabled = editorManagement.IsThemeLoaded;
			buttonCancel.IsEnabled = editorManagement.IsThemeLoaded && editorManagement.Modified;
			menuSave.IsEnabled = editorManagement.IsThemeLoaded && (editorManagement.Modified || editorManagement.IsNewTheme);
			buttonApply.IsEnabled = menuApply.IsEnabled = editorManagement.IsThemeLoaded
				&& (editorManagement.Modified || !editorManagement.IsActiveTheme(editorManagement.ThemeFullName))
				&& !noApplyMode;
			buttonPreview.IsEnabled = editorManagement.IsThemeLoaded;
			menuClose.IsEnabled = editorManagement.IsThemeLoaded;
			menuEdit.IsEnabled = editorManagement.IsThemeLoaded;
			menuEdit.Visibility = isPredefineTheme || !modelSettings.SupportTempo ? Visibility.Collapsed : Visibility.Visible;
			refreshPreviewButtonState();
		}

		/// <summary>
		/// Locks the menus and Apply and Cancel during a preview; the Preview button becomes Stop
		/// and keeps an arrow cursor so it can still be clicked.
		/// </summary>
		private void prepareButtonsAndMenuForPreview()
		{
			buttonApply.IsEnabled = buttonCancel.IsEnabled = false;
			menuMain.IsEnabled = false;
			Cursor = Cursors.Wait;
			buttonPreview.Content = Properties.Resources.Stop.ToUpper();
			buttonPreview.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// A cancelled dialog or an unchanged tempo does nothing. A new tempo also changes the map
		/// preview interval, where 0 maps to 200.
		/// </summary>
		private void processTempoClick()
		{
			var tempoWindow = new TempoWindow(modelSettings)
			{
				Tempo = editorManagement.ThemeTempo
			};
			var result = tempoWindow.ShowDialog();
			if (!result.HasValue || !result.Value || editorManagement.ThemeTempo == tempoWindow.Tempo) return;
			editorManagement.ThemeTempo = tempoWindow.Tempo;
			((PlayPreviewManager)_previewManager).SetTempo(getTimerInterval(editorManagement.ThemeTempo));
			// Only basic themes send the new tempo to the device preview.
			if (isWorkingWithAnAdvancedTheme()) return;
			showPreviewInCurrentDevice();
		}

		private void setCorrectLanguage()
		{
			devices.SetLabel(Properties.Resources.Devices.ToUpper());
			actionColorControl.SetTitle(Properties.Resources.Actions.ToUpper());
			labelEvents.Content = Properties.Resources.Events.ToUpper();
			labelZones.Content = Properties.Resources.Zones.ToUpper();
			labelZonesBasic.Content = Properties.Resources.Zones.ToUpper();
			labelActions.Content = Properties.Resources.Actions.ToUpper();
			buttonPreview.Content = Properties.Resources.Preview.ToUpper();
			buttonAddApplication.ToolTip = Properties.Resources.AddApplication;
			buttonDeleteApplication.ToolTip = Properties.Resources.RemoveApplication;
			buttonAddAction.ToolTip = Properties.Resources.AddAction;
			buttonDeleteAction.ToolTip = Properties.Resources.RemoveAction;
			checkBoxAdvancedSettings.Content = Properties.Resources.EnableAdvancedSettings;
			buttonApply.Content = UITextVisibility == Visibility.Visible ? Properties.Resources.Apply.ToUpper() : "";
			buttonCancel.Content = UITextVisibility == Visibility.Visible ? Properties.Resources.Cancel.ToUpper() : "";
		}

		/// <summary>
		/// Looks for the help file in the full culture folder, then the two-letter folder, then the
		/// startup folder. For a de-DE culture the order is StartupPath\de-DE, StartupPath\de, then
		/// StartupPath.
		/// </summary>
		private void showHelp()
		{
			var nativeLanguage = "\\" + System.Globalization.CultureInfo.CurrentUICulture.Name;
			var path = ApplicationSettings.StartupPath + nativeLanguage + "\\galralix.chm";
			if (!File.Exists(path))
			{
				// try the two-letter language name before the default file
				nativeLanguage = "\\" + System.Globalization.CultureInfo.CurrentUICulture.Name.Substring(0, 2);
				path = ApplicationSettings.StartupPath + nativeLanguage + "\\galralix.chm";
				if (!File.Exists(path))
				{
					path = ApplicationSettings.StartupPath + "\\galralix.chm";
				}
			}
			System.Windows.Forms.Help.ShowHelp(null, path);
		}

		/// <summary>
		/// The path and new-theme flag are read before CloseTheme. A saved theme is reopened from
		/// disk without messages, which drops the edits. A new theme is rebuilt from scratch and
		/// given its former name again. The panels are then refreshed for the current device.
		/// </summary>
		private void cancelChanges()
		{
			var fullFilePath = editorManagement.ThemeFullName;
			var isNewTheme = editorManagement.IsNewTheme;
			editorManagement.CloseTheme();
			editorManagement.SendActiveThemeNotification();
			if (!isNewTheme)
			{
				var result = editorManagement.OpenTheme(fullFilePath, false);
				noApplyMode = result == LoadingThemeResult.NotConnectedDeviceDataInThemeFile;
				initDevicesFromSystemAndSyncWithTheme();
			}
			else
			{
				newThemeSteps(WorkingMode.Basic, modelSettings.DefaultTempo);
				editorManagement.InternalRenameTheme(fullFilePath);
			}
			modelSettings.ReadModelDataFor(devices.CurrentDevice);
			actionColorControl.RefreshLayout(devices.CurrentDevice);
			checkBoxAdvancedSettings.IsChecked = isWorkingWithAnAdvancedTheme();
			initData(devices.CurrentDevice);
			showModeTabAndButtons();
		}

		/// <summary>
		/// Lists connected devices, marks the ones stored in the theme (which may change the main
		/// model), then selects that main model.
		/// </summary>
		private void initDevicesFromSystemAndSyncWithTheme()
		{
			initDeviceData(DevicesPresenceStatus.Connected);
			syncDevicesListWithTheme();
			selectMainDevice();
		}

		private void selectMainDevice()
		{
			devices.CurrentDevice = mainDeviceModel;
		}

		/// <summary>
		/// Acts as a toggle: it starts a map preview of the current visualization when idle and
		/// aborts the one running otherwise. If there is no visualization the controls stay locked
		/// until a later abort or PreviewDone restores them.
		/// </summary>
		private void doPreview()
		{
			if (!_previewManager.IsBusy)
			{
				isEnabledControls(false);
				prepareButtonsAndMenuForPreview();
				if (editorManagement.CurrentVisualization != null) _previewManager.PlayPreview(editorManagement.CurrentVisualization);
			}
			else
			{
				_previewManager.AbortPreview();
			}
		}

		/// <summary>
		/// With ActionsPerZoneAllowed at 0, the limit is 60 actions summed over all zones: zones
		/// holding 20, 25 and 14 actions total 59, so Add stays enabled, and one more disables it.
		/// Otherwise only the selected zone's count is checked against that limit. The zone panel
		/// permissions copy the resulting button states.
		/// </summary>
		private void refreshActionButtonsStatus(string zoneName)
		{
			var zone = editorManagement.CurrentVisualization.Zones[zoneName];
			if (zone != null)
			{
				var allowedActionsCount = 0;
				var actionLimitPerVisualization = editorManagement.ActionsPerZoneAllowed;
				if (actionLimitPerVisualization == 0)
				{
					allowedActionsCount += editorManagement.CurrentVisualization.Zones.Sum(row => row.Actions.Count);
					actionLimitPerVisualization = MAXIMUM_ACTIONS_PER_VISUALIZATION;
				}
				else allowedActionsCount = zone.Actions.Count;
				buttonAddAction.IsEnabled = !isPredefineTheme && zone.IsAddAllowed && allowedActionsCount < actionLimitPerVisualization;
				buttonDeleteAction.IsEnabled = !isPredefineTheme && zone.IsRemoveAllowed && zone.Actions.Count > 0;
			}
			else
			{
				buttonAddAction.IsEnabled = false;
				buttonDeleteAction.IsEnabled = false;
			}
			zoneActions.AllowChangeActions = zone != null && !isPredefineTheme && zone.IsUpdateAllowed;
			zoneActions.AllowAddActions = buttonAddAction.IsEnabled;
			zoneActions.AllowDeleteActions = buttonDeleteAction.IsEnabled;
		}

		/// <summary>
		/// Shows the enabled or disabled text according to the button's current state; a null
		/// sender is ignored.
		/// </summary>
		private void setTooltip(Button btn, string enableMsg, string disableMsg)
		{
			if (btn == null) return;
			btn.ToolTip = btn.IsEnabled ? enableMsg : disableMsg;
		}

		/// <summary>
		/// Selects the Unsupported model and empties the visualization, action and basic zone
		/// panels.
		/// </summary>
		private void selectUnsupportedModel()
		{
			selectDevice(DeviceModels.Unsupported.ToString());
			visualizationsController.Clear();
			zoneActions.ClearData();
			basicZoneController.InitData(null, "");
		}

		/// <summary>
		/// Switches EditorManagement, the model settings and the layout to the model. Without a
		/// loaded theme only the map model changes and the visualization list is cleared.
		/// </summary>
		private void selectDevice(string model)
		{
			editorManagement.SetCurrentDevice(model);
			modelSettings.ReadModelDataFor(model);
			refreshPreviewButtonState();
			actionColorControl.RefreshLayout(model);
			if (editorManagement.IsThemeLoaded)
			{
				initData(model);
			}
			else
			{
				zoneLedMap.InitModel(model);
				zoneLedMap.InitData(null);
				visualizationsController.Clear();
			}
		}

		/// <summary>
		/// Missing or Unsupported models fall back to the unsupported view. A device already in the
		/// theme and connected, or one that is not visible or not present, is simply selected. A
		/// device in the theme but not connected asks whether to remove it; if kept, it is marked
		/// Connected as well. A connected device not in the theme is added when it is the only
		/// device or the user agrees. Validity and the buttons are then recomputed.
		/// </summary>
		private void processDeviceSelectedChanged(string model)
		{
			if (devices.DeviceList[model] == null || model.ToLower() == DeviceModels.Unsupported.ToString().ToLower())
			{
				selectUnsupportedModel();
			}
			else
			{
				switch (devices.DeviceList[model].PresenceStatus)
				{
					case DevicesPresenceStatus.NoVisible:
					case DevicesPresenceStatus.NotPresent:
					// This is the combined flag value, a device both stored in the theme and
					// connected, not either flag alone.
					case DevicesPresenceStatus.Present | DevicesPresenceStatus.Connected:
						if (Enum.IsDefined(typeof(DeviceModels), model)) selectDevice(model);
						else selectUnsupportedModel();
						break;
					case DevicesPresenceStatus.Present:
						if (themeOperations.ShouldRemoveDeviceFromTheme() == MsgBoxResult.Yes)
						{
							editorManagement.RemoveDeviceFromTheme(devices.DeviceList[model]);
							initDevicesFromSystemAndSyncWithTheme();
						}
						else
						{
							devices.DeviceList[model].PresenceStatus |= DevicesPresenceStatus.Connected;
							if (Enum.IsDefined(typeof(DeviceModels), model)) selectDevice(model);
							else selectUnsupportedModel();
						}
						break;
					case DevicesPresenceStatus.Connected:
						if (devices.DeviceList.Count == 1 || themeOperations.ShouldAddDeviceToTheme() == MsgBoxResult.Yes)
						{
							editorManagement.UpdateDevicesInTheme(devices.DeviceList[model]);
							selectDevice(model);
						}
						else
						{
							selectUnsupportedModel();
						}
						break;
				}
			}
			noApplyMode = !editorManagement.IsValidTheme(editorManagement.ThemeFullName);
			refreshMenuItemsAndButtonsIsEnabledState();
		}

		/// <summary>
		/// Rebuilds the device list after hardware is added or removed, using Connected status with
		/// a theme loaded and NoVisible without one. If the selected device is gone, the main model
		/// is selected and the colour picker is closed. The selection is then processed as if the
		/// user had made it.
		/// </summary>
		private void processDeviceRepositoryDevicesChanged()
		{
			var oldCursor = Cursor;
			Cursor = Cursors.Wait;
			var currentDevice = devices.CurrentDevice;
			var sourceStatus = editorManagement.IsThemeLoaded ? DevicesPresenceStatus.Connected : DevicesPresenceStatus.NoVisible; 
			initDeviceData(sourceStatus);
			syncDevicesListWithTheme();

			var isDeviceAvailable = devices.IsDevicePresentIn(currentDevice, DevicesPresenceStatus.Connected);
			if (!isDeviceAvailable)
			{
				currentDevice = mainDeviceModel;
				actionColorControl.CloseIfOpen();
			}
			devices.CurrentDevice = currentDevice;
			processDeviceSelectedChanged(devices.CurrentDevice);
			Cursor = oldCursor;
		}

		/// <summary>
		/// The map shows all selected zones, but the action picker edits only the first zone's
		/// first action. The picker is hidden in advanced mode, for predefined themes, or when that
		/// zone has no action.
		/// </summary>
		private void processBasicSelectedZoneChange(List<string> zoneNames)
		{
			zoneLedMap.SelectZone(zoneNames);
			if (zoneNames == null || zoneNames.Count == 0) return;
			var zone = editorManagement.GetZone(zoneNames[0]);
			if (zone == null) return;
			actionColorControl.Visibility = !isWorkingWithAnAdvancedTheme() && !isPredefineTheme && zone.FirstAction != null ? Visibility.Visible : Visibility.Collapsed;
			actionColorControl.SetData(zone.FirstAction, zone.IsColorAllowed, zone.IsMorphAllowed, zone.IsPulseAllowed, !zone.Fixed);
		}

		private void initPreviewManager()
		{
			previewManager = new PreviewManager();
		}

		/// <summary>
		/// Applies the picked colours and action type to every selected basic zone. A
		/// PersonalitySelect action also sets the power-status colours. The selection is redrawn
		/// and the result is sent to the device preview.
		/// </summary>
		private void processActionDataChanged(Action action)
		{
			if (action == null) return;
			basicZoneController.SetColorToSelectedZones(action.Color1, action.Color2);
			basicZoneController.FirstActionTypeChangedInSelectedZones(action.Type);
			if (action.Type == ActionEnum.PersonalitySelect) editorManagement.SetPowerStatusColors(action.Color1, action.Color2);
			zoneLedMap.ResetZoneGroups();
			zoneLedMap.SelectZone(basicZoneController.GetSelectedZones());
			showPreviewInCurrentDevice();
		}

		/// <summary>
		/// An empty bank name skips storing the colour. For the first bank the colour string is
		/// parsed with BrushConverter, for example "#FF0000", and painted on the map's independent
		/// LED.
		/// </summary>
		private void processKeypadColorChanged(string bank, string color, bool isFirstBank)
		{
			if (bank != "")
			{
				var keypadColorWriter = new BankColorDataWriterClass();
				keypadColorWriter.Write(bank, color);
			}
			if (isFirstBank) zoneLedMap.PaintIndependentLed(((SolidColorBrush)new BrushConverter().ConvertFromInvariantString(color)).Color, forceSet: true);
		}

		/// <summary>
		/// Skipped while go-dark mode is active; otherwise the device description, preview data and
		/// tempo go to the device preview.
		/// </summary>
		private void showPreviewInCurrentDevice()
		{
			if (ApplicationSettings.GoDarkModeActive) return;
			previewManager.Show(devices.DeviceList[devices.CurrentDevice].Description, editorManagement.GetPreviewData(), editorManagement.ThemeTempo);
		}

		/// <summary>
		/// Switches the theme mode, reselects the Generic visualization for the current device and
		/// redraws the map before the visualization list changes mode. Loop editing stays off for
		/// predefined themes.
		/// </summary>
		private void setThemeMode(WorkingMode mode)
		{
			editorManagement.SetThemeMode(mode);
			editorManagement.SetCurrentVisualization(devices.CurrentDevice, VisualizationType.Generic);
			zoneLedMap.InitData(editorManagement.CurrentVisualization != null ? editorManagement.CurrentVisualization.Zones : null);
			visualizationsController.SetWorkingMode(mode);
			visualizationsController.SelectDefaultVisualization();
			zoneActions.AllowChangeLoop = !isPredefineTheme;
			devices.Mode = mode;
			refreshMenuItemsAndButtonsIsEnabledState();
			showModeTabAndButtons();
		}

		/// <summary>
		/// Resources are released only after the theme really closed. Any exception is swallowed
		/// and reported as false, the same as a cancelled close.
		/// </summary>
		private bool closeThemeAndDisposeClasses(bool showQuestion, bool force)
		{
			try
			{
				if (closeTheme(showQuestion, force))
				{
					actionColorControl.CloseIfOpen();
					updateEventManager.StopMonitoring();
					if (deviceRepository != null) deviceRepository.Dispose();
					if (previewManager != null) previewManager.Dispose();
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Items without a Tag are ignored; the Tag string is opened as the theme path.
		/// </summary>
		private void processPredefinedThemesClick(MenuItem menuItem)
		{
			if (menuItem == null || menuItem.Tag == null) return;
			OpenTheme(menuItem.Tag as string);
		}

		/// <summary>
		/// Makes the editor read-only: save, cancel, tempo, mode switching, zone editing and device
		/// selection are all disabled. The check mark moves to the menu item for this theme.
		/// </summary>
		private void prepareOptionsForPredefinedThemes()
		{
			isPredefineTheme = true;
			menuSave.IsEnabled = false;
			buttonCancel.IsEnabled = false;
			menuEdit.Visibility = Visibility.Collapsed;
			checkBoxAdvancedSettings.IsEnabled = false;
			zoneActions.AllowChangeLoop = zoneActions.AllowAddActions = zoneActions.AllowDeleteActions = zoneActions.AllowChangeActions = false;
			actionColorControl.Visibility = Visibility.Collapsed;
			devices.IsEnabled = false;
			cleanPredefinedThemeMenuItem();
			selectPredefinedThemeMenuItem();
		}

		private void updateQuickChangeController()
		{
			if (IsVisible) quickChangeEventManager.Disable();
			else quickChangeEventManager.Enable();
		}

		/// <summary>
		/// Offers to reload only when the open theme is a quick-change theme and a quick-change
		/// theme is active; otherwise it just refreshes the buttons, since the active theme may
		/// have changed.
		/// </summary>
		private void loadThemeOnQuickChangeActiveThemeSet()
		{
			if (editorManagement.IsQuickChangeTheme && editorManagement.IsQuickChangeThemeActive)
			{
				if (themeOperations.ShouldLoadQuickChangeActiveTheme() == MsgBoxResult.Yes) OpenTheme(editorManagement.ActiveThemeFullName);
			}
			else
			{
				refreshMenuItemsAndButtonsIsEnabledState();
			}
		}

		#endregion
		#region public

		/// <summary>
		/// Host-facing close; force is passed to the save question, and the result reports whether
		/// the theme closed and resources were released.
		/// </summary>
		public override bool Close(bool force)
		{
			return closeThemeAndDisposeClasses(showQuestion: true, force: force);
		}

		#endregion
	}
}
