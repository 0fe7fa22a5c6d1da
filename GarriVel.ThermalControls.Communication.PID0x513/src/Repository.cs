/*
 * Holds one process-wide device, built by a new ObjectFactory on the first read of Instance. Every
 * later read returns that same device unchanged.
 */
using GarriVel.ThermalControls.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for Repository.
	/// </summary>
	public class Repository
	{

		#region private instance

		private static ThermalControlsCapableDevice instance;


		public static ThermalControlsCapableDevice Instance
		{
			get { 
				if (instance == null)
				{
					ObjectFactory factory = new ObjectFactory ();
					instance = factory.NewThermalControlsCapableDevice ();
				}
				return instance; 
			}
		}

		#endregion



	}
}
