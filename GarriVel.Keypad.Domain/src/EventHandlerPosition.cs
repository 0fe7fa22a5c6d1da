/*
 * Enter and exit go-dark positions, as uint values 0 and 1.
 */
namespace GarriVel.Keypad.Domain
{
    public enum EventHandlerPosition : uint
    {
        EnterGodark = 0,
        ExitGoDark
    }
}
