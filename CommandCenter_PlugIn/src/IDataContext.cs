/*
 * Carries the token string a plug-in checks before it loads its view.
 */
using System.Windows;

namespace GarriVel.CC_PlugIn
{
    public interface IDataContext 
    {

        string Token { get; set; }

    }
}
