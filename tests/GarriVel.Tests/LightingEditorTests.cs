using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using GarriVel.GalraLix.Controller;
using GarriVel.GalraLix.Editor;
using GarriVel.GalraLix.Tools;
using Xunit;
using ApplicationSettings = GarriVel.GalraLix.Tools.ApplicationSettings;
using ObjectFactory = GarriVel.GalraLix.Tools.Classes.ObjectFactory;

namespace GarriVel.Tests
{
    /// <summary>
    /// The lighting editor's theme logic (CyberelGalraLixEditor's EditorManagement, as its page calls it) on the
    /// board stand-in's devices (the 0x513 Area-51 mainboard and the 0x518 keypad board), read
    /// back by the controller's theme manager (CyberelGalraLixController). WPF's colours come from stubs/wpf.
    /// </summary>
    [Collection("Lighting")]
    public class LightingEditorTests : IDisposable
    {
        static readonly Color Red = Color.FromRgb(0xFF, 0, 0);
        readonly string folder = Path.Combine(Path.GetTempPath(), "i12-editor-" + Guid.NewGuid().ToString("N"));
        readonly string activeTheme = ApplicationSettings.ActiveTheme;

        public LightingEditorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ApplicationSettings.ActiveTheme = activeTheme;
            Directory.Delete(folder, true);
        }

        static EditorManagement newEditor()
        {
            return new EditorManagement(ObjectFactory.NewGalraLixDeviceRepository());
        }

        [Fact]
        public void ANewThemeEditedSavedAndAppliedBecomesTheControllersActiveTheme()
        {
            EditorManagement editor = newEditor();
            Assert.True(editor.CreateNewTheme(WorkingMode.Basic, 200));
            Assert.True(editor.IsNewTheme);
            Assert.Contains(editor.GetDevices(), device => device.Model == "Area51");

            // The basic zone list colours the Head zone (BasicZoneController marks its zones changed).
            editor.SetCurrentDevice("Area51");
            Assert.True(editor.SetCurrentVisualization("Area51", VisualizationType.Generic));
            editor.GetZone("Head").SetColorsToFirstAction(Red, Red);
            editor.CurrentVisualization.Zones.SetDataModified(false);
            Assert.True(editor.Modified);

            string file = Path.Combine(folder, "edited" + ThemeManager.ThemeExtension);
            Assert.True(editor.SaveTheme(file, "edited", false));
            Assert.False(editor.Modified);
            Assert.False(editor.IsNewTheme);
            Assert.False(editor.IsActiveTheme(file));
            Assert.True(editor.SetThemeAsActive(file, false));
            Assert.Equal(file, ApplicationSettings.ActiveTheme);

            // The controller loads it: the board's Regular visualization, Head red, Power still fixed.
            var controller = new ControllerThemeManager(null);
            Assert.Equal(file, controller.Theme);
            ThemeDataset.VisualizationsRow regular = controller.GetDefaultVisualization().Single(item => item.PID == "0513").Row;
            ThemeDataset.ZonesRow[] zones = regular.GetZonesRows();
            Assert.Equal("#FFFF0000", zones.Single(zone => zone.Name == "Head").GetActionsRows().Single().Color1);
            Assert.True(zones.Single(zone => zone.Name == "Power").Fixed);
            Assert.Equal((int)WorkingMode.Basic, controller.ThemeData.Theme[0].Mode);

            // Opened again in the editor, the theme is loaded for the connected board as it was saved.
            EditorManagement reopened = newEditor();
            Assert.Equal(LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile, reopened.OpenTheme(file, false));
            Assert.True(reopened.IsThemeLoaded);
            Assert.True(reopened.IsActiveTheme(reopened.ThemeFullName));
            Assert.Equal("edited", reopened.ThemeName);
            Assert.True(reopened.SetCurrentVisualization("Area51", VisualizationType.Generic));
            Assert.Equal(Red, reopened.GetZone("Head").FirstAction.Color1);
            Assert.False(reopened.Modified);
        }

