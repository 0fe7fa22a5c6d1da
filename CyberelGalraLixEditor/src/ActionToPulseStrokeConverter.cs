/*
 * Gives WPF bindings the stroke brush to draw for an action. Only PULSE actions get a visible
 * brush, coloured with Color1. MORPH, SOLID, every other type, null and non-Action values get a
 * transparent brush. The conversion only works one way, because ConvertBack always returns null.
 */
using System;
using GarriVel.GalraLix.Tools;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    [ValueConversion(typeof(Action), typeof(Brush))]
    public class ActionToPulseStrokeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Action action = value as Action;
            if (action != null)
            {
                // BLINK, RIPPLE and any other type not listed drop through to the transparent
                // return below.
                switch (action.Type)
                {
                    case ActionEnum.MORPH:
                    case ActionEnum.SOLID:
                        return System.Windows.Media.Brushes.Transparent;
                    case ActionEnum.PULSE:
                        // A new brush is built from Color1 on each call; Color2 plays no part in
                        // the stroke.
                        return new SolidColorBrush(action.Color1);
                }
            }
            return System.Windows.Media.Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
