/*
 * IDataContext that holds the token built by GetToken, along with a settable ParentWindow.
 */
using System.Windows;

namespace GarriVel.CC_PlugIn
{
    public class KeyData : IDataContext
    {

        public string Token { get; set; }

        public Window ParentWindow { get; set; }

        public KeyData(string value)
        {
            Token = value;
        }
    }
}
