using System;
using GarriVel.CommandCenter.Tools;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.Core.Classes
{
    /// <summary>
    /// Base of the lighting devices: the controllers a driver hands it, over one board connection.
    /// Most calls go through ConnectionController, so it must be assigned before use.
    /// </summary>
    public abstract class GalraLixCapableDeviceBase : IDisposable
    {
        public LightColorController LightColorController { get; set; }
        public PersistentDataReader PersistentDataReader { get; set; }
        public PersistentDataWriter PersistentDataWriter { get; set; }
        public FirmwareUpgrader FirmwareUpgrader { get; set; }
        public ConnectionController ConnectionController { get; set; }
        public ModelProvider ModelProvider { get; set; }

        public virtual bool ConnectIfNeeded()
        {
            return ConnectionController.ConnectIfNeeded();
        }

        public virtual bool Reset(ResetModifiers modifier)
        {
            return ConnectionController.Reset(modifier);
        }

        public void Dispose()
        {
            ConnectionController.Dispose();
        }
    }
}
