/*
 * Modal window that hosts a color wheel and reports the chosen primary color through its Color
 * dependency property. The caller runs RefreshLayout and SetData before ShowDialog. SetData seeds
 * both the property and the wheel, and selectedColorchanged replaces the property with each new
 * primary color. OK and Cancel set DialogResult to true or false and close the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Controls;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Properties;
using Action=GarriVel.GalraLix.Tools.Action;

namespace GarriVel.Keypad.Xaml
{
    public partial class ColorWheelWindow: Window, ColorWheelView
    {
        /// <summary>
        /// Holds a black brush until SetData runs; as a dependency property its value can be bound
        /// from XAML.
        /// </summary>
        private static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color",
                typeof(Brush),
                typeof(ColorWheelWindow),
                new PropertyMetadata(Brushes.Black));

        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            private set { SetValue(ColorProperty, value); }
        }

        public ColorWheelWindow()
        {
            InitializeComponent();

            setTitle();
        }

        public void RefreshLayout(string model, List<string> colorsToExclude)
        {
            colorWheel.RefreshLayout(model, colorsToExclude);
        }

        public void SetData(Action action)
        {
            setColorToColorProperty(action.Color1);
            colorWheel.SetData(action, true);
        }

        private void setTitle()
        {
            Title = Properties.Resources.ColorSelection;
        }

        private void setColorToColorProperty(Color color)
        {
            Color = new SolidColorBrush(color);
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Pressing the left button on any part of the window that reaches this handler lets
            // the user drag it.
            DragMove();
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true; cancelClick does the same with
            // false.
            DialogResult = true;
            Close();
        }

        private void cancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void selectedColorchanged(Color primaryColor, Color secondaryColor)
        {
            setColorToColorProperty(primaryColor);
        }
    }
}
