/*
 * Builds a CommunicationServiceClass and calls SetDevices with the given repository before
 * returning it, so callers get an instance with its devices already set.
 */
using GarriVel.ThermalControls.Tools;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class CommunicationServiceClassFactory
    {
        public static CommunicationServiceClass New(ThermalControlsDeviceRepository repository)
        {
            CommunicationServiceClass communicationService = new CommunicationServiceClass();
            communicationService.SetDevices(repository);
            return communicationService;
        }
    }
}
