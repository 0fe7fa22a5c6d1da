/*
 * Opens a modal color-picker window seeded from a color string and keeps the picked brush for the
 * caller to read afterward. The constructor fetches the shared macro-recording synchronizer client
 * once. SelectColor stops special-key processing just before the dialog opens and restarts it once
 * the dialog returns.
 */
using System.Collections.Generic;
using System.Windows.Media;
using GarriVel.GalraLix.Tools;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes.Repositories;
using GarriVel.Keypad.Xaml;
using Action=GarriVel.GalraLix.Tools.Action;

namespace GarriVel.Keypad.Classes.Presenters
{
    public class ColorWheelPresenterClass: ColorWheelPresenter
    {
        private readonly string model;
        private MacroRecordingSynchronizerClient macroRecordingSynchronizer;

        public SolidColorBrush Color { get; private set; }

        public ColorWheelPresenterClass(string model)
        {
            this.model = model;
            initRecorderIfNeeded();
        }

        public bool SelectColor(string color, List<string> colorsToExclude)
        {
            // The string must parse as a solid color, such as a name or #RRGGBB; an unparseable
            // string throws before any window is created.
            Color sourceColor = ((SolidColorBrush)new BrushConverter().ConvertFromInvariantString(color)).Color;
            Action initialAction = new Action(
                0,
                ActionEnum.Color,
                sourceColor,
                Colors.Black,
                200,
                DurationEnum.Infinite);
            ColorWheelWindow colorWheelWindow = new ColorWheelWindow();
            colorWheelWindow.RefreshLayout(model, colorsToExclude);
            colorWheelWindow.SetData(initialAction);
            macroRecordingSynchronizer.StopSpecialKeysProcessing();
            var result = colorWheelWindow.ShowDialog();
            macroRecordingSynchronizer.RestartSpecialKeysProcessing();
            // Color is set whether the dialog was accepted or cancelled; the return value tells
            // which.
            Color = colorWheelWindow.Color as SolidColorBrush;
            // A null dialog result counts as cancelled.
            return result ?? false;
        }

        private void initRecorderIfNeeded()
        {
            if(macroRecordingSynchronizer != null) return;
            macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Client;
        }

        public event ColorChangedEventHandler SelectedColorChanged;
    }
}
