/*
 * Manages fan curve data files for a chassis. Source files are read and converted through
 * ReaderFileClass. A file's name is parsed into a FanCurveSetupDataClass and checked against the
 * model, thermal configuration and fan curve version reported by the chassis device, and
 * GetFanCurveDataFilename applies that check across a directory. The chosen file can then be
 * written to firmware with retries. ReaderFile and CommunicationService must both be set before
 * any call, which ObjectFactoryClass does.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;

using GarriVel.ThermalControls.Domain;

namespace FanCurveToolsDomain
{
    public class FanCurveDataManagerClass : FanCurveDataManager
    {
        private ReaderFileClass _ReaderFile;
        public ReaderFileClass ReaderFile
        {
            get { return _ReaderFile; }
            set { _ReaderFile = value; }
        }
        private CommunicationService _CommunicationService;
        public CommunicationService CommunicationService
        {
            get { return _CommunicationService; }
            set { _CommunicationService = value; }
        }

        /// <summary>
        /// Sets the source path on the reader first, then reads; the result and msg come straight
        /// from the reader.
        /// </summary>
        public bool ReadFile(string completePath, out string msg)
        {
            this.ReaderFile.SourceFileName = completePath;
            return this.ReaderFile.Read(out msg);
        }

        /// <summary>
        /// Same pattern as ReadFile, but sets the output data path and runs the reader's Process
        /// step.
        /// </summary>
        public bool GenerateDataFile(string completePath, out string msg)
        {
            this.ReaderFile.DataFileName = completePath;
            return this.ReaderFile.Process(out msg);
        }

        public bool WriteFanCurveDataToFirmware(string path)
        {
            File.ReadAllText(path);
            // The chassis device is cast to FanCurveUpgrader, so a device of any other type throws
            // InvalidCastException here.
            GarriVel.ThermalControls.Communication.FanCurveUpgrader device = (GarriVel.ThermalControls.Communication.FanCurveUpgrader)CommunicationService.ChassisDevice;
            device.FanCurveDataFile = path;
            int retries = 3;
            bool isSuccess = false;
            // retries is tested before it is decremented, so values 3, 2 and 1 allow attempts and
            // 0 stops the loop. A one-second pause follows every attempt, including a successful
            // one.
            while (!isSuccess && retries-- > 0)
            {
                isSuccess = device.WriteFanCurve();
                Thread.Sleep(1000);
            }
            return isSuccess;
        }

        /// <summary>
        /// Checks run in this order: name format, model, thermal configuration, then version. The
        /// first failure sets msg and returns false, and isDefault is only set once the
        /// configuration check has run.
        /// </summary>
        public bool ValidateFanCurveDataFile(string path, out string msg, out bool isDefault)
        {
            msg = string.Empty;
            isDefault = false;
            var fanSetupFromPath = getFanCurveSetupDataFromPath(path);
            if (fanSetupFromPath == null)
            {
                msg = "Invalid fan curve data file name";
                return false;
            }
            // This runs outside the try block, so errors from querying the device reach the caller
            // instead of being placed in msg.
            var fanSetupFromMIO = getFanCurveSetupDataFromMIO();
            try
            {
                // A trailing ALX on the device model is removed before the case-insensitive
                // compare, so device model abcALX matches file model ABC.
                string modelFromMIO = Regex.Replace(fanSetupFromMIO.Model, "ALX$", "", RegexOptions.IgnoreCase); ;
                if (String.Compare(modelFromMIO, fanSetupFromPath.Model, true) != 0)
                {
                    msg = "The fan curve data file doesn't match the chassis model detected in the current platform";
                    return false;
                }
                if (!IsValidThermalConfiguration(fanSetupFromPath.Configuration, fanSetupFromMIO.ThermalConfiguration, out isDefault))
                {
                    msg = "The fan curve data file doesn't match the thermal configuration detected in the current platform";
                    return false;
                }
                // A file version equal to the device version passes; only an older file is
                // rejected. A version of -1 from an unparsable name fails whenever the device
                // reports 0 or more.
                if (fanSetupFromMIO.Version > fanSetupFromPath.Version)
                {
                    msg = "The version specified in the fan curve data file is older than the fan curve version detected in the current platform";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// A configuration named default, in any case, is accepted without consulting the device.
        /// Otherwise every flag in the file's configuration must also be set on the device. For
        /// example, device 0110 and file 0010 give 0110 &amp; 0010 = 0010, which is valid, while
        /// file 1000 gives 0000 and fails. Only the low byte is compared.
        /// </summary>
        private bool IsValidThermalConfiguration(string configurationFromPath, GarriVel.MasterIOBoard.Communication.ThermalConfiguration thermalConfigurationFromMIO , out bool isDefault)
        {
            bool isValid = false;
            isDefault = string.Compare(configurationFromPath, "default", true) == 0;
            if (!isDefault)
            {
                var thermalConfigurationFromPath = (GarriVel.MasterIOBoard.Communication.ThermalConfiguration)GarriVel.ThermalControls.Communication.Core.Classes.FanCurveDataHelper.ParseThermalConfiguration(configurationFromPath);
                isValid = (byte)(thermalConfigurationFromMIO & thermalConfigurationFromPath) == (byte)thermalConfigurationFromPath;
            }
            if (!isDefault)
            {
                return isValid;
            }
            return true;
        }

        public void Dispose()
        {
            if (this.CommunicationService != null)
            {
                this.CommunicationService.Dispose();
            }
        }

        /// <summary>
        /// Returns the first valid non-default file; valid default files are kept as a fallback,
        /// and the last one seen wins. Returns an empty string if the directory is missing or no
        /// file validates. Each candidate queries the device again.
        /// </summary>
        public string GetFanCurveDataFilename(string directory)
        {
            string fileName = string.Empty;
            string backupFileName = string.Empty;
            string msg = string.Empty;
            if (Directory.Exists(directory))
            {
                foreach (var file in Directory.GetFiles(directory, "fc*.dat"))
                {
                    bool isDefault = false;
                    if (this.ValidateFanCurveDataFile(file, out msg, out isDefault))
                    {
                        if (isDefault)
                        {
                            backupFileName = file;
                            continue;
                        }
                        fileName = file;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(backupFileName))
                {
                    fileName = backupFileName;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Builds a setup record from live device data; the version query needs the device to be a
        /// FanCurveUpgrader.
        /// </summary>
        private FanCurveSetupDataClass getFanCurveSetupDataFromMIO()
        {
            var device = CommunicationService.ChassisDevice;
            var data = new FanCurveSetupDataClass();
            data.Model = device.Model;
            data.ThermalConfiguration = device.ThermalConfiguration;
            data.Version = ((GarriVel.ThermalControls.Communication.FanCurveUpgrader)device).GetFanCurveVersion();
            return data;
        }

        private FanCurveSetupDataClass getFanCurveSetupDataFromPath(string path)
        {
            string filename = Path.GetFileName(path);
            // The lazy groups split on the first underscores, so fcd_A_B_C_3.dat gives model A,
            // configuration B_C and version 3. Non-matching names, such as fc*.dat files without
            // the fcd_ prefix, yield null.
            Match matcher = Regex.Match(filename, @"^fcd_(.*?)_(.*?)_(\d+?)\.dat$", RegexOptions.IgnoreCase);
            if (matcher.Success && matcher.Groups.Count > 3)
            {
                // A digit string too large for int fails TryParse and becomes version -1.
                int value;
                return new FanCurveSetupDataClass
                {
                    Model = matcher.Groups[1].Value,
                    Configuration = matcher.Groups[2].Value,
                    Version = int.TryParse(matcher.Groups[3].Value, out value) ? value : -1
                };
            }
            return null;
        }
    }

    /// <summary>
    /// Holds either values parsed from a file name or values read from the device; RegistryList is
    /// not filled by the manager.
    /// </summary>
    public class FanCurveSetupDataClass
    {
        public string Model;
        public string Configuration;
        public List<RegistryInfoClass> RegistryList;
        public int Version;
        public GarriVel.MasterIOBoard.Communication.ThermalConfiguration ThermalConfiguration;
    }
}
