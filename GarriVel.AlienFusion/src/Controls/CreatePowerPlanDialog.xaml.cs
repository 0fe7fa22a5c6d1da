using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarriVel.AlienFusion.Classes.Factories;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Controls
{
    /// <summary>
    /// Creates a plan from a default plan, or, given a plan, names its copy (Save As). The name
    /// starts as the base plan's name, made unique.
    /// </summary>
    public partial class CreatePowerPlanDialog : Window, CreatePowerPlanView
    {
        private CreatePowerPlanPresenter presenter;

        public CreatePowerPlanDialog(PowerPlanManagerWrapper powerPlanManagerWrapper, IPowerPlan powerPlan)
        {
            InitializeComponent();
            Title = powerPlan == null ? Properties.Resources.CreatePowerPlan : Properties.Resources.SaveAsPowerPlan;
            labelBase.Content = Properties.Resources.BasePlan;
            labelName.Content = Properties.Resources.PowerPlanName;
            btnOK.Content = Properties.Resources.OK;
            btnCancel.Content = Properties.Resources.Cancel;
            ObjectFactory.NewCreatePowerPlanPresenterClass(this, powerPlanManagerWrapper, powerPlan);
            if (powerPlan == null)
                presenter.Refresh();
            else
            {
                DefaultPowerPlans = new List<IPowerPlan> { powerPlan };
                comboBase.IsEnabled = false;
            }
            comboBase.SelectedIndex = 0;
        }

        public CreatePowerPlanPresenter Presenter
        {
            set { presenter = value; }
        }

        public IList<IPowerPlan> DefaultPowerPlans
        {
            set { comboBase.ItemsSource = value; }
        }

        public string PowerPlanName
        {
            get { return textName.Text; }
            set { textName.Text = value; }
        }

        public IPowerPlan PowerPlanSelected
        {
            get { return comboBase.SelectedItem as IPowerPlan; }
        }

        private void comboBase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            presenter.PowerPlanNameChanged(null);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (PowerPlanSelected == null)
                return;
            presenter.PowerPlanNameChanged(textName.Text.Trim());
            DialogResult = true;
        }
    }
}
