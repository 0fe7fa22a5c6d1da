using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.App.Views
{
    /// <summary>The plug-in's pages and parts, by what the navigation links and the factory name.</summary>
    public enum ViewType { Navigation, Thermal, ActiveVenting, ActiveOpen, Profile, ProfileCreateView }

    public interface View
    {
        ViewType Type { get; }
    }

    /// <summary>A page shown in the plug-in's content area; refreshed from the model on Cancel and profile changes.</summary>
    public interface ContentView : View
    {
        void Refresh();
    }

    /// <summary>A page that shows the monitor's values on every monitor tick.</summary>
    public interface MonitorView
    {
        void UpdateMonitoredValues();
    }

    public interface ViewFactory
    {
        View NewView(ViewType type);
    }

    public interface ViewRepository
    {
        ViewFactory ViewFactory { set; }
        View GetByType(ViewType type);
        IList<ContentView> GetAllContentViews();
    }

    public interface ThermalControlsView
    {
        ContentView ActiveView { get; set; }
        NavigationView NavigationView { get; set; }
        bool IsDirty { get; set; }
        bool IsNotActiveProfile { get; set; }
        bool IsNotDefaultProfile { get; set; }
        string ProfileName { get; set; }
        Dispatcher Dispatcher { get; }
    }

    public interface NavigationView : View
    {
        NavigationPresenter Presenter { get; set; }
        IList<ViewType> Links { get; set; }
        ViewType ViewLinkSelected { get; set; }
        bool IsDirty { get; set; }
        bool ThermalControlSettingChange { get; set; }
        Profile CurrentProfile { get; set; }
        ObservableCollection<Profile> Profiles { get; set; }
        void Refresh();
        void MakeCurrentasActive();
        void VentingExecute();
        void SaveProfile();
        void SetActiveProfile();
    }

    public interface ThermalView : ContentView
    {
        ThermalPresenter Presenter { get; set; }
        FanData ActiveFan { get; }
        FanMode FanControlMode { get; set; }
        List<ThermalStatusInformation> ThermalStatusInformation { set; }
        List<ThermalControlInformation> ThermalControlInformation { set; }
        void EnableThermalControlsList();
        void DisableThermalControlsList();
    }

    public interface ActiveVentingView : ContentView
    {
        bool IsFixed { get; set; }
        int Position { get; set; }
        bool IsOpenVent { get; set; }
        string FanId { get; set; }
        int Percentage { get; set; }
        bool IsFlareUpVentFan { get; set; }
        bool IsFlareOnEvents { get; set; }
        ObservableCollection<GarriVel.ThermalControls.Communication.Classes.EventDataClass> FlareOnEvents { get; set; }
        void EnableVentFixedPositionOptions();
        void DisableVentFixedPositionOptions();
        void SetApplicationLaunchEventItemsSource();
    }

    public interface ActiveOpenView : ContentView { }

    public interface ProfileView : ContentView
    {
        Profile CurrentProfile { get; set; }
        ObservableCollection<Profile> Profiles { get; set; }
        string NewProfileName { get; }
    }

    public interface ProfileCreateView : View
    {
        string ProfileName { get; set; }
    }
}
