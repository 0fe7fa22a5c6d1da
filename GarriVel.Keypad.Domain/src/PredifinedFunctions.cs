/*
 * Predefined functions, each given an explicit numeric value.
 */
namespace GarriVel.Keypad.Domain
{
    public enum PredifinedFunctions
    {
        Web = 172,
        Email = 180,
        MediaPlayer = 181,
        MyComputer = 182,
        Calculator = 183
    }
}
