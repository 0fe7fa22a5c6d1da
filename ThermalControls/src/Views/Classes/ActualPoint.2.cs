/*
 * Converts points between data values and pixel positions on a graph. startPoint is the origin
 * corner and endPoint the opposite corner. Screen Y grows downward, so data Y is inverted.
 */
using System.Windows;

namespace GarriVel.ThermalControls.App.Views.Classes
{
    class ActualPoint
    {
        private Point startGraphPoint;
        private Point endGraphPoint;

        // range X
        private double x0;
        private double x1;
        // range Y
        private double y0;
        private double y1;

        private double rangeX;
        private double rangeY;

        // Graph width / rangeX
        private double ratioX;
        // Graph Height / rangeY
        private double ratioY;

        /// <summary>
        /// Example: start (0,100), end (200,0), X 0..50 and Y 20..120 give ratioX 4 and ratioY 1.
        /// Then GetGraphCoordinate((10,70)) is (40,50), and GetActualValue((40,50)) is (10,70).
        /// Equal bounds on an axis give a non-finite double ratio, not an exception.
        /// </summary>
        public ActualPoint(Point startPoint, Point endPoint, double X0, double X1, double Y0, double Y1)
        {
            startGraphPoint = startPoint;
            endGraphPoint = endPoint;

            x0 = X0;
            x1 = X1;
            y0 = Y0;
            y1 = Y1;

            rangeX = x1 - x0;
            rangeY = y1 - y0;

            ratioX = (endGraphPoint.X - startGraphPoint.X) / rangeX;
            ratioY = (startGraphPoint.Y - endGraphPoint.Y) / rangeY;
        }

        public Point GetActualValue(Point coordinate)
        {
            return new Point((coordinate.X - startGraphPoint.X) / ratioX + x0,
                             (startGraphPoint.Y - coordinate.Y) / ratioY + y0);
        }

        public Point GetGraphCoordinate(Point coordinate)
        {
            return new Point(((coordinate.X - x0) * ratioX) + startGraphPoint.X,
                             (startGraphPoint.Y - ((coordinate.Y - y0) * ratioY)));
        }
    }
}
