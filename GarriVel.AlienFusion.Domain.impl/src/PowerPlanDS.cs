using System;
using System.IO;
using GarriVel.AlienFusion.Domain.impl.Data;

namespace GarriVel.AlienFusion.Domain.impl
{
    /// <summary>Keeps the user's plans in an XML file of the user's local application data.</summary>
    public class PowerPlanDS : IPowerPlanDS
    {
        private readonly string path;
        private readonly SettingsDS data = new SettingsDS();

        public static string DefaultPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyberel", "Command Center", "PowerPlans.xml"); }
        }

        public PowerPlanDS(string path)
        {
            this.path = path;
            if (File.Exists(path))
                data.ReadXml(path);
            data.AcceptChanges();
        }

        /// <summary>The row is written to the file by save(), which the plan manager calls once the plan is listed.</summary>
        public void addPlan(Guid guid, Guid personality, bool preferred)
        {
            SettingsDS.PlansRow row = getPlan(guid) ?? data.Plans.AddPlansRow(guid, personality, preferred, "");
            row.Personality = personality;
            row.Preferred = preferred;
        }

        public SettingsDS.PlansRow getPlan(IPowerPlan plan) { return getPlan(plan.Id); }

        public SettingsDS.PlansRow getPlan(Guid guid) { return data.Plans.FindByGuid(guid); }

        public void save(IPowerPlan plan)
        {
            SettingsDS.PlansRow row = getPlan(plan);
            if (row == null)
                return;
            row.Name = plan.Name;
            row.Personality = plan.Personality.Id;
            write();
        }

        public void delete(IPowerPlan plan)
        {
            SettingsDS.PlansRow row = getPlan(plan);
            if (row == null)
                return;
            row.Delete();
            write();
        }

        private void write()
        {
            data.AcceptChanges();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            data.WriteXml(path);
        }
    }
}
