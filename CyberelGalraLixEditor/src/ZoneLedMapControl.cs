using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GarriVel.GalraLix.ModelResources;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Editor
{
    public delegate void GroupClickedEventHandler(string groupName);
    public delegate void IndependentLedClickedEventHandler();

    /// <summary>
    /// The LED map of the selected model: the model's canvas of CyberelGalraLixModelResources (&lt;Model&gt;Canvas, its LED
    /// shapes named as the zones' LEDs, mask&lt;n&gt; over led&lt;n&gt;), or for a model without one a row
    /// of LED squares. Paints the zones' colours, marks the selected zones and reports the clicked
    /// group, or the keypad LED (the shapes named keypad…).
    /// </summary>
    public class ZoneLedMapControl : UserControl
    {
        private const string KEYPAD_PREFIX = "keypad";
        private readonly Dictionary<string, Shape> leds = new Dictionary<string, Shape>();
        private Zones zones;
        private Color independentLedColor = Colors.Transparent;

        public event GroupClickedEventHandler GroupClicked;
        public event IndependentLedClickedEventHandler IndependendtLedClicked;

        public ZoneLedMapControl()
        {
            MouseLeftButtonUp += mouseLeftButtonUp;
        }

        public string Model { get; private set; }

        /// <summary>Makes the model's map; the model already shown keeps its map.</summary>
        public void InitModel(string model)
        {
            if (model == Model)
                return;
            Model = model;
            leds.Clear();
            Type canvasType = typeof(ModelDataReader).Assembly.GetType(typeof(ModelDataReader).Namespace + "." + model + "Canvas");
            Content = canvasType == null ? null : (FrameworkElement)Activator.CreateInstance(canvasType);
            if (Content != null)
                collectShapes((DependencyObject)Content);
        }

        public void InitData(Zones zonesToShow)
        {
            zones = zonesToShow;
            if (zones == null)
            {
                foreach (Shape shape in leds.Values.Where(shape => !shape.Name.StartsWith(KEYPAD_PREFIX)))
                    shape.Fill = Brushes.Black;
                return;
            }
            if (Content == null)
                buildPlainMap();
            ResetZoneGroups();
        }

        public void PaintZone(Visualization visualization, string zoneName, Color color)
        {
            Zone zone = visualization == null ? null : visualization.Zones[zoneName];
            if (zone != null)
                Dispatcher.Invoke(new System.Action(() => paint(zone, color)));
        }

        /// <summary>The zones in the colours the theme now holds, none outlined.</summary>
        public void ResetZoneGroups()
        {
            if (zones != null)
                foreach (Zone zone in zones)
                    paint(zone, zone.PrimaryInitialColor);
            clearOutlines();
        }

        private void clearOutlines()
        {
            foreach (Shape shape in leds.Values)
                shape.StrokeThickness = 0;
        }

        public void SelectZone(List<string> zoneNames)
        {
            clearOutlines();
            if (zones == null || zoneNames == null)
                return;
            foreach (Zone zone in zones.Where(zone => zoneNames.Contains(zone.Name)))
            {
                foreach (Shape shape in shapesOf(zone))
                {
                    shape.Stroke = Brushes.White;
                    shape.StrokeThickness = 2;
                }
            }
        }

        /// <summary>The keypad LED's colour (the first bank's); unless forced, only a change is painted.</summary>
        public void PaintIndependentLed(Color color, bool forceSet)
        {
            if (!forceSet && color == independentLedColor)
                return;
            independentLedColor = color;
            foreach (Shape shape in leds.Values.Where(shape => shape.Name.StartsWith(KEYPAD_PREFIX)))
                shape.Fill = new SolidColorBrush(color);
        }

        private IEnumerable<Shape> shapesOf(Zone zone)
        {
            foreach (Led led in zone.Groups.SelectMany(group => group.Leds))
            {
                Shape shape;
                if (leds.TryGetValue(led.Name, out shape))
                    yield return shape;
            }
        }

        private void paint(Zone zone, Color color)
        {
            foreach (Shape shape in shapesOf(zone))
                shape.Fill = new SolidColorBrush(color);
        }

        private void collectShapes(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var shape = child as Shape;
                if (shape != null && (shape.Name.StartsWith("led") || shape.Name.StartsWith(KEYPAD_PREFIX)))
                    leds[shape.Name] = shape;
                if (child is DependencyObject)
                    collectShapes((DependencyObject)child);
            }
        }

        private void buildPlainMap()
        {
            var panel = new WrapPanel();
            leds.Clear();
            foreach (Led led in zones.SelectMany(zone => zone.Groups).SelectMany(group => group.Leds))
            {
                var square = new Rectangle { Name = led.Name, Width = 24, Height = 24, Margin = new Thickness(4), ToolTip = led.Description };
                leds[led.Name] = square;
                panel.Children.Add(square);
            }
            Content = panel;
        }

        /// <summary>A click on a LED or its mask (mask&lt;n&gt; covers led&lt;n&gt;) names the group holding that LED.</summary>
        private void mouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            if (element == null || string.IsNullOrEmpty(element.Name))
                return;
            if (element.Name.StartsWith(KEYPAD_PREFIX))
            {
                if (IndependendtLedClicked != null)
                    IndependendtLedClicked();
                return;
            }
            string ledName = element.Name.StartsWith("mask") ? "led" + element.Name.Substring(4) : element.Name;
            GroupLeds group = zones == null ? null : zones.SelectMany(zone => zone.Groups).FirstOrDefault(g => g.Leds.Any(led => led.Name == ledName));
            if (group != null && GroupClicked != null)
                GroupClicked(group.Name);
        }
    }

    /// <summary>The basic mode's zone list: the zones of the current visualization and their selection; a colour set marks them changed.</summary>
    public class BasicZoneController
    {
        private readonly ZoneControl control;
        private Zones zones;

        public BasicZoneController(ZoneControl control)
        {
            this.control = control;
        }

        public void InitData(Zones zones, string model)
        {
            this.zones = zones;
            control.InitData(zones, model);
        }

        public void Clear()
        {
            zones = null;
            control.InitData(null, "");
        }

        public void SelectZone(Zone zone)
        {
            control.SelectZone(zone);
        }

        public void SetColorToSelectedZones(Color primaryColor, Color secondaryColor)
        {
            control.SetColorToSelectedZones(primaryColor, secondaryColor);
            if (zones != null)
                zones.SetDataModified(false);
        }

        public void FirstActionTypeChangedInSelectedZones(ActionEnum type)
        {
            control.FirstActionTypeChangedInSelectedZones(type);
            if (zones != null)
                zones.SetDataModified(false);
        }

        public List<string> GetSelectedZones()
        {
            return control.GetSelectedZones();
        }
    }
}
