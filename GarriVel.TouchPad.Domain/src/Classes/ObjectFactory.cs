using TouchPadDriver;

namespace GarriVel.TouchPad.Domain.Classes
{
    /// <summary>
    /// Every service and command works on the one touch pad of the machine, opened on first use.
    /// </summary>
    public class ObjectFactory
    {
        static TouchPadDevice device;

        public static TouchPadDevice Device
        {
            get { return device ?? (device = new TouchPadDevice()); }
        }

        public static Command NewRestoreDefaultCommand()
        {
            return new RestoreDefaultCommand { Device = Device };
        }

        public static Command NewPersistentStateCommand()
        {
            return new PersistentStateCommand { Device = Device };
        }

        public static TouchPadServiceClass NewTouchPadService()
        {
            return new TouchPadServiceClass { Device = Device };
        }
    }
}
