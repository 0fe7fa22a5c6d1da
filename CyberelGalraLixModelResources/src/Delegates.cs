using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// Delegate signature used for mask clicked events
    /// </summary>
    /// <param name="mask">FrameworkElement of clicked mask</param>
    public delegate void MaskClickedEventHandler(FrameworkElement mask);

    /// <summary>
    /// Delegate signature used for path clicked events
    /// </summary>
    /// <param name="path">Shape object of clicked path</param>
    public delegate void PathClickedEventHandler(Path path);

    /// <summary>
    /// Delegate signature used for label clicked events
    /// </summary>
    /// <param name="label">Label object of clicked label</param>
    public delegate void LabelClickedEventHandler(Label label);
}
