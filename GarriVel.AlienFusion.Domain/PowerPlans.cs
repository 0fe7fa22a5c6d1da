using System;
using System.Collections.Generic;

namespace GarriVel.AlienFusion.Domain
{
    /// <summary>
    /// The computer's power plans: the plans Windows holds, which of them is active and which one
    /// the user edits, the selected plan's settings, and the battery state.
    /// </summary>
    public interface IPowerPlanManager
    {
        IList<IPowerPlan> Plans { get; }
        IPowerPlan ActivePlan { get; }
        /// <summary>Setting another plan drops the pending edits of the previous one.</summary>
        IPowerPlan SelectedPlan { get; set; }
        /// <summary>Selected, it makes update() write the edits to every plan.</summary>
        IPowerPlan AllPlansComposite { get; }
        IList<ISetting> QuickSettings { get; }
        IPowerScheme Scheme { get; }
        bool IsDirty { get; }
        bool IsOnBatteries { get; set; }
        int BatteryRemaining { get; set; }
        bool IsMobile { get; }
        bool IsPlugged { get; }
        bool IsBatteryChargingDisabled { get; }
        string PCModel { get; set; }

        void refresh();
        void RefreshBatteryChargingDisabled();
        void activate(IPowerPlan plan);
        void activeChanged();
        void update();
        void cancel();
        void saveAs(string name);
        IPowerPlan create(Guid personality, string name);
        void delete(IPowerPlan plan);
        void updateSetting(ISetting setting);
        void restoreSetting(ISetting setting);
    }

    public interface IPowerPlan
    {
        Guid Id { get; }
        string Name { get; }
        IPersonality Personality { get; }
        /// <summary>False only for the plans the user created.</summary>
        bool IsDefault { get; }
    }

    /// <summary>The default plan a plan was made from; Id is that plan's GUID.</summary>
    public interface IPersonality
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IPowerScheme
    {
        IList<ISubGroup> SubGroups { get; }
    }

    public interface ISubGroup
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        IList<ISetting> Settings { get; }
    }

    /// <summary>One power setting with its value on AC power and on battery.</summary>
    public interface ISetting
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        bool Visible { get; }
        bool isValid { get; }
        uint AcValue { get; set; }
        uint DcValue { get; set; }
    }

    /// <summary>A setting whose value is a number between Min and Max.</summary>
    public interface IRange : ISetting
    {
        uint Min { get; }
        uint Max { get; }
        string Units { get; }
    }

    public interface IWrap<T>
    {
        T Core { get; }
    }

    /// <summary>Stands for every plan at once: what is saved to it is saved to all plans.</summary>
    public class PowerPlanComposite : IPowerPlan
    {
        private readonly Func<IList<IPowerPlan>> plans;

        public PowerPlanComposite(string name, Func<IList<IPowerPlan>> plans)
        {
            Name = name;
            this.plans = plans;
        }

        public IList<IPowerPlan> Plans { get { return plans(); } }
        public Guid Id { get { return Guid.Empty; } }
        public string Name { get; private set; }
        public IPersonality Personality { get { return null; } }
        public bool IsDefault { get { return true; } }
    }
}
