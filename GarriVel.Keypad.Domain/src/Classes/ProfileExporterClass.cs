using System;
using Microsoft.Win32;
using GarriVel.Keypad.Domain.Classes.Factories;
namespace GarriVel.Keypad.Domain.Classes
{
    public class ProfileExporterClass : ProfileExporter
    {
		public void Export(Profile profile)
		{
			string fileNameToExportTo = this.selectFileName(PathProvider.ProfilePath);
			// Exporting over the active profile file is refused, the same as cancelling.
			if (fileNameToExportTo == "" || fileNameToExportTo == PathProvider.FullDefaultProfileName)
			{
				return;
			}
			ProfileWriter exporter = ObjectFactory.NewProfileWriterClass();
			exporter.SaveTo(profile, fileNameToExportTo);
		}

        private string selectFileName(string path)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".akp";
            sfd.Filter = "Cyberel Keypad Profile|*.akp|All files|*.*";
            if (path != null && path.Trim().Length > 0)
            {
                sfd.InitialDirectory = path;
            }
            bool? res = sfd.ShowDialog();
            if (res == null || (bool)!res)
            {
                return "";
            }
            return sfd.FileName;
        }
    }
}
