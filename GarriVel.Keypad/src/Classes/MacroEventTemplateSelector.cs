/*
 * Picks the WPF template for a recorded macro event: time spans get one template, and keyboard
 * events get a key-down or key-up template chosen from the lowest bit of their flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Classes
{
    public class MacroEventTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TimeSpanTemplate { get; set; }
        public DataTemplate KeyboardUPTemplate { get; set; }
        public DataTemplate KeyboardDOWNTemplate { get; set; }    

        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {            
            if (item != null && item is MacroEvent)
            {
                switch ((item as MacroEvent).Type)
                {
                    case MacroEventType.TimeSpan: return TimeSpanTemplate;
                    case MacroEventType.Keyboard:
                        KeyboardEventClass keyboardEvent = (item as KeyboardEventClass);
                        // A clear bit 0 selects key-down and a set bit selects key-up, so Flags 0
                        // gives down while Flags 1 or 3 gives up.
                        if ((keyboardEvent.Flags & 1) == 0)
                        {
                            return KeyboardDOWNTemplate;
                        }
                        else
                        {
                            return KeyboardUPTemplate;
                        }
                }
            }

            // Null items, items that aren't MacroEvent and other event types all get null.
            return null;
        }
    }
}
