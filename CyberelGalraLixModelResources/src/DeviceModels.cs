/*
 * Declares enumerations that name the supported device models and the independently lit LED types.
 */
namespace GarriVel.GalraLix.ModelResources
{
    public enum IndepedentLedType
    {
        Keypad,
    };

    public enum DeviceModels
    {
        /// <summary>
        /// As the zero value, this is what an unassigned DeviceModels defaults to.
        /// </summary>
        Unsupported,
        Merciless,
        Tanaris,
        Aurora,
        AuroraALX,
        Area51,
        Area51ALX,
        M11x,
        M14x,
        M15x,
        M17x,
        M17xR3,
        M18x,
        M11xR3
    }
}
