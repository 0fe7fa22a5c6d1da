/*
 * Marks a tree node as either a folder or an application.
 */
namespace GarriVel.ThermalControls.Tools.Enums
{
    public enum ApplicationTreeNodeType
    {
        Folder,
        Application
    }
}
