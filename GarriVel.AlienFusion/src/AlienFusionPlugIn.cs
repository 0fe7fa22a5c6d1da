using GarriVel.AlienFusion.Controls;
using GarriVel.CC_PlugIn;

namespace GarriVel.AlienFusion
{
    /// <summary>Power plans plug-in for Command Center.</summary>
    public class AlienFusionPlugIn : CommandCenterPlugIn
    {
        public AlienFusionPlugIn() : base() { Initialize(); }
        public AlienFusionPlugIn(IPlugInParameter[] parameters) : base(parameters) { Initialize(); }

        protected void Initialize()
        {
            plugInName = "AlienFusion";
            ucPlugInType = typeof(AlienFusionPluginControl);
        }
    }
}
