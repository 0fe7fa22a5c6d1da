/*
 * Keeps a TappingService and its view in step: refresh copies four flags into the view, and each
 * toggle fires a command built from the view's current state. The tap, drag and drag-lock toggles
 * all send one shared command carrying all three flags, while the mouse-attached flag goes out
 * alone.
 */
using System.Collections.Generic;
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Presenters
{
    public class TappingPresenter : PresenterBase<TappingService, TappingView>
    {
        public void refresh()
        {
            View.IsTapEnabled = Model.IsTapEnabled;
            View.IsDragEnabled = Model.IsDragEnabled;
            View.IsDragLockEnabled = Model.IsDragLockEnabled;
            
            View.IsDisabledIfMouseAttached = Model.IsDisabledIfMouseAttached;            
        }
        
        public void toggleIsTapEnabled()
        {
            fireSetTappingSettings();
        }

        public void toggleIsDragEnabled()
        {
            fireSetTappingSettings();
        }

        public void toggleIsDragLockEnabled()
        {
            fireSetTappingSettings();
        }

        public void toggleIsDisabledIfMouseAttached()
        {
            EventTrigger.fire(Model.newCommandToSetIsDisabledIfMouseAttachedWith(View.IsDisabledIfMouseAttached));
        }

        private void fireSetTappingSettings()
        {
            EventTrigger.fire(Model.newCommandToSetTappingSettingsWith(getTappingFlagsFor()));
        }

        /// <summary>
        /// Keys are distinct powers of two, one per flag; for example, tap on, drag off and drag
        /// lock on gives {1: true, 2: false, 4: true}.
        /// </summary>
        private Dictionary<int, bool> getTappingFlagsFor()
        {
            return new Dictionary<int, bool>
            {
                {1, View.IsTapEnabled},
                {2, View.IsDragEnabled},
                {4, View.IsDragLockEnabled},
            };
        }

    }
}
