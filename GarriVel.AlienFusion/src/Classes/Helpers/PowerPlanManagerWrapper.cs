using System;
using System.Collections.Generic;
using System.Linq;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Helpers
{
    /// <summary>
    /// The power-plan model as the screen uses it: the plans split into default and custom, the
    /// rules for deleting, naming and showing the battery.
    /// </summary>
    public class PowerPlanManagerWrapper
    {
        public PowerPlanManagerWrapper(IPowerPlanManager model)
        {
            Model = model;
        }

        public IPowerPlanManager Model { get; private set; }

        public IList<IPowerPlan> DefaultPowerPlans
        {
            get { return Model.Plans.Where(IsDefaultPowerPlan).ToList(); }
        }

        public IList<IPowerPlan> CustomPowerPlans
        {
            get { return Model.Plans.Where(p => !IsDefaultPowerPlan(p)).ToList(); }
        }

        public void Refresh()
        {
            Model.refresh();
        }

        public void SelectPowerPlan(IPowerPlan powerPlan)
        {
            Model.SelectedPlan = powerPlan;
        }

        /// <summary>Drops the edits not yet saved.</summary>
        public void Cancel()
        {
            Model.cancel();
        }

        public IPowerPlan CreatePowerPlan(Guid personalityId, string powerPlanName)
        {
            return Model.create(personalityId, powerPlanName);
        }

        /// <summary>A default plan and the active plan are never deleted; false tells so.</summary>
        public bool DeletePowerPlan(IPowerPlan powerPlan)
        {
            if (powerPlan == null || IsDefaultPowerPlan(powerPlan) || powerPlan == Model.ActivePlan)
                return false;
            Model.delete(powerPlan);
            return true;
        }

        public bool IsDefaultPowerPlan(IPowerPlan powerPlan)
        {
            return powerPlan != null && powerPlan.IsDefault;
        }

        public bool ExistsPowerPlanName(string powerPlanName)
        {
            return Model.Plans.Any(p => string.Equals(p.Name, powerPlanName, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool ShouldShowBatteryRemaining()
        {
            return Model.IsMobile;
        }

        public bool ShouldShowBatteryChargingDisabled()
        {
            return Model.IsMobile && Model.IsBatteryChargingDisabled;
        }
    }
}
