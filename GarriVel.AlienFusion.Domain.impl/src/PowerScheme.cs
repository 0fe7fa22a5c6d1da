using System;
using System.Collections.Generic;
using System.Linq;

namespace GarriVel.AlienFusion.Domain.impl
{
    public class Personality : IPersonality
    {
        public Personality(Guid id, string name) { Id = id; Name = name; }
        public Guid Id { get; private set; }
        public string Name { get; private set; }
    }

    public class PowerPlan : IPowerPlan
    {
        public PowerPlan(Guid id) { Id = id; }
        public Guid Id { get; private set; }
        public string Name { get; internal set; }
        public IPersonality Personality { get; internal set; }
        public bool IsDefault { get; internal set; }
        public override string ToString() { return Name; }
    }

    /// <summary>A power plan's settings by subgroup, read from Windows when it is built.</summary>
    public class PowerScheme : IPowerScheme
    {
        public PowerScheme(Guid scheme)
        {
            SubGroups = PowrProf.SubGroups(scheme).Select(sub => (ISubGroup)new SubGroup(sub,
                PowrProf.Settings(scheme, sub).Select(id => (ISetting)Setting.Load(scheme, sub, id)).ToList())).ToList();
        }

        public IList<ISubGroup> SubGroups { get; private set; }

        public Setting Find(Guid setting)
        {
            return SubGroups.SelectMany(sub => sub.Settings).Cast<Setting>().FirstOrDefault(s => s.Id == setting);
        }
    }

    public class SubGroup : ISubGroup
    {
        public SubGroup(Guid id, IList<ISetting> settings)
        {
            Id = id;
            Name = PowrProf.Name(null, id);
            Description = PowrProf.Description(null, id);
            Settings = settings;
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public IList<ISetting> Settings { get; private set; }
    }

    /// <summary>A setting whose value is one of a list of named options, its index.</summary>
    public class Setting : ISetting
    {
        protected Setting(Guid subGroup, Guid id)
        {
            SubGroupId = subGroup;
            Id = id;
            Name = PowrProf.Name(null, subGroup, id);
            Description = PowrProf.Description(null, subGroup, id);
            Visible = (PowrProf.Attributes(subGroup, id) & PowrProf.POWER_ATTRIBUTE_HIDE) == 0;
        }

        public Guid SubGroupId { get; private set; }
        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool Visible { get; private set; }
        public uint AcValue { get; set; }
        public uint DcValue { get; set; }
        public IList<string> Options { get; private set; }
        /// <summary>The values as list indexes, for the editors that pick an option.</summary>
        public int AcIndex { get { return (int)AcValue; } set { AcValue = (uint)value; } }
        public int DcIndex { get { return (int)DcValue; } set { DcValue = (uint)value; } }

        public virtual bool isValid
        {
            get { return AcValue < Options.Count && DcValue < Options.Count; }
        }

        public static Setting Load(Guid scheme, Guid subGroup, Guid id)
        {
            List<string> options = PowrProf.Options(subGroup, id);
            Setting setting = options.Count > 0 ? new Setting(subGroup, id) { Options = options } : new RangeSetting(subGroup, id);
            setting.Read(scheme);
            return setting;
        }

        /// <summary>Takes the values the scheme holds, dropping any edit.</summary>
        public void Read(Guid scheme)
        {
            AcValue = PowrProf.Read(scheme, SubGroupId, Id, false);
            DcValue = PowrProf.Read(scheme, SubGroupId, Id, true);
        }

        public void Write(Guid scheme)
        {
            PowrProf.Write(scheme, SubGroupId, Id, false, AcValue);
            PowrProf.Write(scheme, SubGroupId, Id, true, DcValue);
        }
    }

    /// <summary>A setting whose value is a number between Min and Max, in Units.</summary>
    public class RangeSetting : Setting, IRange
    {
        internal RangeSetting(Guid subGroup, Guid id) : base(subGroup, id)
        {
            uint min, max;
            string units;
            PowrProf.Range(subGroup, id, out min, out max, out units);
            Min = min;
            Max = max;
            Units = units;
        }

        public uint Min { get; private set; }
        public uint Max { get; private set; }
        public string Units { get; private set; }

        public override bool isValid
        {
            get { return AcValue >= Min && AcValue <= Max && DcValue >= Min && DcValue <= Max; }
        }
    }
}
