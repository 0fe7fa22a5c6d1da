/*
 * Draws a labelled grid, keeps three draggable handles on it, and redraws a parabola through them
 * as a sampled polyline. DrawGrid must run first, because it builds the `_ap` mapper that converts
 * between grid pixels and data values. SetCurvePoints then places the handles pX, c1 and pY and
 * draws the first curve. Each handle is dragged through preview mouse events on dotCanvas, and
 * each move recomputes the parabola in data units through AddPoints. When the mouse is released,
 * the current points are compared with the ones given to SetCurvePoints, and the result drives
 * IsGraphChanged and the WasChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;

using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.App.Views.Classes;
using GarriVel.ThermalControls.App.Properties;

namespace GarriVel.ThermalControls.App.Dialogs
{
    /// <summary>
    /// Interaction logic for TermalGraphControl.xaml
    /// </summary>
    public partial class XPSGraph : UserControl
    {
        /// <summary>
        /// Curve points in CanvasGrid pixel coordinates, the same space as DrawGrid's startingPoint
        /// and endingPoint. `_curveCenterPoint` is re-read from c1's canvas position on each
        /// redraw.
        /// </summary>
        private Point _curveStartPoint;
        private Point _curveCenterPoint;
        private Point _curveEndPoint;
        /// <summary>
        /// Snapshot taken in SetCurvePoints; the mouse-up handler compares against it to decide
        /// IsGraphChanged.
        /// </summary>
        private Point _InitialcurveStartPoint;
        private Point _InitialcurveCenterPoint;
        private Point _InitialcurveEndPoint;
        /// <summary>
        /// `_gridStartPoint` is the bottom-left corner (larger Y) and `_gridEndPoint` the top-right
        /// corner. Subtracting `(_gridStartPoint.X, _gridEndPoint.Y)` turns a grid coordinate into
        /// a dotCanvas coordinate.
        /// </summary>
        private Point _gridStartPoint;
        private Point _gridEndPoint;

        /// <summary>
        /// Data range from DrawGrid. getParabolaPoints samples x across `x0..x1` and clamps y into
        /// `y0..y1`.
        /// </summary>
        private double x0;
        private double x1;
        private double y0;
        private double y1;

        /// <summary>
        /// Drag state: `_isDown` is set on a press over a handle, and `_isDragging` only once the
        /// pointer passes the system drag threshold.
        /// </summary>
        private Point _startPoint;
        private double _originalLeft;
        private double _originalTop;
        private bool _isDown;
        private bool _isDragging;
        private UIElement _originalElement;
        /// <summary>
        /// Invisible adorner whose LeftOffset and TopOffset hold the pointer offset from the press
        /// point during a drag.
        /// </summary>
        private SimpleCircleAdorner _overlayElement;

        /// <summary>
        /// Coefficients of y = Ax² + Bx + C in data units, set by FindParabolaEquation.
        /// </summary>
        private double A;
        private double B;
        private double C;

        /// <summary>
        /// Null until DrawGrid runs, so the Curve*Point properties and SetCurvePoints need DrawGrid
        /// called first.
        /// </summary>
        private ActualPoint _ap;

        private PathFigure pathFig = new PathFigure();
        private PathFigure pathLineFig = new PathFigure();
        private PathFigure pathBaseLineFig = new PathFigure();
        private PolyLineSegment polylineSeg = new PolyLineSegment();
        private PolyLineSegment polylineLineSeg = new PolyLineSegment();
        private PolyLineSegment polylineBaseLineSeg = new PolyLineSegment();

        /// <summary>
        /// Returns the stored grid-pixel point converted back to data values.
        /// </summary>
        public Point CurveStartPoint
        {
            get { return _ap.GetActualValue(_curveStartPoint); }
        }
        public Point CurveCenterPoint
        {
            get { return _ap.GetActualValue(_curveCenterPoint); }
        }
        public Point CurveEndPoint
        {
            get { return _ap.GetActualValue(_curveEndPoint); }
        }

        #region dependency properties

        /// <summary>
        /// Private registration with a change callback. WPF invokes the callback only when the
        /// stored value actually differs, so WasChanged fires on each true/false flip and not on
        /// every mouse-up.
        /// </summary>
        private static readonly DependencyProperty IsGraphChangedProperty =
            DependencyProperty.Register("IsGraphChanged", 
                typeof(bool), 
                typeof(XPSGraph),
                new PropertyMetadata(false,new PropertyChangedCallback(callWasChanged)));

        public event RoutedEventHandler WasChanged;

        public bool IsGraphChanged
        {
            get { return (bool)GetValue(IsGraphChangedProperty); }
            private set { SetValue(IsGraphChangedProperty, value); }
        }

        private static void callWasChanged(
                DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            var tempCntrl = d as XPSGraph;
            if (tempCntrl == null) return;
            tempCntrl.onWasChanged();
        }

        /// <summary>
        /// Plain CLR event raised with a fresh RoutedEventArgs; nothing is routed through the
        /// element tree.
        /// </summary>
        private void onWasChanged()
        {
            if (WasChanged != null)
                WasChanged(this, new RoutedEventArgs());
        }

        #endregion dependency properties

        /// Class constructor
        public XPSGraph()
        {
            // Preview handlers let dotCanvas see presses on its child handles before the children
            // do.
            InitializeComponent();

            dotCanvas.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dotCanvas_PreviewMouseLeftButtonDown);
            dotCanvas.PreviewMouseMove           += new MouseEventHandler(dotCanvas_PreviewMouseMove);
            dotCanvas.PreviewMouseLeftButtonUp   += new MouseButtonEventHandler(dotCanvas_PreviewMouseLeftButtonUp);

            // polylineSeg stays attached to myPathGeo for the control's lifetime; AddPoints only
            // swaps its point collection.
            pathFig.Segments.Add(polylineSeg);
            myPathGeo.Figures.Add(pathFig);
        }

        /// <summary>
        /// Example: start (50,350), end (450,50), steps 4 and data X 0..100 give a 400×300
        /// dotCanvas at margin (50,50), with vertical lines at x = 50, 150, 250, 350, 450 labelled
        /// 0, 25, 50, 75, 100.
        /// </summary>
        public void DrawGrid(Point startingPoint, Point endingPoint, int steps, double dataX0, double dataX1, double dataY0, double dataY1, string labelX, string labelY)
        {
            _gridStartPoint = startingPoint;
            _gridEndPoint = endingPoint;

            // Set the size of the Canvas
            dotCanvas.Width = _gridEndPoint.X - _gridStartPoint.X;
            // Height is start.Y minus end.Y because screen Y grows downward and the grid's origin
            // is at the bottom.
            dotCanvas.Height = _gridStartPoint.Y - _gridEndPoint.Y;

            Thickness menu_margin = dotCanvas.Margin;
            menu_margin.Left = _gridStartPoint.X;
            menu_margin.Top = _gridEndPoint.Y;
            // Offsetting by the grid's left/top aligns dotCanvas with the grid, so handle
            // positions are grid coordinates minus that corner.
            dotCanvas.Margin = menu_margin;

            // Create the object that will perform point calculations between the grid and
            // the data coordinates
            _ap = new ActualPoint(startingPoint, endingPoint, dataX0, dataX1, dataY0, dataY1);

            // Create the x axis
            double step = (dataX1 - dataX0) / (double)steps;
            double displayValue = dataX0;

            x0 = dataX0;
            x1 = dataX1;
            y0 = dataY0;
            y1 = dataY1;

            // Grid lines are spaced in pixels while labels advance by `step` in data units, so the
            // k-th line carries dataX0 + k·step.
            for (double x = startingPoint.X; x <= endingPoint.X; x = x + ((endingPoint.X - startingPoint.X) / (double)steps))
            {
                // create a grid line
                var line = new Line();
                line.Style = (Style)this.FindResource("lineGrid");
                line.X1 = x;
                line.X2 = x;
                line.Y1 = startingPoint.Y;
                line.Y2 = endingPoint.Y;
                CanvasGrid.Children.Add(line);

                // create a label below the grid line
                var LabelGridX = new Label();
                LabelGridX.Style = (Style)this.FindResource("lblGridValue");
                LabelGridX.Loaded += gridXValue_Loaded;
                LabelGridX.Content = displayValue;
                displayValue = displayValue + step;
                CanvasGrid.Children.Add(LabelGridX);
                // Left is set to the line's X; gridXValue_Loaded later shifts it by half the
                // label's width once the width is known.
                Canvas.SetTop(LabelGridX, startingPoint.Y + 5);   // move 5 px below the line
                Canvas.SetLeft(LabelGridX, x);
            }
            var labelCaptionX = new Label();
            labelCaptionX.Name = "LabelGridXCaption";
            labelCaptionX.Style = (Style)this.FindResource("lblGridTitle");
            labelCaptionX.Content = labelX;
            labelCaptionX.Loaded += gridXCaption_Loaded;
            CanvasGrid.Children.Add(labelCaptionX);
            // RegisterName lets setXCaption find this label. WPF throws if the name is already
            // registered, so a second DrawGrid call on the same CanvasGrid fails here.
            CanvasGrid.RegisterName(labelCaptionX.Name, labelCaptionX);
            Canvas.SetTop(labelCaptionX, startingPoint.Y + 20);
            Canvas.SetLeft(labelCaptionX, ((endingPoint.X - startingPoint.X) / 2) + startingPoint.X);

            // Create the y axis
            step = (dataY1 - dataY0) / (double)steps;
            displayValue = dataY0;

            // Runs from the bottom edge upward, so values increase from dataY0 at the bottom
            // toward the top.
            for (double y = startingPoint.Y; y >= endingPoint.Y; y = y - ((startingPoint.Y - endingPoint.Y) / (double)steps))
            {
                var line = new Line();
                line.Style = (Style)this.FindResource("lineGrid");
                line.X1 = startingPoint.X;
                line.X2 = endingPoint.X;
                line.Y1 = y;
                line.Y2 = y;
                CanvasGrid.Children.Add(line);

                var LabelGridY = new Label();
                LabelGridY.Style = (Style)this.FindResource("lblGridValue");
                LabelGridY.Loaded += gridYValue_Loaded;
                LabelGridY.Content = displayValue;
                displayValue = displayValue + step;
                CanvasGrid.Children.Add(LabelGridY);
                // Placed at the axis; gridYValue_Loaded then moves it to the left of the axis and
                // centres it on the line.
                Canvas.SetTop(LabelGridY, y);
                Canvas.SetLeft(LabelGridY, startingPoint.X);
            }
            var labelCaptionY = new Label();
            labelCaptionY.Name = "LabelGridYCaption";
            labelCaptionY.Style = (Style)this.FindResource("lblGridTitle");
            labelCaptionY.Content = labelY;
            // The LayoutTransform turns the caption to read bottom-to-top along the Y axis.
            RotateTransform myRotateTransform = new RotateTransform(270);
            labelCaptionY.LayoutTransform = myRotateTransform;
            labelCaptionY.Loaded += gridYCaption_Loaded;
            CanvasGrid.Children.Add(labelCaptionY);
            CanvasGrid.RegisterName(labelCaptionY.Name, labelCaptionY);
            // 50 px left of the axis leaves room for the value labels; vertical centring is done
            // in gridYCaption_Loaded.
            Canvas.SetLeft(labelCaptionY, startingPoint.X - 50);
            Canvas.SetTop(labelCaptionY, ((startingPoint.Y - endingPoint.Y) / 2) + endingPoint.Y);
        }

        /// <summary>
        /// Inputs are data values. Each handle's Left/Top is its grid point minus the dotCanvas
        /// corner minus half the handle's size, so the handle's centre sits on the point.
        /// </summary>
        public void SetCurvePoints(Point a, Point b, System.Windows.Point c)
        {
            _curveStartPoint = _ap.GetGraphCoordinate(a);
            _curveCenterPoint = _ap.GetGraphCoordinate(b);
            _curveEndPoint = _ap.GetGraphCoordinate(c);

            // Copying the converted points here lets a later mouse-up report IsGraphChanged false
            // when the handles end where they started.
            _InitialcurveStartPoint = _curveStartPoint;
            _InitialcurveCenterPoint = _curveCenterPoint;
            _InitialcurveEndPoint = _curveEndPoint;

            // Set a handle's (Ellipse or whatever) position to _curveStartPoint, _curveCenterPoint, _curveEndPoint
            Canvas.SetLeft(pX, _curveStartPoint.X - _gridStartPoint.X - (pX.Width / 2));
            Canvas.SetTop(pX, _curveStartPoint.Y - _gridEndPoint.Y - (pX.Height / 2));

            Canvas.SetLeft(c1, _curveCenterPoint.X - _gridStartPoint.X - (c1.Width / 2));
            Canvas.SetTop(c1, _curveCenterPoint.Y - _gridEndPoint.Y - (c1.Height / 2));

            Canvas.SetLeft(pY, _curveEndPoint.X - _gridStartPoint.X - (pY.Width / 2));
            Canvas.SetTop(pY, _curveEndPoint.Y - _gridEndPoint.Y - (pY.Height / 2));

            AddPoints();
        }

        // This is needed since the label width is unknown until after the content is set
        private void gridYValue_Loaded(object sender, RoutedEventArgs e)
        {
            // Right-aligns the label 10 px left of the axis and centres it vertically on its grid
            // line.
            Canvas.SetLeft((Label)sender, Canvas.GetLeft((Label)sender) - (((Label)sender).ActualWidth + 10));
            Canvas.SetTop((Label)sender, Canvas.GetTop((Label)sender) - (((Label)sender).ActualHeight / 2));
        }

        private void gridXValue_Loaded(object sender, RoutedEventArgs e)
        {
            // Centres the value label horizontally under its grid line.
            Canvas.SetLeft((Label)sender, Canvas.GetLeft((Label)sender) - (((Label)sender).ActualWidth / 2));
        }

        private void gridXCaption_Loaded(object sender, RoutedEventArgs e)
        {
            Canvas.SetLeft((Label)sender, Canvas.GetLeft((Label)sender) - (((Label)sender).ActualWidth / 2));
        }

        private void gridYCaption_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth is used for a vertical shift because ActualWidth ignores the
            // LayoutTransform, so after the 270° rotation it measures the caption's vertical
            // extent; halving it centres the caption on the axis.
            Canvas.SetTop((Label)sender, Canvas.GetTop((Label)sender) - (((Label)sender).ActualWidth / 2));
        }

        /// <summary>
        /// Rebuilds the drawn curve from the current handle positions. FindParabolaEquation must
        /// run before sampling because it refreshes `_curveCenterPoint` and the coefficients.
        /// </summary>
        private void AddPoints()
        {
            // Add a polyline of points to the page graph, 1 per pixel 
            PointCollection myPointCollection = polylineSeg.Points;
            // The collection is detached while it is cleared and refilled; reassigning it at the
            // end makes the segment show the rebuilt points.
            polylineSeg.Points = null;
            myPointCollection.Clear();

            FindParabolaEquation();
            getParabolaPoints(myPointCollection);

            if (myPointCollection.Count > 0)
            {
                // The figure must start at the first sample, or the path would draw a line from
                // its previous start point to the curve.
                pathFig.StartPoint = myPointCollection[0];
            }

            polylineSeg.Points = myPointCollection;
        }

        private void FindParabolaEquation()
        {
            // Inverts the handle placement from SetCurvePoints: the canvas offset plus the
            // dotCanvas corner plus half the handle size gives c1's centre in grid coordinates.
            _curveCenterPoint.X = _gridStartPoint.X + Canvas.GetLeft(c1) + (c1.Width / 2);
            _curveCenterPoint.Y = _gridEndPoint.Y + Canvas.GetTop(c1) + (c1.Height / 2);

            System.Windows.Point S;
            System.Windows.Point C;
            System.Windows.Point E;

            double dEquationA, dEquationB, dEquationC, dEquationD, dEquationE, dEquationS;

            // So many parentheses are needed to guarantee the right mathematical precedence. 
            S = _ap.GetActualValue(_curveStartPoint);
            C = _ap.GetActualValue(_curveCenterPoint);
            E = _ap.GetActualValue(_curveEndPoint);

            // These are the Lagrange denominators: D = (S.X−C.X)(S.X−E.X), E = −(C.X−S.X)(C.X−E.X)
            // and S = (E.X−S.X)(E.X−C.X). The three X values must differ; if any two are equal, a
            // denominator is zero and the double division gives infinity or NaN.
            dEquationD = (-S.X * C.X) + (E.X * C.X) + (S.X * S.X) - (S.X * E.X);
            dEquationE = (S.X * C.X) - (S.X * E.X) - (C.X * C.X) + (E.X * C.X);
            dEquationS = (S.X * C.X) - (S.X * E.X) - (E.X * C.X) + (E.X * E.X);

            // Example: S=(0,0), C=(1,1), E=(2,4) give D=2, E=1, S=2, then A = 0 − 1 + 2 = 1, B = 0
            // + 2 − 2 = 0 and C = 0, i.e. y = x².
            dEquationA = (S.Y / dEquationD) - (C.Y / dEquationE) + (E.Y / dEquationS);
            dEquationB = -(S.Y * (C.X + E.X)) / dEquationD + (C.Y * (S.X + E.X)) / dEquationE - (E.Y * (S.X + C.X)) / dEquationS;
            dEquationC = S.Y * E.X * C.X / dEquationD - C.Y * S.X * E.X / dEquationE + E.Y * S.X * C.X / dEquationS;

            A = dEquationA;
            B = dEquationB;
            // `this.` is needed because the local C (the centre point) hides the coefficient field
            // here.
            this.C = dEquationC;
        }

        private void getParabolaPoints(IList<Point> points)
        {
            double y;
            // Samples every 0.125 data units, so a range of 0..100 produces 801 points. C here is
            // the coefficient field.
            for (double x = x0; x <= x1; x = x + 0.125)
            {
                y = A * x * x + B * x + C;
                // Clamps y to the top and bottom of the data range so the curve stays flat along
                // the grid edge instead of leaving it.
                y = (y > y1 ? y1 : y);
                y = (y < y0 ? y0 : y);

                points.Add(_ap.GetGraphCoordinate(new Point(x, y)));
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Once this runs, Escape can cancel a drag in progress.
            this.PreviewKeyDown += new KeyEventHandler(Window1_PreviewKeyDown);
        }

        private void Window1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Escape) && _isDragging)
            {
                DragFinished(true);
            }
        }

        private void DragFinished(bool cancelled)
        {
            // Releases the capture taken on mouse-down, whether the drag finished or was
            // cancelled.
            Mouse.Capture(null);
            if (_isDragging)
            {
                // Removes the invisible offset adorner. Cancelling skips only the final move
                // below; moves already applied in DragMoved stay in place.
                AdornerLayer.GetAdornerLayer(_overlayElement.AdornedElement).Remove(_overlayElement);
                if (cancelled == false)
                {
                    // The element's Tag selects the behaviour: "C1" moves freely, while "X1" and
                    // "Y1" move vertically only. Any other Tag applies no move.
                    if (_originalElement.GetValue(Canvas.TagProperty).ToString() == "C1")
                    {
                        MoveCurve();
                    }
                    else if (_originalElement.GetValue(Canvas.TagProperty).ToString() == "X1")
                    {
                        MoveAxis("X1");
                    }
                    else if (_originalElement.GetValue(Canvas.TagProperty).ToString() == "Y1")
                    {
                        MoveAxis("Y1");
                    }
                }
                _overlayElement = null;
            }
            _isDragging = false;
            _isDown = false;
        }

        private void dotCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDown)
            {
                DragFinished(false);
                e.Handled = true;

                // Compares grid-pixel points exactly, so a handle moved and dropped back to the
                // same pixel still counts as unchanged.
                IsGraphChanged = !(_InitialcurveStartPoint == _curveStartPoint) ||
                    !(_InitialcurveCenterPoint == _curveCenterPoint) ||
                    !(_InitialcurveEndPoint == _curveEndPoint);
            }
        }

        private void dotCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDown)
            {
                // The drag begins only after the pointer moves more than the system minimum in
                // either axis, so a plain click never moves a handle.
                if ((_isDragging == false) && ((Math.Abs(e.GetPosition(dotCanvas).X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(e.GetPosition(dotCanvas).Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)))
                {
                    DragStarted();
                }

                if (_isDragging)
                {
                    DragMoved();
                }
            }
        }
        private void dotCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the empty canvas background is ignored; only its children, the handles,
            // can be dragged.
            if (e.Source == dotCanvas)
            {
                return;
            }

            _isDown = true;
            _startPoint = e.GetPosition(dotCanvas);
            _originalElement = e.Source as UIElement;

            // Capturing the mouse keeps move and up events arriving even when the pointer leaves
            // dotCanvas mid-drag.
            dotCanvas.CaptureMouse();
            e.Handled = true;
        }

        private void DragStarted()
        {
            _isDragging = true;
            _originalLeft = Canvas.GetLeft(_originalElement);
            _originalTop = Canvas.GetTop(_originalElement);
            // The adorner is fully transparent; it only stores offsets and is not seen.
            _overlayElement = new SimpleCircleAdorner(_originalElement);
            _overlayElement.Opacity = 0;

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_originalElement);
            adornerLayer.Add(_overlayElement);
        }

        private void DragMoved()
        {
            Point currentPosition = Mouse.GetPosition(dotCanvas);

            // Offsets are measured from the original press point, not the last move, so each move
            // is applied to `_originalLeft` and `_originalTop`.
            _overlayElement.LeftOffset = currentPosition.X - _startPoint.X;
            _overlayElement.TopOffset = currentPosition.Y - _startPoint.Y;

            if(_originalElement.GetValue(Canvas.TagProperty).ToString() == "C1")
            {
                MoveCurve();
            }
            else if (_originalElement.GetValue(Canvas.TagProperty).ToString() == "X1")
            {
                MoveAxis("X1");
            }
            else if (_originalElement.GetValue(Canvas.TagProperty).ToString() == "Y1")
            {
                MoveAxis("Y1");
            }
        }

        private void MoveCurve()
        {
            double newTop = 0;
            double newLeft = 0;

            // `maxTop` holds the horizontal limit and `maxLeft` the vertical one. Example: a
            // 400×300 grid with a 10×10 c1 keeps Left in 0..390 and Top in 0..290.
            double maxTop = _gridEndPoint.X - _gridStartPoint.X - c1.Width;
            double maxLeft = _gridStartPoint.Y - _gridEndPoint.Y - c1.Height;

            newTop = _originalTop + _overlayElement.TopOffset;
            if (newTop < 0) newTop = 0;
            if (newTop > maxLeft) newTop = maxLeft;

            newLeft = _originalLeft + _overlayElement.LeftOffset;
            if (newLeft < 0) newLeft = 0;
            if (newLeft > maxTop) newLeft = maxTop;

            Canvas.SetTop(_originalElement, newTop);
            Canvas.SetLeft(_originalElement, newLeft);

            // The handle has been moved; AddPoints reads c1's new position back through
            // FindParabolaEquation.
            AddPoints();
        }

        private void MoveAxis(string axis)
        {
            double newTop = 0;
            double newLeft = 0;

            // The handle's Width is read as its size in both directions, and half of it is treated
            // as the radius.
            double maxTop = _gridEndPoint.X - _gridStartPoint.X - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()));
            double maxLeft = _gridStartPoint.Y - _gridEndPoint.Y - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2);

            if (axis == "X1")
            {
                newTop = _originalTop + _overlayElement.TopOffset;
                // Example: width 10 on a 300 px tall canvas keeps Top in −5..295, so the handle's
                // centre stays on the grid from top edge to bottom edge.
                if (newTop < 0 - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2)) newTop = 0 - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2);
                if (newTop > maxLeft) newTop = maxLeft;

                // Pins the start handle's centre to the canvas's left edge, so it moves only
                // vertically.
                newLeft = 0 - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2); ;
                // Converts the handle's centre back to a grid Y; the start point's X is left
                // unchanged.
                _curveStartPoint.Y = newTop + (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2) + _gridEndPoint.Y;
            }

            else if (axis == "Y1")
            {
                newTop = _originalTop + _overlayElement.TopOffset;
                if (newTop < 0 - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2)) newTop = 0 - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2);
                if (newTop > maxLeft) newTop = maxLeft;

                // Keeps the end handle's centre at the end point's X offset from the start point's
                // X, so it too moves only vertically.
                newLeft = _curveEndPoint.X - _curveStartPoint.X - (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2);
                _curveEndPoint.Y = newTop + (double.Parse(_originalElement.GetValue(Canvas.WidthProperty).ToString()) / 2) + _gridEndPoint.Y;
            }

            Canvas.SetTop(_originalElement, newTop);
            Canvas.SetLeft(_originalElement, newLeft);

            AddPoints();
        }

        /// <summary>
        /// The tooltip shows the pointer position in pixels relative to this control, not data
        /// values.
        /// </summary>
        private void Path_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Path)sender).ToolTip = "X = " + Mouse.GetPosition(this).X + " Y = " + Mouse.GetPosition(this).Y;
        }

        // -----------------------------------------------------------------------------------------------------------------------
        //
        // Returns a C/F input temperature's PWM equivalent for the fan curve displayed on screen
        // start = p0, center = p1, end = p2
        //
        public double GetPWMFromTemperature(Point graphStartPoint, Point graphCenterPoint, Point graphEndPoint, double temperatureInF) 
        {
            // Delegates entirely to FanCurveEvaluator with the given points and uses none of this
            // control's state.
            return FanCurveEvaluator.EvaluateFromTemperatureInFarangei(graphStartPoint, graphCenterPoint, graphEndPoint, temperatureInF);
        }

        // -----------------------------------------------------------------------------------------------------------------------
        //
        //  Sets the 'Temperature (°C) caption
        //
        public void setXCaption(string s)
        {
            // FindName returns null until DrawGrid has registered the caption, so calling this
            // earlier does nothing.
            Label lbl = (Label)CanvasGrid.FindName("LabelGridXCaption");
            if (lbl != null) lbl.Content = s + " " + Properties.Resources.C;
        }
    }
}
