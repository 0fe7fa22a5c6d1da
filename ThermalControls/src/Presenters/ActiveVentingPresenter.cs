/*
 * Presents active-venting settings: refresh copies the service model's values into the view, and
 * each Toggle method turns the view's present state into a command from the model and fires it
 * through EventTrigger. The flare-on-events list lives on the view, so Load must run first to give
 * it an empty collection. AddApplication lets the user pick an application in a dialog and appends
 * it unless one with the same name is already listed.
 */
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.App.Controls;
using GarriVel.ThermalControls.App.Models;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.App.Views.Classes;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Domain;

namespace GarriVel.ThermalControls.App.Presenters
{
    public class ActiveVentingPresenter
    {
        public ActiveVentingView View { get; set; }

        public EventTrigger EventTrigger { get; set; }

        public ActiveVentingService Model { get; set; }

        public CommandContainer CommandContainer { get; set; }

        /// <summary>
        /// True whenever CommandContainer holds anything; this presenter never adds to it itself.
        /// </summary>
        public virtual bool IsDirty
        {
            get { return !CommandContainer.IsEmpty; }
        }

        /// <summary>
        /// Stores nothing locally: reads and writes go straight to the view, so the model, the view
        /// and AddApplication all share one collection instance.
        /// </summary>
        protected ObservableCollection<EventDataClass> FlareOnEvents
        {
            get { return View.FlareOnEvents; }
            set { View.FlareOnEvents = value; }
        }

        public void Load()
        {
            FlareOnEvents = new ObservableCollection<EventDataClass>();
        }

        public void refresh()
        {
            Model.Refresh();

            View.IsFixed = Model.ActiveVentingHasFixedPosition;
            View.Position = Model.ActiveVentingPosition;
            View.IsOpenVent = Model.ActiveVentingHasTriggerPoint;
            View.FanId = Model.FanId;
            View.Percentage = Model.Percentage;
            View.IsFlareUpVentFan = Model.ActiveVentingHasFlareUpVentFan;
            View.IsFlareOnEvents = Model.ActiveVentingHasFlareOnEvents;
            // The model receives the very instance the view displays, the one Load created.
            Model.CloneFlareOnEvents(FlareOnEvents);

            View.SetApplicationLaunchEventItemsSource();
        }

        public void ToggleVentFixedPosition()
        {
            // The command is built from the view's values before the option controls are switched,
            // so it records the state the user just chose.
            EventTrigger.Fire(Model.NewActiveVentingFixedPositionCommand(View.IsFixed, View.Position));

            if (View.IsFixed)
            {
                View.EnableVentFixedPositionOptions();
            }
            else
            {
                View.DisableVentFixedPositionOptions();
            }
        }

        public void TogglePowerOnBehavior()
        {
            EventTrigger.Fire(Model.NewActiveVentingPowerOnBehaviorCommand(View.IsFlareUpVentFan));
        }

        public void ToggleUseFanSpeed()
        {
            EventTrigger.Fire(Model.NewActiveVentingUseFanSpeedCommand(View.IsOpenVent, View.FanId, View.Percentage));
        }

        public void ToggleFlareOnEvents()
        {
            EventTrigger.Fire(Model.NewActiveVentingFlareOnEventsCommand(View.IsFlareOnEvents, FlareOnEvents));
        }

        public void AddApplication()
        {
            var applicationsWindows = new ApplicationsWindows();
            bool? result = applicationsWindows.ShowDialog();
            if(result.Value)
            {
                ApplicationTreeNode applicationTreeNode = applicationsWindows.ApplicationSelected;

                // Duplicates are judged by display name alone, so two different paths sharing a
                // name add only one entry.
                if(!isApplicationInFlareOnEvents(applicationTreeNode))
                {
                    var ped = new EventDataClass
                                             {
                                                 AppName = applicationTreeNode.FullPath,
                                                 DisplayName = applicationTreeNode.Name,
                                                 EventType = EventVentSettingType.AppLaunch,
                                                 Selected = true
                                             };

                    FlareOnEvents.Add( ped );
                }
            }
        }

        private bool isApplicationInFlareOnEvents(ApplicationTreeNode app)
        {
            bool res = false;

            foreach(EventDataClass ed in FlareOnEvents)
            {
                // Case-insensitive compare: a listed "Notepad" matches a selected node named
                // "NOTEPAD", so res becomes true and the loop stops early.
                if(string.Compare(ed.DisplayName, app.Name, true) == 0)
                {
                    res = true;
                    break;
                }
            }

            return res;
        }
    }
}
