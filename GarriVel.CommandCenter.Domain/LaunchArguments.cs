using System.Collections;
using GarriVel.CC_PlugIn;

namespace GarriVel.CommandCenter.Domain
{
    /// <summary>
    /// The Command Center's command line: /L "plug-in" launches that plug-in, /O "plug-in" value
    /// opens it with a value (kept in Params by plug-in name). Anything else is skipped.
    /// </summary>
    public class LaunchArguments
    {
        public LaunchingMode Mode = LaunchingMode.Normal;

        public string PlugInNameToLaunch = "";

        public Hashtable Params = new Hashtable();

        public LaunchArguments(string[] args)
        {
            int maxIx = args.Length - 1;
            for (int ix = 0; ix != -1 && ix < maxIx; ix = processParams(ix, maxIx, args)) {
            }
        }

        private int processParams(int currentIx, int maxIx, string[] args) {
            int ix = currentIx;
            
            if (args[ix] == "/L" || args[ix] == "/l") {
                if (ix + 1 <= maxIx && args[ix + 1].Length > 0) {
                    Mode = LaunchingMode.Launch;
                    ix++;
                    PlugInNameToLaunch = args[ix];
                }
            }
            
            if (args[ix] == "/O" || args[ix] == "/o") {
                if (ix + 2 <= maxIx) {
                    Mode = LaunchingMode.Open;
                    ix++;
                    PlugInNameToLaunch = args[ix];
                    string plugInName = args[ix];
                    ix++;
                    Params.Add(plugInName, new PlugInParameter("/O", args[ix]));
                }
            }
            
            if (ix >= maxIx) {
                return -1;
            }
            
            return ix + 1;
        }
    }
}
