/*
 * Syncs contact area and finger pressure between a SensitivityService and its view: refresh pushes
 * model values into the view, and each setter fires a command built from the view's current value.
 */
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Presenters
{
    public class SensitivityPresenter : PresenterBase<SensitivityService, SensitivityView>
    {
        public void refresh()
        {
            View.ContactArea = Model.ContactArea;
            View.FingerPressure = Model.FingerPressure;
        }

        public void setContactArea()
        {
            EventTrigger.fire(Model.newCommandToSetContactAreaWith(View.ContactArea));
        }

        public void setFingerPressure()
        {
            EventTrigger.fire(Model.newCommandToSetFingerPressureWith(View.FingerPressure));
        }
    }
}
