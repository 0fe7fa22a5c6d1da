using System.Windows;
using GarriVel.TouchPad.App.Views;


using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Helpers
{
    public class CustomRoutedEvents
    {
        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public class CommandEventArgs: RoutedEventArgs
        {
            /// <summary>
            /// Handlers receive plain RoutedEventArgs and must cast to CommandEventArgs to reach
            /// this field.
            /// </summary>
            public EquatableCommand equatableCommand;
            
            public CommandEventArgs(RoutedEvent routed_event, object source,EquatableCommand _equatableCommand) : base(routed_event, source)
            {
               equatableCommand = _equatableCommand; 
            }
        }
        /// <summary>
        /// The handler type is RoutedEventHandler, so subscribers get the base args type and cast
        /// it themselves.
        /// </summary>
        public static readonly RoutedEvent CommandEvent = EventManager.RegisterRoutedEvent(
                "CommandEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TouchPadPluginCtrl));
       
        // for CommandEvent           
        public static void RaiseCommandEvent(EquatableCommand equatableCommand, object source)
        {
            // A null command raises nothing, so handlers never receive a null command from this
            // method. The source must be a UIElement or the cast below throws.
            if (equatableCommand == null)
                return ;

            // Create a RoutedEventArgs instance
            CommandEventArgs equatableCommandEventArgs = new CommandEventArgs(CommandEvent, source,equatableCommand);

            // Raise the event, which will bubble up through the element tree
            ((UIElement)source).RaiseEvent(equatableCommandEventArgs);
        }  
               
        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public class ViewActivatedEventArgs : RoutedEventArgs
        {
            public ViewType viewtype;
            /// <summary>
            /// Unlike CommandEventArgs, the routed event is fixed here, so these args only ever
            /// carry ViewActivatedEvent.
            /// </summary>
            public ViewActivatedEventArgs(ViewType viewType, object source) : base(ViewActivatedEvent,source)
            {
                viewtype = viewType;
            }
        }
        public static readonly RoutedEvent ViewActivatedEvent = EventManager.RegisterRoutedEvent(
                "ViewActivatedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TouchPadPluginCtrl));

        // for ViewActivatedEvent           
        public static void RaiseViewActivatedEvent(ViewType viewType, object source)
        {
            // Here the null check is on the source, not the view type. Any non-null source that is
            // not a UIElement throws at the cast.
            if (source == null)
                return;

            // Create a RoutedEventArgs instance
           var  viewActivatedEventArgs = new ViewActivatedEventArgs(viewType,source);

            // Raise the event, which will bubble up through the element tree
            ((UIElement)source).RaiseEvent(viewActivatedEventArgs);
        }  
    }
}
