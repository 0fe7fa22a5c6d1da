using System;
using System.Windows.Media.Imaging;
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
            // A missing icon leaves the plug-in without one, as in the other plug-ins.
            try
            {
                ucPlugInType = Type.GetType("GarriVel.AlienFusion.Controls.AlienFusionPluginControl");
                IconEnabled = new BitmapImage(new Uri("pack://application:,,,/GarriVel.AlienFusion;component/Media/AlienFusionPlugInButton.png", UriKind.Absolute));
                IconDisabled = IconEnabled;
            }
            catch { }
        }
    }
}
