using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GarriVel.ThermalControls.App.Dialogs
{
    /// <summary>
    /// The circle drawn over a point of the curve graph while it is dragged, moved by its offsets
    /// from where the drag started.
    /// </summary>
    public class SimpleCircleAdorner : Adorner
    {
        double leftOffset, topOffset;

        public SimpleCircleAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        public double LeftOffset { get { return leftOffset; } set { leftOffset = value; update(); } }
        public double TopOffset { get { return topOffset; } set { topOffset = value; update(); } }

        void update()
        {
            var layer = Parent as AdornerLayer;
            if (layer != null) layer.Update(AdornedElement);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(leftOffset, topOffset));
            return result;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            drawingContext.DrawEllipse(null, new Pen(Brushes.White, 1.5), new Point(size.Width / 2, size.Height / 2), size.Width / 2, size.Height / 2);
        }
    }
}
