/*
 * Groups a view, an event trigger and a service model for the active-open screen; refresh has an
 * empty body, so calling it moves no data between them.
 */
using GarriVel.ThermalControls.App.Models.Classes;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain;

namespace GarriVel.ThermalControls.App.Presenters
{
    public class ActiveOpenPresenter
    {
        public ActiveOpenView View { get; set; }

        public EventTriggerClass EventTrigger { get; set; }

        public ActiveOpenService Model { get; set; }

        public void refresh()
        {

        }
    }
}
