using System;
using System.Collections.Generic;
using GarriVel.AlienFusion.Classes.Factories;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Presenters
{
    /// <summary>
    /// Presenter of the settings pane: quick or advanced settings of the selected plan, the
    /// save-to-all choice, and the plan information above them.
    /// </summary>
    public class PowerPlanPresenterClass : PowerPlanPresenter
    {
        private readonly PowerPlanView view;
        private readonly IPowerPlanManager model;
        private readonly PowerPlanInfoPresenter powerPlanInfoPresenter;

        public event Action<bool> ChangeModeWasRequested = delegate { };
        public event Action<bool> SaveToAllValueWasChanged = delegate { };
        public event Action<ISetting> SettingWasUpdated = delegate { };
        public event Action ModelWasElevated = delegate { };

        public PowerPlanPresenterClass(PowerPlanView view, IPowerPlanManager model)
        {
            this.view = view;
            this.model = model;
            powerPlanInfoPresenter = ObjectFactory.NewPowerPlanInfoPresenterClass(view.PowerPlanInfoView, model);
            view.ChangeModeWasRequested += quickSettings => ChangeModeWasRequested(quickSettings);
            view.SaveToAllValueWasChanged += saveToAll => SaveToAllValueWasChanged(saveToAll);
            view.Loaded += (sender, e) =>
            {
                view.IsMobile = model.IsMobile;
                view.RefreshControlPositionPerPlatform();
            };
        }

        public void ShowQuickSettings(IList<ISetting> settings, bool clearSaveToAll)
        {
            view.ShowQuickSettings(settings, clearSaveToAll);
        }

        public void ShowAdvancedSettings(IPowerScheme scheme)
        {
            view.ShowAdvancedSettings(new SubgroupDataWrapperClass().Wrap(scheme));
        }

        public void RefreshPowerPlanInfoView()
        {
            powerPlanInfoPresenter.Refresh();
        }

        public void RefreshSelectedSettings()
        {
            view.RefreshSelectedSettings();
        }

        public void PowerPlanInfoSetExpandedMode()
        {
            powerPlanInfoPresenter.SetExpandedMode();
        }

        public void PowerPlanInfoSetCollapsedMode()
        {
            powerPlanInfoPresenter.SetCollapsedMode();
        }
    }

    /// <summary>Shows the selected plan's name and the default plan it was made from.</summary>
    public class PowerPlanInfoPresenterClass : PowerPlanInfoPresenter
    {
        private readonly PowerPlanInfoView view;
        private readonly IPowerPlanManager model;

        public PowerPlanInfoPresenterClass(PowerPlanInfoView view, IPowerPlanManager model)
        {
            this.view = view;
            this.model = model;
        }

        public void Refresh()
        {
            IPowerPlan plan = model.SelectedPlan;
            view.PowerPlanName = plan == null ? "" : plan.Name;
            view.PersonalityName = plan == null || plan.Personality == null ? "" : plan.Personality.Name;
        }

        public void SetExpandedMode()
        {
            view.IsExpanded = true;
        }

        public void SetCollapsedMode()
        {
            view.IsExpanded = false;
        }
    }
}
