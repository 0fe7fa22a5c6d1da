using GarriVel.CC_PlugIn;

namespace GarriVel.CommandCenter.Domain
{
    /// <summary>
    /// The place in the Command Center window that shows the plug-ins' views.
    /// </summary>
    public interface ApplicationContainer
    {
        /// <summary>Shows the plug-in's view and hides the one shown before.</summary>
        bool AddApplication(ICommandCenterPlugIn plugIn);

        /// <summary>Takes the plug-in's view away.</summary>
        bool RemoveApplication(ICommandCenterPlugIn plugIn);
    }
}
