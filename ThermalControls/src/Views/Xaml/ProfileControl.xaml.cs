/*
 * A WPF user control lets the user pick, create, delete, save, import and export thermal profiles,
 * and it hands most of the work to a Presenter that is assigned from outside. The profile combo
 * box holds the state: Profiles and CurrentProfile read and write its ItemsSource and SelectedItem
 * directly. An IsDirty flag is set after a new profile is created. While it is set, changing the
 * selection or asking for another new profile first asks whether to save. Presenter must be
 * assigned before any member that forwards to it is used, because the constructor only builds and
 * translates the UI.
 */
using System.Windows;
using System.Windows.Controls;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.Tools;
using System.ComponentModel;
using GarriVel.ThermalControls.App.Properties;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
    public partial class ProfileControl : UserControl, ProfileView, Translatable, INotifyPropertyChanged
    {
        public ProfilePresenter Presenter { get; set; }
        private bool isDirty;
        /// <summary>
        /// Holds the profile that the selection handler last accepted. The save prompt uses it for
        /// the name because SelectedItem already points at the newly chosen profile when that
        /// handler runs.
        /// </summary>
        private Profile currentProfile;

        /// <summary>
        /// An empty delegate is the first subscriber, so the setters below can raise
        /// PropertyChanged without checking for null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate
        {
        };

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                // The event is raised only when the value actually changes, so assigning the same
                // value again sends no notification.
                if (value == isDirty) return;
                isDirty = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
            }
        }

        public bool ThermalControlSettingChange 
        {
            get
            {
                return this.Presenter.ThermalControlSettingChange;
            }
            set
            {
                this.Presenter.ThermalControlSettingChange = value;
            }
        }

        /// <summary>
        /// This forwards to SaveProfileto, which is a different presenter method from the
        /// SaveProfile that the save button handler calls.
        /// </summary>
        public void SaveProfile()
        {
            Presenter.SaveProfileto();
        }

        public void MakeCurrentasActive()
        {
            Presenter.MakeCurrentasActive();
        }

        public void VentingExecute()
        {
            Presenter.VentingExecute();
        }

        public void SetActiveProfile()
        {
            profilesCBOX.SelectedItem = Presenter.ProfileRepository.ActiveProfile;
        }

        private bool isNotDefaultProfile;

        public bool IsNotDefaultProfile
        {
            get
            {
                return isNotDefaultProfile;
            }
            set
            {
                // Unlike IsDirty, this setter raises PropertyChanged on every assignment, even
                // when the value is unchanged.
                isNotDefaultProfile = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsNotDefaultProfile"));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Profile> Profiles
        {
            get
            {
                // The as-cast returns null if ItemsSource holds something other than an
                // ObservableCollection<Profile>.
                return profilesCBOX.ItemsSource as System.Collections.ObjectModel.ObservableCollection<Profile>;
            }
            set
            {
                profilesCBOX.ItemsSource = value;
            }
        }

        public Profile CurrentProfile
        {
            get
            {
                return profilesCBOX.SelectedItem as Profile;
            }
            set
            {
                profilesCBOX.SelectedItem = value;
            }
        }

        public ViewType Type
        {
            get
            {
                return ViewType.Profile;
            }
        }

        public string NewProfileName
        {
            get;
            private set;
        }

        #region Interface Methods

        public void Refresh()
        {
            this.Presenter.Refresh();
            // The presenter refreshes first, and then the repository's active profile is selected
            // again. If that profile differs from the current selection, the combo box raises
            // SelectionChanged and the selection handler runs.
            SetActiveProfile();
        }

        #endregion

        public ProfileControl()
        {
            InitializeComponent();
            Translate();
        }
        /// <summary>
        /// Translates this instance.
        /// </summary>
        public void Translate()
        {
            profileSettingsLBL.Content = Properties.Resources.ProfileSettingsText;
            currentProfileLBL.Content = Properties.Resources.CurrentProfileText;
            newProfileBTT.Content = Properties.Resources.NewText.ToUpper();
            saveProfileBTT.Content = Properties.Resources.SaveText.ToUpper();
            deleteProfileBTT.Content = Properties.Resources.DeleteText.ToUpper();
            importProfileBTT.Content = Properties.Resources.ImportText.ToUpper();
            exportProfileBTT.Content = Properties.Resources.ExportText.ToUpper();
        }

        void profilesCBOX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as when the items are cleared, is ignored entirely.
            if (profilesCBOX.SelectedItem != null)
            {
                if (IsDirty)
                {
                    MsgBoxResult msgBoxresult = MsgBox.Show(Properties.Resources.ChangeProfileText,
                                          string.Format(Properties.Resources.Doyouwanttosavethechangesto, currentProfile.Name),
                                          MsgBoxIcon.Question, MsgBoxButtons.YesNo);
                    // Yes saves the pending changes and clears the flag. Any other answer calls
                    // Presenter.Cancel instead.
                    if (msgBoxresult == MsgBoxResult.Yes)
                    {
                        Presenter.SaveProfile();
                        IsDirty = false;
                    }
                    else
                    {
                        Presenter.Cancel();
                    }
                }

                // The new selection is pushed to the presenter before the dependent views refresh.
                // Default profiles set IsNotDefaultProfile to false.
                currentProfile =  (Profile)profilesCBOX.SelectedItem;
                Presenter.RefreshCurrentProfile(currentProfile);
               IsNotDefaultProfile = !currentProfile.IsDefault;
               Presenter.RefreshViews();
               this.ThermalControlSettingChange = true;
            }
        }

        void NewProfile(object sender, RoutedEventArgs e)
        {
            // The answer starts as No, so when nothing is dirty the code goes straight to asking
            // for a name.
            MsgBoxResult msgBoxresult = MsgBoxResult.No;
            if (IsDirty)
            {
                msgBoxresult = MsgBox.Show(Properties.Resources.CreateNewProfileText,
                                          string.Format(Properties.Resources.Doyouwanttosavethechangesto, CurrentProfile.Name),
                                          MsgBoxIcon.Question, MsgBoxButtons.YesNoCancel);
                if (msgBoxresult == MsgBoxResult.Yes)
                {
                    Presenter.SaveProfile();
                    IsDirty = false;
                }
            }

            // Cancel stops here. Because of short-circuiting, the name dialog appears only if the
            // user did not cancel, and the presenter validates the name only if the dialog
            // returned true.
            if (msgBoxresult != MsgBoxResult.Cancel && RequestNewProfileName() && Presenter.ValidateNewProfileName())
            {
                Presenter.CreateNewProfile();
                Presenter.Refresh();
                // A newly created profile counts as unsaved, so the next selection change or
                // new-profile request will ask about saving it.
                IsDirty = true;
            }
        }

        bool RequestNewProfileName()
        {
            // The name is cleared before the modal dialog opens. Afterwards it is copied from the
            // dialog whatever the result was, so a cancelled dialog can still leave text in
            // NewProfileName.
            NewProfileName = ""; 
            Dialogs.ProfileWindow view = new Dialogs.ProfileWindow();
            view.ShowDialog();
            bool result = (bool)view.DialogResult;
            NewProfileName = view.ProfileName;
            return result;
        }

        void DeleteProfile(object sender, RoutedEventArgs e)
        {
            MsgBoxResult msgBoxresult = MsgBox.Show(Properties.Resources.DeleteProfile,
                                          string.Format(Properties.Resources.Areyousureyouwanttodelete, CurrentProfile.Name),
                                          MsgBoxIcon.Question, MsgBoxButtons.YesNo);
            if (msgBoxresult == MsgBoxResult.Yes)
            {
                // The flag is cleared before deleting, so the selection change caused by the
                // delete and refresh does not prompt to save the removed profile. The presenter's
                // save runs last, after the refresh.
                IsDirty = false;
                Presenter.DeleteCurrentProfile();
                Presenter.Refresh();
                Presenter.SaveProfile();
            }
        }

        void SaveProfile(object sender, RoutedEventArgs e)
        {
            Presenter.SaveProfile();
        }

        void ImportProfile(object sender, RoutedEventArgs e)
        {
            Presenter.ImportProfile();
        }

        void ExportProfile(object sender, RoutedEventArgs e)
        {
            Presenter.ExportProfile();
        }
    }
}
