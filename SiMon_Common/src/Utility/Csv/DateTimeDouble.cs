namespace SiMon_Common.Utility.Csv;

/// <summary>
/// One parsed CSV row: a timestamp and its value. Value1 and Value2 are the same two values seen
/// through <see cref="ICsvResult{T1,T2}"/>.
/// </summary>
public class DateTimeDouble : ICsvResult<DateTime, double>
{
    public DateTime Timestamp { get; set; }

    public double Value { get; set; }

    public DateTime Value1
    {
        get => Timestamp;
        set => Timestamp = value;
    }

    public double Value2
    {
        get => Value;
        set => Value = value;
    }
}
