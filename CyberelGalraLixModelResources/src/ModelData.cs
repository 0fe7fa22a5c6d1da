namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Interface to class which holds variable model attributes
    /// </summary>
    public interface ModelData
    {
        /// <summary>
        /// Name of model
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Set to true if this models supports tempo controls
        /// </summary>
        bool SupportTempo { get; }

        /// <summary>
        /// Minimum supported tempo value
        /// </summary>
        int MinimumTempo { get; }

        /// <summary>
        /// Maximum supported tempo value
        /// </summary>
        int MaximumTempo { get; }

        /// <summary>
        /// Default supported tempo value
        /// </summary>
        int DefaultTempo { get; }

        /// <summary>
        /// Set to true if this model supports use of Extended Duration Timer
        /// </summary>
        bool SupportExtendedDuration { get; }

        /// <summary>
        /// Set to true if this model supports light preview feature
        /// </summary>
        bool SupportPreview { get; }

        /// <summary>
        /// Set to true if this model supports go dark feature which turns
        /// lights off or on.
        /// </summary>
        bool SupportGoDark { get; }

        /// <summary>
        /// Minimum brightness level to use on this model
        /// </summary>
        int MinimumBrightness { get; }

        /// <summary>
        /// Keycode for handling 'GoDark' shortcut key
        /// </summary>
        int GoDarkShortcutKeyCode { get; }

        /// <summary>
        /// Text description of model's GoDark shortcut key
        /// </summary>
        string GoDarkShortcutText { get; }

        /// <summary>
        /// Need to check for alx model flag
        /// </summary>
        bool NeedToCheckForALXModel { get; }
        /// <summary>
        /// Supports keypad light
        /// </summary>
        bool SupportKeypad { get; }
    }
}
