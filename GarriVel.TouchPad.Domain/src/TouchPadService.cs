using System.Collections.Generic;

namespace GarriVel.TouchPad.Domain
{
    public interface Translatable
    {
        void translate();
    }

    public interface Command
    {
        void execute();
    }

    /// <summary>
    /// The thermal domain's queued command, run through execute: equal commands change the same
    /// setting, and a redundant one changes nothing.
    /// </summary>
    public interface EquatableCommand : Command, ThermalControls.Domain.EquatableCommand
    {
    }

    /// <summary>The thermal domain's command container, as the touch pad calls it.</summary>
    public interface CommandContainer
    {
        bool IsEmpty { get; }
        IEnumerable<ThermalControls.Domain.EquatableCommand> Commands { get; }

        void add(EquatableCommand equatableCommand);
        void clear();
    }

    public interface NavigationService
    {
    }

    public interface TappingService
    {
        bool IsTapEnabled { get; }
        bool IsDragEnabled { get; }
        bool IsDragLockEnabled { get; }
        bool IsDisabledIfMouseAttached { get; }

        /// <summary>Keys are the tapping flags' bits: 1 tap, 2 drag, 4 drag lock.</summary>
        EquatableCommand newCommandToSetTappingSettingsWith(Dictionary<int, bool> flags);
        EquatableCommand newCommandToSetIsDisabledIfMouseAttachedWith(bool value);
    }

    public interface SensitivityService
    {
        int ContactArea { get; }
        int FingerPressure { get; }

        EquatableCommand newCommandToSetContactAreaWith(int value);
        EquatableCommand newCommandToSetFingerPressureWith(int value);
    }

    public interface VirtualScrollingService
    {
        bool IsEnabledVerticalScrolling { get; }
        bool IsEnabledHorizontalScrolling { get; }
        bool IsEnabledCoasting { get; }
        bool IsEnabledEdgeMotion { get; }
        bool IsEnabledChiralMotion { get; }
        bool ScrollItemUnderPointer { get; }
        int ScrollingSpeed { get; }
        int VerticalScrollSize { get; }
        int HorizontalScrollSize { get; }

        EquatableCommand newCommandToSetIsEnabledVerticalScrollingWith(bool value);
        EquatableCommand newCommandToSetIsEnabledHorizontalScrollingWith(bool value);
        EquatableCommand newCommandToSetIsEnabledCoastingWith(bool value);
        EquatableCommand newCommandToSetIsEnabledEdgeMotionWith(bool value);
        EquatableCommand newCommandToSetIsEnabledChiralMotionWith(bool value);
        EquatableCommand newCommandToSetScrollItemUnderPointerWith(bool value);
        EquatableCommand newCommandToSetScrollingSpeedWith(int value);
        EquatableCommand newCommandToSetVerticalScrollSizeWith(int value);
        EquatableCommand newCommandToSetHorizontalScrollSizeWith(int value);
    }
}
