/*
 * Presents the navigation view: load fills the view's links with three content view types, and
 * changeViewLinkSelected announces the link the user picked as a view-activation event through the
 * injected trigger.
 */
using System.Collections.Generic;
using GarriVel.TouchPad.App.Helpers;
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Presenters
{
    public class NavigationPresenter : Presenter<NavigationService, NavigationView>
    {
        private NavigationView view;
        public NavigationView View { get { return view; } set { view = value; } }

        private NavigationService model;
        public NavigationService Model{ get { return model; } set { model = value; } }

        private EventTrigger eventTrigger;
        public EventTrigger EventTrigger { get { return eventTrigger; } set { eventTrigger = value; } }

        /// <summary>
        /// View and EventTrigger must be set first; the selected type is read from the view at the
        /// moment of the call.
        /// </summary>
        public void changeViewLinkSelected()
        {
            eventTrigger.fire(View.ViewLinkSelected);
        }

        public void load()
        {
            // The order added here is the order in which the links are handed to the view.
            IList<ViewType> viewTypeList = new List<ViewType>();
            viewTypeList.Add(ViewType.Tapping);
            viewTypeList.Add(ViewType.Sensitivity);
            viewTypeList.Add(ViewType.Virtual_Scrolling);
            view.Links = viewTypeList;
        }
    }
}
