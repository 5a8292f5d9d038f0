/*
 * Date and time format patterns; FileDateTime joins them with a hyphen, giving eight digits, a
 * hyphen, then six.
 */
namespace TorleLor.Shared.Constants;

public static class FormatConstants
{
    public const string FileDate = "yyyyMMdd";
    public const string FileTime = "HHmmss";
    public const string FileDateTime = FileDate + "-" + FileTime;
}
