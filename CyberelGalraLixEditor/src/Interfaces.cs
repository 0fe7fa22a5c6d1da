using System.Collections.Generic;
using System.Windows;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>The theme dialogs and questions, asked (full mode) or answered without asking (lite mode).</summary>
    public interface ThemeOperations
    {
        string GetThemeFullPath(DependencyObject startObject);
        MsgBoxResult ShouldSaveChangesOnClosing(bool force);
        MsgBoxResult ShouldRemoveDeviceFromTheme();
        MsgBoxResult ShouldAddDeviceToTheme();
        MsgBoxResult ShouldLoadQuickChangeActiveTheme();
        bool ShouldShowMessage();
    }

    public interface TutorialOperations
    {
        bool Aborted { get; }
        string GetTutorialName(bool checkUserOptions, DependencyObject startObject);
    }

    public interface ControllerOperations
    {
        bool IsControllerRunning();
        void RunController();
    }

    /// <summary>The predefined themes: name, full path.</summary>
    public interface PredifinedThemesRepository
    {
        Dictionary<string, string> Themes { get; }
        bool Exist(string themeFullName);
    }

    public interface PredifinedThemesFinder
    {
        Dictionary<string, string> GetExistingThemes();
    }

    public interface PredifinedThemesPathController
    {
        string PredefinedThemesPath { get; }
    }

    /// <summary>Plays a visualization on the LED map.</summary>
    public interface IPreviewManager
    {
        event PreviewDoneEventHandler PreviewDone;
        bool IsBusy { get; }
        void PlayPreview(Visualization visualizationToPlay);
        void AbortPreview();
    }
}

namespace GarriVel.GalraLix.Editor.Classes
{
    using GarriVel.CommandCenter.Tools.Classes;

    /// <summary>The editor's operations for the installed mode: dialogs and tutorials in full mode, none in lite mode.</summary>
    public static class EditorObjectFactory
    {
        public static ThemeOperations NewThemeOperations()
        {
            return UIModeServiceProvider.IsLiteMode ? (ThemeOperations)new LiteThemeOperations() : new FullThemeOperations();
        }

        public static TutorialOperations NewTutorialOperations()
        {
            return UIModeServiceProvider.IsLiteMode ? (TutorialOperations)new LiteTutorialOperations() : new FullTutorialOperations();
        }

        public static ControllerOperations NewControllerOperations()
        {
            return new ControllerOperationsClass();
        }

        public static PredifinedThemesRepository NewPredifinedThemesRepository()
        {
            return new PredifinedThemesRepositoryClass();
        }
    }
}
