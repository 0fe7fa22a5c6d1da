using System.Windows;
using System.Windows.Controls;

namespace GarriVel.AlienFusion.Controls
{
    /// <summary>The selected plan's name and, expanded, the default plan it is based on.</summary>
    public partial class PowerPlanInfoControl : UserControl, PowerPlanInfoView
    {
        public PowerPlanInfoControl()
        {
            InitializeComponent();
        }

        public PowerPlanInfoPresenter Presenter { get; set; }

        public string PowerPlanName
        {
            set { textPowerPlanName.Text = value; }
        }

        public string PersonalityName
        {
            set { textPersonalityName.Text = string.IsNullOrEmpty(value) ? "" : Properties.Resources.BasePlan + ": " + value; }
        }

        public bool IsExpanded
        {
            set { textPersonalityName.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
