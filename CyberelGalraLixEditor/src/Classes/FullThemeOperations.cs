/*
 * Provides the interactive theme operations: a file-open dialog for theme files and Yes/No message
 * boxes that ask the user before saving, adding, removing or loading themes. Each message box uses
 * the upper-cased product name as its title and a question text from the resources.
 * ShouldShowMessage always returns true.
 */
using System.Windows;
using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Editor.Classes
{
    public class FullThemeOperations : ThemeOperations
    {
        public const string THEMES_EXTENTION            = ".ath";
        public const string PREDEFINED_THEMES_EXTENTION = ".apt";

        /// <summary>
        /// Returns the chosen file's full path, or an empty string when the user cancels, so
        /// callers must test for "" rather than null.
        /// </summary>
        public string GetThemeFullPath(DependencyObject startObject)
        {
            // Builds filter patterns such as "*.ath" and "*.apt" from the extension constants.
            string    assetFilter  = string.Format("*{0}", THEMES_EXTENTION);
            string    predefFilter = string.Format("*{0}", PREDEFINED_THEMES_EXTENTION);

            var       dlg     = new CommonDialog() { DefaultExtension = FullThemeOperations.THEMES_EXTENTION };

            dlg.Filter.Add(new FilterEntry(string.Format("GalraLix Theme ({0})", assetFilter), assetFilter));
            dlg.Filter.Add(new FilterEntry(string.Format("GalraLix Predifined Theme({0})", predefFilter), predefFilter));

            dlg.InitialDirectory = ApplicationSettings.MyDocumentsPath;

            // The top ancestor of startObject is cast directly to Window, so startObject must sit
            // inside a Window's tree or the cast throws.
            var owner = (Window)Utils.GetTopAncestor(startObject);

            if (!dlg.ShowOpen(owner))
                return "";
            
            return dlg.FileName;
        }

        /// <summary>
        /// When force is true the Cancel button is left out, so the user must choose Yes or No and
        /// cannot keep the closing from going ahead.
        /// </summary>
        public MsgBoxResult ShouldSaveChangesOnClosing(bool force)
        {
            MsgBoxButtons buttons = force ? MsgBoxButtons.YesNo : MsgBoxButtons.YesNoCancel;
            string        body    = Resources.SaveChangesQuestion;

            return MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), body, MsgBoxIcon.Question, buttons);
        }

        public MsgBoxResult ShouldRemoveDeviceFromTheme()
        {
            string        body     = Resources.RemoveDeviceFromToTheme;

            return MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), body, MsgBoxIcon.Question, MsgBoxButtons.YesNo);
        }

        public  MsgBoxResult ShouldAddDeviceToTheme()
        {
            string        body     = Resources.AddDeviceToThemeQuestion;

            return MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), body, MsgBoxIcon.Question, MsgBoxButtons.YesNo);
        }

        public MsgBoxResult ShouldLoadQuickChangeActiveTheme()
        {
            string        body     = Resources.LoadQuickChangeActiveTheme;

            return MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), body, MsgBoxIcon.Question, MsgBoxButtons.YesNo);
        }

        public  bool ShouldShowMessage()
        {
            return true;
        }
    }
}
