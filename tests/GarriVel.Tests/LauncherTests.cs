using Xunit;

namespace GarriVel.Tests {
    public class LauncherTests {
        [Fact]
        public void StartsAProgramOfItsOwnFolderWithTheRestOfTheArguments() {
            string output = Suite.Run("Launcher.exe", "UninstallServiceAndCOMforAlienFusion.exe", "#s/tmp/support/", "#t/tmp/target/");
            // The child rejoins its two arguments with a space before splitting them on '#', and trims it.
            Assert.Contains("Running: /tmp/support/gacutil.exe /u AlienFusionCOM", output);
        }

        [Fact]
        public void StartsNothingForAMissingNameOrNoArgument() {
            Assert.Equal("", Suite.Run("Launcher.exe", "NotThere.exe", "#s/tmp/support/", "#t/tmp/target/"));
            Assert.Equal("", Suite.Run("Launcher.exe"));
        }
    }
}
