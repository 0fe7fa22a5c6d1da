/*
 * Registers a COM DLL and installs a Windows service, using two directories taken from the command
 * line. Main rebuilds the argument text, splits it on '#' into a support directory and a target
 * directory, and passes them on. The COM step runs the registration tools one after another,
 * waiting for each, and then writes values under HKEY_CLASSES_ROOT. After that, the service is
 * installed and started. An exception thrown before the service start is printed to the console,
 * and the remaining steps are skipped.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace InstallServiceAndCOMforAlienFusion
{
	class Program
	{
		static void Main(string[] args)
		{
			try
			{

				// e.g. InstallServiceAndCOMforAlienFusion '#SC:\ReplicationDirectory1\#TC:\ReplicationDirectory1\'

				string platform = "";
				// A 64-bit process gives "64", which selects the Framework64 tool paths and
				// DComPerm64.exe. Otherwise the empty string selects Framework and DComPerm.exe.
				if (IntPtr.Size == 8) platform = "64";

				string self = "";
				// Arguments are joined with spaces so that a path split by the shell at a space is
				// rebuilt. The leading space this adds is trimmed below.
				foreach(var arg in args)
				{
					self = self + " " + arg;
				}

				self = self.Trim();
				string [] splitSelf = self.Split('#');
				// Index 0 is whatever precedes the first '#', so the support dir is the second
				// piece; Substring(1) drops the one character after the '#' (the S of "#S"). Fewer
				// than two '#' throws and is caught in Main.
				string supportDir = splitSelf [1].Substring (1).Trim();
				// For example, "#SC:\A\ #TC:\B\" splits into "", "SC:\A\ ", "TC:\B\", giving C:\A\
				// and C:\B\. Both paths need a trailing backslash, because file names are appended
				// to them directly.
				string targetDir  = splitSelf [2].Substring (1).Trim();

				registerAlienFusionCOM(platform, targetDir, supportDir);

				registerAlienFusionService(platform, targetDir);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		private static void registerAlienFusionCOM(string platform, string targetDir, string supportDir)
		{
			runRegistrationUtils(platform, targetDir, supportDir);

			// The registry writes follow the tools, because setRegistryValue does nothing when the
			// key does not yet exist.
			setAlienFusionCOMRegistryValues(targetDir);
		}

		private static void setAlienFusionCOMRegistryValues(string targetDir)
		{
			setRegistryValue(  "CLSID\\{BD67F0A7-BBBB-42fa-8CF0-A2CDD61FC6B3}", "AppID", "{BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3}", RegistryValueKind.String);
			// The "@path,-100" form is an indirect string: it refers to string resource 100 inside
			// the DLL.
			string localizedString = string.Format(@"@{0}AlienFusionCOM.dll,-100", targetDir);
			setRegistryValue(  "CLSID\\{BD67F0A7-BBBB-42fa-8CF0-A2CDD61FC6B3}", "LocalizedString", localizedString, RegistryValueKind.String);
			// This overload first creates the Elevation subkey, then writes Enabled = 1 as a DWORD
			// inside it.
			setRegistryValue(  "CLSID\\{BD67F0A7-BBBB-42fa-8CF0-A2CDD61FC6B3}", "Elevation", "Enabled", 1, RegistryValueKind.DWord);
			// A null value name writes the key's default value.
			setRegistryValue( "AppID\\{BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3}", null, "AlienFusionCOM", RegistryValueKind.String);
			// An empty DllSurrogate value means the DLL is loaded in the system's default
			// surrogate process.
			setRegistryValue( "AppID\\{BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3}", "DllSurrogate", "", RegistryValueKind.String);
			setRegistryValue( "AppID\\AlienFusionCOM.dll", "AppID", "{BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3}", RegistryValueKind.String);
		}

		private static void runRegistrationUtils(string platform, string targetDir, string supportDir)
		{
			string fileName = string.Format(@"C:\Windows\Microsoft.NET\Framework{0}\v4.0.30319\regasm.exe", platform);
			string arguments = string.Format(@"/tlb:AlienFusionCOM.tlb ""{0}AlienFusionCOM.dll""", targetDir);
			runProcessAndWaitForExit(fileName, arguments);

			fileName = string.Format(@"{0}gacutil.exe", supportDir);
			arguments = string.Format("/i \"{0}AlienFusionCOM.dll\"", targetDir);
			runProcessAndWaitForExit(fileName, arguments);

			fileName = string.Format(@"{0}DComPerm{1}.exe", supportDir, platform);
			arguments = "-aa {BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3} set interactive permit";
			runProcessAndWaitForExit(fileName, arguments);
		}

		private static void registerAlienFusionService(string platform, string targetDir)
		{
			string fileName = string.Format(@"C:\Windows\Microsoft.NET\Framework{0}\v4.0.30319\Installutil.exe", platform);
			string arguments = string.Format(@"""{0}AlienFusionService.exe""", targetDir);
			runProcessAndWaitForExit(fileName, arguments);

			try
			{
				ServiceController service = new ServiceController("AlienFusionService");
				// Any start failure is swallowed, for example when the service is already running
				// or was not installed.
				service.Start();
			}
			catch { }
		}

		private static void runProcessAndWaitForExit(string fileName, string arguments)
		{
			var processStartInfo = new ProcessStartInfo
			{
				FileName = fileName,
				Arguments = arguments,
				CreateNoWindow = true,
				WindowStyle = ProcessWindowStyle.Hidden
			};

			Console.WriteLine(string.Format("Running: {0} {1}", processStartInfo.FileName, processStartInfo.Arguments));

			Process process = new Process();
			process.StartInfo = processStartInfo;
			process.Start();
			// The exit code is never checked, so a failing tool does not stop the later steps.
			process.WaitForExit();
		}

		private static void setRegistryValue(string keyName, string valueName, object value, RegistryValueKind type)
		{
			// The key is opened writable, relative to HKEY_CLASSES_ROOT. A missing key returns
			// null and is skipped silently.
			RegistryKey registry = Registry.ClassesRoot.OpenSubKey(keyName, true);
			if (registry == null) return;
			registry.SetValue(valueName, value, type);
			registry.Close();
		}

		/// <summary>
		/// CreateSubKey also opens a subkey that already exists, so running this again only
		/// rewrites the value.
		/// </summary>
		private static void setRegistryValue(string keyName, string subKey, string valueName, object value, RegistryValueKind type)
		{
			RegistryKey registry = Registry.ClassesRoot.OpenSubKey(keyName, true);
			if (registry == null) return;
			registry.CreateSubKey(subKey);
			registry.Close();
			setRegistryValue(string.Format("{0}\\{1}", keyName, subKey), valueName, value, type);
			setRegistryValue(string.Format("{0}\\{1}", keyName, subKey), valueName, value, type);
		}
	}
}
