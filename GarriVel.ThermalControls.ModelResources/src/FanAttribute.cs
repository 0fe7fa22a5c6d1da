/*
 * Bit flags for a fan's capabilities, which can be combined with bitwise OR.
 */
using System;

namespace GarriVel.ThermalControls.ModelResources
{
	[Flags]
	public enum FanAttribute
	{
		Read			= 0x01,
		Write			= 0x02,
		VentsTrigger	= 0x04
	}
}
