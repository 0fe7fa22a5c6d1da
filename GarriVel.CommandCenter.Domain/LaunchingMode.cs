namespace GarriVel.CommandCenter.Domain
{
    /// <summary>
    /// How the Command Center was started: plainly, with /L (launch a named plug-in) or with /O
    /// (open a named plug-in with a value).
    /// </summary>
    public enum LaunchingMode
    {
        Normal,
        Launch,
        Open
    }

    /// <summary>
    /// What the window's close button does.
    /// </summary>
    public enum ClosingButtonMode
    {
        Close
    }
}
