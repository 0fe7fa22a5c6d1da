using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.App.Models
{
    /// <summary>Hands a page's command, chosen page or profile action on to the plug-in's presenter.</summary>
    public interface EventTrigger
    {
        void Fire(EquatableCommand equatableCommand);
        void Fire(ViewType value);
        void Fire(ProfileActionType profileViewAction);
    }
}
