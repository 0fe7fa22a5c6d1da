using GarriVel.TouchPad.App.Helpers;
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Views.Xaml;
using GarriVel.TouchPad.Domain.Classes;

namespace GarriVel.TouchPad.App.Views.Classes
{
    /// <summary>
    /// Builds each view with its presenter, whose trigger raises the routed events from the view.
    /// Pages are refreshed from the driver before they are returned. Any other type gives null.
    /// </summary>
    public class ViewFactoryClass : ViewFactory
    {
        public View newView(ViewType type)
        {
            switch (type)
            {
                case ViewType.Navigation: return newNavigationView();
                case ViewType.Tapping: return newTappingView();
                case ViewType.Sensitivity: return newSensitivityView();
                case ViewType.Virtual_Scrolling: return newVirtualScrollingView();
                default: return null;
            }
        }

        public virtual NavigationView newNavigationView()
        {
            var view = new NavigationControl();
            // The control calls presenter.load when it is loaded.
            view.Presenter = new NavigationPresenter { View = view, EventTrigger = new EventTriggerClass(view) };
            return view;
        }

        public virtual TappingView newTappingView()
        {
            var view = new TappingControl();
            view.Presenter = new TappingPresenter { View = view, EventTrigger = new EventTriggerClass(view), Model = ObjectFactory.NewTouchPadService() };
            view.refresh();
            return view;
        }

        public virtual SensitivityView newSensitivityView()
        {
            var view = new SensitivityControl();
            view.Presenter = new SensitivityPresenter { View = view, EventTrigger = new EventTriggerClass(view), Model = ObjectFactory.NewTouchPadService() };
            view.refresh();
            return view;
        }

        public virtual VirtualScrollingView newVirtualScrollingView()
        {
            var view = new VirtualScrollingControl();
            view.Presenter = new VirtualScrollingPresenter { View = view, EventTrigger = new EventTriggerClass(view), Model = ObjectFactory.NewTouchPadService() };
            view.refresh();
            return view;
        }
    }
}
