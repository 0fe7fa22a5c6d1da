/*
 * Theme operations with no user interface. Every question gets a fixed answer: an empty file path,
 * No to saving changes or removing a device, Yes to adding a device or loading the quick-change
 * theme. ShouldShowMessage returns false.
 */
using System.Windows;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Editor.Classes
{
    public class LiteThemeOperations : ThemeOperations
    {
        public string GetThemeFullPath(DependencyObject startObject)
        {
            return "";
        }

        public MsgBoxResult ShouldSaveChangesOnClosing(bool force)
        {
            return MsgBoxResult.No;
        }

        public MsgBoxResult ShouldRemoveDeviceFromTheme()
        {
            return MsgBoxResult.No;
        }

        public MsgBoxResult ShouldAddDeviceToTheme()
        {
            return MsgBoxResult.Yes;
        }

        public MsgBoxResult ShouldLoadQuickChangeActiveTheme()
        {
            return MsgBoxResult.Yes;
        }

        public bool ShouldShowMessage()
        {
            return false;
        }
    }
}
