/*
 * Registers two bubbling routed events owned by AlienFusionPluginControl and gives static helpers
 * that raise them with args carrying the modified setting or the changed power plan. An event
 * starts at the given source and bubbles up through its ancestors, so any enclosing element can
 * handle it. A null setting or plan raises nothing.
 */
namespace GarriVel.AlienFusion.Classes.Helpers
{
    using Domain;
    using System.Windows;
    using System.Windows.Controls;

    public class CustomRoutedEvents: UIElement
    {
        // Register a custom routed event using the Bubble routing strategy.
        public static readonly RoutedEvent SettingModifiedEvent = EventManager.RegisterRoutedEvent(
            "SettingModifiedEvent"/*Name*/, 
            RoutingStrategy.Bubble /*RoutingStrategy*/,
            typeof(RoutedEventHandler) /*Handler type*/, 
            typeof(Controls.AlienFusionPluginControl) /*owner type*/);

        public static readonly RoutedEvent PowerPlanChangedEvent = EventManager.RegisterRoutedEvent(
            "PowerPlanChangedEvent", 
            RoutingStrategy.Bubble, 
            typeof(RoutedEventHandler),
            typeof(Controls.AlienFusionPluginControl));

        /// <summary>
        /// The source must be a UIElement: the cast throws InvalidCastException otherwise. It
        /// serves both as the args' source and as the element the event starts from.
        /// </summary>
        public static void RaiseSettingModifiedEvent(ISetting powerSetting, object source)
        {
            if (powerSetting == null)
                return;
            var m_args = new SettingModifiedEventArgs(SettingModifiedEvent, source, powerSetting);
            ((UIElement)source).RaiseEvent(m_args);
        }

        public static void RaisePowerPlanChangedEvent(IPowerPlan powerPlan, object source)
        {
            if (powerPlan == null)
                return;
            var m_args = new PowerPlanChangedEventArgs(PowerPlanChangedEvent, source, powerPlan);
            ((UIElement)source).RaiseEvent(m_args);
        }

    }

    /// <summary>
    /// Handlers cast the RoutedEventArgs to this type to read the setting through its public field.
    /// </summary>
    public class SettingModifiedEventArgs : RoutedEventArgs
    {
        public ISetting setting;

        public SettingModifiedEventArgs(RoutedEvent routed_event, object source, ISetting powersetting) : base(routed_event, source)
        {
            setting = powersetting;
        }
    }
}
