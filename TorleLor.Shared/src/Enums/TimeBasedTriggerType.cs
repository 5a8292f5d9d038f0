namespace TorleLor.Shared.Enums;

/// <summary>
///     Supported trigger type for events
/// </summary>
/// <remarks>
///     !!! This MUST be a copy of SiSy_Orc.Classes.Enums.SimulationTriggerType !!!
/// </remarks>
public enum TimeBasedTriggerType
{
    /// <summary>
    /// The numbers must stay the same as the enum this one copies. Second is the zero default.
    /// </summary>
    Second = 0,
    Minute,
    Hour
}
