namespace TorleLor.Shared.Enums;

/// <summary>
///     Types of the availability of the base of a consumption plan
/// </summary>
public enum ConsumptionPlanBaseType
{
    /// <summary>
    /// Unknown is zero, so an unset or unidentified base type defaults to it.
    /// </summary>
    Unknown = 0, // Could not be identified
    Weekly24Hours // Weekly with 24 hours per day
}
