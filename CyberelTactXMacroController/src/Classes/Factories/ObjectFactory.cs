/*
 * Builds the application controller with its collaborators, and the process that opens the editor.
 * The form calls NewApplicationControllerClass with its window handle; the tray icon and raw input
 * register come from private helpers, while the profile manager and special keys manager come from
 * the domain layer.
 */
using System;
using System.Diagnostics;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Factories;
using GarriVel.Keypad.Domain.Classes.Repositories;
using GarriVel.Keypad.Tools.Classes;

namespace GarriVel.Keypad.Controller.Classes.Factories
{
    public static class ObjectFactory
    {
        #region factory methods
        
        //applicationControllerClass
        public static ApplicationController NewApplicationControllerClass(
            IntPtr handle )
        {
            // Runs before construction, so the required application is launched even if building
            // the controller fails.
            KeypadRequiredAppLauncherClass.LaunchRequiredApplication();

            return new ApplicationControllerClass()
                   {
                       WindowHandle = handle,
                       TrayIcon = newKeypadTrayIconClass(),
                       KeyboardRawInputRegister = newKeyboardRawInputRegisterClass(),
                       ProfileManagerHolder = ProfileManagerRepositoryClass.Instance,
                       SpecialKeysManager = GarriVel.Keypad.Domain.Classes.Factories.ObjectFactory.NewSpecialKeysManagerClass()
                   };
        }

        //keyboardRawInputRegisterClass
        private static KeyboardRawInputRegister newKeyboardRawInputRegisterClass()
        {
            return new KeyboardRawInputRegisterClass();
        }

        //keypadTrayIconClass
        private static KeypadTrayIcon newKeypadTrayIconClass()
        {
            return new KeypadTrayIconClass()
                   {
                       Icon = Tools.Classes.Factories.ObjectFactory.NewTrayIconClass()
                   };
        }

        //process
        public static Process NewKeypadProcess()
        {
            // With UseShellExecute false the file name is used as a path under the startup folder,
            // and the editor receives the arguments /L "Macro Keys".
            return new Process
                   {
                       StartInfo =
                       {
                           UseShellExecute = false,
                           FileName = ApplicationSettings.StartupPath + @"\CommandCenter.exe",
                           Arguments = "/L \"Macro Keys\""
                       }
                   };
        }

        #endregion
    }
}
