/*
 * Binds a function key to a special key by replacing its action with a new FunctionActionClass
 * built from the next free action ID, a name from UniqueNameGeneratorClass, the chosen virtual
 * key, no modifiers and a zero last argument.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;
using System.Xml.Serialization;

namespace GarriVel.Keypad.Classes.Presenters
{
    public class AssignFunctionPresenterClass : AssignFunctionPresenter
    {
        public void AssignFunctionToSpecialKey(SpecialKeysData key, String name, Byte functionVirtualKey)
        {
            Guid id = new IDFinderClass().GetNextActionIDAvailable();  
            key.Action = new FunctionActionClass(id, 
                                                 getUniqueName(key, name), 
                                                 functionVirtualKey, 
                                                 KeystrokeModifiers.None,
                                                 0u);
        }

        private String getUniqueName(SpecialKeysData key, String functionName)
        {
            String newName = functionName;
            // The key's current action ID is passed as the ID to skip, and a key with no action
            // passes Guid.Empty.
            Guid idToSkip = key.Action != null ? key.Action.ID : Guid.Empty;
            return new UniqueNameGeneratorClass().Generate(newName, idToSkip, 50);
        }
    }
}
