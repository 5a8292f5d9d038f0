// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

public class Invalid
{
    public string? Reason { get; }

    public Invalid(string reason)
    {
        Reason = reason;
    }

    /// <summary>
    /// The private constructor is used only for Default, which supplies the fallback reason.
    /// </summary>
    Invalid()
    {
        Reason = "No reason specified";
    }

    public static readonly Invalid Default = new Invalid();

}
