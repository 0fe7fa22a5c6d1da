using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

// The contracts between the power-plan screen's views and presenters.
namespace GarriVel.AlienFusion
{
    public interface AlienFusionPresenter
    {
        PowerPlanManagerWrapper PowerPlanManagerWrapper { get; }
        bool IsOnBatteries { get; set; }
        void ActiveChanged();
        void Apply();
        void Cancel();
        void Delete();
        void Save();
        void SaveAs(string powerPlanName);
        void ShowHelp();
        void RefreshBatteryChargingDisabled();
        void RefreshPowerPlan(IPowerPlan powerPlan);
        void RemainingBatteryChanged(int batteryIndex);
        void RunningOnBatteryChanged(bool isOnBattery);
        void UpdateSetting(ISetting setting);
        void RestoreSetting(ISetting setting);
    }

    public interface PowerPlanPresenter
    {
        event Action<bool> ChangeModeWasRequested;
        event Action<bool> SaveToAllValueWasChanged;
        event Action<ISetting> SettingWasUpdated;
        event Action ModelWasElevated;
        void ShowQuickSettings(IList<ISetting> settings, bool clearSaveToAll);
        void ShowAdvancedSettings(IPowerScheme scheme);
        void RefreshPowerPlanInfoView();
        void RefreshSelectedSettings();
        void PowerPlanInfoSetExpandedMode();
        void PowerPlanInfoSetCollapsedMode();
    }

    public interface PowerPlanView
    {
        event RoutedEventHandler Loaded;
        event Action<bool> ChangeModeWasRequested;
        event Action<bool> SaveToAllValueWasChanged;
        PowerPlanInfoView PowerPlanInfoView { get; }
        bool IsMobile { get; set; }
        void ShowQuickSettings(IList<ISetting> settings, bool clearSaveToAll);
        void ShowAdvancedSettings(List<SubgroupUpdateNotifierClass> subgroups);
        void RefreshSelectedSettings();
        void RefreshControlPositionPerPlatform();
    }

    public interface NavigationPresenter
    {
        NavigationView View { get; set; }
        PowerPlanManagerWrapper PowerPlanManagerWrapper { get; set; }
        IPowerPlan SelectedPowerPlan { get; }
        void Refresh();
        void RefreshBatteryInformation();
        void SelectPowerPlan(IPowerPlan powerPlanSelected);
        void SelectActivePowerPlan();
        void ActivePowerPlanChanged();
        void CreatePowerPlan(Guid personalityId, string powerPlanName);
    }

    public interface NavigationView : INotifyPropertyChanged
    {
        NavigationPresenter Presenter { get; set; }
        IList<IPowerPlan> DefaultPowerPlans { get; set; }
        IList<IPowerPlan> CustomPowerPlans { get; set; }
        IPowerPlan ActivePowerPlan { get; set; }
        IPowerPlan SelectedPowerPlan { get; set; }
        bool IsMobile { get; set; }
        bool IsPlugged { get; set; }
        bool IsBatteryPercentVisible { get; set; }
        bool IsBatteryChargingDisabledVisible { get; set; }
        int BatteryRemaining { get; set; }
        void Refresh();
        void RefreshBatteryInformation();
    }

    public interface CreatePowerPlanPresenter
    {
        IPowerPlan PowerPlanSelected { get; }
        void Refresh();
        void PowerPlanNameChanged(string powerPlanName);
    }

    public interface CreatePowerPlanView
    {
        CreatePowerPlanPresenter Presenter { set; }
        IList<IPowerPlan> DefaultPowerPlans { set; }
        string PowerPlanName { get; set; }
        IPowerPlan PowerPlanSelected { get; }
    }

    public interface PowerPlanInfoPresenter
    {
        void Refresh();
        void SetExpandedMode();
        void SetCollapsedMode();
    }

    public interface PowerPlanInfoView
    {
        PowerPlanInfoPresenter Presenter { set; }
        string PowerPlanName { set; }
        string PersonalityName { set; }
        bool IsExpanded { set; }
    }

    /// <summary>The suite's AppResources, under the name the plug-in's factory uses.</summary>
    public interface AppResources : GarriVel.Tools.AppResources
    {
    }

    /// <summary>Fires the screen's events on behalf of a presenter.</summary>
    public interface EventTrigger
    {
    }
}
