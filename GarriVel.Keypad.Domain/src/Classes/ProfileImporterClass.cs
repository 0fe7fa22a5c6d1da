using System;
using System.IO;
using Microsoft.Win32;
using GarriVel.Keypad.Domain.Classes.Factories;
using GarriVel.Tools;
namespace GarriVel.Keypad.Domain.Classes
{
    public class ProfileImporterClass : ProfileImporter
    {
		public bool Import()
		{
			string filePathToImport = this.selectFileName(PathProvider.ProfilePath);
			// Cancelling the dialog, or picking the active profile file itself, is not an import.
			if (filePathToImport == "" || filePathToImport == PathProvider.FullDefaultProfileName)
			{
				return false;
			}
			if (MsgBox.Show(Properties.Resources.ProductName.ToUpper(), Properties.Resources.OverrideProfileQuestion, MsgBoxIcon.Question, MsgBoxButtons.YesNo) == MsgBoxResult.No)
			{
				return false;
			}
            try
            {
                // Clear read-only or hidden attributes first, since File.Copy cannot overwrite a
                // read-only file.
                File.SetAttributes(PathProvider.FullDefaultProfileName, FileAttributes.Normal);
                // The chosen file replaces the active default profile; any I/O error is shown to
                // the user and reported as false.
                File.Copy(filePathToImport, PathProvider.FullDefaultProfileName, true);
            }
            catch (Exception e)
            {
                MsgBox.Show(Properties.Resources.ProductName.ToUpper(), e.Message);
                return false;
            }
            return true;
		}

        private string selectFileName(string path)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".akp";
            ofd.Filter = "Cyberel Keypad Profile|*.akp|All files|*.*";
            if (path != null && path.Trim().Length > 0)
            {
                ofd.InitialDirectory = path;
            }
            bool? res = ofd.ShowDialog();
            // A null result from the dialog is treated like Cancel; both return an empty string.
            if (res == null || (bool)!res)
            {
                return "";
            }
            return ofd.FileName;
        }
    }
}
