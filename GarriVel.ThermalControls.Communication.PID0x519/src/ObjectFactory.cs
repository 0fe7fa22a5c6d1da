/*
 * Builds the device object and its parts, all sharing one board API object. The first call tries
 * to get that object through a .NET Remoting TCP proxy to a local server; any exception falls back
 * to an in-process APIRepository. Later calls on the same factory reuse the cached API, but every
 * call creates a new device and new parts.
 */
using System;

using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.Core;
using GarriVel.ThermalControls.Communication.Core.Classes;

using GarriVel.MasterIOBoard.Communication.PID0x519;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Tcp;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class ObjectFactory
    {
        private API api;

        public ThermalControlsCapableDevice NewThermalControlsCapableDevice()
        {
            if (api == null)
            {
                try
                {
                    BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                    // The channel name includes the current tick count, so each registration gets
                    // its own name.
                    TcpClientChannel channel = new TcpClientChannel("ThermalControls_0x0519_tcp_" + DateTime.Now.Ticks, clientProvider);
                    ChannelServices.RegisterChannel(channel, false);
                    APIRepository proxy = (APIRepository)Activator.GetObject(typeof(APIRepository), "tcp://localhost:45520/APIRepository_0519_SERVER");
                    // Activator.GetObject only builds a proxy. This property read is the first
                    // remote call, so an unreachable server throws here and control lands in the
                    // catch.
                    api = proxy.Instance;
                }
                catch
                {
                    APIRepository apiRepository = new APIRepository();
                    api = apiRepository.Instance;

                }
            }

            // The connection controller comes from the board library's own factory and gets the
            // same API object.
            MasterIOBoard.Communication.Core.ObjectFactory objectFactory = new MasterIOBoard.Communication.Core.ObjectFactory();

            ThermalControlsCapableDeviceClass device = new ThermalControlsCapableDeviceClass()
            {
                ConnectionController = objectFactory.NewConnectionController(api),
                PersistentDataReader = newPersistenDataReader(),
                ActiveVentingController = newActiveVentingControllerClass(),
                AutomaticDoorController = newAutomaticDoorControllerClass(),
                ThermalController = newThermalControllerClass(),
                FanCurveUpgrader = newFanCurveUpgrader(),

            };

            // The model provider is given the device's ReadModelFromBoard as a delegate. That is
            // why it is set after the initializer, once the device instance exists.
            device.ModelProvider = CommandCenter.Tools.Classes.ObjectFactory.NewModelProviderWithBoardSupportClass(device.ReadModelFromBoard);

            return device;
        }

        #region New Unit

        /// <summary>
        /// Each helper creates a new part bound to the cached api field, so that field must be set
        /// before these helpers run.
        /// </summary>
        private FanCurveUpgrader newFanCurveUpgrader()
        {
            FanCurveUpgraderClass fanCurveUpgrader = new FanCurveUpgraderClass();
            fanCurveUpgrader.API = api;
            return fanCurveUpgrader;
        }

        private AutomaticDoorController newAutomaticDoorControllerClass()
        {
            AutomaticDoorControllerClass automaticDoorController = new AutomaticDoorControllerClass()
            {
                API = api
            };

            return automaticDoorController;
        }

        private ThermalController newThermalControllerClass()
        {
            ThermalControllerClass thermalController = new ThermalControllerClass()
            {
                API = api
            };

            return thermalController;
        }

        private ActiveVentingController newActiveVentingControllerClass()
        {
            ActiveVentingControllerClass activeVentingController = new ActiveVentingControllerClass()
            {
                API = api
            };

            return activeVentingController;
        }
        
        private PersistentDataReader newPersistenDataReader()
        {
            PersistentDataReaderClass persistentDataReader = new PersistentDataReaderClass()
            {
                API = api
            };

            return persistentDataReader;
        }

        #endregion
    }
}
