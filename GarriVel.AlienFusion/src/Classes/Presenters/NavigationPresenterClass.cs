/*
 * Drives the plan list in the navigation view through a power plan manager wrapper. Refresh
 * reloads the default and custom plans, the active and selected plan and the mobile flag.
 * Selection, creation and deletion go through the wrapper, and selection changes are announced to
 * the rest of the UI with a routed event raised from the view.
 */
using System;
using System.Windows;
using GarriVel.AlienFusion.Classes.Factories;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Presenters
{
    public class NavigationPresenterClass : NavigationPresenter
    {
        public NavigationView View { get; set; }
        public EventTrigger EventTrigger { get; set; }

        public IPowerPlan SelectedPowerPlan
        {
            get { return View.SelectedPowerPlan; }
        }

        public PowerPlanManagerWrapper PowerPlanManagerWrapper { get; set; }

        public void Refresh()
        {
            PowerPlanManagerWrapper.Refresh();
            View.DefaultPowerPlans = PowerPlanManagerWrapper.DefaultPowerPlans;
            View.CustomPowerPlans = PowerPlanManagerWrapper.CustomPowerPlans;
            View.ActivePowerPlan = PowerPlanManagerWrapper.Model.ActivePlan;
            View.SelectedPowerPlan = PowerPlanManagerWrapper.Model.SelectedPlan;
            View.IsMobile = PowerPlanManagerWrapper.Model.IsMobile;
        }

        public void SelectPowerPlan(IPowerPlan powerPlanSelected)
        {
            // Pending edits are cancelled before the switch; the event carries the requested plan,
            // while the view shows the model's selected plan.
            PowerPlanManagerWrapper.Cancel();
            PowerPlanManagerWrapper.SelectPowerPlan(powerPlanSelected);
            View.ActivePowerPlan = PowerPlanManagerWrapper.Model.ActivePlan;
            View.SelectedPowerPlan = PowerPlanManagerWrapper.Model.SelectedPlan;
            CustomRoutedEvents.RaisePowerPlanChangedEvent(powerPlanSelected, View);
        }

        public void SelectActivePowerPlan()
        {
            PowerPlanManagerWrapper.Cancel();
            // Cancel runs again inside SelectPowerPlan, so this path calls it twice.
            SelectPowerPlan(PowerPlanManagerWrapper.Model.ActivePlan);
        }

        public void ActivePowerPlanChanged()
        {
            View.ActivePowerPlan = PowerPlanManagerWrapper.Model.ActivePlan;
        }

        public void CreatePowerPlan(Guid personalityId, string powerPlanName)
        {
            IPowerPlan powerPlan = PowerPlanManagerWrapper.CreatePowerPlan(personalityId, powerPlanName);
            PowerPlanManagerWrapper.SelectPowerPlan(powerPlan);
            // Unlike SelectPowerPlan, this neither cancels pending edits nor sets the view's
            // active and selected plan directly.
            CustomRoutedEvents.RaisePowerPlanChangedEvent(powerPlan, View);
        }

        public void DeletePowerPlan(IPowerPlan powerPlanSelected)
        {
            // The test compares with the selected plan, not the active one; deleting the selected
            // plan moves the selection to the active plan.
            var deletingActivePowerPlan = (powerPlanSelected == PowerPlanManagerWrapper.Model.SelectedPlan);
            PowerPlanManagerWrapper.DeletePowerPlan(powerPlanSelected);
            if (deletingActivePowerPlan)
            {
                SelectActivePowerPlan();
            }
        }

        public void RefreshBatteryInformation()
        {
            // The wrapper decides whether the percentage and charging-disabled indicators show;
            // plugged state and remaining charge come straight from the model.
            View.IsBatteryPercentVisible = PowerPlanManagerWrapper.ShouldShowBatteryRemaining();
            View.IsBatteryChargingDisabledVisible = PowerPlanManagerWrapper.ShouldShowBatteryChargingDisabled();
            View.IsPlugged = PowerPlanManagerWrapper.Model.IsPlugged;
            View.BatteryRemaining = PowerPlanManagerWrapper.Model.BatteryRemaining;
        }

        public NavigationPresenterClass(NavigationView view, PowerPlanManagerWrapper powerPlanManagerWrapper)
        {
            View = view;
            PowerPlanManagerWrapper = powerPlanManagerWrapper;
        }
    }
}
