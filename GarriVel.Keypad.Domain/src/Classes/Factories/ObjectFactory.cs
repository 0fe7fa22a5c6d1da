/*
 * Builds the domain's service objects through static methods that each return a new concrete
 * instance typed by its interface, so callers never name the concrete classes. Most methods are a
 * bare constructor call. Only the special-keys manager is assembled: it receives the current
 * mode's keys, read from the profile manager repository singleton, and a new action executioner.
 */
using System;
using System.Collections.Generic;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;

namespace GarriVel.Keypad.Domain.Classes.Factories
{
    public class ObjectFactory
    {
        /// <summary>
        /// Like every factory method here, this creates a new instance on each call, and nothing is
        /// cached or shared between callers.
        /// </summary>
        public static KeyboardRawInputRegister NewKeyboardRawInputRegisterClass()
        {
            return new KeyboardRawInputRegisterClass();
        }

        public static KeyboardRawInputExtractor NewKeyboardRawInputExtractorClass()
        {
            return new KeyboardRawInputExtractorClass();
        }

        public static SpecialKeysManager NewSpecialKeysManagerClass()
        {
            // ActionExecutioner is assigned through the manager's property setter, which also
            // subscribes the manager to the executioner's ChangeMode event, so mode-change
            // requests reach ChangeModeRequest.
            return new SpecialKeysManagerClass
                            {
                                SpecialKeys = getSpecialKeysList(),
                                ActionExecutioner = newSpecialKeysActionExecutionerClass()
                            };
        }

        public static ProfileManager NewProfileManagerClass()
        {
            return new ProfileManagerClass();
        }

        public static ProfileCreator NewProfileCreatorClass()
        {
            return new ProfileCreatorClass();
        }

        public static ProfileReader NewProfileReaderClass()
        {
            return new ProfileReaderClass();
        }

        public static ProfileWriter NewProfileWriterClass()
        {
            return new ProfileWriterClass();
        }

        public static ActionCopier NewActionCopierClass()
        {
            return new ActionCopierClass();
        }

        public static ProfileExporter NewProfileExporterClass()
        {
            return new ProfileExporterClass();
        }

        public static ProfileImporter NewProfileImporterClass()
        {
            return new ProfileImporterClass();
        }

        /// <summary>
        /// Reads the current mode once, when the manager is built, not on each keystroke. With no
        /// current mode it yields null, and the manager treats a null SpecialKeys list as no
        /// special keys and ignores every keystroke.
        /// </summary>
        private static List<ProcessableSpecialKeysData> getSpecialKeysList()
        {
            ModeData currentModeData = ProfileManagerRepositoryClass.Instance.CurrentMode;
            if(currentModeData == null)
            {
                return null;
            }

            return new SpecialKeysToPocessableSpecialKeysConverterClass().Convert(currentModeData.SpecialKeys, false);
        }

        private static SpecialKeysActionExecutioner newSpecialKeysActionExecutionerClass()
        {
            return new SpecialKeysActionExecutionerClass();
        }

        public static MacroRecordingSynchronizer NewMacroRecordingSynchronizerClass()
        {
            return new MacroRecordingSynchronizerClass();
        }

        public static MacroRecorder NewMacroRecorderClass()
        {
            return new MacroRecorderClass();
        }

        public static KeystrokeRecorder NewKeystrokeRecorderClass()
        {
            return new KeystrokeRecorderClass();
        }

		public static BankColorDataWriter NewBankColorDataWriterClass()
		{
			return new BankColorDataWriterClass();
		}

		public static BankColorReader NewBankColorReaderClass()
		{
			return new BankColorReaderClass();
		}

		public static BankColorSentinel NewBankColorSentinelClass()
		{
			return new BankColorSentinelClass();
		}

        public static KeypadEventManager NewKeypadEventManagerClass()
        {
            return new KeypadEventManagerClass();
        }

        public static ModeCopier NewModeCopierClass()
        {
            return new ModeCopierClass();
        }
    }
}
