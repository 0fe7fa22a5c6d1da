/*
 * Shows a device's zones as ZoneView wrappers, keeps their Selected flags and reports selection
 * changes through SelectedZoneChanged as a list of zone names. InitData rebuilds the wrappers
 * keyed by ZoneID and selects the first zone. Ordinary zones are selected together by the all
 * checkbox, while zones with a pseudo action are always selected as their own group. Colour and
 * action-type changes apply only to the selected zones.
 */
using GarriVel.GalraLix.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarriVel.GalraLix.Editor
{
	public partial class ZoneControl : UserControl
	{
		private static readonly DependencyProperty UITextVisibilityProperty =
			DependencyProperty.Register("UITextVisibility", typeof(Visibility), typeof(ZoneControl));

		private Zones _zones;

		/// <summary>
		/// Values is in ascending ZoneID order: zones with IDs 5, 2 and 9 list as 2, 5, 9, so index
		/// 0 means ID 2. A repeated ZoneID makes Add throw.
		/// </summary>
		private SortedList<int, ZoneView> _zoneViews = new SortedList<int, ZoneView>();

		private ScrollViewer _zonesScrollViewer;

		private string model;

		public Visibility UITextVisibility
		{
			get
			{
				return (Visibility)GetValue(UITextVisibilityProperty);
			}
			set
			{
				SetValue(UITextVisibilityProperty, value);
			}
		}

		public event MultipleSelectedZoneChangedEventHandler SelectedZoneChanged;

		public event PPSColorsChangedEventHandler PPSColorsChanged;

		public ZoneControl()
		{
			InitializeComponent();
		}

		public void InitData(Zones zones, string deviceModel)
		{
			model = deviceModel;
			_zones = zones;

			_zoneViews = new SortedList<int, ZoneView>();
			if (zones != null)
			{
				foreach (Zone zone in zones)
				{
					_zoneViews.Add(zone.ZoneID, new ZoneView(zone));
				}
			}

			checkBoxAll.IsChecked = false;

			listboxZones.Visibility = ((zones == null) ? Visibility.Collapsed : Visibility.Visible);
			listboxZones.ItemsSource = _zoneViews.Values;

			// Used by SelectZone to scroll when an item has no generated container yet.
			_zonesScrollViewer = (ScrollViewer)Utils.GetDescendantByName(listboxZones, "scrollViewerZones");
			listboxZones.SelectedIndex = -1;

			// Select the first Zone with the right to edit the FirstAction
			if (zones != null && zones.Count > 0)
			{
				SelectZone(0);
			}
		}

		#region Public Functions

		public void SetColorToSelectedZones(Color primaryColor, Color secondaryColor)
		{
			foreach (ZoneView zv in _zoneViews.Values)
			{
				if (!zv.Selected)
				{
					continue;
				}

				Zone z = zv.Zone;
				// A fixed zone skips only a black primary colour; other colours still apply.
				if (z.Fixed && primaryColor == Colors.Black)
				{
					continue;
				}
				z.SetColorsToFirstAction(primaryColor, secondaryColor);
			}
		}

		public List<string> GetSelectedZones()
		{
			List<string> selectedZones = new List<string>();

			for (int i = 0; i < _zoneViews.Count; i++)
			{
				if (_zoneViews.Values[i].Selected)
				{
					selectedZones.Add(_zoneViews.Values[i].Zone.Name);
				}
			}
			return selectedZones;
		}

		public bool IsZoneSelected(Zone zone)
		{
			if (zone == null)
			{
				return false;
			}

			// Only zones in _zones are looked up; _zoneViews is keyed by ZoneID.
			if (!_zones.Contains(zone))
			{
				return false;
			}

			return _zoneViews[zone.ZoneID].Selected;
		}

		#endregion Public Functions

		#region Private Functions

		private void onSelectedZoneChanged(List<string> zoneNames)
		{
			SelectedZoneChanged?.Invoke(zoneNames);
		}

		public void SelectZone(int index)
		{
			checkBoxAll.IsChecked = false;

			unSelectAllZones();

			// Index -1 clears the selection and the checkbox but raises no event.
			if (index != -1)
			{
				_zoneViews.Values[index].Selected = true;

				ListBoxItem lbi = (ListBoxItem)listboxZones.ItemContainerGenerator.ContainerFromIndex(index);
				if (lbi == null)
				{
					// Scroll up or down
					_zonesScrollViewer?.ScrollToVerticalOffset(index);
				}
				else
				{
					lbi.BringIntoView();
				}

				// Picking a pseudo-action zone replaces the single selection with every
				// pseudo-action zone and deselects ordinary zones.
				if (_zoneViews.Values[index].Zone.HasPseudoAction())
				{
					// Play and Power Status
					checkBoxAll.IsChecked = false;
					selectAllPlayPowerStatus();
				}

				fireOnSelectedZoneChange();
			}
		}

		private void fireOnSelectedZoneChange()
		{
			onSelectedZoneChanged(GetSelectedZones());
		}

		public void SelectZone(Zone zone)
		{
			if (zone == null)
			{
				return;
			}

			foreach (ZoneView zv in _zoneViews.Values)
			{
				if (zv.Zone == zone)
				{
					SelectZone(_zoneViews.Values.IndexOf(zv));
					break;
				}
			}
		}

		private void unSelectAllZones()
		{
			foreach (ZoneView zv in _zoneViews.Values)
			{
				zv.Selected = false;
			}
		}

		private void processZoneButtonFocus(RadioButton button)
		{
			if (button == null)
			{
				return;
			}

			ZoneView zoneViewCurrent = button.DataContext as ZoneView;

			// While the all checkbox is checked, focusing an ordinary zone keeps the bulk
			// selection; a pseudo-action zone falls through to a single selection.
			if (checkBoxAll.IsChecked == true
				&& zoneViewCurrent != null
				&& !zoneViewCurrent.Zone.HasPseudoAction())
			{
				return;
			}

			SelectZone(_zoneViews.Values.IndexOf(zoneViewCurrent));
		}

		private void selectAllZonesButPlayPowerStatus()
		{
			foreach (ZoneView zv in _zoneViews.Values)
			{
				// Selects exactly the ordinary zones and deselects pseudo-action zones.
				zv.Selected = !zv.Zone.HasPseudoAction();
			}
		}

		private void selectAllPlayPowerStatus()
		{
			foreach (ZoneView zv in _zoneViews.Values)
			{
				zv.Selected = zv.Zone.HasPseudoAction();
			}
		}

		public void FirstActionTypeChangedInSelectedZones(ActionEnum newActionType)
		{
			foreach (ZoneView zv in _zoneViews.Values)
			{
				if (zv.Selected)
				{
					Zone z = zv.Zone;
					// Fixed and pseudo-action zones keep their first action type.
					if (!z.Fixed && !z.HasPseudoAction())
					{
						z.SetFirstActionTypeInSelectedZones(newActionType);
					}
				}
			}
		}

		private void selectFirstZoneFirstAction()
		{
			if (_zones == null || _zones.Count == 0)
			{
				return;
			}

			SelectZone(0);
		}

		#endregion Private Functions

		#region Events

		private void checkBoxAllChecked(object sender, RoutedEventArgs e)
		{
			if (_zoneViews == null)
			{
				return;
			}

			selectAllZonesButPlayPowerStatus();
			fireOnSelectedZoneChange();
		}

		private void checkBoxAllUnchecked(object sender, RoutedEventArgs e)
		{
			// With zones present, listeners get the event from SelectZone(0) and again here; with
			// none, only here.
			selectFirstZoneFirstAction();
			fireOnSelectedZoneChange();
		}

		private void selectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, which clears every zone without
			// raising the event.
			SelectZone(listboxZones.SelectedIndex);
		}

		private void gotFocus(object sender, RoutedEventArgs e)
		{
			processZoneButtonFocus(sender as RadioButton);
		}

		#endregion Events
	}
}
