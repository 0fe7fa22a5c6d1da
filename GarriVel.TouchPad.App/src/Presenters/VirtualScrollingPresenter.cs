using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Presenters
{
    public class VirtualScrollingPresenter : PresenterBase<VirtualScrollingService, VirtualScrollingView>
    {
        /// <summary>
        /// Copies the driver's values into the view; the two item choices are one radio group.
        /// </summary>
        public void refresh()
        {
            View.IsEnabledVerticalScrolling = Model.IsEnabledVerticalScrolling;
            View.IsEnabledHorizontalScrolling = Model.IsEnabledHorizontalScrolling;
            View.IsEnabledChiralMotion = Model.IsEnabledChiralMotion;
            View.IsEnabledCoasting = Model.IsEnabledCoasting;
            View.IsEnabledEdgeMotion = Model.IsEnabledEdgeMotion;
            View.ScrollingSpeed = Model.ScrollingSpeed;
            View.VerticalScrollSize = Model.VerticalScrollSize;
            View.HorizontalScrollSize = Model.HorizontalScrollSize;
            View.ScrollItemUnderPointer = Model.ScrollItemUnderPointer;
            View.ScrollSelectedItem = !Model.ScrollItemUnderPointer;
        }

        /// <summary>Like the other pages, each change reads the new value from the view.</summary>
        public void toggleIsEnabledVerticalScrolling()
        {
            EventTrigger.fire(Model.newCommandToSetIsEnabledVerticalScrollingWith(View.IsEnabledVerticalScrolling));
        }

        public void toggleIsEnabledHorizontalScrolling()
        {
            EventTrigger.fire(Model.newCommandToSetIsEnabledHorizontalScrollingWith(View.IsEnabledHorizontalScrolling));
        }

        public void toggleIsEnabledCoasting()
        {
            EventTrigger.fire(Model.newCommandToSetIsEnabledCoastingWith(View.IsEnabledCoasting));
        }

        public void toggleIsEnabledEdgeMotion()
        {
            EventTrigger.fire(Model.newCommandToSetIsEnabledEdgeMotionWith(View.IsEnabledEdgeMotion));
        }

        public void toggleIsEnabledChiralMotion()
        {
            EventTrigger.fire(Model.newCommandToSetIsEnabledChiralMotionWith(View.IsEnabledChiralMotion));
        }

        public void toggleScrollItemUnderPointer()
        {
            EventTrigger.fire(Model.newCommandToSetScrollItemUnderPointerWith(View.ScrollItemUnderPointer));
        }

        public void setScrollingSpeed()
        {
            EventTrigger.fire(Model.newCommandToSetScrollingSpeedWith(View.ScrollingSpeed));
        }

        public void setVerticalScrollSize()
        {
            EventTrigger.fire(Model.newCommandToSetVerticalScrollSizeWith(View.VerticalScrollSize));
        }

        public void setHorizontalScrollSize()
        {
            EventTrigger.fire(Model.newCommandToSetHorizontalScrollSizeWith(View.HorizontalScrollSize));
        }
    }
}
