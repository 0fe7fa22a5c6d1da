using TouchPadDriver;

namespace GarriVel.TouchPad.Domain.Classes
{
    /// <summary>
    /// Queued change of one driver setting. It is redundant when the driver already holds the
    /// value, and equal to any other command for the same setting, whatever its value.
    /// </summary>
    public class SettingCommand : EquatableCommand
    {
        public TouchPadDevice Device { get; set; }
        public string Setting { get; set; }
        public int Value { get; set; }

        public void execute()
        {
            Device.SetValue(Setting, Value);
        }

        public void Execute()
        {
            execute();
        }

        public bool IsRedundant
        {
            get { return Device.GetValue(Setting) == Value; }
        }

        public bool Equals(ThermalControls.Domain.EquatableCommand other)
        {
            SettingCommand command = other as SettingCommand;
            return command != null && command.Setting == Setting;
        }
    }

    /// <summary>Puts the driver's factory defaults back in effect.</summary>
    public class RestoreDefaultCommand : Command
    {
        public TouchPadDevice Device { get; set; }

        public void execute()
        {
            Device.RestoreDefaults();
        }
    }

    /// <summary>Saves the settings in effect, so the driver starts with them next time.</summary>
    public class PersistentStateCommand : Command
    {
        public TouchPadDevice Device { get; set; }

        public void execute()
        {
            Device.Save();
        }
    }
}
