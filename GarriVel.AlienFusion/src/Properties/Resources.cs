using System.Globalization;
using System.Resources;

namespace GarriVel.AlienFusion.Properties
{
    /// <summary>The screen's texts, from Resources.resx.</summary>
    public class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("GarriVel.AlienFusion.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        private static string get(string name)
        {
            return resourceManager.GetString(name, Culture);
        }

        public static string MyPowerPlans { get { return get("MyPowerPlans"); } }
        public static string NewPlan { get { return get("NewPlan"); } }
        public static string BatteryChargingDisableMessage { get { return get("BatteryChargingDisableMessage"); } }
        public static string ShowQuickSettings { get { return get("ShowQuickSettings"); } }
        public static string QuickSettings { get { return get("QuickSettings"); } }
        public static string AdvancedSettings { get { return get("AdvancedSettings"); } }
        public static string Error { get { return get("Error"); } }
        public static string InvalidSetting { get { return get("InvalidSetting"); } }
        public static string CreatePowerPlan { get { return get("CreatePowerPlan"); } }
        public static string SaveAsPowerPlan { get { return get("SaveAsPowerPlan"); } }
        public static string BasePlan { get { return get("BasePlan"); } }
        public static string PowerPlanName { get { return get("PowerPlanName"); } }
        public static string OK { get { return get("OK"); } }
        public static string Cancel { get { return get("Cancel"); } }
    }
}
