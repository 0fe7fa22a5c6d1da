namespace LightFX
{
    /// <summary>The kind of computer a lighting device sits in.</summary>
    public enum LFX_DeviceType
    {
        LFX_UNKNOWN = 0,
        LFX_DESKTOP = 1,
        LFX_LAPTOP = 2,
    }
}
