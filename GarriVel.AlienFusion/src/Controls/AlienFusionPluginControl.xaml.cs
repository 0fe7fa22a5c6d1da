/*
 * Hosts a WPF plugin view that forwards user edits, power broadcast notifications, power plan
 * events and button clicks to an AlienFusionPresenter. Construction loads the XAML and, outside
 * the designer, registers routed-event handlers and settings-watcher callbacks before the
 * presenter is created. The watcher is started when the control is loaded and stopped when it is
 * closed. The IWindow flag properties raise PropertyChanged only when their value actually
 * changes.
 */
#region using

using System;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;

using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;
using GarriVel.AlienFusion.Domain.impl;
using GarriVel.AlienFusion.Properties;
using GarriVel.CC_PlugIn;
using Garrivel.CommandCenter.Tools;

#endregion using

namespace GarriVel.AlienFusion.Controls
{
	/// <summary>
	/// Interaction logic for AlienFusionPluginControl.xaml
	/// </summary>
	public partial class AlienFusionPluginControl : CommandCenter_UserControl, IWindow, INotifyPropertyChanged
	{
		//-------------------------Public Event Handler handle 
		public WindowEventHandler EventHandler { get; set; }
		//-------------------------Private
		private ISettingsWatcher settingsWatcher = null;
		private bool isDirty;
		private bool isApplyEnabled;
		private bool isSaveAsEnabled;
		private bool isDeleteEnabled;

		private AlienFusionPresenter afusionPresenter;

		//-------------------------Public

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		/// <summary>
		/// Walks the logical Parent chain up to the enclosing Window and returns its HWND through
		/// WindowInteropHelper.
		/// </summary>
		public IntPtr CoreHandle
		{
			get
			{
				FrameworkElement target = Parent as FrameworkElement;
				while (target != null && !(target is Window))
					target = target.Parent as FrameworkElement;

				if (null != target)
				{
					WindowInteropHelper wih = new WindowInteropHelper((Window)target);
					return wih.Handle;
				}

				// Reached when the control is not yet placed inside a Window; callers then get a
				// zero handle.
				return (new IntPtr(0)); //Should never happen
			}
		}

		public AlienFusionPluginControl(ICommandCenterPlugIn plugIn)
			: base(plugIn)
		{
			initialize();
		}

		public AlienFusionPluginControl()
		{
			initialize();
		}

		/// <summary>
		/// The callback is stored in EventHandler and, when an HwndSource exists for the handle,
		/// also installed as a window message hook; otherwise only the property is set.
		/// </summary>
		public void RegisterEventHandler(IntPtr handle, WindowEventHandler function)
		{
			EventHandler = function;
			HwndSource source = HwndSource.FromHwnd(handle);
			if (null != source)
			{
				source.AddHook(new HwndSourceHook(function));
			}
		}

		private void initialize()
		{
			InitializeComponent();
			// In the designer, the watcher and presenter are never created and stay null, which is
			// why loaded and closed check settingsWatcher before using it.
			if (inDesignMode)
				return;
			setupSettingsWatcher();
			setupPowerPlanWatcher();
			// The presenter is created last; the watcher callbacks registered earlier only fire
			// after start() is called in loaded.
			setupPresenter();
		}

		private void setupSettingsWatcher()
		{
			// Passing true lets this handler run even when a child element has already marked the
			// routed event handled.
			AddHandler(CustomRoutedEvents.SettingModifiedEvent, new System.Windows.RoutedEventHandler(settingChanged), true);
			settingsWatcher = GarriVel.AlienFusion.Domain.impl.ClassFactory.newSettingsWatcher(this);
			// Each watched setting is mapped to a callback that receives the broadcast setting.
			settingsWatcher.add(Settings.BatteryRemaining, RemainingBatteryChanged);
			settingsWatcher.add(Settings.PowerSource, RunningOnBatteryChanged);
			settingsWatcher.add(Settings.Personality, ActivePlanChanged);
			settingsWatcher.add(Settings.PowerStatusChange, powerStatusChanged);
		}

		private void setupPowerPlanWatcher()
		{
			AddHandler(CustomRoutedEvents.PowerPlanChangedEvent, new System.Windows.RoutedEventHandler(powerPlanChanged), true);
		}

		private void setupPresenter()
		{
			afusionPresenter = GarriVel.AlienFusion.Classes.Factories.ObjectFactory.NewAlienFusionPresenterClass(this);
		}

		/// <summary>
		/// Returns the Core of an IWrap&lt;IRange&gt; wrapper; any other setting is returned
		/// unchanged.
		/// </summary>
		private ISetting unwrap(ISetting packet)
		{
			if (packet is IWrap<GarriVel.AlienFusion.Domain.IRange>)
				return ((IWrap<GarriVel.AlienFusion.Domain.IRange>)packet).Core;

			return packet;
		}

		private void settingChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			SettingModifiedEventArgs args = (SettingModifiedEventArgs)e;
			ISetting setting = unwrap(args.setting);
			// A valid setting goes straight to the presenter. An invalid one triggers an error
			// box, the presenter restores the setting, and the source TextBox is refreshed.
			if (setting.isValid)
			{
				afusionPresenter.UpdateSetting(setting);
			}
			else
			{
				GarriVel.Tools.MsgBox.Show(Properties.Resources.Error, Properties.Resources.InvalidSetting + " " + setting.Name);
				afusionPresenter.RestoreSetting(setting);
				System.Windows.Controls.TextBox tb = e.OriginalSource as System.Windows.Controls.TextBox;
				if (tb != null)
				{
					System.Windows.Data.BindingExpression be = tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
					if (be != null)
					{
						// Pulls the restored source value back into the TextBox, so the rejected
						// text no longer shows.
						be.UpdateTarget();
					}
				}
			}
		}

