using System;
using GarriVel.CC_PlugIn;

namespace GarriVel.TouchPad.App
{
    /// <summary>Touch pad plug-in for Command Center: LoadView creates a TouchPadPluginCtrl.</summary>
    public class TouchPadPlugIn : CommandCenterPlugIn
    {
        public TouchPadPlugIn() : base() { Initialize(); }

        public TouchPadPlugIn(IPlugInParameter[] parameters) : base(parameters) { Initialize(); }

        protected void Initialize()
        {
            plugInName = "Touch Pad";
            ucPlugInType = typeof(TouchPadPluginCtrl);
        }
    }
}
