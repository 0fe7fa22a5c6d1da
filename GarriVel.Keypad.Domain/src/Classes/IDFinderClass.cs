using System;
using System.Threading;
namespace GarriVel.Keypad.Domain.Classes
{
    public class IDFinderClass : IDFinder
    {
		/// <summary>
		/// The short sleep slows ID requests; GUID uniqueness does not depend on it.
		/// </summary>
		public Guid GetNextMacroEventIDAvailable()
		{
			Thread.Sleep(5);
			return Guid.NewGuid();
		}

		public Guid GetNextActionIDAvailable()
		{
			Thread.Sleep(5);
			return Guid.NewGuid();
		}
    }
}
