/*
 * Asks the user which tutorial to open in a modal GettingStartedWindow, and records in Aborted
 * whether the dialog was closed without an answer.
 */
using System.Windows;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Editor.Classes
{
    public class FullTutorialOperations : TutorialOperations
    {
        #region Properties

        public bool Aborted
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Passing checkUserOptions as false always shows the dialog; passing true shows it only
        /// when ShowGettingStartedDialog is set.
        /// </summary>
        public string GetTutorialName(bool checkUserOptions, DependencyObject startObject)
        {
            bool showDialog = true;
            
            if (checkUserOptions)
                showDialog = ApplicationSettings.ShowGettingStartedDialog;

            if (!showDialog)
                return "";

            var window = new GettingStartedWindow(true)
            {
                Owner = (Window)Utils.GetTopAncestor(startObject)
            };

            window.ShowDialog();

            // A null DialogResult means the window closed without a result, which counts as
            // aborted; an explicit false returns "" without marking it aborted.
            Aborted = !window.DialogResult.HasValue;

            if (window.DialogResult == null)
                return "";

            if (!window.DialogResult.Value)
                return "";

            return window.comboboxTutorials.SelectedValue as string;
        }
    }
}
