/*
 * Implements the device facade for product 0x513. It lazily caches the model and thermal
 * configuration, and forwards venting, door, thermal and fan-curve calls to the controllers the
 * factory sets. Vent settings, door opening and fan-curve writes require IsDeviceReady. Fan mode,
 * fixed speed, flare-up and version reads go through ConnectIfNeeded. Sensor and fan reads, door
 * support, CloseVents and the S3 notifications go straight to their controllers.
 */
using System;
using System.Collections.Generic;
using GarriVel.CommandCenter.Tools;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Core;
using GarriVel.MasterIOBoard.Communication;
using ModelProvider = GarriVel.CommandCenter.Tools.ModelProvider;

namespace GarriVel.ThermalControls.Communication.PID0x513
{
	public class ThermalControlsCapableDeviceClass : ThermalControlsCapableDeviceBase, ThermalControlsCapableDevice
	{
	    private string model;

		public DeviceType DeviceType {
			get { return DeviceType.Mainboard; }
		}

		public string ProductId {
			// Formatting as four upper-case hex digits makes this return "0513".
			get { return string.Format("{0:X4}", 0x513); }
		}

		public string Description {
			// Reading Description triggers the lazy model load.
			get { return string.Format("{0} {1}", Model, DeviceType); }
		}

		public bool IsPresent { get; set; }
		public bool IsInstalled { get; set; }

        private ThermalConfiguration? thermalConfiguration;

	    /// <summary>
	    /// The model is read once. An empty result is replaced by "area51", so the value is never
	    /// empty afterwards and the provider is not asked again.
	    /// </summary>
	    public string Model {
	        get {
                if (string.IsNullOrEmpty(model))
                {
                    InitModel();
                }
                return model;
            }
        }

        public ThermalConfiguration ThermalConfiguration {
            get {
                if (!thermalConfiguration.HasValue)
                {
                    InitThermalConfiguration();
                }
                // A read that returned ERROR is cleared to null, so this getter reports
                // ERROR_NA_BIOS_READ_FAILED for it and tries again on the next access.
                return thermalConfiguration ?? ThermalConfiguration.ERROR_NA_BIOS_READ_FAILED;
	        }
        }

		public bool SupportsVenting {
		    get {
                List<string> chassisTypesWithVents = new List<string> {
                    ChassisType.LAPTOP.ToString().ToLower(),
                    ChassisType.DESKTOP.ToString().ToLower(),
                    ChassisType.TOWER.ToString().ToLower(),
                };
		        // Compares the lower-cased model with the lower-cased names of three chassis
		        // types. Any other model means no venting.
		        return chassisTypesWithVents.Exists(x => x == Model.ToLower());
		    }
		}

        public ActiveVentingController ActiveVentingController { get;set; }
        public AutomaticDoorController AutomaticDoorController { get; set;  }

	    private void InitThermalConfiguration() {
	        thermalConfiguration = PersistentDataReader.ReadThermalConfigurationFromBoard();
	        // A failed read is not kept, so the next one asks the board again.
	        if (thermalConfiguration == ThermalConfiguration.ERROR) {
	            thermalConfiguration = null;
	        }
	     }

	    private void InitModel() {
	        ((ModelProviderWithBoardSupport) ModelProvider).ReadRealtimeModelAndSyncWithRegistryValueIfNeeded(out model);
            if (string.IsNullOrEmpty(model)) {
                model = "area51";
            }
        }

        public virtual string CleanUp(string modelFromWMI) {
			// Strips only hyphens and spaces, so "AB-12 C" becomes "AB12C". Tabs and other
			// whitespace stay.
			return modelFromWMI.Replace("-", "").Replace("\x0020", "");
		}
	    
		public void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition) {
			if (IsDeviceReady()) {
                ActiveVentingController.SetActiveVentingFixedPosition(activeVentingFixedPosition);
            }
        }

		public void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior) {
			if (IsDeviceReady()) {
                ActiveVentingController.SetActiveVentingPowerOnBehavior(activeVentingPowerOnBehavior);
			}
		}

		public void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed) {
			if (IsDeviceReady()) {
                ActiveVentingController.SetActiveVentingUseFanSpeed(activeVentingUseFanSpeed);
			}
		}

	    public bool SupportAutomaticDoor
	    {
		    get { return AutomaticDoorController.SupportAutomaticDoor; }
	    }

		public bool OpenDoor() {
			if (!IsDeviceReady()) {
			    return false;
			}
		    return AutomaticDoorController.OpenDoor();
	    }

	    public ThermalElement GetSensorTemperature(SensorID sensorID) {
			return ThermalController.GetSensorTemperature (sensorID);
	    }

		public ThermalElement GetRPMFan(FanID FanID) {
			return ThermalController.GetRPMFan (FanID);
		}

		public void SetFanControlMode(FanMode FanMode) {
            if (ConnectIfNeeded()) {
                ThermalController.SetFanControlMode(FanMode);
			}
		}

		public void SetFixedFanSpeed(FanID FanID, int Perc) {
            if (ConnectIfNeeded()) {
                ThermalController.SetFixedFanSpeed(FanID, Perc);
			}
		}

		public string FanCurveDataFile {
			get {
			    return FanCurveUpgrader.FanCurveDataFile;
			}
			set {
			    FanCurveUpgrader.FanCurveDataFile = value;
			}
		}
	    
		public bool WriteFanCurve() {
			if (!IsDeviceReady()) {
			    return false ;
			}
		    return FanCurveUpgrader.WriteFanCurve();
	    }

		public void EnteringIntoS3() {
			ConnectionController.EnteringIntoS3();
		}

		public void ResumingFromS3() {
			ConnectionController.ResumingFromS3();
		}
        public void CloseVents() {
            // Unlike the other vent commands, this one makes no readiness or connection check.
            ActiveVentingController.CloseVents();
        }

        public void FlareUpVents() {
            if (ConnectIfNeeded()) {
                ActiveVentingController.FlareUpVents();
            }
        }

        public int GetFanCurveVersion() {
            // The connection result is ignored, so the version is read even if connecting fails.
            // The upgrader then maps values of 255 or more to -1.
            ConnectIfNeeded();
            return FanCurveUpgrader.GetFanCurveVersion();
        }

	}
}
