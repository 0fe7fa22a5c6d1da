/*
 * Forwards active-venting requests to the board API by turning each request object into a
 * vent-position or trigger call. Every method first checks IsWritingFirmware through the LightsAPI
 * view of the shared API object, and returns without sending anything while firmware is being
 * written. It then uses the same object as a VentingAPI for the command itself. All exceptions are
 * swallowed, including those from a null API or one that lacks these interfaces, so callers never
 * learn that a command failed.
 */
using System;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for ActiveVentingController.
	/// </summary>
	public class ActiveVentingControllerClass : ActiveVentingController
	{
		public API API {
			get;
			set;
		}

		public void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition) {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return;
				}
				// Only the three known Position values send a command, and any other integer sends
				// nothing. These use the persistent setter, unlike CloseVents.
				switch (activeVentingFixedPosition.Position) {
					case (int)ActiveVentingFixedPosition.Positions.Closed:
						(API as VentingAPI).SetActiveVentingFixedPositionPersistent (VentsPosition.CLOSED);
						break;
					case (int)ActiveVentingFixedPosition.Positions.Half:
						(API as VentingAPI).SetActiveVentingFixedPositionPersistent (VentsPosition.HALF);
						break;
					case (int)ActiveVentingFixedPosition.Positions.Open:
						(API as VentingAPI).SetActiveVentingFixedPositionPersistent (VentsPosition.OPEN_AND_FANS_ON);
						break;
				}
			}
			catch {
			}
		}

		public void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior) {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return;
				}
				if (activeVentingPowerOnBehavior.ShouldFlareUpVentsAndFans) {
					(API as VentingAPI).SetActiveVentingPowerOnBehavior (VentsPosition.DERIVED_FROM_POLICY);
				}
				else {
					(API as VentingAPI).SetActiveVentingPowerOnBehavior (VentsPosition.LAST_SETTING);
				}
			}
			catch {
			}
		}

		public void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed) {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return;
				}
				// Turning monitoring off sends NoRef with a trigger of ushort.MaxValue (65535)
				// rather than a separate disable call.
				if (!activeVentingUseFanSpeed.ShouldMonitorFanSpeed) {
					(API as VentingAPI).SetActiveVentsTrigger (VentsReference.NoRef, ushort.MaxValue);
				}
				else {
					(API as VentingAPI).SetActiveVentsTrigger ((VentsReference)Enum.Parse(typeof(VentsReference), activeVentingUseFanSpeed.Fan), activeVentingUseFanSpeed.RPMTriggerPoint);
				}
			}
			catch {
			}
		}

		public void CloseVents() {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return;
				}
			    ((VentingAPI) API).SetActiveVentingFixedPosition(VentsPosition.CLOSED);
			}
			catch {
			}
		}

		public void FlareUpVents() {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return;
				}
				(API as VentingAPI).MoveVentsOnDemand();
			}
			catch {
			}
		}
	}
}
