/*
 * Declares the contract of a service that exposes only a PC model string.
 */
namespace GarriVel.ThermalControls.Domain
{
    public interface ActiveOpenService
    {
        string PCModel { get; }
    }
}
