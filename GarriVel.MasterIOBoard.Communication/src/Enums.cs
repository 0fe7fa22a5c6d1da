using System;

namespace GarriVel.MasterIOBoard.Communication
{
    // The byte values below are what the boards send and receive; the stand-in board in
    // stubs/native/board.c uses the same ones.

    /// <summary>
    /// Byte 0 of the status reply; Disconnected is given when no board is connected.
    /// </summary>
    public enum DeviceStatus : byte
    {
        Unknown = 0,
        Ready = 1,
        NotResponding = 2,
        FactoryModeDetected = 3,
        Good = 4,
        Disconnected = 0xFF,
    }

    /// <summary>
    /// The modifier of a reset command (byte 2).
    /// </summary>
    public enum ResetModifiers : byte
    {
        NormalReset = 1,
        DFUReset = 2,
        SafeMode = 3,
        PersistentData = 4,
        Vga = 5,
        RevertToDefaults = 6,
        RevertLightsToDefaults = 7,
        LEDON = 8,
    }

    /// <summary>
    /// The data block a WriteStart opens.
    /// </summary>
    public enum DataID : byte
    {
        Model = 1,
        THERMAL = 2,
        VentsFixedPositionPersistentInRAM = 3,
        VentsPowerOnBehavior = 4,
        VentsTrigger = 5,
        SET_COLOR = 6,
    }

    public enum SensorID : byte
    {
        AMBIENT_SENSOR5 = 1,
        AMBIENT_SENSOR6 = 2,
        AMBIENT_SENSOR7 = 3,
        BOARD_SENSOR1 = 4,
        BOARD_SENSOR2 = 5,
        CPUPUMP_SENSOR = 6,
        GFXPUMP_SENSOR = 7,
        GFX1PUMP_SENSOR = 8,
        GFX2PUMP_SENSOR = 9,
    }

    public enum FanID : byte
    {
        CPU_FAN = 0x11,
        SYS_FAN = 0x12,
        SYS_FAN_LC = 0x13,
        GFX_FAN = 0x14,
        GFX1_FAN = 0x15,
        GFX2_FAN = 0x16,
        HDD_FAN1 = 0x17,
        HDD_FAN2 = 0x18,
        MEM_FAN = 0x19,
        PCI_FAN = 0x1A,
        CPU_PUMP = 0x1B,
        GFX1_PUMP = 0x1C,
        GFX2_PUMP = 0x1D,
    }

    /// <summary>
    /// The fan whose speed triggers the vents (the names of FanID), or none.
    /// </summary>
    public enum VentsReference : byte
    {
        CPU_FAN = FanID.CPU_FAN,
        SYS_FAN = FanID.SYS_FAN,
        SYS_FAN_LC = FanID.SYS_FAN_LC,
        GFX_FAN = FanID.GFX_FAN,
        GFX1_FAN = FanID.GFX1_FAN,
        GFX2_FAN = FanID.GFX2_FAN,
        HDD_FAN1 = FanID.HDD_FAN1,
        HDD_FAN2 = FanID.HDD_FAN2,
        MEM_FAN = FanID.MEM_FAN,
        PCI_FAN = FanID.PCI_FAN,
        CPU_PUMP = FanID.CPU_PUMP,
        GFX1_PUMP = FanID.GFX1_PUMP,
        GFX2_PUMP = FanID.GFX2_PUMP,
        NoRef = 0xFF,
    }

    public enum VentsPosition : byte
    {
        CLOSED = 0,
        HALF = 1,
        OPEN_AND_FANS_ON = 2,
        ParkPosition = 3,
        DERIVED_FROM_POLICY = 4,
        LAST_SETTING = 5,
    }

    /// <summary>
    /// Byte 5 of the status reply.
    /// </summary>
    public enum FanMode : byte
    {
        Unknown = 0,
        Automatic = 1,
        Manual = 2,
    }

    public enum FanSpeedMode
    {
        Fixed,
        Curve,
    }

    /// <summary>
    /// The low nibble of byte 4 of the status reply.
    /// </summary>
    [Flags]
    public enum ThermalConfiguration : byte
    {
        Unknown = 0,
        SystemPerformance = 1,
        LowPower = 2,
        CoolOrQuiet = 4,
        Performance = 8,
        PROx2 = SystemPerformance | Performance,
        ERROR = 0x10,
        ERROR_NA_BIOS_READ_FAILED = 0x20,
    }

    /// <summary>
    /// The low nibble of byte 1 of the status reply; ReadModel gives its name.
    /// </summary>
    public enum ChassisType : byte
    {
        NoData = 0,
        LAPTOP = 1,
        DESKTOP = 2,
        TOWER = 3,
        XPS_SFF9010 = 4,
        AIO = 5,
        CybeRel51m = 6,
        Unknown = 0x0F,
    }

    public enum DoorAction : byte
    {
        Open = 1,
    }

    public enum DimLigthsMode : byte
    {
        OnBattery = 1,
        DimLigthsAlways = 2,
    }

    public enum DeviceType
    {
        Mainboard,
        Keypad,
        GameCenter,
        PID0x519,
    }

    public enum DeviceID : ushort
    {
        PID0x519 = 0x519,
    }
}
