using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Controller
{
    /// <summary>Why the lights are updated: a new theme, or a change of application or mail.</summary>
    public enum VisEventType
    {
        ThemeChanged,
        ApplicationChanged,
    }

    public enum LightsZoneControllerMode
    {
        Idle,
        Working,
        Disabling,
    }

    public delegate void EventDetection(VisualizationType eventType, string applicationName, bool active);

    public delegate void OnNewEmailEventHandler();

    public delegate void OnNoEmailsEventHandler();

    public delegate void RefreshControllerStatusHandler(bool enabled);

    public delegate void LightsUpdatedEventHandler();

    public delegate void RefreshVisualizationEventHandler(VisEventType eventType);
}
