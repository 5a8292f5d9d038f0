namespace TorleLor.Utility;

/// <summary>
/// Calendar helpers for the views that lay values out by day and hour.
/// </summary>
public static class DateTimeUtility
{
    /// <summary>
    /// The current week, Monday to Sunday.
    /// </summary>
    public static CalendarWeek Week => new(DateTime.Today);
}

/// <summary>
/// The Monday-to-Sunday week that contains a given day.
/// </summary>
public class CalendarWeek
{
    private readonly DateTime _Monday;

    public CalendarWeek(DateTime day)
    {
        // DayOfWeek counts from Sunday (0); shifting by six makes Monday 0 and Sunday 6.
        _Monday = day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));
    }

    /// <summary>
    /// The seven days of the week at midnight, Monday first.
    /// </summary>
    public IEnumerable<DateTime> Days => Enumerable.Range(0, 7).Select(i => _Monday.AddDays(i));
}
