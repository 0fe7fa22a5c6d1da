namespace GarriVel.TouchPad.App.Presenters
{
    /// <summary>Marks a presenter of model M shown in view V.</summary>
    public interface Presenter<M, V>
    {
    }
}
