/*
 * A WPF user control for active venting settings: a vent position slider, a keep-fixed checkbox,
 * an open-vent-above-percentage field, a flare-up fan checkbox and a list of applications whose
 * launch flares the vents. The public properties read and write the controls directly so the
 * presenter can move state in and out, while the event handlers forward each user change to
 * presenter toggle methods. Refresh must run after Presenter and ModelImageRepository are set,
 * because it pulls state from the presenter and then loads the model image and the position
 * overlay.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarriVel.ThermalControls.App.Helpers;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.App.Properties;
using GarriVel.Tools;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.App.Resources;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
	/// <summary>
	/// Interaction logic for ActiveVentingControl.xaml
	/// </summary>
	public partial class ActiveVentingControl : UserControl, ActiveVentingView, ContentView, View, Translatable
	{
		private string fanId;

		/// <summary>
		/// Set after Enter commits a valid percentage, so the LostFocus that follows does not call
		/// ToggleUseFanSpeed a second time.
		/// </summary>
		private bool toggleUseFanSpeed;

		public ActiveVentingPresenter Presenter { get; set; }

		public ViewType Type { get { return ViewType.ActiveVenting; } }

		public ObservableCollection<EventDataClass> FlareOnEvents { get; set; }

		public bool IsFixed
		{
			// IsChecked is a nullable bool, so .Value throws if the checkbox is ever
			// indeterminate.
			get { return KeepVentPositionAtCHK.IsChecked.Value; }
			set { KeepVentPositionAtCHK.IsChecked = value; }
		}

		public int Position
		{
			get { return (int)ActiveVentingSlide.Value; }
			set { ActiveVentingSlide.Value = value; }
		}

		public bool IsFlareUpVentFan
		{
			get { return FlareUpVentFanCHK.IsChecked.Value; }
			set { FlareUpVentFanCHK.IsChecked = value; }
		}

		public bool IsFlareOnEvents
		{
			get { return FlareOnEventsCHK.IsChecked.Value; }
			set
			{
				FlareOnEventsCHK.IsChecked = value;
				ApplicationLaunchList.IsEnabled = value;
			}
		}

		public bool IsOpenVent
		{
			get { return OpenVentWhenCHK.IsChecked.Value; }
			set
			{
				OpenVentWhenCHK.IsChecked = value;
				PercentValue.IsEnabled = value;
			}
		}

		public string FanId
		{
			get
			{
				return fanId;
			}
			set
			{
				fanId = value;

				try
				{
					// ToUpper makes the match case-insensitive, and any value other than CPU_FAN
					// shows the system-fan label. A null id throws here, and the empty catch
					// leaves the label unchanged.
					ActiveVentingFansLBL.Content = (fanId.ToUpper() == "CPU_FAN" ? Properties.Resources.CPU_FAN : Properties.Resources.SYS_FAN);
				}
				catch
				{
					;
				}
			}
		}
		
		public Int32 Percentage
		{
			// Convert.ToInt32 throws on empty or non-numeric text; only the commit paths check the
			// text first, through validatePercentage.
			get { return Convert.ToInt32(PercentValue.Text); }
			set { PercentValue.Text = value.ToString(); }
		}

		public GarriVel.ThermalControls.Domain.ActiveVentingService Model
		{
			get
			{
				if(Presenter != null)
				{
					return Presenter.Model;
				}
				return null;
			}
		}

		public string ImagesPath
		{
			// Relative folder that Refresh hands to ModelImageRepository before the images are
			// looked up.
			get { return "ActiveVenting/"; }
		}

		public ModelImageRepository ModelImageRepository { get; set; }

		public ActiveVentingControl()
		{
			InitializeComponent();
			// Attached once the XAML has set the slider's range (1 to 3), so loading it sends no command.
			ActiveVentingSlide.ValueChanged += ActiveVentingSlide_ValueChanged;

			Translate();
			toggleUseFanSpeed = false;
		}

		public void Translate()
		{
			mainTitleLBL.Content = Properties.Resources.ActiveVentingTitleText;
			mainDescriptionLBL.Text = Properties.Resources.ActiveVentingDescriptionText;
			helpBTT.Content = Properties.Resources.ActiveVentingTellMeMoreText;
			VentsPositionLBL.Content = Properties.Resources.VentsPositionText;
			KeepVentPositionAtCHK.Content = Properties.Resources.KeepVentPositionAtText;
			OpenVentWhenCHK.Content = Properties.Resources.OpenVentWhenText;
			ExceedsLBL.Content = Properties.Resources.ExceedsText;
			FlareUpVentFanCHK.Content = Properties.Resources.FlareUpVentFanText;
			FlareOnEventsCHK.Content = Properties.Resources.FlareVentsOnEventsText;
			ApplicationLaunchLBL.Content = Properties.Resources.ApplicationLaunchText;
		}

		public void Refresh()
		{
			// The presenter refresh comes first so IsFixed is current before it decides whether
			// the slider is enabled.
			Presenter.refresh();
			ActiveVentingSlide.IsEnabled = IsFixed;

			ModelImageRepository.ImagesPath = ImagesPath;
			SetModelImages();
		}

		private void SetModelImages()
		{
			try
			{
				// The bottom image must load first because GetImgSource sets PathToModel, which
				// GetVentingImageFor then reads. Any failure, such as a null Model, is swallowed
				// and leaves the previous images in place.
				ActiveVentingImageBottom.Source = GetImgSource(Model.PCModel);
				ActiveVentingImageTop.Source = GetVentingImageFor(Position);
			}
			catch
			{
				;
			}
		}

		private ImageSource GetVentingImageFor(int position)
		{
			// Inserts the position before every ".png" in the path; for example, "model.png" at
			// position 2 becomes "model2.png".
			return DecodeImageSource.For(PathToModel.Replace(".png", position + ".png"));
		}

		private void ActiveVentingSlide_ValueChanged(object sender, RoutedEventArgs e)
		{
			int position = (int)ActiveVentingSlide.Value;
			try
			{
				ActiveVentingImageTop.Source = GetVentingImageFor(position);
			}
			catch
			{
				;
			}

			// The presenter is notified even when the overlay image could not be loaded.
			Presenter.ToggleVentFixedPosition();
		}

		private void VentFixedPositionChanged(object sender, RoutedEventArgs e)
		{
			Presenter.ToggleUseFanSpeed();
			Presenter.ToggleFlareOnEvents();
			Presenter.ToggleVentFixedPosition();
		}

		private void OpenVentWhenChanged(object sender, RoutedEventArgs e)
		{
			Presenter.ToggleVentFixedPosition();
			Presenter.ToggleUseFanSpeed();
			Presenter.ToggleFlareOnEvents();
			PercentValue.IsEnabled = IsOpenVent;
		}

		private void FlareOnEventsChanged(object sender, RoutedEventArgs e)
		{
			Presenter.ToggleFlareOnEvents();
			Presenter.ToggleVentFixedPosition();
			Presenter.ToggleUseFanSpeed();
			ApplicationLaunchList.IsEnabled = true;
		}

		public string PathToModel { get; set; }

		private ImageSource GetImgSource(string model)
		{
			PathToModel = ModelImageRepository.GetModelSystemImagePath(model);
			return DecodeImageSource.For(PathToModel);
		}

		public void DisableVentFixedPositionOptions()
		{
			ActiveVentingSlide.IsEnabled = IsFixed;
			// If the slider was not already at 1, this assignment raises ValueChanged, which swaps
			// the overlay image and calls ToggleVentFixedPosition.
			Position = 1;
		}

		public void EnableVentFixedPositionOptions()
		{
			ActiveVentingSlide.IsEnabled = IsFixed;
		}

		public void SetApplicationLaunchEventItemsSource()
		{
			ApplicationLaunchEventListBox.ItemsSource = FlareOnEvents;
		}

		/// <summary>
		/// Accepts only whole numbers from 1 to 100. Empty text, text like "abc" and numbers too
		/// large for an int (which cause an OverflowException) all fail, as does "150". "50"
		/// passes. The range label is shown or hidden to match the result.
		/// </summary>
		private bool validatePercentage()
		{
			string percent = PercentValue.Text;
			bool valid = true;

			if (PercentValue.Text != "")
			{
				try
				{
					int val = Convert.ToInt32(percent);
					if (val < 1 || val > 100) { valid = false; }
				}
				catch
				{
					valid = false;
				}
			}
			else
			{
				valid = false;
			}

			if (!valid)
			{
				PercentageRangeLBL.Visibility = Visibility.Visible;
			}
			else
			{
				PercentageRangeLBL.Visibility = Visibility.Hidden;
			}

			return valid;
		}

		private void FlareUpVentFanCHK_Click(object sender, RoutedEventArgs e)
		{
			Presenter.TogglePowerOnBehavior();
		}

		private void PercentValue_KeyDown(object sender, KeyEventArgs e)
		{
			string val = (sender as TextBox).Text;

			// Digits, keypad digits, Backspace, period and Enter get through; marking any other
			// key as handled stops it from being processed further.
			if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
			{
				;
			}
			else if (e.Key == Key.Back || e.Key == Key.OemPeriod || e.Key == Key.Enter)
			{
				;
			}
			else
			{
				e.Handled = true;
			}

			// Enter commits a valid value at once. Any other accepted key clears the flag, so that
			// edit is committed when focus leaves.
			if (e.Key == Key.Enter)
			{
				if (validatePercentage())
				{
					Presenter.ToggleUseFanSpeed();
					toggleUseFanSpeed = true;
				}
			}
			else if (!e.Handled)
			{
				toggleUseFanSpeed = false;
			}

		}

		private void PercentValue_LostFocus(object sender, RoutedEventArgs e)
		{
			// The flag is cleared in both branches, so each Enter commit skips exactly one
			// LostFocus commit.
			if (!toggleUseFanSpeed)
			{
				if (validatePercentage())
				{
					Presenter.ToggleUseFanSpeed();
				}
			}
			toggleUseFanSpeed = false;
		}

		private void PercentValue_GotFocus(object sender, RoutedEventArgs e)
		{
			// Selecting all the text lets the next keystrokes replace the old value.
			PercentValue.SelectAll();
		}



		private void addButton_Click(object sender, RoutedEventArgs e)
		{
			Presenter.AddApplication();
			Presenter.ToggleFlareOnEvents();
		}

		private void remoteButton_Click(object sender, RoutedEventArgs e)
		{
			// The DataContext of each remove button is its list item. Removing that item from the
			// ObservableCollection updates the list box bound in
			// SetApplicationLaunchEventItemsSource.
			EventDataClass eventData = (sender as Button).DataContext as EventDataClass;
			FlareOnEvents.Remove(eventData);
			Presenter.ToggleFlareOnEvents();
		}

		private void OpenVentWhenCHK_Unchecked(object sender, RoutedEventArgs e)
		{
			PercentValue.IsEnabled = false;
		}

		private void FlareOnEventsCHK_Unchecked(object sender, RoutedEventArgs e)
		{
			ApplicationLaunchList.IsEnabled = false;
		}

		private void helpBTT_Click(object sender, RoutedEventArgs e)
		{
			HelpFile.Show();
		}

		
	}
}
