/*
 * Kinds of action a special key can hold, each with an explicit numeric value.
 */
namespace GarriVel.Keypad.Domain
{
    public enum ActionType
    {
        Mode = 0,
        Keystroke = 1,
        Macro = 2,
        Function = 3,
        Shortcut = 4,
        TextBlock = 5,
        UnusedMacro = 6
    }
}