        [Fact]
        public void AnApplicationAddedToEveryDeviceInSyncIsSavedForEachAndRemovedFromEach()
        {
            EditorManagement editor = newEditor();
            Assert.True(editor.CreateNewTheme(WorkingMode.Advanced, 200));
            Devices devices = editor.GetDevices();
            Assert.True(devices.Count >= 2);

            // In sync mode the application goes to every device of the theme, with its zones.
            foreach (Device device in devices)
            {
                editor.SetCurrentDevice(device.Model);
                Assert.True(editor.AddVisualization(device.Model, "sleep", "/bin/sleep"));
                Assert.False(editor.AddVisualization(device.Model, "sleep", "/bin/sleep"));
                editor.GetVisualizationsListCopy(device.Model)[device.Model, "sleep"].Zones.AddRange(editor.GetDefaultZones(device.Model));
            }
            Assert.True(editor.Modified);
            string file = Path.Combine(folder, "applications" + ThemeManager.ThemeExtension);
            Assert.True(editor.SaveTheme(file, "applications", false));
            Assert.True(editor.SetThemeAsActive(file, false));

            var controller = new ControllerThemeManager(null);
            var found = controller.LookUpVisualization(VisualizationType.ApplicationChange, "/bin/sleep");
            Assert.Equal(devices.Select(device => device.ProductId).OrderBy(pid => pid), found.Select(item => item.PID).OrderBy(pid => pid));
            Assert.All(found, item => Assert.NotEmpty(item.Row.GetZonesRows()));

            // Deleting it with sync removes it from each device by model and name.
            foreach (Device device in devices)
            {
                Assert.True(editor.RemoveVisualization(device.Model, "sleep"));
                Assert.False(editor.RemoveVisualization(device.Model, "sleep"));
                Assert.Empty(editor.GetVisualizationsListCopy(device.Model).SelectVisualizations(VisualizationType.Application));
                Assert.NotNull(editor.GetVisualizationsListCopy(device.Model).SelectVisualizations(VisualizationType.Default).Single());
            }
            Assert.True(editor.SaveTheme(file, "applications", false));
            controller.RefreshActiveTheme();
            Assert.Null(controller.LookUpVisualization(VisualizationType.ApplicationChange, "/bin/sleep"));
        }

        [Fact]
        public void AnApplicationAddedToANewThemeOfTheDeviceSelectedBeforeItIsSaved()
        {
            // As the editor's new theme does: the main device is selected before the theme exists.
            EditorManagement editor = newEditor();
            editor.SetCurrentDevice("Area51");
            Assert.True(editor.CreateNewTheme(WorkingMode.Advanced, 200));
            Assert.True(editor.AddVisualization("Area51", "sleep", "/bin/sleep"));
            string file = Path.Combine(folder, "new" + ThemeManager.ThemeExtension);
            Assert.True(editor.SaveTheme(file, "new", false));

            EditorManagement reopened = newEditor();
            reopened.OpenTheme(file, false);
            Assert.NotNull(reopened.GetVisualizationsListCopy("Area51")["Area51", "sleep"]);
        }

        [Fact]
        public void ANewThemesSystemEventsBranchHoldsTheDevicesEmailVisualizationSavedAsNewEmail()
        {
            EditorManagement editor = newEditor();
            Assert.True(editor.CreateNewTheme(WorkingMode.Advanced, 200));
            Visualization email = new VisualizationsTree(editor.GetVisualizationsListCopy("Area51")).Branches[(int)BranchType.VisualizationEffects].Visualizations.Single();
            Assert.All(email.Zones, zone => Assert.Empty(zone.Actions));
            string file = Path.Combine(folder, "email" + ThemeManager.ThemeExtension);
            Assert.True(editor.SaveTheme(file, "email", false));

            var written = new ThemeDataset();
            written.ReadXml(file);
            Assert.Contains(written.Visualizations, row => row.VisualizationTypeID == (int)VisualizationType.NewEmail && row.Name == email.Name);
            EditorManagement reopened = newEditor();
            reopened.OpenTheme(file, false);
            Assert.Equal(email.Name, new VisualizationsTree(reopened.GetVisualizationsListCopy("Area51")).Branches[(int)BranchType.VisualizationEffects].Visualizations.Single().Name);
        }

