/*
 * Code-behind for a WPF control that lists devices sorted by type and keeps three things in step:
 * the list box selection, a radio button inside each item, and DeviceList.CurrentDevice. A checked
 * radio button sets CurrentDevice, which selects the list item. A selection change updates the
 * current device and raises DeviceSelectedChanged with the model name. Item containers can be
 * created after the selection is set, so the radio button is checked again once the generator
 * reports ContainersGenerated. The control also records which devices belong to a theme or to
 * hardware, and it hides itself unless there is more than one device.
 */
namespace GarriVel.GalraLix.Editor {
    using System;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.ModelResources;
using GarriVel.MasterIOBoard.Communication;


    /// <summary>
    /// Interaction logic for DevicesControl.xaml
    /// </summary>
    public partial class DevicesControl : UserControl
    {
        #region Consts

        /// <summary>
        /// Registered without metadata, so it defaults to Visibility.Visible and device tooltips
        /// are shown until it is changed.
        /// </summary>
        private static readonly DependencyProperty UITextVisibilityProperty =
            DependencyProperty.Register("UITextVisibility", typeof(Visibility), typeof(DevicesControl));

        #endregion

        #region Events

        public  event DeviceSelectedChangedEventHandler DeviceSelectedChanged;
        public  event SyncChangedEventHandler           SyncChanged;

        #endregion

        #region Members

        /// <summary>
        /// The radio button the user checked most recently; it stays null after SetData until a
        /// radio button is checked.
        /// </summary>
        private RadioButton  lastDeviceChecked = null;

        private WorkingMode  mode;

        #endregion

        #region Properties

        public  Devices DeviceList { get; private set; }

        public  string CurrentDevice
        {
            get
            {
                // return model name for the current device if avilable else make it EmptyDeviceModel
                return DeviceList.CurrentDevice != null ? DeviceList.CurrentDevice.Model : DeviceModels.Unsupported.ToString();
            }

            set
            {
                // check if devices is not null
                if (DeviceList == null)
                    return;

                // The device is looked up by its model string in the Devices indexer, and the list
                // box selection is then made to match it.
                Device selectedDevice = DeviceList[value];

                DeviceList.CurrentDevice = selectedDevice;

                listboxDevices.SelectedValue = selectedDevice;

                selectRadioButtonDeviceFromSelectedIndex();
            }
        }

        public  bool Sync
        {
            get
            {
                // Reading IsChecked.Value throws if the checkbox is ever in the indeterminate
                // state.
                return checkBoxSyncDevices.IsChecked.Value;
            }

            set
            {
                // Setting the same value does nothing, so SyncChanged is raised only on a real
                // change.
                if (Sync == value)
                    return;

                checkBoxSyncDevices.IsChecked = value;

                onSyncChanged();
            }
        }

        public  WorkingMode Mode
        {
            get { return mode; }
            set
            {
                if (mode == value)
                    return;

                mode = value;

                switch (mode)
                {
                    case WorkingMode.Hardware:
                        checkBoxSyncDevices.Visibility = Visibility.Hidden;
                        break;
                    case WorkingMode.Theme:
                        checkBoxSyncDevices.Visibility = Visibility.Visible;
                        Sync                           = false;
                        break;
                    default:
                        checkBoxSyncDevices.Visibility = Visibility.Hidden;
                        break;
                }

                // Sync is reset on every mode change. Because the setter ignores repeated values,
                // SyncChanged is raised only if sync was on before.
                Sync = false;
            }
        }

        public  Visibility UITextVisibility
        {
            get { return (Visibility)GetValue(UITextVisibilityProperty); }
            set { SetValue(UITextVisibilityProperty, value); }
        }

        #endregion

        #region Construction

        public DevicesControl()
        {
            InitializeComponent();

            // Containers may not exist yet when the selection is set, so the radio button is
            // checked again once generation finishes.
            listboxDevices.ItemContainerGenerator.StatusChanged += DeviceItemContainerGenerator_StatusChanged;
        }

        #endregion

        #region Privates

        private  void onDeviceSelectedChanged()
        {
            // Without a subscriber, or with nothing selected, a list selection does not update
            // DeviceList.CurrentDevice either.
            if (DeviceSelectedChanged == null || listboxDevices.SelectedIndex == -1)
                return;

            DeviceList.CurrentDevice = (Device)listboxDevices.Items[listboxDevices.SelectedIndex];

            selectRadioButtonDeviceFromSelectedIndex();

            DeviceSelectedChanged(CurrentDevice);
        }

        private  void onSyncChanged()
        {
            if (SyncChanged == null)
                return;

            SyncChanged(Sync);
        }

        private  void selectRadioButtonDeviceFromSelectedIndex()
        {
            // The index is range-checked before scrolling, but ContainerFromIndex still returns
            // null for -1 or for an item with no container yet, so the method leaves early in that
            // case.
            if (DeviceList != null && listboxDevices.SelectedIndex != -1 && listboxDevices.SelectedIndex < DeviceList.Count)
                listboxDevices.ScrollIntoView(DeviceList[listboxDevices.SelectedIndex]);

            var lbi = listboxDevices.ItemContainerGenerator.ContainerFromIndex(listboxDevices.SelectedIndex) as ListBoxItem;

            if (lbi == null)
                return;

            var radioButtonDevice = Utils.GetDescendantByName(lbi, "radioButtonDevice") as RadioButton;

            // A radio button that is already checked is left alone, so its Checked event does not
            // fire again.
            if (radioButtonDevice != null && radioButtonDevice.IsChecked.Value != true)
                radioButtonDevice.IsChecked = true;

            lbi.BringIntoView();
        }

