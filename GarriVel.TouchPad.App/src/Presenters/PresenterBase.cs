/*
 * Holds the model, view and event trigger that concrete presenters use to fire commands.
 */
namespace GarriVel.TouchPad.App.Presenters
{
    using GarriVel.TouchPad.App.Helpers;

    public abstract class PresenterBase<M, V> : Presenter<M, V>
    {
        public M Model { get; set; }
        public V View { get; set; }

        public EventTrigger EventTrigger { get; set; }
    }
}
