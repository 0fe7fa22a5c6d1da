/*
 * Lazily creates one shared fan curve data manager, wired with a new file reader and a
 * communication service, and returns that same instance on every later call.
 */
using GarriVel.ThermalControls.Domain;

namespace FanCurveToolsDomain
{
    public class ObjectFactoryClass
    {
        private static FanCurveDataManager fanCurveDataManager;
        public static FanCurveDataManager NewFanCurveDataManager()
        {
            if (fanCurveDataManager == null)
            {
                fanCurveDataManager = new FanCurveDataManagerClass
                {
                    ReaderFile = new ReaderFileClass(),
                    CommunicationService = ObjectFactory.NewCommunicationService()
                };
            }
            return fanCurveDataManager;
        }
    }
}
