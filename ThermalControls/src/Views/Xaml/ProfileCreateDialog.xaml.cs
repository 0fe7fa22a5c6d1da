/*
 * Dialog that collects a profile name for a ProfileCreatePresenter and reports through
 * DialogResult whether a profile was created, which NavigationControl reads from ShowDialog.
 */
using GarriVel.ThermalControls.App.Presenters;
using System;
using System.Windows;
using System.Windows.Controls;


namespace GarriVel.ThermalControls.App.Views.Xaml
{
    /// <summary>
    /// Interaction logic for ProfileCreateDialog.xaml
    /// </summary>
    public partial class ProfileCreateDialog : GarriVel.Tools.FXWindow, ProfileCreateView
    {
        public ProfileCreatePresenter Presenter { get; set; }

        public ViewType Type { get { return ViewType.ProfileCreateView; } }

        public string ProfileName
        {
            get
            {
                return textBoxProfileName.Text;
            }
            set
            {
                textBoxProfileName.Text = value;
            }
        }
 
        public ProfileCreateDialog()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            Presenter.Refresh();
        }

        private void textBoxProfileName_LostFocus(object sender, RoutedEventArgs e)
        {
            // The presenter learns the typed name only when the text box loses focus.
            Presenter.ProfileNameChanged(ProfileName);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // False makes ShowDialog return false, so the caller refreshes nothing.
            DialogResult = false;
            Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Creates and saves the profile before DialogResult is set to true, so a true result
            // means both calls returned.
            Presenter.CreateNewProfile();
            Presenter.SaveProfile();
            DialogResult = true;
            Close();
        }
    }
}
