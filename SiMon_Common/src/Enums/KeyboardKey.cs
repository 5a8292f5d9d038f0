namespace SiMon_Common.Enums;

/// <summary>
/// Keys the view models react to. The numbers equal those of the WPF key enumeration, so a WPF
/// key converts by a plain cast.
/// </summary>
public enum KeyboardKey
{
    Enter = 6,
    s = 62
}
