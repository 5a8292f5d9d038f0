namespace TorleLor.Shared.Enums;

/// <summary>
///     Enumeration of available interpolation model
/// </summary>
public enum InterpolationType
{
    /// <summary>
    /// Linear is the only member and is also the default zero value.
    /// </summary>
    Linear = 0
}
