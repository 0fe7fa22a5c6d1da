/*
 * Sets a radio button's text brush (Foreground) from an action's colours. The single-button
 * overload picks the brush by action type: a plain colour for PULSE, SOLID, BLINK and RIPPLE, and
 * a left-to-right gradient of both colours for MORPH. The two-button overload paints one button
 * per colour whatever the type. A null button makes either overload return without changes.
 */
using System;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Media;
using ALFX = GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    public class ActionRadioButtonSetter
    {
        public void SetActionToRadiobutton(RadioButton radio, Action action)
        {
            if (radio == null)
                return;

            // Only the button is null-checked here, so the action must not be null, because its
            // Type is read at once.
            setColorToRadiobutton(radio, action.Type, action.Color1, action.Color2);
        }

        public void SetActionToRadiobutton(RadioButton radio1, RadioButton radio2, Action action)
        {

            if (radio1 == null || radio2 == null)
                return;

            SetColorToRadiobutton(radio1, action.Color1);
            SetColorToRadiobutton(radio2, action.Color2);
        }

        public void SetColorToRadiobutton(RadioButton radio, System.Windows.Media.Color color)
        {
            // A new brush replaces whatever Foreground the button had, so each call overwrites the
            // previous colouring.
            radio.Foreground = new SolidColorBrush(color);
        }

        private void setColorToRadiobutton(RadioButton radio, ActionEnum type, System.Windows.Media.Color color1, System.Windows.Media.Color color2)
        {
            ActionEnum actionType = type;
            // Any type not listed below matches no case, and the button keeps its current
            // Foreground.
            switch (actionType)
            {
                case GarriVel.GalraLix.Tools.ActionEnum.PULSE:
                case GarriVel.GalraLix.Tools.ActionEnum.SOLID:
                case GarriVel.GalraLix.Tools.ActionEnum.BLINK:
                case GarriVel.GalraLix.Tools.ActionEnum.RIPPLE:
                    SetColorToRadiobutton(radio, color1);
                    break;
                case GarriVel.GalraLix.Tools.ActionEnum.MORPH:
                    // An angle of 0 degrees gives a horizontal gradient running from color1 at the
                    // left edge to color2 at the right.
                    radio.Foreground = new LinearGradientBrush(color1, color2, 0);
                    break;
            }
        }
    }
}
