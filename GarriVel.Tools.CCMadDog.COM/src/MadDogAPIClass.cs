/*
 * Exposes a dual COM interface and class that read keyboard and stealth-mode status bytes from a
 * native library and return them as integers. Both getters make the same native call and each
 * keeps only one of its two outputs. Any exception makes a getter return 0. When the keyboard byte
 * is nonzero, GetKeyboardValue also writes a DWord value of 1 into a fixed key under
 * HKEY_LOCAL_MACHINE. That write is skipped if the key does not exist.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace GarriVel.Tools.CCMadDog.COM
{
    /// <summary>
    /// Defines all public/COM functions implemented by the CCTray COM add-in
    /// </summary>
    [Guid(GarriVel.Tools.CCMadDog.COM.Settings.IIDCCMadDog), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface MadDogAPI
    {
        int GetKeyboardValue();
        int GetStealthMode();
    }

    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through the MadDogAPI
    /// interface.
    /// </summary>
    [Guid(GarriVel.Tools.CCMadDog.COM.Settings.CLASSIDCCMadDog), ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MadDogAPIClass : MadDogAPI
    {
        #region public interface functions
        public int GetStealthMode()
        {
            try
            {
                byte bySM;
                byte byKB;
                MadDogAPIMap.MDDL_GetAlienKBSMStatus ( out byKB, out bySM );
                return ( int ) bySM;
            }
            catch
            {
            }
            return 0;
        }

        public int GetKeyboardValue()
        {
            try
            {
                byte bySM;
                byte byKB;
                MadDogAPIMap.MDDL_GetAlienKBSMStatus ( out byKB, out bySM );
                // Only a nonzero keyboard byte triggers the registry write, and a zero byte leaves
                // any stored flag as it is.
                if ((int)byKB != 0)
                {
                    SaveIlluminatedKeyboardValue();
                }
                return ( int ) byKB;
            }
            catch
            {
            }
            return 0;
        }
        #endregion

        #region other functions
        /// <summary>
        /// this function saves the illuminated keyboard flag in the registry
        /// </summary>
        public void SaveIlluminatedKeyboardValue()
        {
            try
            {
                // Passing true opens the key for writing, which SetValue needs, and a null result
                // means the key is absent.
                RegistryKey cybeRelRoot = Registry.LocalMachine.OpenSubKey(@"Software\Cyberel\", true);
                if (cybeRelRoot == null)
                {
                    return;
                }
                cybeRelRoot.SetValue("GalraLixKeyboard", 1, RegistryValueKind.DWord);
                cybeRelRoot.Close();
            }
            catch
            {
            }

        }
        #endregion
    }
}
