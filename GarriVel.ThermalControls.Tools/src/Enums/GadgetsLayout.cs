/*
 * Gadget layout choices: none, plus horizontal, vertical and cascade, each with a Dock variant.
 */
namespace GarriVel.ThermalControls.Tools.Enums
{
    public enum GadgetsLayout
    {
        None,
        Horizontal,
        HorizontalDock,
        Vertical,
        VerticalDock,
        Cascade,
        CascadeDock
    }
}
