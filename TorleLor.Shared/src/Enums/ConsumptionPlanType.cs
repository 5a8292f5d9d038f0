namespace TorleLor.Shared.Enums;

/// <summary>
///     Types of consumption plans
/// </summary>
public enum ConsumptionPlanType
{
    /// <summary>
    /// Unknown is zero, so an unidentified plan type defaults to it.
    /// </summary>
    Unknown = 0, // Could not be identified
    TypicalFixedWeekly24Hours // Typical fixed weekly with 24 hours
}
