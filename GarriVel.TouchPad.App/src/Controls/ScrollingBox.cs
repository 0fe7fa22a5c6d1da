using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarriVel.TouchPad.App.Controls
{
    /// <summary>
    /// Draws the touch pad with its vertical scrolling strip along the right edge and its
    /// horizontal strip along the bottom; a slider beside each sets the strip's size, from 1 to
    /// 10. The code may also outline a region (OriginPoint to EndPoint) and show a crosshair.
    /// </summary>
    public class ScrollingBox : Grid
    {
        const double PadSize = 160;

        readonly Canvas pad = new Canvas { Width = PadSize, Height = PadSize * 0.6, Background = Brushes.DimGray, ClipToBounds = true };
        readonly Rectangle verticalStrip = new Rectangle { Fill = Brushes.SteelBlue };
        readonly Rectangle horizontalStrip = new Rectangle { Fill = Brushes.SteelBlue };
        readonly Rectangle region = new Rectangle { Stroke = Brushes.White, StrokeThickness = 1 };
        readonly Line crosshairX = new Line { Stroke = Brushes.Red, Visibility = Visibility.Hidden };
        readonly Line crosshairY = new Line { Stroke = Brushes.Red, Visibility = Visibility.Hidden };
        readonly Slider verticalSlider = newSlider(Orientation.Vertical);
        readonly Slider horizontalSlider = newSlider(Orientation.Horizontal);
        Point originPoint, endPoint;

        public event RoutedEventHandler VerticalValueChanged;
        public event RoutedEventHandler HorizontalValueChanged;

        public ScrollingBox()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            foreach (UIElement shape in new UIElement[] { verticalStrip, horizontalStrip, region, crosshairX, crosshairY })
                pad.Children.Add(shape);
            SetColumn(verticalSlider, 1);
            SetRow(horizontalSlider, 1);
            Children.Add(pad);
            Children.Add(verticalSlider);
            Children.Add(horizontalSlider);
            verticalSlider.ValueChanged += (sender, e) => { layoutStrips(); raise(VerticalValueChanged); };
            horizontalSlider.ValueChanged += (sender, e) => { layoutStrips(); raise(HorizontalValueChanged); };
            layoutStrips();
        }

        static Slider newSlider(Orientation orientation)
        {
            return new Slider { Orientation = orientation, Minimum = 1, Maximum = 10, TickFrequency = 1, IsSnapToTickEnabled = true, Margin = new Thickness(4) };
        }

        void raise(RoutedEventHandler handler)
        {
            if (handler != null) handler(this, new RoutedEventArgs());
        }

        /// <summary>Each step of size is a twentieth of the pad.</summary>
        void layoutStrips()
        {
            verticalStrip.Width = pad.Width * VerticalSize / 20;
            verticalStrip.Height = pad.Height;
            Canvas.SetLeft(verticalStrip, pad.Width - verticalStrip.Width);
            horizontalStrip.Width = pad.Width;
            horizontalStrip.Height = pad.Height * HorizontalSize / 20;
            Canvas.SetTop(horizontalStrip, pad.Height - horizontalStrip.Height);
        }

        public int VerticalSize
        {
            get { return (int)verticalSlider.Value; }
            set { verticalSlider.Value = value; }
        }

        public int HorizontalSize
        {
            get { return (int)horizontalSlider.Value; }
            set { horizontalSlider.Value = value; }
        }

        public Point OriginPoint
        {
            get { return originPoint; }
            set { originPoint = value; layoutRegion(); }
        }

        public Point EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; layoutRegion(); }
        }

        void layoutRegion()
        {
            Rect bounds = new Rect(originPoint, endPoint);
            Canvas.SetLeft(region, bounds.X);
            Canvas.SetTop(region, bounds.Y);
            region.Width = bounds.Width;
            region.Height = bounds.Height;
        }

        public Point CrosshairLocation
        {
            get { return new Point(crosshairY.X1, crosshairX.Y1); }
            set
            {
                crosshairX.X1 = 0; crosshairX.X2 = pad.Width; crosshairX.Y1 = crosshairX.Y2 = value.Y;
                crosshairY.Y1 = 0; crosshairY.Y2 = pad.Height; crosshairY.X1 = crosshairY.X2 = value.X;
            }
        }

        public void ShowCrosshair(bool show)
        {
            crosshairX.Visibility = crosshairY.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
