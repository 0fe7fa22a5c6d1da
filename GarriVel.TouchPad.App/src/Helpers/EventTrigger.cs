using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.Domain;

namespace GarriVel.TouchPad.App.Helpers
{
    /// <summary>Hands a page's command or chosen page on to the plug-in's presenter.</summary>
    public interface EventTrigger
    {
        void fire(EquatableCommand equatableCommand);
        void fire(ViewType value);
    }
}
