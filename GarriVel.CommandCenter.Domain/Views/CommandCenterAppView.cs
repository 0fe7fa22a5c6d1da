namespace GarriVel.CommandCenter.Domain.Views
{
    /// <summary>
    /// The Command Center application, as the domain sees it.
    /// </summary>
    public interface CommandCenterAppView
    {
    }
}
