/*
 * Adapts the EventTrigger contract to routed events: each Fire overload forwards its argument,
 * whether a command, a view type or a profile action, to the matching CustomRoutedEvents raiser,
 * always passing the source object fixed at construction.
 */
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.App.Models.Classes
{
    public class EventTriggerClass : EventTrigger
    {
        private readonly object source;

        public EventTriggerClass(object source)
        {
            this.source = source;
        }

        public void Fire(EquatableCommand equatableCommand)
        {
            CustomRoutedEvents.RaiseCommandEvent(equatableCommand, source);
        }

        public void Fire(ViewType value)
        {
            CustomRoutedEvents.RaiseViewActivatedEvent(value, source);
        }

        public void Fire(ProfileActionType profileViewAction)
        {
            CustomRoutedEvents.RaiseProfileViewEvent(profileViewAction, source);
        }
    }
}
