using System;
using System.Collections.Generic;
using System.Linq;

namespace GarriVel.AlienFusion.Domain.impl
{
    /// <summary>
    /// The power plans Windows holds (powrprof), with the data store telling which ones the user
    /// made. Edits change the selected plan's settings in memory until update() writes them.
    /// </summary>
    public class PowerPlanManager : IPowerPlanManager
    {
        /// <summary>Display off, sleep, hard disk off, highest processor state, lid action.</summary>
        private static readonly Guid[] quickSettings = {
            new Guid("3c0bc021-c8a8-4e07-a973-6b14cbcb2b7e"), new Guid("29f6c1db-86da-48c5-9fdb-f2b67b1f44da"),
            new Guid("6738e2c4-e8a5-4a42-b16a-e040e769756e"), new Guid("bc5038f7-23e0-4960-96da-33abaf5935ec"),
            new Guid("5ca83367-6e45-459f-a27b-476b1d01c936") };

        private readonly IPowerPlanDS dataStore;
        private readonly Dictionary<Guid, PowerPlan> plans = new Dictionary<Guid, PowerPlan>();
        private readonly HashSet<Setting> pending = new HashSet<Setting>();
        private IPowerPlan selectedPlan;
        private PowerScheme scheme;

        public PowerPlanManager(IPowerPlanDS dataStore)
        {
            this.dataStore = dataStore;
            AllPlansComposite = new PowerPlanComposite("All power plans", () => Plans);
            refresh();
            SelectedPlan = ActivePlan;
            RefreshBatteryChargingDisabled();
        }

        public IList<IPowerPlan> Plans { get; private set; }
        public IPowerPlan ActivePlan { get; private set; }
        public IPowerPlan AllPlansComposite { get; private set; }
        public IPowerScheme Scheme { get { return scheme; } }
        public bool IsDirty { get { return pending.Count > 0; } }
        public bool IsOnBatteries { get; set; }
        public int BatteryRemaining { get; set; }
        public bool IsMobile { get; private set; }
        public bool IsPlugged { get { return !IsOnBatteries; } }
        public bool IsBatteryChargingDisabled { get; private set; }
        public string PCModel { get; set; }

        /// <summary>The composite shows the active plan's settings.</summary>
        public IPowerPlan SelectedPlan
        {
            get { return selectedPlan; }
            set
            {
                if (value == selectedPlan)
                    return;
                pending.Clear();
                selectedPlan = value;
                scheme = value == null ? null : new PowerScheme(Source);
            }
        }

        public IList<ISetting> QuickSettings
        {
            get
            {
                if (scheme == null)
                    return new List<ISetting>();
                return quickSettings.Select(id => (ISetting)scheme.Find(id)).Where(s => s != null).ToList();
            }
        }

        private Guid Source
        {
            get { return (selectedPlan is PowerPlanComposite ? ActivePlan : selectedPlan).Id; }
        }

        private IEnumerable<Guid> Targets
        {
            get
            {
                var composite = selectedPlan as PowerPlanComposite;
                return composite != null ? composite.Plans.Select(p => p.Id).ToList() : new List<Guid> { selectedPlan.Id };
            }
        }

        public void refresh()
        {
            var list = new List<IPowerPlan>();
            foreach (Guid id in PowrProf.Schemes())
            {
                PowerPlan plan;
                if (!plans.TryGetValue(id, out plan))
                    plans[id] = plan = new PowerPlan(id);
                plan.Name = PowrProf.Name(id);
                plan.Personality = personality(id);
                plan.IsDefault = dataStore.getPlan(id) == null;
                list.Add(plan);
            }
            foreach (Guid gone in plans.Keys.Except(list.Select(p => p.Id)).ToList())
                plans.Remove(gone);
            Plans = list;
            activeChanged();
        }

        private IPersonality personality(Guid scheme)
        {
            uint index = PowrProf.Read(scheme, PowrProf.NO_SUBGROUP_GUID, PowrProf.GUID_POWERSCHEME_PERSONALITY, false);
            Guid id = PowrProf.Personalities[Math.Min(index, 2u)];
            PowerPlan basePlan;
            return new Personality(id, plans.TryGetValue(id, out basePlan) && basePlan.Name != null ? basePlan.Name : PowrProf.Name(id));
        }

        public void RefreshBatteryChargingDisabled()
        {
            PowrProf.SYSTEM_BATTERY_STATE battery = PowrProf.Battery;
            IsMobile = battery.BatteryPresent != 0;
            IsOnBatteries = battery.AcOnLine == 0;
            BatteryRemaining = battery.MaxCapacity == 0 ? 0 : (int)(battery.RemainingCapacity * 100 / battery.MaxCapacity);
            // On AC power, a battery that is not full and does not charge has its charging turned off.
            IsBatteryChargingDisabled = IsMobile && !IsOnBatteries && battery.Charging == 0 && BatteryRemaining < 100;
        }

        public void activate(IPowerPlan plan)
        {
            PowrProf.Active = plan.Id;
            activeChanged();
        }

        public void activeChanged()
        {
            PowerPlan active;
            ActivePlan = plans.TryGetValue(PowrProf.Active, out active) ? active : null;
        }

        /// <summary>Writes the edits; the active plan is set again so that Windows applies them.</summary>
        public void update()
        {
            List<Guid> targets = Targets.ToList();
            foreach (Setting setting in pending)
                foreach (Guid target in targets)
                    setting.Write(target);
            pending.Clear();
            if (ActivePlan != null && targets.Contains(ActivePlan.Id))
                PowrProf.Active = ActivePlan.Id;
        }

        public void cancel()
        {
            foreach (Setting setting in pending)
                setting.Read(Source);
            pending.Clear();
        }

        public void updateSetting(ISetting setting)
        {
            pending.Add((Setting)setting);
        }

        public void restoreSetting(ISetting setting)
        {
            ((Setting)setting).Read(Source);
            pending.Remove((Setting)setting);
        }

        /// <summary>Copies the selected plan with its edits under a new name, and selects the copy.</summary>
        public void saveAs(string name)
        {
            Guid copy = PowrProf.Duplicate(selectedPlan.Id);
            PowrProf.Rename(copy, name);
            foreach (Setting setting in pending)
                setting.Write(copy);
            Guid personalityId = selectedPlan.Personality.Id;
            SelectedPlan = add(copy, personalityId);
        }

        public IPowerPlan create(Guid personality, string name)
        {
            Guid copy = PowrProf.Duplicate(personality);
            PowrProf.Rename(copy, name);
            return add(copy, personality);
        }

        private IPowerPlan add(Guid id, Guid personality)
        {
            dataStore.addPlan(id, personality, false);
            refresh();
            dataStore.save(plans[id]);
            return plans[id];
        }

        public void delete(IPowerPlan plan)
        {
            PowrProf.Delete(plan.Id);
            dataStore.delete(plan);
            refresh();
            if (selectedPlan == plan)
                SelectedPlan = ActivePlan;
        }
    }
}
