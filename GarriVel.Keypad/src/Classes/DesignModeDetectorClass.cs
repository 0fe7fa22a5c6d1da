/*
 * Computes once, at type initialization, whether the code runs inside a XAML designer and caches
 * the answer.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace GarriVel.Keypad.Classes
{
    public static class DesignModeDetectorClass
    {
        private static readonly Boolean isInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public static Boolean IsInDesignMode
        {
            get { return isInDesignMode; }
        }

    }
}
