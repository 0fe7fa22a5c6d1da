using System.Windows;
using System.Windows.Controls;
using GarriVel.TouchPad.App.Presenters;

namespace GarriVel.TouchPad.App.Views
{
    /// <summary>
    /// Page of the sensitivity settings. The accidental-contact picture plays its hands movement
    /// whenever the contact area changes.
    /// </summary>
    public partial class SensitivityControl : UserControl, SensitivityView
    {
        public SensitivityControl()
        {
            InitializeComponent();
            this.translate();
        }

        public SensitivityPresenter Presenter { get; set; }

        public ViewType Type { get { return ViewType.Sensitivity; } }

        public int ContactArea
        {
            get { return (int)contactAreaBOX.Value; }
            set { contactAreaBOX.Value = value; }
        }

        public int FingerPressure
        {
            get { return (int)fingerPressureBOX.Value; }
            set { fingerPressureBOX.Value = value; }
        }

        public void refresh()
        {
            Presenter.refresh();
        }

        /// <summary>Value changes before the presenter is set are ignored.</summary>
        private void setContactArea(object sender, RoutedEventArgs e)
        {
            accidentalContactBOX.Value = contactAreaBOX.Value;
            if (Presenter != null)
                Presenter.setContactArea();
        }

        private void setFingerPressure(object sender, RoutedEventArgs e)
        {
            if (Presenter != null)
                Presenter.setFingerPressure();
        }

        public void translate()
        {
            titleLBL.Content = Properties.Resources.SensitivityTitleText.ToUpper();
            contactAreaBOX.Title = Properties.Resources.ContactAreaTitle.ToUpper();
            contactAreaBOX.Description = Properties.Resources.ContactAreaHelp;
            fingerPressureBOX.Title = Properties.Resources.FingerPressureTitle.ToUpper();
            fingerPressureBOX.Description = Properties.Resources.FingerPressureHelp;
            contactAreaBOX.LowValueDescription = fingerPressureBOX.LowValueDescription = Properties.Resources.SensitivityMinText;
            contactAreaBOX.HighValueDescription = fingerPressureBOX.HighValueDescription = Properties.Resources.SensitivityMaxText;
        }
    }
}