        private  void processRadioButtonDeviceChecked(object sender)
        {
            // Unchecks the previous button by hand, because each radio button sits in its own item
            // container.
            if (lastDeviceChecked != null)
                lastDeviceChecked.IsChecked = false;

            lastDeviceChecked = sender as RadioButton;

            // The sender must be a RadioButton whose DataContext is a Device; setting
            // CurrentDevice then selects the matching list item.
            CurrentDevice = ((Device)lastDeviceChecked.DataContext).Model;
        }

        #endregion
        #region Publics
    
        public  void SetLabel(string text)
        {
            labelDevices.Content = text;
        }

        public  void SetData(Devices devs)
        {
            // Clearing this lets the generator handler check the radio button for the new list.
            lastDeviceChecked = null;

            // LINQ orderby is stable, so devices with the same DeviceTypeID keep their input
            // order.
            var sortedDevs = from device in devs
                             orderby device.DeviceTypeID
                             select device;

            // The list is bound to a new collection holding the same Device objects, not to the
            // caller's collection.
            DeviceList = new Devices();

            sortedDevs.ToList().ForEach(DeviceList.Add);

            listboxDevices.ItemsSource = DeviceList;

            setControlVisibility();
        }

        public  void SetDeviceAsPresentInTheme(Device device)
        {
            Device controlDevice = DeviceList.FirstOrDefault(x => x.Model == device.Model);

            // A device that is already listed keeps its other flags and gains the Theme flag.
            if (controlDevice != null)
                controlDevice.PresenceStatus |= DevicesPresenceStatus.Theme;
            else
            {
                // A new device gets a thumbnail, has its status set to Theme only, and is added at
                // the end, outside the type sort.
                device.Thumbnail      = ThumbReader.GetThumbImage(device.Model);
                device.PresenceStatus = DevicesPresenceStatus.Theme;

                DeviceList.Add(device);
            }

            setControlVisibility();
        }

        public  string GetDominatDevicePresentInTheme()
        {
            if (DeviceList.Count == 0)
                return DeviceModels.Unsupported.ToString();

            // given a theme, select a device in that theme that has minimal device tyoe identifier
            // in a dual device theme, the units must be sync, so every device in theme is equal to the other
            // in a multi device theme, still, every device in theme is equal to the other has geometric object

            var devicesInTheme = from x in DeviceList
                                 where ((x.PresenceStatus & DevicesPresenceStatus.Theme) > 0) && ((x.PresenceStatus & DevicesPresenceStatus.Hardware) > 0)
                                 select x;

            Device dominatDevice;

            // take from the sync devices
            if (devicesInTheme.Count() > 0)
            {
                var mainDeviceType    = devicesInTheme.Min(x => x.DeviceTypeID);
                      // If several devices share the lowest type, the first one in list order
                      // wins.
                      dominatDevice   = devicesInTheme.FirstOrDefault(x => x.DeviceTypeID == mainDeviceType);

                return dominatDevice.Model;
            }
            else
            {
                // sync devices not available, jsut take the main device
                var minDeviceType = DeviceList.Min(x => x.DeviceTypeID);

                var device  = DeviceList.FirstOrDefault(x => x.DeviceTypeID == minDeviceType);

                if (device != null)
                    return device.Model;

                return DeviceModels.Unsupported.ToString();
            }
        }

        public  bool IsDevicePresentIn(string deviceModel, DevicesPresenceStatus presenceStatus)
        {
            Device device = DeviceList.FirstOrDefault(currDevice => currDevice.Model == deviceModel);

            if (device == null)
                return false;

            // True if any of the requested flags is set, so asking for Theme and Hardware together
            // succeeds when the device has only one of them. An unknown model gives false.
            return ((device.PresenceStatus & presenceStatus) != DevicesPresenceStatus.Nothing);
        }

        private  void setControlVisibility()
        {
            // Hidden, unlike Collapsed, keeps the control's layout space when it has zero or one
            // device.
            Visibility = (DeviceList.Count > 1) ? Visibility.Visible : Visibility.Hidden;
        }
    
        #endregion

        #region Event handlers
    
        private  void listboxDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            onDeviceSelectedChanged();
        }

        private  void radioButtonDevice_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonDeviceChecked(sender);
        }

        private  void DeviceItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            var itemContainerGenerator = sender as ItemContainerGenerator;

            if (itemContainerGenerator == null || itemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return;

            // Once a radio button has been recorded as checked, regenerating the containers does
            // not override it.
            if (lastDeviceChecked != null)
                return;

            selectRadioButtonDeviceFromSelectedIndex();
        }
    
        private  void checkBoxSyncDevices_CheckedChange(object sender, RoutedEventArgs e)
        {
            onSyncChanged();
        }

        private  void radioButtonDevice_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Tooltips are suppressed only when UITextVisibility is Hidden; Collapsed still lets
            // them open.
            e.Handled = UITextVisibility == Visibility.Hidden;
        }

        #endregion
    }
}
