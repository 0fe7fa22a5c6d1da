/*
 * Sends simulated key down, key up and key press events, given a Windows Forms Keys value or a
 * virtual-key byte plus flags. The CharData overload can send the character as Unicode.
 */
using System.Windows.Forms;

namespace GarriVel.Keypad.Domain
{
    public interface KeystrokeEmulator
    {
        void KeyDown(Keys key, uint flags);
        void KeyDown(byte virtualKey, uint flags);
        void KeyPress(byte virtualKey, uint flags);
        void KeyPress(Keys key, uint flags);
        void KeyUp(Keys key, uint flags);
        void KeyUp(byte virtualKey, uint flags);
        void KeyPress(CharData ch, bool unicode);
    }
}