		protected void RunningOnBatteryChanged(IPowerBroadcastSetting setting)
		{
			// A nonzero index is treated as running on battery, for example 0 gives false and 1
			// gives true.
			afusionPresenter.RunningOnBatteryChanged(setting.CurrentIndex != 0);
		}

		protected void RemainingBatteryChanged(IPowerBroadcastSetting setting)
		{
			afusionPresenter.RemainingBatteryChanged(setting.CurrentIndex);
		}

		protected void ActivePlanChanged(IPowerBroadcastSetting setting)
		{
			afusionPresenter.ActiveChanged();
		}

		private void powerStatusChanged(IPowerBroadcastSetting setting)
		{
			afusionPresenter.RefreshBatteryChargingDisabled();
		}

		private void powerPlanChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			// The cast throws for any other argument type, so the null check only covers a null
			// argument.
			PowerPlanChangedEventArgs powerPlanPropertiesUpdated = (PowerPlanChangedEventArgs)e;

			if (powerPlanPropertiesUpdated != null)
			{
				afusionPresenter.RefreshPowerPlan(powerPlanPropertiesUpdated.PowerPlan);
			}
		}

		#region Overriden Function
		/// <summary>
		/// Saves through the presenter and always returns true, whatever the value of force.
		/// </summary>
		public override Boolean Close(Boolean force)
		{
			afusionPresenter.Save();
			return true;
		}
		#endregion

		#region Window Handling
		private void loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			if (settingsWatcher != null)
				settingsWatcher.start();
		}

		private void closed(object sender, System.Windows.RoutedEventArgs e)
		{
			if (settingsWatcher != null)
				settingsWatcher.stop();
		}
		#endregion

		#region Button Event Handlers
		private void btnApply_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			afusionPresenter.Apply();
		}

		private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The previous cursor is restored in finally, even if Save throws.
			var previousCursor = btnSave.Cursor;
			try
			{
				btnSave.Cursor = System.Windows.Input.Cursors.Wait;
				afusionPresenter.Save();
			}
			finally
			{
				btnSave.Cursor = previousCursor;
			}
		}

		private void btnSaveAs_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The dialog is built from the presenter's plan manager and the currently selected
			// plan; a factory result that is not a Window does nothing.
			System.Windows.Window dialog =
				GarriVel.AlienFusion.Classes.Factories.ViewFactory.NewSaveAsPowerPlanDialog(
					afusionPresenter.PowerPlanManagerWrapper,
					afusionPresenter.PowerPlanManagerWrapper.Model.SelectedPlan) as System.Windows.Window;
			if (null != dialog)
			{
				bool? result = dialog.ShowDialog();
				// SaveAs runs only when the dialog returns true and is a CreatePowerPlanView,
				// using the name entered in it.
				if (result.HasValue && result.Value)
				{
					CreatePowerPlanView view = dialog as CreatePowerPlanView;
					if(null != view)
						afusionPresenter.SaveAs(view.PowerPlanName);
					
				}
			}
		}
		
		private void btnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			afusionPresenter.Delete();
		}

		private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			afusionPresenter.Cancel();
		}

		private void helpBTT_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			afusionPresenter.ShowHelp();
		}
		#endregion

		//Returns True if the Design Mode is enabled, otherwise false
		private bool inDesignMode
		{
			get
			{
				return DesignerProperties.GetIsInDesignMode(this);
			}
		}

		//------------------------- IWindow

		public bool IsOnStealth
		{
			// Reads and writes the presenter's IsOnBatteries state directly; nothing is stored in
			// this control.
			get
			{
				return afusionPresenter.IsOnBatteries;
			}
			set
			{
				afusionPresenter.IsOnBatteries = value;
			}
		}

		public bool IsDirty
		{
			get { return isDirty; }
			set
			{
				// Raising only on a real change avoids redundant binding updates. PropertyChanged
				// starts as an empty delegate, so it can be invoked without a null check.
				if (isDirty != value)
				{
					isDirty = value;
					PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
				}
			}
		}

		public bool IsApplyEnabled
		{
			get { return isApplyEnabled; }
			set
			{
				// Same change-only notification pattern as IsDirty, here for the Apply button's
				// enabled state.
				if (isApplyEnabled != value)
				{
					isApplyEnabled = value;
					PropertyChanged(this, new PropertyChangedEventArgs("IsApplyEnabled"));
				}
			}
		}

		public bool IsSaveAsEnabled
		{
			get { return isSaveAsEnabled; }
			set
			{
				// Same change-only notification pattern, for the Save As button's enabled state.
				if (isSaveAsEnabled != value)
				{
					isSaveAsEnabled = value;
					PropertyChanged(this, new PropertyChangedEventArgs("IsSaveAsEnabled"));
				}
			}
		}

		public bool IsDeleteEnabled
		{
			get { return isDeleteEnabled; }
			set
			{
				// Same change-only notification pattern, for the Delete button's enabled state.
				if (isDeleteEnabled != value)
				{
					isDeleteEnabled = value;
					PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
				}
			}
		}
	}
}
