/*
 * Stores the main window's state and bounds as separate values under the application's key in the
 * current user's hive. Getters swallow exceptions and report absence as an empty string or a false
 * result; setters open the key with true and let exceptions propagate.
 */
using Microsoft.Win32;
using System;
using System.Windows;

namespace GarriVel.CommandCenter.Tools
{
	public class CommandCenterWindowControlHelper : ICommandCenterWindowControlReader, ICommandCenterWindowControlWriter
	{
		const string RootPath = "Software";
		const string CustomPath = @"Cyberel\Command Center";
		private readonly RegistryKey _currentUser = Registry.CurrentUser;

		const string WindowState = "WindowState";
		const string WindowLeft = "WindowLeft";
		const string WindowTop = "WindowTop";
		const string WindowWidth = "WindowWidth";
		const string WindowHeight = "WindowHeight";

		public string GetWindowState()
		{
			try
			{
				var service = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Registry.CurrentUser, RootPath, CustomPath);
				var value = service.GetRegistryValue(WindowState);
				return value != null ? value.ToString() : string.Empty;
			}
			catch
			{
			}
			return string.Empty;
		}

		public void SetWindowState(string state)
		{
			var service = new GarriVel.Tools.Classes.RegistryServiceClass(true, _currentUser, RootPath, CustomPath);
			service.SetRegistryValue(WindowState, state);
		}

		public bool GetWindowLocation(out int left, out int top, out int width, out int height)
		{
            // Zeroed first, so when any value is missing the outputs stay at 0 and the result is
            // false.
            left = top = width = height = 0;

			try
			{
				var service = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Registry.CurrentUser, RootPath, CustomPath);
				
                var leftValue = service.GetRegistryValue(WindowLeft);
			    var topValue = service.GetRegistryValue(WindowTop);
			    var widthValue = service.GetRegistryValue(WindowWidth);
			    var heightValue = service.GetRegistryValue(WindowHeight);

			    // All four values must exist; if any one is missing, none is converted.
			    if (leftValue != null && topValue != null && widthValue != null && heightValue != null)
			    {
			        // If a conversion throws, e.g. top holds "abc", the values converted before it
			        // keep their new numbers while the method returns false.
			        left = Convert.ToInt32(leftValue);
			        top = Convert.ToInt32(topValue);
			        width = Convert.ToInt32(widthValue);
			        height = Convert.ToInt32(heightValue);

			        return true;
			    }
			}
			catch
			{
			}
			return false;
		}

		public void SetWindowLocation(int left, int top, int width, int height)
		{
		    var service = new GarriVel.Tools.Classes.RegistryServiceClass(true, _currentUser, RootPath, CustomPath);
			// Written as integers, which GetWindowLocation turns back with Convert.ToInt32.
			service.SetRegistryValue(WindowLeft, left);
		    service.SetRegistryValue(WindowTop, top);
		    service.SetRegistryValue(WindowWidth, width);
		    service.SetRegistryValue(WindowHeight, height);
		}
	}
}
