using System;
using System.IO;
using System.Linq;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Controller.Classes;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.Tools.Classes;
using Xunit;

namespace GarriVel.Tests
{
    /// <summary>
    /// The thermal controller's start (ThermalController) without its windows, against the 0x513 board stand-in:
    /// the active profile reaches the board at start and again when the plug-in asks for it.
    /// </summary>
    public class ThermalControllerTests
    {
        [Fact] public void The_start_applies_the_active_profile_and_a_refresh_event_applies_it_again() { DesktopBoardDomain.Run<ThermalControllerScenarios>(nameof(ThermalControllerScenarios.StartAndRefresh)); }
        [Fact] public void The_start_drops_profiles_of_another_configuration_and_falls_back_to_default() { DesktopBoardDomain.Run<ThermalControllerScenarios>(nameof(ThermalControllerScenarios.OtherConfigurationDropped)); }

        // Run in a domain of its own too: after the scenarios' domains, Mono may fail to bind ThermalController's members in the test's own.
        [Fact] public void Gadgets_stored_in_the_registry_are_added_and_removed() { DesktopBoardDomain.Run<ThermalControllerScenarios>(nameof(ThermalControllerScenarios.GadgetsAddedAndRemoved)); }
    }

    public class ThermalControllerScenarios : BoardScenarios
    {
        public ThermalControllerScenarios() : base("garrivel-controller-tests") { }

        protected override void Prepare()
        {
            ((ProfileReaderClass)((ProfileRepositoryClass)ProfileRepositoryFactory.ProfileRepositoryforAPP).ProfileReader).CommonApplicationData = Folder;
            ((ProfileReaderClass)((ProfileRepositoryClass)ProfileRepositoryFactory.ProfileRepositoryforController).ProfileReader).CommonApplicationData = Folder;
        }

        /// <summary>The plug-in's side: the active profile with GFX_FAN fixed at a speed, saved.</summary>
        static void SaveFixedSpeed(int percent)
        {
            ProfileRepository plugIn = ProfileRepositoryFactory.ProfileRepositoryforAPP;
            plugIn.RefreshProfiles();
            Profile profile = plugIn.ActiveProfile;
            profile.FanControlMode = FanMode.Manual;
            profile.Fans.ForEach(fan => fan.FanSpeedSettings.FanSpeedMode = FanSpeedMode.Fixed);
            profile.GetFan("GFX_FAN").FanSpeedSettings.DefaultFixedRPMPerc = percent;
            plugIn.SaveProfile();
        }

        public void StartAndRefresh()
        {
            SaveFixedSpeed(35);
            var controller = new ThermalControllerClass();
            long mark = BoardLog.Mark();
            controller.Start();
            try
            {
                Assert.Contains("02 13 14 23", ThermalBoards.Sent(mark, "0513").Select(r => r.Substring(0, 11)));
                Assert.Equal(35, controller.ProfileManager.GetFan("GFX_FAN").FanSpeedSettings.DefaultFixedRPMPerc);

                SaveFixedSpeed(60);
                mark = BoardLog.Mark();
                // As the plug-in's Apply does when thermal settings changed.
                new NamedEvent("REFRESH_PROFILE_CONTROLLER", true, false).Set();
                ThermalBoards.WaitFor(mark, "0513", "02 13 14 3C");
            }
            finally
            {
                controller.Stop();
            }
        }
    
        public void OtherConfigurationDropped()
        {
            ProfileRepository plugIn = ProfileRepositoryFactory.ProfileRepositoryforAPP;
            plugIn.RefreshProfiles();
            plugIn.NewProfile("Kept");
            plugIn.NewProfile("Other");
            plugIn.CurrentProfile.Configuration = "LowPower";
            plugIn.MakeCurrentAsActive();
            plugIn.SaveProfile();

            var controller = new ThermalControllerClass();
            controller.Start();
            try
            {
                Assert.Equal("Default", controller.ProfileManager.ActiveProfile.Name);
                plugIn.RefreshProfiles();
                Assert.Equal(new[] { "Default", "Kept" }, plugIn.Profiles.Select(p => p.Name).OrderBy(n => n));
                Assert.Equal("Default", plugIn.ActiveProfile.Name);
            }
            finally
            {
                controller.Stop();
            }
        }
    
        public void GadgetsAddedAndRemoved()
        {
            var gadgets = new GadgetSentinelClass();
            var added = new System.Collections.Generic.List<GarriVel.ThermalControls.Tools.Classes.GadgetData>();
            var removed = new System.Collections.Generic.List<string>();
            gadgets.GadgetAdded += data => added.Add(data);
            gadgets.GadgetRemoved += data => removed.Add(data.Id);
            gadgets.RemoveAll();
            gadgets.Check();
            try
            {
                gadgets.Add("CPU_FAN");
                gadgets.Add("BOARD_SENSOR1");
                gadgets.Check();
                gadgets.Check();
                Assert.Equal(new[] { "BOARD_SENSOR1", "CPU_FAN" }, added.Select(d => d.Id).OrderBy(id => id));
                Assert.Equal(GarriVel.ThermalControls.ThermalType.Fan, added.Single(d => d.Id == "CPU_FAN").ThermalType);
                Assert.Equal(GarriVel.ThermalControls.ThermalType.Sensor, added.Single(d => d.Id == "BOARD_SENSOR1").ThermalType);

                gadgets.Remove("CPU_FAN");
                gadgets.Check();
                Assert.Equal(new[] { "CPU_FAN" }, removed);
                Assert.False(gadgets.Contains("CPU_FAN"));
            }
            finally
            {
                gadgets.RemoveAll();
            }
        }
    }
}
