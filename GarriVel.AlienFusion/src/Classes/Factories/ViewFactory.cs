using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Controls;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Factories
{
    public class ViewFactory
    {
        /// <summary>Asks for a default plan to start from and a name.</summary>
        public static CreatePowerPlanView NewCreatePowerPlanDialog(PowerPlanManagerWrapper powerPlanManagerWrapper)
        {
            return new CreatePowerPlanDialog(powerPlanManagerWrapper, null);
        }

        /// <summary>Asks for the name of a copy of the given plan.</summary>
        public static CreatePowerPlanView NewSaveAsPowerPlanDialog(PowerPlanManagerWrapper powerPlanManagerWrapper, IPowerPlan powerPlan)
        {
            return new CreatePowerPlanDialog(powerPlanManagerWrapper, powerPlan);
        }
    }
}
