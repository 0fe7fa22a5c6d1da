namespace GarriVel.GalraLix.Tools
{
    /// <summary>The kind of an action; ThemeDataset stores it as ActionTypeID. SOLID, MORPH and PULSE are Color, Morph and Pulse under other names.</summary>
    public enum ActionEnum
    {
        Morph = 1,
        Pulse = 2,
        Color = 3,
        SimpleLightsInformation = 5,
        ChangeBankColor = 6,
        PersonalitySelect = 7,
        PPSColors = 8,
        SOLID = Color,
        MORPH = Morph,
        PULSE = Pulse,
        BLINK = 13,
        RIPPLE = 14,
    }

    public enum DurationEnum
    {
        Infinite,
        Flash,
        Short,
        LightOn,
        Momemtary,
        SensitiveToAudioInput,
    }

    /// <summary>A theme's mode (Theme.Mode): basic colours, or advanced (dynamic) with events,
    /// whose visualizations play content (PlayContent is the same mode). Hardware is the basic mode and Theme the advanced one.</summary>
    public enum WorkingMode
    {
        Basic = 0,
        Advanced = 1,
        PlayContent = Advanced,
        Hardware = Basic,
        Theme = Advanced,
    }

    /// <summary>A visualization's kind (Visualizations.VisualizationTypeID).</summary>
    public enum VisualizationType
    {
        Default = 0,
        Regular = 1,
        ApplicationChange = 2,
        NewEmail = 3,
        Lighting = 4,
        User = 5,
        Effect = 6,
        Application = 7,
        Generic = 8,
    }

    public enum LoadingThemeResult
    {
        Ok,
        Success,
        GeneralProblems,
        GeneralException,
        WrongModel,
        ActiveThemeFileNotFound,
        NotConnectedDeviceDataInThemeFile,
        ThereAreConnectedDeviceDataInThemeFile,
        ThereAreNoDeviceDataInThemeFile,
        UnknownDefaultThemeFile,
    }

    /// <summary>The two dim-lights menu items as one saved value.</summary>
    public enum DimLigths
    {
        None = 0,
        OnBattery = 1,
        KeepDimLigthsAlways = 2,
        OnBatteryAndKeepDimLigthsAlways = 3,
    }

    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Normal,
        Error,
        Critic,
    }
}
