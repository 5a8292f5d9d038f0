namespace TorleLor.Shared.Models;

/// <summary>
///     Type of change in a connection
/// </summary>
public enum ConnectionChangeType
{
    /// <summary>
    /// Unknown is zero, so a change kind that was never set is reported as Unknown.
    /// </summary>
    Unknown = 0,
    Added,
    Removed,
    Updated,
    SingleStep,
    MultiStep
}
