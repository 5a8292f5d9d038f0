namespace TorleLor.Shared.Enums;

/// <summary>
///     Possible run modes of a runner
/// </summary>
/// <remarks>
///     !!! This MUST be copies of SiSy_Model.Classes.Enums.TypeRunnerMode !!!
/// </remarks>
public enum ApiRunnerMode
{
    /// <summary>
    /// The number values must stay the same as the enum this one copies, or the modes get swapped.
    /// </summary>
    MessageBased = 0,
    TriggerBased
}
