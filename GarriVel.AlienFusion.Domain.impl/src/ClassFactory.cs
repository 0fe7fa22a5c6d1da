using Garrivel.CommandCenter.Tools;

namespace GarriVel.AlienFusion.Domain.impl
{
    public static class ClassFactory
    {
        public static IPowerPlanManager newPowerPlanManager()
        {
            return new PowerPlanManager(new PowerPlanDS(PowerPlanDS.DefaultPath));
        }

        public static ISettingsWatcher newSettingsWatcher(IWindow window)
        {
            return new SettingsWatcher(window);
        }
    }

    public static class SysInfoAPI
    {
        /// <summary>The computer's model; empty when unknown.</summary>
        public static string PCModel
        {
            get { return GarriVel.Tools.SystemInfo.PCModel; }
        }
    }
}
