/*
 * Maps an action to the Visibility of pulse-only elements in a WPF binding. The element shows only
 * for PULSE actions and stays Hidden, keeping its layout space, for every other type, for null and
 * for non-Action values. ConvertBack returns null, so the binding only works one way.
 */
using System;
using GarriVel.GalraLix.Tools;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    [ValueConversion(typeof(Action), typeof(Visibility))]
    public class HidePulseConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Action action = value as Action;
            if (action != null)
            {
                // BLINK, RIPPLE and any other unlisted type fall through to Hidden, in step with
                // the transparent stroke that ActionToPulseStrokeConverter gives them.
                switch (action.Type)
                {
                    case ActionEnum.MORPH:
                    case ActionEnum.SOLID:
                        return Visibility.Hidden;
                    case ActionEnum.PULSE:
                        return Visibility.Visible;
                }
            }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
