/*
 * Unknown is zero, the default for unset values; the other states number 1 to 5.
 */
namespace TorleLor.Shared.Enums;

public enum ApiStatus
{
    Unknown = 0,
    Testing,
    Online,
    Unhealthy,
    Offline,
    Disabled
}
