/*
 * Supplies bitmap artwork for a plug-in's enabled and disabled states.
 */
using System.Windows.Media.Imaging;

namespace GarriVel.CC_PlugIn
{
    public interface IGraphicHolder
    {
        BitmapImage ArtEnabled { get; }

        BitmapImage ArtDisabled { get; }
    }
}
