/*
 * A mode has an ID, a name, its special keys and a color that can be changed.
 */
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain
{
    public interface ModeData
    {
        int ID { get; }
        string Name { get; }
        List<SpecialKeysData> SpecialKeys { get; }
        string Color { get; set; }
    }
}
