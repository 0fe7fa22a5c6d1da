/*
 * Connects the main plugin view to a power plan manager model and two child presenters, one for
 * plan details and one for navigation. The constructor builds the model first and then the child
 * presenters, which are created from it. Battery, activation, setting and plan-management calls
 * update the model, then set the view's Apply, Save As, Delete and dirty flags and ask the
 * navigation view to refresh. Events from the plan presenter come back through private handlers
 * that switch between quick and advanced settings, or between one plan and all plans.
 */
using GarriVel.AlienFusion.Controls;
using GarriVel.AlienFusion.Domain;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain.impl;
using GarriVel.AlienFusion.Classes.Factories;

namespace GarriVel.AlienFusion.Classes.Presenters
{
    public class AlienFusionPresenterClass : AlienFusionPresenter
    {
        private readonly AlienFusionPluginControl view;
        private IPowerPlanManager model;
        private PowerPlanManagerWrapper powerPlanManagerWrapper;
        private PowerPlanPresenter powerPlanPresenter;
        private NavigationPresenter navigationPresenter;
        
        public IPowerPlanManager Model
        {
            get { return model; }
            private set { model = value; }
        }

        public PowerPlanManagerWrapper PowerPlanManagerWrapper
        {
            get { return powerPlanManagerWrapper; }
            private set { powerPlanManagerWrapper = value; }
        }

        public bool IsOnBatteries
        {
            get { return Model.IsOnBatteries; }
            set { Model.IsOnBatteries = value; }
        }

        public int BatteryRemaining
        {
            get { return Model.BatteryRemaining; }
            set { Model.BatteryRemaining = value; }
        }

        /// <summary>
        /// True when the selected plan is the composite standing for all plans; while it holds,
        /// Apply and Save As are turned off and ShowQuickSettings gets false.
        /// </summary>
        public bool SaveToAll
        {
            get { return Model.SelectedPlan is PowerPlanComposite; }
        }

        public AlienFusionPresenterClass(AlienFusionPluginControl mainView)
        {
            view = mainView;
            SetupModel();
            SetupPresenters();
        }

        public void RunningOnBatteryChanged(bool isOnBattery)
        {
            IsOnBatteries = isOnBattery;
            navigationPresenter.View.RefreshBatteryInformation();
        }

        public void RemainingBatteryChanged(int batteryIndex)
        {
            BatteryRemaining = batteryIndex;
            navigationPresenter.View.RefreshBatteryInformation();
        }

        public void RefreshBatteryChargingDisabled()
        {
            Model.RefreshBatteryChargingDisabled();
            navigationPresenter.View.RefreshBatteryInformation();
        }

        public void ActiveChanged()
        {
            Model.activeChanged();
            navigationPresenter.ActivePowerPlanChanged();
            // Apply is offered only when the selection is neither the active plan nor the
            // all-plans composite; Delete also needs the selection to be a non-default plan.
            view.IsApplyEnabled = Model.SelectedPlan != Model.ActivePlan && !SaveToAll;
            view.IsSaveAsEnabled = !SaveToAll;
            view.IsDeleteEnabled = !PowerPlanManagerWrapper.IsDefaultPowerPlan(Model.SelectedPlan) && (Model.SelectedPlan != Model.ActivePlan);
        }

        public void UpdateSetting(ISetting setting)
        {
            Model.updateSetting(setting);
            view.IsDirty = Model.IsDirty;
        }

        public void RestoreSetting(ISetting setting)
        {
            Model.restoreSetting(setting);
        }

        public void RefreshPowerPlan(IPowerPlan powerPlan)
        {
            powerPlanPresenter.RefreshPowerPlanInfoView();
            powerPlanPresenter.ShowQuickSettings(Model.QuickSettings, !SaveToAll);
            view.IsApplyEnabled = powerPlan != Model.ActivePlan && !SaveToAll;
            view.IsSaveAsEnabled = !SaveToAll;
            // Unlike ActiveChanged, Delete is also blocked here while the all-plans composite is
            // selected, and the checks use the passed plan rather than Model.SelectedPlan.
            view.IsDeleteEnabled = !SaveToAll && !PowerPlanManagerWrapper.IsDefaultPowerPlan(powerPlan) && powerPlan != Model.ActivePlan;
        }

