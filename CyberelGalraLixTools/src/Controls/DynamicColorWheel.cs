using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarriVel.GalraLix.Tools.Controls
{
    /// <summary>
    /// The colours a model can show (its quick-change colours, less the ones excluded), as
    /// swatches around a circle: a click picks the primary colour, with Shift the secondary one.
    /// </summary>
    public class DynamicColorWheel : UserControl
    {
        private const double SIZE = 160, SWATCH = 28;
        private readonly Canvas canvas = new Canvas { Width = SIZE, Height = SIZE };
        private readonly List<Color> colors = new List<Color>();
        private bool allowBlack = true;

        public DynamicColorWheel()
        {
            Content = canvas;
        }

        private Color primaryColor, secondaryColor;

        public Color PrimaryColor
        {
            get { return primaryColor; }
            set { primaryColor = value; paint(); }
        }

        public Color SecondaryColor
        {
            get { return secondaryColor; }
            set { secondaryColor = value; paint(); }
        }

        public event ColorChangedEventHandler SelectedColorChanged;

        public void RefreshLayout(string model)
        {
            RefreshLayout(model, null);
        }

        public void RefreshLayout(string model, List<string> colorsToExclude)
        {
            colors.Clear();
            foreach (ColorData color in new ColorListReader().ReadColorList(model))
            {
                if (colorsToExclude == null || !colorsToExclude.Contains(color.RealColor))
                    colors.Add((Color)ColorConverter.ConvertFromString(color.RealColor));
            }
            paint();
        }

        public void CleanLayout()
        {
            colors.Clear();
            paint();
        }

        public void SetData(Action action, bool isBlackAllowed)
        {
            allowBlack = isBlackAllowed;
            primaryColor = action.Color1;
            secondaryColor = action.Color2;
            paint();
        }

        private void paint()
        {
            canvas.Children.Clear();
            var shown = new List<Color>(colors);
            if (allowBlack)
                shown.Add(Colors.Black);
            for (int i = 0; i < shown.Count; i++)
            {
                double angle = 2 * System.Math.PI * i / shown.Count;
                Color color = shown[i];
                var swatch = new Ellipse
                             {
                                 Width = SWATCH,
                                 Height = SWATCH,
                                 Fill = new SolidColorBrush(color),
                                 Stroke = color == PrimaryColor ? Brushes.White : Brushes.Gray,
                                 StrokeThickness = color == PrimaryColor ? 3 : 1,
                             };
                Canvas.SetLeft(swatch, (SIZE - SWATCH) / 2 * (1 + System.Math.Cos(angle)));
                Canvas.SetTop(swatch, (SIZE - SWATCH) / 2 * (1 + System.Math.Sin(angle)));
                swatch.MouseLeftButtonDown += (sender, e) => { select(color); e.Handled = true; };
                canvas.Children.Add(swatch);
            }
        }

        private void select(Color color)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                SecondaryColor = color;
            else
                PrimaryColor = color;
            if (SelectedColorChanged != null)
                SelectedColorChanged(PrimaryColor, SecondaryColor);
        }
    }
}
