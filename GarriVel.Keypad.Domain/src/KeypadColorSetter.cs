/*
 * Sets a color for either bank, optionally also showing it on the keypad.
 */
namespace GarriVel.Keypad.Domain
{
    public interface KeypadColorSetter
    {
        void SetColor(string color, bool isFirstBank, bool showColorInKeypad);
    }
}
