/*
 * Converts between data values and screen points on a graph. startPoint shows (X0, Y0) and
 * endPoint shows (X1, Y1), and Y is flipped because screen Y grows downward. The two methods are
 * inverses through the same pixels-per-unit ratios.
 */
using System.Windows;

namespace GarriVel.ThermalControls.App.Views.Classes
{
  class ActualPoint
  {
    Point startGraphPoint;
    Point endGraphPoint;
    double x0, x1, y0, y1;
    double rangeX, rangeY;
    double ratioX, ratioY;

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
      // For example, start (10,110), end (110,10), X 0..50 and Y 0..100 give ratioX 2 and ratioY
      // 1, so the value (25,40) maps to (60,70). Equal X0 and X1 make ratioX infinite or NaN.
      ratioX = (endGraphPoint.X - startGraphPoint.X) / rangeX;
      ratioY = (startGraphPoint.Y - endGraphPoint.Y) / rangeY;
    }

    public Point GetActualValue(Point coordinate)
    {
      return new Point((coordinate.X - startGraphPoint.X) / ratioX + x0, (startGraphPoint.Y - coordinate.Y) / ratioY + y0);
    }

    public Point GetGraphCoordinate(Point coordinate)
    {
      return new Point((coordinate.X - x0) * ratioX + startGraphPoint.X, startGraphPoint.Y - (coordinate.Y - y0) * ratioY);
    }
  }
}
