using GarriVel.CC_PlugIn;
using GarriVel.Keypad.Controls;

namespace GarriVel.Keypad
{
    /// <summary>Macro keys plug-in for Command Center: LoadView creates a KeypadPluginControlClass.</summary>
    public class KeypadPlugIn : CommandCenterPlugIn
    {
        public KeypadPlugIn() : base() { Initialize(); }

        public KeypadPlugIn(IPlugInParameter[] parameters) : base(parameters) { Initialize(); }

        protected void Initialize()
        {
            // The name the keypad controller's tray opens the Command Center on (/L "Macro Keys").
            plugInName = "Macro Keys";
            ucPlugInType = typeof(KeypadPluginControlClass);
        }
    }
}
