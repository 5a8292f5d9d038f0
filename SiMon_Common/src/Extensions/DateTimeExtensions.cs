namespace SiMon_Common.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// True when the (local) time lies no further than timeSpan from now, in either direction.
    /// </summary>
    public static bool IsWithin(this DateTime dateTime, TimeSpan timeSpan)
    {
        return (DateTime.Now - dateTime).Duration() <= timeSpan;
    }
}
