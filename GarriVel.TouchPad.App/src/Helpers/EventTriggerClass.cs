/*
 * Turns presenter signals into routed events: a command or a view type is raised through
 * CustomRoutedEvents, using the source object fixed at construction.
 */
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Helpers
{
    public class EventTriggerClass : EventTrigger
    {
        private readonly object source;

        public EventTriggerClass(object source)
        {
            this.source = source;
        }

        public void fire(EquatableCommand equatableCommand)
        {
            CustomRoutedEvents.RaiseCommandEvent(equatableCommand, source);
        }

        public void fire(ViewType value)
        {
            CustomRoutedEvents.RaiseViewActivatedEvent(value, source);
        }
    }
}
