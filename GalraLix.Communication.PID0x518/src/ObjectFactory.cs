/*
 * Builds lighting devices whose controllers all share one LightsAPI. The API is fetched from a
 * .NET remoting server on localhost port 45520 when that works, and is otherwise created in this
 * process, so the controller wiring is the same either way. NewGalraLixCapableDevice caches the
 * API in the api field for later calls on the same factory. The private new methods read that
 * field, so it must be set before any controller is built.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using GarriVel.GalraLix.Communication.Core;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.MasterIOBoard.Communication.PID0x518;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class ObjectFactory
    {
        private LightsAPI api;

        public GalraLixCapableDevice NewGalraLixCapableDevice()
        {
            if (api == null)
            {
                try
                {
                    var formatterProvider = new BinaryClientFormatterSinkProvider();
                    // The tick count makes the channel name unique, since registering a second
                    // channel under a name already in use throws.
                    var channel = new TcpClientChannel("GalraLix_0x0518_tcp_" + DateTime.Now.Ticks,
                                                       formatterProvider);
                    ChannelServices.RegisterChannel(channel, false);

                    // Activator.GetObject only builds a proxy; the server is first contacted when
                    // Instance is read, so an unreachable server fails there and lands in the
                    // catch.
                    var clientObjectReference =
                        (APIRepository)
                        Activator.GetObject(typeof(APIRepository), "tcp://localhost:45520/APIRepository_0518_SERVER");

                    api = clientObjectReference.Instance;
                }
                catch
                {
                    // This API is local to the process and is used after any exception in the
                    // remote attempt.
                    var repository = new APIRepository();
                    api = repository.Instance;
                }
            }

            var factory = new GarriVel.MasterIOBoard.Communication.Core.ObjectFactory();

            // The keypad device gets every controller, including the firmware upgrader and the
            // keypad color controller, each bound to the same api.
            var device = new GalraLixCapableDeviceClass
                         {
                             LightColorController = newLightColorControllerClass(),
                             PersistentDataReader = newPersistentDataReaderClass(),
                             PersistentDataWriter = newPersistentDataWriterClass(),
                             FirmwareUpgrader = newFirmwareUpgraderClass(),
                             ConnectionController = factory.NewConnectionController(api),
                             ModelProvider = CommandCenter.Tools.Classes.ObjectFactory.NewModelProvider(),
                             ModelParser = Core.ObjectFactory.NewModelParser(),
                             KeypadColorController = newKeypadColorControllerClass()
                         };

            return device;
        }

        /// <summary>
        /// The API of another board: the remoting service's (APIRepository_&lt;PID&gt;_SERVER) when
        /// it serves that board, else one in this process.
        /// </summary>
        public static LightsAPI NewBoardAPI(ushort productId)
        {
            try
            {
                // For productId 0x513 the channel is named GalraLix_0x0513_tcp_ plus the ticks,
                // and the server object is APIRepository_0513_SERVER.
                var channel = new TcpClientChannel(string.Format("GalraLix_0x{0:X4}_tcp_{1}", productId, DateTime.Now.Ticks),
                                                   new BinaryClientFormatterSinkProvider());
                ChannelServices.RegisterChannel(channel, false);
                var proxy = (MasterIOBoard.Communication.PID0x513.APIRepository)Activator.GetObject(
                    typeof(MasterIOBoard.Communication.PID0x513.APIRepository),
                    string.Format("tcp://localhost:45520/APIRepository_{0:X4}_SERVER", productId));
                return proxy.Instance;
            }
            catch
            {
                return new MasterIOBoard.Communication.PID0x513.APIRepository(productId).Instance;
            }
        }

        /// <summary>
        /// A lighting device on another board, driven by this driver's controllers over that
        /// board's API.
        /// </summary>
        public static Core.Classes.BoardDeviceClass NewBoardDevice(LightsAPI boardApi, ushort productId, DeviceType deviceType)
        {
            // A throwaway factory with api set to boardApi lets the private new methods bind each
            // controller to that board. Unlike the keypad device, this one gets no firmware
            // upgrader and no keypad color controller.
            var factory = new ObjectFactory { api = boardApi };
            return new Core.Classes.BoardDeviceClass(productId, deviceType)
                   {
                       LightColorController = factory.newLightColorControllerClass(),
                       PersistentDataReader = factory.newPersistentDataReaderClass(),
                       PersistentDataWriter = factory.newPersistentDataWriterClass(),
                       ConnectionController = new GarriVel.MasterIOBoard.Communication.Core.ObjectFactory().NewConnectionController(boardApi),
                       ModelProvider = CommandCenter.Tools.Classes.ObjectFactory.NewModelProvider()
                   };
        }

        /// <summary>
        /// Each of these methods hands the factory's current api to a new controller, so an api
        /// that is still null at that point stays null in the controller.
        /// </summary>
        private LightColorController newLightColorControllerClass()
        {
            var controller = new LightColorControllerClass();
            controller.API = api;
            return controller;
        }

        private PersistentDataReader newPersistentDataReaderClass()
        {
            var controller = new PersistentDataReaderClass();
            controller.API = api;
            return controller;
        }

        private PersistentDataWriter newPersistentDataWriterClass()
        {
            var controller = new PersistentDataWriterClass();
            controller.API = api;
            return controller;
        }

        private FirmwareUpgrader newFirmwareUpgraderClass()
        {
            var controller = new FirmwareUpgraderClass();
            controller.API = api;
            return controller;
        }

        private KeypadColorController newKeypadColorControllerClass()
        {
            var controller = new KeypadColorControllerClass();
            controller.API = api;
            return controller;
        }
    }
}
