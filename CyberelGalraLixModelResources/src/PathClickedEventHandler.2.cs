/*
 * Delegate type for handlers that take a single WPF Path shape.
 */
namespace GarriVel.GalraLix.ModelResources {
    using System.Windows.Shapes;
    public delegate void PathClickedEventHandler(Path path);
}
