using System;
using System.Globalization;
using System.Threading;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.Tools.Classes;
using Microsoft.Win32;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>GarriVel.CommandCenter.Tools's rules: UI mode, model verification against the registry, image names.</summary>
    public class CommandCenterToolsTests {
        readonly string path = @"GarriVelTests\" + Guid.NewGuid().ToString("N");

        GarriVel.Tools.RegistryService Service(string name, string value) {
            var service = new RegistryServiceClass(true, Registry.CurrentUser, "Software", path);
            if (value != null) service.SetRegistryValue(name, value);
            return service;
        }

        void Clean() => Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + path, false);

        [Fact]
        public void TheUIModeSettingWinsElseTheUILanguageDecides() {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("hu-HU");
                Assert.Equal(UIMode.Full, new UIModeProviderClass { RegistryService = Service("UIMode", "FULL") }.Mode);
                Assert.Equal(UIMode.Lite, new UIModeProviderClass { RegistryService = Service("UIMode", "auto") }.Mode);

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR");
                Assert.Equal(UIMode.Lite, new UIModeProviderClass { RegistryService = Service("UIMode", "lite") }.Mode);
                Clean();
                Assert.Equal(UIMode.Full, new UIModeProviderClass { RegistryService = Service("UIMode", null) }.Mode);
            } finally {
                Thread.CurrentThread.CurrentUICulture = culture;
                Clean();
            }
        }

        [Fact]
        public void AnALXModelPrevailsOverTheBoardsAndOnlyThenIsSynced() {
            var registry = new RegistryModelReaderClass { RegistryService = Service("Model", "Cyberel ALX") };
            try {
                string model;
                ModelProviderWithBoardSupport provider = new ModelProviderWithBoardSupportClass((out string m) => { m = "Cyberel X51 R2"; return true; }) { RegistryModelReader = registry };
                Assert.True(provider.ReadRealtimeModelAndSyncWithRegistryValueIfNeeded(out model));
                Assert.Equal("Cyberel ALX", model);

                provider = new ModelProviderWithBoardSupportClass((out string m) => { m = "Cyberel ALX R1"; return true; }) { RegistryModelReader = registry };
                Assert.False(provider.ReadRealtimeModelAndSyncWithRegistryValueIfNeeded(out model));
                Assert.Equal("Cyberel ALX R1", model);
            } finally {
                Clean();
            }
        }

        [Fact]
        public void AnImageNameNeedsAChassisColour() {
            ImageNameFormatter formatter = CommandCenter.Tools.Classes.ObjectFactory.NewImageNameFormatter();
            Assert.Equal("m17xredModelSystem", formatter.ToString(ImageType.ModelSystem, "m17x", "Red", "{1}{0}{2}"));
            Assert.Equal("", formatter.ToString(ImageType.Swatch, "m17x", "", "{0}{1}{2}.png"));
        }
    }
}
