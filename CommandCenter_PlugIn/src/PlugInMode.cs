/*
 * Immutable named integer mode for SetMode, fixed by the constructor through private setters.
 */
namespace GarriVel.CC_PlugIn
{
    public class PlugInMode : IPlugInMode
    {
        public string ValueName { get; private set; }

        public int Value { get; private set; }

        public PlugInMode(string Name, int Val)
        {
            Value = Val;
            ValueName = Name;
        }
    }
}
