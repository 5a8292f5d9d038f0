/*
 * Bit flags for push targets, which can be combined: DesktopViewers | MobileViewers gives 3.
 */
namespace SiMon_Classes
{
    [Flags]
    public enum PushTarget
    {
        None = 0,
        DesktopViewers = 1 << 0,
        MobileViewers = 1 << 1,
    }
}
