/*
 * Working modes for macros: new, edit or list.
 */
namespace GarriVel.Keypad.Domain
{
    public enum MacroWorkingMode
    {
        NewMacro,
        EditMacro,
        ListMacros
    }
}
