namespace GarriVel.CommandCenter.Controls
{
    using CC_PlugIn;

    /// <summary>
    /// The "On launch" view: one entry per plug-in, the stored default selected.
    /// </summary>
    public interface DashboardButtonAction
    {
        void ClearDashboardButtonActionDropDown();

        void AddDashboardButtonAction(string plugInName, ICommandCenterPlugIn plugIn);

        void SetDefaultDashboardButtonAction(string plugInName);
    }
}
