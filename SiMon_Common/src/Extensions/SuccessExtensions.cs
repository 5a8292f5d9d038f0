using OneOf.Types;

namespace SiMon_Common.Extensions;

public static class SuccessExtensions
{
    /// <summary>
    /// Wraps the value as a OneOf success, the counterpart of AsError.
    /// </summary>
    public static Success<T> AsSuccess<T>(this T value) => new(value);
}
