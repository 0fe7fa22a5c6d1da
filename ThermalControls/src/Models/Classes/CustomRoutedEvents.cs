using System.Windows;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.App.Views.Xaml;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.App.Models.Classes
{
    /// <summary>
    /// The routed events a page raises and the plug-in control handles: a command, a page to show,
    /// a profile action. They bubble up from the page to ThermalControlsPluginCtrl.
    /// </summary>
    public class CustomRoutedEvents
    {
        public class CommandEventArgs : RoutedEventArgs
        {
            public EquatableCommand equatableCommand;
            public CommandEventArgs(object source, EquatableCommand command) : base(CommandEvent, source) { equatableCommand = command; }
        }

        public class ViewActivatedEventArgs : RoutedEventArgs
        {
            public ViewType viewtype;
            public ViewActivatedEventArgs(object source, ViewType viewType) : base(ViewActivatedEvent, source) { viewtype = viewType; }
        }

        public class ProfileViewEventArgs : RoutedEventArgs
        {
            public ProfileActionType profileViewAction;
            public ProfileViewEventArgs(object source, ProfileActionType action) : base(ProfileViewEvent, source) { profileViewAction = action; }
        }

        public static readonly RoutedEvent CommandEvent = EventManager.RegisterRoutedEvent(
            "CommandEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ThermalControlsPluginCtrl));
        public static readonly RoutedEvent ViewActivatedEvent = EventManager.RegisterRoutedEvent(
            "ViewActivatedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ThermalControlsPluginCtrl));
        public static readonly RoutedEvent ProfileViewEvent = EventManager.RegisterRoutedEvent(
            "ProfileViewEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ThermalControlsPluginCtrl));

        public static void RaiseCommandEvent(EquatableCommand equatableCommand, object source)
        {
            if (equatableCommand == null) return;
            ((UIElement)source).RaiseEvent(new CommandEventArgs(source, equatableCommand));
        }

        public static void RaiseViewActivatedEvent(ViewType viewType, object source)
        {
            if (source == null) return;
            ((UIElement)source).RaiseEvent(new ViewActivatedEventArgs(source, viewType));
        }

        public static void RaiseProfileViewEvent(ProfileActionType action, object source)
        {
            if (source == null) return;
            ((UIElement)source).RaiseEvent(new ProfileViewEventArgs(source, action));
        }
    }
}
