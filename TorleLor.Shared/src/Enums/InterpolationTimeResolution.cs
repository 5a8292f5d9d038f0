namespace TorleLor.Shared.Enums;

/// <summary>
///     Enumeration of time resolution for interpolation
/// </summary>
public enum InterpolationTimeResolution
{
    /// <summary>
    /// Undefined is zero, so a resolution that was never set falls back to it.
    /// </summary>
    Undefined = 0,
    Minute,
    Hour
}
