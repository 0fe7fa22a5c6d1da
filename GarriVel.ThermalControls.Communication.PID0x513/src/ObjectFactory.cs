/*
 * Builds the thermal-controls device and wires every controller to one shared board API. On first
 * use it registers a TCP client channel, made unique by the current tick count, and asks a
 * remoting server on localhost port 45520 for its API instance. If that throws, it falls back to
 * an in-process APIRepository. The API is cached in the factory, so later devices from the same
 * factory share it. The model provider is attached after construction because it needs a delegate
 * bound to the new device.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for ObjectFactory.
	/// </summary>
	public class ObjectFactory
	{

		#region private
		/// <summary>
		/// This field is null until the first NewThermalControlsCapableDevice call and is never
		/// reset. Once the local fallback is set, the remote server is not tried again.
		/// </summary>
		private GarriVel.MasterIOBoard.Communication.API api;
		#endregion

		#region public methods
		public ThermalControlsCapableDevice NewThermalControlsCapableDevice() {
			if (api == null) {
				try {
					BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider ();
					TcpClientChannel tcpChannel = new TcpClientChannel (
						string.Format ("{0}_{1}", "ThermalControls_0x0513_tcp", DateTime.Now.Ticks), clientProvider);
					ChannelServices.RegisterChannel (tcpChannel, false);
					GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository apiRepositoryServer = (GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository) 
						Activator.GetObject(typeof(GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository), 
						"tcp://localhost:45520/APIRepository_0513_SERVER");
					// Activator.GetObject only builds a proxy, so this property read is the first
					// call that reaches the server. A missing server therefore surfaces here and
					// lands in the catch.
					api = apiRepositoryServer.Instance;
				}
				catch {
					GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository apiRepository = new GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository();
					api = apiRepository.Instance;
				}
			}
			MasterIOBoard.Communication.Core.ObjectFactory objectFactory = new GarriVel.MasterIOBoard.Communication.Core.ObjectFactory ();

			ThermalControlsCapableDeviceClass device = new ThermalControlsCapableDeviceClass (){
                ConnectionController = objectFactory.NewConnectionController(api as MasterIOBoard.Communication.LightsAPI),
			    PersistentDataReader = newPersistenDataReader(),
                ActiveVentingController = newActiveVentingControllerClass(),
                AutomaticDoorController = newAutomaticDoorControllerClass(),
                ThermalController = newThermalControllerClass(),
                FanCurveUpgrader = newFanCurveUpgrader ()
            };
			device.ModelProvider = (GarriVel.CommandCenter.Tools.ModelProvider) GarriVel.CommandCenter.Tools.Classes.ObjectFactory.NewModelProviderWithBoardSupportClass(device.ReadModelFromBoard);
			return device;
        }

		#endregion

		#region private functions

		private FanCurveUpgrader newFanCurveUpgrader() {
			FanCurveUpgraderClass fanCurveUpgrader = new FanCurveUpgraderClass ();
			fanCurveUpgrader.API = api;
			return fanCurveUpgrader;
		}

		private AutomaticDoorController newAutomaticDoorControllerClass()
		{
			AutomaticDoorControllerClass automaticDoorController = new AutomaticDoorControllerClass();
			automaticDoorController.API = api;
			return automaticDoorController;
		}

		private ThermalController newThermalControllerClass() {
			ThermalControllerClass thermalController = new ThermalControllerClass ();
			thermalController.API = api;
			return thermalController;
		}

		private ActiveVentingController newActiveVentingControllerClass() {
			var activeVentingController = new ActiveVentingControllerClass ();
			activeVentingController.API = api;
			return activeVentingController;
		}

		private PersistentDataReader newPersistenDataReader() {
			var persistentDataReader = new PersistentDataReaderClass() { API = api };
			return persistentDataReader;
		}

		#endregion
	}
}