        public void Apply()
        {
            // Pending changes are written before the selected plan is activated; Apply and Delete
            // are then turned off, matching the rule in ActiveChanged that the active plan can be
            // neither applied nor deleted.
            Model.update();
            Model.activate(Model.SelectedPlan);
            navigationPresenter.View.Refresh();
            view.IsDirty = Model.IsDirty;
            view.IsApplyEnabled = false;
            view.IsDeleteEnabled = false;
        }

        public void Save()
        {
            Model.update();
            view.IsDirty = Model.IsDirty;
        }

        public void SaveAs(string powerPlanName)
        {
            Model.saveAs(powerPlanName);
            RefreshPowerPlan(Model.SelectedPlan);
            navigationPresenter.View.Refresh();
            view.IsDirty = Model.IsDirty;
            // These two flags are set to true regardless of what RefreshPowerPlan just computed
            // for the new plan.
            view.IsApplyEnabled = true;
            view.IsDeleteEnabled = true;
        }

        public void Delete()
        {
            // After deletion, pending edits are cancelled and the view is moved to the active plan
            // instead of the removed one.
            PowerPlanManagerWrapper.DeletePowerPlan(Model.SelectedPlan);
            PowerPlanManagerWrapper.Cancel();
            PowerPlanManagerWrapper.SelectPowerPlan(Model.ActivePlan);
            RefreshPowerPlan(Model.ActivePlan);
            navigationPresenter.View.Refresh();
        }

        public void Cancel()
        {
            Model.cancel();
            powerPlanPresenter.RefreshSelectedSettings();
            view.IsDirty = Model.IsDirty;
        }

        public void ShowHelp()
        {
            HelpFile.Show();
        }

        private void SetupModel()
        {
            // Model has to exist before the wrapper and the child presenters are built, since each
            // of them receives it.
            Model = ClassFactory.newPowerPlanManager();
            Model.PCModel = SysInfoAPI.PCModel;
            PowerPlanManagerWrapper = ObjectFactory.NewPowerPlanManagerWrapper(Model);
        }

        private void SetupPresenters()
        {
            powerPlanPresenter = ObjectFactory.NewPowerPlanPresenterClass(view.PowerPlanView, Model);
            powerPlanPresenter.ChangeModeWasRequested += ChangeModeWasRequested;
            powerPlanPresenter.SaveToAllValueWasChanged += SaveToAllValueWasChanged;
            powerPlanPresenter.SettingWasUpdated += SettingWasUpdated;
            powerPlanPresenter.ModelWasElevated += ModelWasElevated;
            // Navigation gets its own new wrapper around the same model, not the instance held in
            // PowerPlanManagerWrapper.
            navigationPresenter = ObjectFactory.NewNavigationPresenterClass(view.NavigationView, ObjectFactory.NewPowerPlanManagerWrapper(Model));
        }

        //Event Handling

        private void ChangeModeWasRequested(bool selectQuickChange)
        {
            // Quick mode shows quick settings with the flag set to true and expands the plan info;
            // advanced mode first makes the model's selection match navigation, then collapses the
            // info and shows the scheme's settings.
            if (selectQuickChange)
            {
                powerPlanPresenter.ShowQuickSettings(Model.QuickSettings, true);
                powerPlanPresenter.PowerPlanInfoSetExpandedMode();
            }
            else
            {
                Model.SelectedPlan = navigationPresenter.SelectedPowerPlan;
                powerPlanPresenter.PowerPlanInfoSetCollapsedMode();
                powerPlanPresenter.ShowAdvancedSettings(Model.Scheme);
            }
        }

        private void SaveToAllValueWasChanged(bool saveToAllPlans)
        {
            // Turning save-to-all on selects the all-plans composite; turning it off returns to
            // the plan picked in navigation.
            Model.SelectedPlan = saveToAllPlans ? Model.AllPlansComposite : navigationPresenter.SelectedPowerPlan;
            RefreshPowerPlan(Model.SelectedPlan);
            view.IsApplyEnabled = Model.SelectedPlan != Model.ActivePlan && !SaveToAll;
            view.IsSaveAsEnabled = !SaveToAll;
            powerPlanPresenter.ShowQuickSettings(Model.QuickSettings, !saveToAllPlans);
        }

        private void SettingWasUpdated(ISetting setting)
        {
            UpdateSetting(setting);
        }

        private void ModelWasElevated()
        {
            powerPlanPresenter.RefreshSelectedSettings();
        }
    }
}
