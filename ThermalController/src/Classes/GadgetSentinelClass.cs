namespace GarriVel.ThermalControls.Controller.Classes
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using GarriVel.ThermalControls.Tools;
    using GarriVel.ThermalControls.Tools.Classes;
    using Microsoft.Win32;

    /// <summary>
    /// The desktop gadgets kept in the registry: a subkey of the thermal controls' key for each
    /// sensor or fan shown, with its window's place (X, Y) and IsPump. Between Start and Stop the
    /// key is read every second and GadgetAdded/GadgetRemoved raised for what changed.
    /// </summary>
    public class GadgetSentinelClass : ThermalDataRegistryLocation, GadgetSentinel
    {
        private readonly Dictionary<string, GadgetData> shown = new Dictionary<string, GadgetData>();
        private Timer timer;

        public event GadgetEntryEventHandler GadgetAdded;
        public event GadgetEntryEventHandler GadgetRemoved;

        public void Start()
        {
            if (timer == null) timer = new Timer(state => Check(), null, 0, 1000);
        }

        public void Stop()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
        }

        /// <summary>Compares the gadgets stored with the ones shown and raises the events.</summary>
        public void Check()
        {
            lock (shown)
            {
                Dictionary<string, ThermalData> stored = new ThermalDataReader().Read();
                foreach (string id in shown.Keys.Where(id => !stored.ContainsKey(id)).ToList())
                {
                    GadgetData data = shown[id];
                    shown.Remove(id);
                    if (GadgetRemoved != null) GadgetRemoved(data);
                }
                foreach (ThermalData entry in stored.Values.Where(entry => !shown.ContainsKey(entry.Id)))
                {
                    GadgetData data = Read(entry);
                    shown.Add(entry.Id, data);
                    if (GadgetAdded != null) GadgetAdded(data);
                }
            }
        }

        public bool Contains(string id)
        {
            using (RegistryKey key = root.OpenSubKey(pathOf(id), false)) return key != null;
        }

        public void Add(string id)
        {
            root.CreateSubKey(pathOf(id)).Close();
        }

        public void Remove(string id)
        {
            root.DeleteSubKeyTree(pathOf(id), false);
        }

        public void RemoveAll()
        {
            foreach (string id in new ThermalDataReader().Read().Keys) Remove(id);
        }

        public void Save(GadgetData data)
        {
            using (RegistryKey key = root.CreateSubKey(pathOf(data.Id)))
            {
                key.SetValue("X", (int)data.Location.X);
                key.SetValue("Y", (int)data.Location.Y);
                key.SetValue("IsPump", data.IsPump ? 1 : 0);
            }
        }

        private GadgetData Read(ThermalData entry)
        {
            using (RegistryKey key = root.OpenSubKey(pathOf(entry.Id), false))
            {
                return new GadgetData(entry.Id, entry.ThermalType)
                {
                    Location = new Point((int)key.GetValue("X", 0), (int)key.GetValue("Y", 0)),
                    IsPump = (int)key.GetValue("IsPump", 0) != 0
                };
            }
        }

        private string pathOf(string id)
        {
            return string.Format(@"{0}\{1}", SettingsPath, id);
        }
    }
}
