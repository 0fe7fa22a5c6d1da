using System;
using System.Collections.Generic;
using System.Windows;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Helpers
{
    /// <summary>A subgroup of the advanced settings, as one expander shows it.</summary>
    public class SubgroupUpdateNotifierClass
    {
        public SubgroupUpdateNotifierClass(Guid id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
            Settings = new List<SettingUpdateNotifierClass>();
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public List<SettingUpdateNotifierClass> Settings { get; private set; }

        public void Add(SettingUpdateNotifierClass setting)
        {
            Settings.Add(setting);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>One setting of an advanced-settings subgroup; its editor edits Setting.</summary>
    public class SettingUpdateNotifierClass
    {
        public SettingUpdateNotifierClass(ISetting setting)
        {
            Setting = setting;
        }

        public ISetting Setting { get; private set; }
    }

    public class PowerPlanChangedEventArgs : RoutedEventArgs
    {
        public IPowerPlan PowerPlan { get; private set; }

        public PowerPlanChangedEventArgs(RoutedEvent routedEvent, object source, IPowerPlan powerPlan) : base(routedEvent, source)
        {
            PowerPlan = powerPlan;
        }
    }

    public class AppResourcesClass : GarriVel.Tools.Classes.AppResourcesClass, AppResources
    {
    }
}
