namespace TorleLor.Shared.Enums;

/// <summary>
///     Simulation run status for state object
/// </summary>
/// <remarks>
///     !!! This MUST be a copy of SiSy_Orc.Classes.Enums.StateSimulationRunStatus !!!
/// </remarks>
public enum SimulationStatus
{
    /// <summary>
    /// The numbers must stay the same as the enum this one copies. NotStarted is the zero default.
    /// </summary>
    NotStarted = 0,
    Started,
    Finished,
    Cancelled
}
