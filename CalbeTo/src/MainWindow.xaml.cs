/*
 * Lets the user pick a color for each zone of each device in each of five frequency bands, with
 * all choices held in one array indexed by band, device and zone. The constructor fills the lists
 * and hands the array to ZoneColorSettings.Read. Each selection-change handler stores the view
 * being left before it shows the new one. OK stores the current view and fades out; only when the
 * fade-out ends is the array written back and DialogResult set, while Cancel just fades out.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Globalization;

namespace CalbeTo
{
    public partial class MainForm : Window
    {
        int _pluginId;
        /// <summary>
        /// True after OK and false after Cancel; read when the fade-out ends to decide whether to
        /// write settings and what DialogResult to set.
        /// </summary>
        bool _closeReason;
        /// <summary>
        /// Indexed [band, device, zone]; each entry is an ARGB color, and 0 means the zone is not
        /// selected.
        /// </summary>
        uint[,,] _selectionArray;
        string _mediaPluginKey;
        RadioButton _selectedColorRadioButton;
        /// <summary>
        /// One color per band, in the order of the five band items; _buttonSetDefault_Click indexes
        /// it by band, so its length must match that item count.
        /// </summary>
        uint[] _defaultColorArray = new uint[] { 0xFF8500A7, 0xFFFF0000, 0xFF0000FF, 0xFFFFFF00, 0xFFFFFFFF };
        string[] _devStrings;
        string[][] _zoneStrings;

        #region Constructors

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// devStrings and zoneStrings are parallel: zoneStrings[i] lists the zones of device
        /// devStrings[i].
        /// </summary>
        public MainForm(int pluginId, string[] devStrings, string[][] zoneStrings)
        {
            InitializeComponent();

            _pluginId = pluginId;
            _devStrings = devStrings;
            _zoneStrings = zoneStrings;
            InitControls();
        }

        #endregion

        #region Private Methods

        private void InitControls()
        {
            color_8500A7.IsChecked = true;
            _comboBoxOctaves.Items.Add("16 to 100 Hz");
            _comboBoxOctaves.Items.Add("100 to 512 Hz");
            _comboBoxOctaves.Items.Add("512 to 2K Hz");
            _comboBoxOctaves.Items.Add("2K to 8K Hz");
            _comboBoxOctaves.Items.Add("8K to 16K Hz");
            
            foreach (string item in _devStrings)
            {
                _comboBoxDevices.Items.Add(item);
            }

            // This raises _comboBoxDevices_SelectionChanged, which fills the zone list; no band is
            // selected yet, so that handler does not touch the still unallocated _selectionArray.
            _comboBoxDevices.SelectedIndex = 0;

            int largestZoneCount=0;
            for (int i = 0; i < _zoneStrings.Length; i++)
            {
                if (_zoneStrings[i].Length > largestZoneCount)
                    largestZoneCount = _zoneStrings[i].Length;
            }
            
            // The zone dimension is the largest zone count, e.g. devices with 3 and 7 zones give
            // 5×2×7, leaving entries 3 to 6 of the first device unused.
            _selectionArray =  new uint[_comboBoxOctaves.Items.Count, _comboBoxDevices.Items.Count, largestZoneCount];

            #region config - read from registry

            _mediaPluginKey = ZoneColorSettings.PluginKey(_pluginId);
            if (_mediaPluginKey == null) //fail
            {
                // An unknown plugin id has no registry key name, so nothing is read. The dialog
                // ends with false once it is shown (see _mainForm_Loaded): WPF refuses a
                // DialogResult before ShowDialog.
                return;
            }

            ZoneColorSettings.Read(_mediaPluginKey, _selectionArray, _zoneStrings);
            
            #endregion

            // Done after the read so that the resulting _comboBoxOctaves_SelectionChanged shows
            // the loaded colors for band 0.
            _comboBoxOctaves.SelectedIndex = 0;
        }

        /// <summary>
        /// Copies the list box selection into the array for the given band and device: unselected
        /// zones get 0, selected ones get the checked button's brush parsed as hex, e.g.
        /// "#FFFF0000" becomes 0xFFFF0000. With no color button checked the array is left
        /// unchanged.
        /// </summary>
        private void UpdateSelection(int octaveIndex, int deviceIndex)
        {
            if (_selectedColorRadioButton != null)
            {
                for (int i = 0; i < _listBoxZones.Items.Count; i++)
			    {
			        if (!_listBoxZones.SelectedItems.Contains(_listBoxZones.Items[i]))
                        _selectionArray[octaveIndex, deviceIndex, i] = 0x00000000;
                    else                        
                        _selectionArray[octaveIndex, deviceIndex, i] = uint.Parse(_selectedColorRadioButton.Background.ToString().Replace("#", ""),NumberStyles.AllowHexSpecifier);
			    }
            }
        }

        #endregion

        #region Events

        private void _bgImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void _buttonOK_Click(object sender, RoutedEventArgs e)
        {
            _closeReason = true;
            // The selection handlers only store a view when it is left, so the view still on
            // screen must be stored here.
            UpdateSelection(_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex);
            HideMainWindow(_rootCanvas);
        }

        private void _buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            _closeReason = false;
            HideMainWindow(_rootCanvas);
        }
  
        private void _windowFadeOutStoryBoard_Completed(object sender, EventArgs e)
        {
            if (_closeReason)
            {
                #region config - store in registry

                ZoneColorSettings.Write(_mediaPluginKey, _selectionArray, _zoneStrings);
            
                #endregion
            }

            // Setting DialogResult closes the window and becomes the ShowDialog result, which App
            // turns into exit code 0 or 1.
            DialogResult = _closeReason;
        }

        private void ShowMainWindow(Canvas targetCanvas)
        {
            Storyboard b = (Storyboard)Resources["_windowFadeInStoryBoard"];
            // The storyboard's first animation is pointed at the canvas by name before it starts.
            Storyboard.SetTargetName(b.Children[0], targetCanvas.Name);
            b.Begin(targetCanvas);
        }

        private void HideMainWindow(Canvas targetCanvas)
        {
            Storyboard b = (Storyboard)Resources["_windowFadeOutStoryBoard"];
            Storyboard.SetTargetName(b.Children[0], targetCanvas.Name);
            b.Begin(targetCanvas);
        }

        private void _mainForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a plug-in key the window closes at once with false, skipping the fade-in.
            if (_mediaPluginKey == null)
            {
                DialogResult = false;
                return;
            }
            ShowMainWindow(_rootCanvas);
        }

        private void _comboBoxOctaves_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // By now SelectedIndex already names the new band, so the edits are stored under the
            // band taken from RemovedItems.
            if (e.RemovedItems.Count > 0)
                UpdateSelection(_comboBoxOctaves.Items.IndexOf( (string)e.RemovedItems[0]), _comboBoxDevices.SelectedIndex);

            if (_comboBoxOctaves.SelectedIndex >= 0)
            {
                string radioBoxName="";
                
                _listBoxZones.SelectedItems.Clear();
                for (int i = 0; i < _listBoxZones.Items.Count; i++)
                {
                    // A nonzero alpha byte marks a selected zone. The last selected zone's RGB
                    // picks the radio button, e.g. 0xFF0000FF gives "color_0000FF", which is
                    // checked if such a button exists.
                    if ((_selectionArray[_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex, i] & 0xFF000000) > 0)
                    {
                        _listBoxZones.SelectedItems.Add(_listBoxZones.Items[i]);
                        radioBoxName = "color_" + ((_selectionArray[_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex, i]) & 0x00FFFFFF).ToString("X6");
                    }
                }

                if (this.FindName(radioBoxName) != null)
                    ((System.Windows.Controls.RadioButton)this.FindName(radioBoxName)).IsChecked = true;
            }
        }

        private void _comboBoxDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The edits are stored under the device being left, found from RemovedItems, with the
            // band unchanged.
            if (e.RemovedItems.Count > 0)
                UpdateSelection(_comboBoxOctaves.SelectedIndex, _comboBoxDevices.Items.IndexOf((string)e.RemovedItems[0]));

            // The zone list is rebuilt for the new device, so the restore below marks zones on an
            // unselected list.
            _listBoxZones.Items.Clear();

            foreach (string item in _zoneStrings[_comboBoxDevices.SelectedIndex])
            {
                _listBoxZones.Items.Add(item);
            }

            if (_comboBoxDevices.SelectedIndex >= 0 && _comboBoxOctaves.SelectedIndex >= 0)
            {
                String radioBoxName="";
                
                for (int i = 0; i < _listBoxZones.Items.Count; i++)
                {
                    if ((_selectionArray[_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex, i] & 0xFF000000) > 0)
                    {
                        _listBoxZones.SelectedItems.Add(_listBoxZones.Items[i]);
                        radioBoxName = "color_" + ((_selectionArray[_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex, i]) & 0x00FFFFFF).ToString("X6");
                    }
                }

                if (this.FindName(radioBoxName) != null)
                    ((System.Windows.Controls.RadioButton)this.FindName(radioBoxName)).IsChecked = true;
            }
        }

        private void _colorRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _selectedColorRadioButton = (RadioButton)sender;
        }

        private void _buttonSelectAll_Click(object sender, RoutedEventArgs e)
        {
            _listBoxZones.SelectedItems.Clear();
            for (int i = 0; i < _listBoxZones.Items.Count; i++)
            {
                // Gives every zone of the current band and device the checked color, matching what
                // UpdateSelection stores for a selected zone.
                _selectionArray[_comboBoxOctaves.SelectedIndex, _comboBoxDevices.SelectedIndex, i] = uint.Parse(_selectedColorRadioButton.Background.ToString().Replace("#", ""), NumberStyles.AllowHexSpecifier);
                _listBoxZones.SelectedItems.Add(_listBoxZones.Items[i]);
            }
        }

        private void _buttonSetDefault_Click(object sender, RoutedEventArgs e)
        {
            // Going to -1 and back to 0 forces a selection change even when band 0 is already
            // shown, so the new defaults are displayed; the change to -1 first stores the current
            // view, which the loop then overwrites.
            _comboBoxOctaves.SelectedIndex = -1;
            for (int k = 0; k < _comboBoxOctaves.Items.Count; k++)
            {
                for (int i = 0; i < _comboBoxDevices.Items.Count; i++)
                {
                    // Each device uses its own zone count, so padding entries beyond it stay as
                    // they were.
                    for (int j = 0; j < _zoneStrings[i].Length; j++)
                    {
                        _selectionArray[k, i, j] = _defaultColorArray[k];
                    }
                }
            }
            _comboBoxOctaves.SelectedIndex = 0;
        }

        #endregion
    }
}
