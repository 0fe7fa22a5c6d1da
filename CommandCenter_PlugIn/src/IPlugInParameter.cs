/*
 * One plug-in parameter: an option name and its value, kept by SetParameters.
 */
namespace GarriVel.CC_PlugIn
{
    public interface IPlugInParameter
    {
        string CmdLineOption { get; }

        string Value { get; }

    }
}
