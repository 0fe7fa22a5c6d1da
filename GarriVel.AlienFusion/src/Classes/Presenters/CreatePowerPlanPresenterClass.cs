/*
 * Presenter for the dialog that creates a power plan: it lists the default plans in the view and
 * keeps the proposed plan name unique among existing plans.
 */
using System.Windows;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Presenters
{
    public class CreatePowerPlanPresenterClass:CreatePowerPlanPresenter
    {
        public CreatePowerPlanView View { get; set; }
        public PowerPlanManagerWrapper PowerPlanManagerWrapper { get; set; }
        public IPowerPlan PowerPlanSelected { get; set; }
        public EventTrigger EventTrigger { get; set; }

        public void Refresh()
        {
            View.DefaultPowerPlans = PowerPlanManagerWrapper.DefaultPowerPlans;
        }

        public void PowerPlanNameChanged(string powerPlanName)
        {
            // An empty name falls back to the name of the plan chosen in the view, so a name is
            // still proposed when the field is cleared.
            if (string.IsNullOrEmpty(powerPlanName) && View.PowerPlanSelected != null)
            {
                powerPlanName = View.PowerPlanSelected.Name;
            }
            View.PowerPlanName = getValidPowerPlanName(powerPlanName);
        }

        public CreatePowerPlanPresenterClass(CreatePowerPlanView view, PowerPlanManagerWrapper powerPlanManagerWrapper, IPowerPlan powerPlanSelected)
        {
            View = view;
            PowerPlanManagerWrapper = powerPlanManagerWrapper;
            PowerPlanSelected = powerPlanSelected;
        }

        private string getValidPowerPlanName(string powerPlanName)
        {
            var validatedPowerPlanName = powerPlanName;
            // Without a wrapper, the name is returned unchanged.
            if (PowerPlanManagerWrapper != null)
            {
                int count = 0;
                // Appends a counter to the original name until no plan has it: if "Quiet" and
                // "Quiet (1)" exist, the result is "Quiet (2)". After 100 tries the last candidate
                // is returned even if it is taken.
                while (PowerPlanManagerWrapper.ExistsPowerPlanName(validatedPowerPlanName) && count < 100)
                {
                    validatedPowerPlanName = string.Format("{0} ({1})", powerPlanName, ++count);
                }
            }
            return validatedPowerPlanName;
        }
    }
}
