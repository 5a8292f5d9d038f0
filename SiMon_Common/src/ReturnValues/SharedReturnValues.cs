/*
 * Small result types shared across callers: no-content, unparsable and unauthorized outcomes with
 * messages, plus a password entry whose remember flag defaults to true.
 */
namespace SiMon_Common.ReturnValues;

public record NoContent(string Message = "");

public record NotParsable(string Reason);

public class PasswordInput
{
    public string Password { get; }
    public bool ShouldRemember { get; }

    public PasswordInput(string password, bool shouldRemember = true)
    {
        Password = password;
        ShouldRemember = shouldRemember;
    }
}

public record Unauthorized(string Message = "");
