using System;
using System.IO;
using System.Linq;
using FanCurveToolsDomain;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.Core.Classes;
using Xunit;

namespace GarriVel.Tests
{
    /// <summary>
    /// The fan-curve tools (FanCurveToolsDomain) as the README's example calls them: the example workbook, read
    /// through the Excel stand-in, becomes a .dat file that is validated against the board and
    /// written to it. The 0x513 board reports a desktop chassis meanwhile, in an AppDomain of its own
    /// (see ThermalTests).
    /// </summary>
    public class FanCurveToolsTests
    {
        [Fact] public void A_workbook_becomes_a_dat_file_that_validates_and_is_written_to_the_board() { DesktopBoardDomain.Run<FanCurveScenarios>(nameof(FanCurveScenarios.WorkbookToBoard)); }
        [Fact] public void A_dat_file_of_another_model_configuration_or_an_older_version_is_refused() { DesktopBoardDomain.Run<FanCurveScenarios>(nameof(FanCurveScenarios.Refused)); }
    }

    /// <summary>
    /// Runs a scenario of a BoardScenarios class in an AppDomain of its own (GarriVel.MasterIOBoard.Communication.PID0x513's Hid keeps one
    /// board per AppDomain), while the 0x513 board reports a desktop chassis with the thermal
    /// configuration SystemPerformance + CoolOrQuiet. The domain is released, not unloaded, as in
    /// ThermalTests; the scenario gives its failure as text.
    /// </summary>
    static class DesktopBoardDomain
    {
        public static void Run<T>(string scenario) where T : BoardScenarios
        {
            ThermalBoards.Set(0x513, 2, 5);
            AppDomain domain = AppDomain.CreateDomain(typeof(T).Name, null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(T).Assembly.Location) });
            var scenarios = (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
            try
            {
                string failure = scenarios.Run(scenario);
                if (failure != null) throw new Xunit.Sdk.XunitException(failure);
            }
            finally
            {
                scenarios.Release();
                ThermalBoards.Set(0x513, 4, 1);
            }
        }
    }

    /// <summary>Scenarios run in a folder of their own, current while they run.</summary>
    public abstract class BoardScenarios : MarshalByRefObject
    {
        protected readonly string Folder;

        protected BoardScenarios(string name)
        {
            Folder = Path.Combine(Path.GetTempPath(), name + "-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        }

        protected virtual void Prepare() { }

        public string Run(string scenario)
        {
            try
            {
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
                Directory.CreateDirectory(Folder);
                Directory.SetCurrentDirectory(Folder);
                Prepare();
                GetType().GetMethod(scenario).Invoke(this, null);
                return null;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return e.InnerException.ToString();
            }
        }

        /// <summary>Stops the device discovery's plug watchers and removes the folder.</summary>
        public virtual void Release()
        {
            GarriVel.ThermalControls.Domain.ObjectFactory.DiscoveryService.Dispose();
            Directory.SetCurrentDirectory(Path.GetTempPath());
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }

    public class FanCurveScenarios : BoardScenarios
    {
        public FanCurveScenarios() : base("garrivel-fancurve-tests") { }

        public void WorkbookToBoard()
        {
            FanCurveDataManager manager = ObjectFactoryClass.NewFanCurveDataManager();
            string msg;
            bool isDefault;
            Assert.True(manager.ReadFile(Path.Combine(Suite.Root, "FanCurveToolsDomain", "example", "FanCurves.xlsx"), out msg), msg);
            Assert.True(manager.GenerateDataFile("fcd.dat", out msg), msg);
            string dataFile = msg.Trim();
            Assert.Equal("FCD_DESKTOP_SYSTEMPERFORMANCE_1.DAT", dataFile);
            // Rows kept: RW and written; 0x23:24 is one pair, the lower address first; then the revision.
            string data = File.ReadAllText(dataFile);
            Assert.Equal("00201E00216400232D002450002628002"+"75A002832040001", data);

            Assert.True(manager.ValidateFanCurveDataFile(dataFile, out msg, out isDefault), msg);
            Assert.False(isDefault);
            long mark = BoardLog.Mark();
            Assert.True(manager.WriteFanCurveDataToFirmware(dataFile));
            Assert.Contains(ThermalBoards.Sent(mark, "0513"), r => r.StartsWith("02 00 20 1E 00 21 64 00 23"));

            byte[] bytes = Enumerable.Range(0, data.Length / 2 - 3).Select(i => Convert.ToByte(data.Substring(2 * i, 2), 16)).ToArray();
            int crc;
            var board = new MasterIOBoard.Communication.PID0x513.APIRepository().Instance;
            board.OpenDevice();
            Assert.True(board.GetFanCurveDataCRC(out crc));
            Assert.Equal(FanCurveDataHelper.ComputeCRC(0, bytes), crc);
        }

        public void Refused()
        {
            FanCurveDataManager manager = ObjectFactoryClass.NewFanCurveDataManager();
            string msg;
            bool isDefault;
            Assert.False(manager.ValidateFanCurveDataFile("fancurve.dat", out msg, out isDefault));
            Assert.False(manager.ValidateFanCurveDataFile("fcd_LAPTOP_SystemPerformance_1.dat", out msg, out isDefault));
            Assert.Contains("chassis model", msg);
            Assert.False(manager.ValidateFanCurveDataFile("fcd_desktop_LowPower_1.dat", out msg, out isDefault));
            Assert.Contains("thermal configuration", msg);
            Assert.True(manager.ValidateFanCurveDataFile("fcd_desktop_default_1.dat", out msg, out isDefault));
            Assert.True(isDefault);
            // The board's curve is version 0 until one is written: a file's version -1 (unparsable) is older.
            Assert.False(manager.ValidateFanCurveDataFile("fcd_desktop_CoolOrQuiet_99999999999.dat", out msg, out isDefault));
            Assert.Contains("older", msg);

            // The best file of a folder: a matching one before a default one, names as written on Windows.
            File.WriteAllText("fcd_desktop_default_1.dat", "");
            File.WriteAllText("fcd_desktop_LowPower_2.dat", "");
            Assert.EndsWith("fcd_desktop_default_1.dat", manager.GetFanCurveDataFilename(Folder));
            File.WriteAllText("fcd_desktop_CoolOrQuiet_2.dat", "");
            Assert.EndsWith("fcd_desktop_CoolOrQuiet_2.dat", manager.GetFanCurveDataFilename(Folder));
        }
    }
}