        [Fact]
        public void ABasicSaveDropsTheAdvancedSettingsAndAPredefinedThemeIsNeverWritten()
        {
            EditorManagement editor = newEditor();
            Assert.True(editor.CreateNewTheme(WorkingMode.Advanced, 200));
            editor.SetCurrentDevice("Area51");
            Assert.True(editor.AddVisualization("Area51", "sleep", "/bin/sleep"));
            Assert.True(editor.SetCurrentVisualization("Area51", VisualizationType.Generic));
            Zone head = editor.GetZone("Head");
            head.Actions.Add(head.FirstAction.Duplicate());
            head.Loop = true;
            // The editor's step button and loop box follow a step's new colour and the loop the save drops.
            var changed = new System.Collections.Generic.List<string>();
            head.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            head.FirstAction.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            head.SetColorsToFirstAction(Red, Red);

            editor.SetThemeMode(WorkingMode.Basic);
            string file = Path.Combine(folder, "basic" + ThemeManager.ThemeExtension);
            Assert.True(editor.SaveTheme(file, "basic", false));
            Assert.Equal(new[] { "Color1", "Loop" }, changed);
            EditorManagement reopened = newEditor();
            reopened.OpenTheme(file, false);
            Assert.Equal(WorkingMode.Basic, reopened.ThemeMode);
            Assert.Null(reopened.GetVisualizationsListCopy("Area51")["Area51", "sleep"]);
            Assert.True(reopened.SetCurrentVisualization("Area51", VisualizationType.Generic));
            Assert.Single(reopened.GetZone("Head").Actions);
            Assert.False(reopened.GetZone("Head").Loop);

            // A predefined theme (.apt) opens, but saving it fails and writes nothing.
            string predefined = Path.Combine(folder, "Predefined.apt");
            File.Copy(file, predefined);
            Assert.Equal(LoadingThemeResult.ThereAreConnectedDeviceDataInThemeFile, reopened.OpenTheme(predefined, false));
            DateTime written = File.GetLastWriteTimeUtc(predefined);
            var manager = new EditorThemeManager(ObjectFactory.NewGalraLixDeviceRepository());
            manager.LoadTheme(predefined);
            Assert.False(manager.SaveTheme(predefined, "changed"));
            Assert.Equal(written, File.GetLastWriteTimeUtc(predefined));
        }

        [Fact]
        public void AThemeOfDevicesNotConnectedLoadsButIsNoValidThemeToApply()
        {
            var theme = new ThemeDataset();
            theme.Theme.AddRow("other", (int)WorkingMode.Basic, 200);
            theme.Devices.AddRow(1, "0999", "Area51");
            theme.Visualizations.AddRow(1, 1, (int)VisualizationType.Regular, "Default", "", 0);
            string file = Path.Combine(folder, "other" + ThemeManager.ThemeExtension);
            theme.WriteXml(file);

            EditorManagement editor = newEditor();
            Assert.Equal(LoadingThemeResult.NotConnectedDeviceDataInThemeFile, editor.OpenTheme(file, false));
            Assert.True(editor.IsThemeLoaded);
            Assert.False(editor.IsValidTheme(file));
            Assert.False(editor.SetThemeAsActive(file, false));
            Assert.NotEqual(file, ApplicationSettings.ActiveTheme);
            Assert.Equal(LoadingThemeResult.ActiveThemeFileNotFound, editor.OpenTheme(Path.Combine(folder, "missing" + ThemeManager.ThemeExtension), false));
        }
    }
}
