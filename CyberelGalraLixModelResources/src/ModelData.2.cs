/*
 * Declares read-only properties through which a model's capabilities are queried: whether tempo,
 * extended duration, preview, go-dark and keypad are supported, plus tempo limits and a go-dark
 * shortcut.
 */
using GarriVel.GalraLix.ModelResources;
namespace GarriVel.GalraLix.ModelResources {
    public interface ModelData {
        string Model { get; }
        bool SupportTempo { get; }
        int MinimumTempo { get; }
        int MaximumTempo { get; }
        int DefaultTempo { get; }
        bool SupportExtendedDuration { get; }
        bool SupportPreview { get; }
        bool SupportGoDark { get; }
        int MinimumBrightness { get; }
        int GoDarkShortcutKeyCode { get; }
        string GoDarkShortcutText { get; }
        bool NeedToCheckForALXModel { get; }
        bool SupportKeypad { get; }
    }
}
