/*
 * Declares the operations for reading a source file and for generating, validating and writing
 * fan-curve data through a settable CommunicationService. Each bool result reports success, most
 * with a message.
 */
using GarriVel.ThermalControls.Domain;

namespace FanCurveToolsDomain
{
    public interface FanCurveDataManager
    {

        CommunicationService CommunicationService { get; set; }
        bool ReadFile(string completePath, out string msg);
        bool GenerateDataFile(string completePath, out string msg);
        bool WriteFanCurveDataToFirmware(string completePath);
        bool ValidateFanCurveDataFile(string path, out string msg, out bool isDefault);

        string GetFanCurveDataFilename(string directory);

        void Dispose();

    }
}
