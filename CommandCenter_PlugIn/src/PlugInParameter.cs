/*
 * Immutable IPlugInParameter. Both the option name and its value are fixed by the constructor,
 * since the setters are private and nothing else assigns them.
 */
namespace GarriVel.CC_PlugIn
{
    public class PlugInParameter : IPlugInParameter
    {
        public string CmdLineOption { get; private set; }

        public string Value { get; private set; }


        public PlugInParameter(string cmdlineOpt, string optionvalue)
        {
            CmdLineOption = cmdlineOpt;
            Value = optionvalue;
        }
        
    }
}
