/*
 * ErrorData holds a message and an optional exception, and the extension methods wrap a string, an
 * exception or existing data into the OneOf Error<ErrorData> case that the result unions use.
 */
using OneOf.Types;

// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

public record ErrorData(string Message, Exception? Exception = null);

public static class ErrorExtensions
{
    public static Error<ErrorData> AsError(this string message, Exception? exception = null) => new (new ErrorData(message, exception));
    /// <summary>
    /// The argument order is reversed from the string overload: here the exception is the receiver
    /// and the message is required.
    /// </summary>
    public static Error<ErrorData> AsError(this Exception exception, string message) => new (new ErrorData(message, exception));
}

public static class ErrorDataExtensions
{
    public static Error<ErrorData> AsError(this ErrorData data) => new (data);

    /// <summary>
    /// A whitespace-only message counts as absent, and if both parts are absent the result is an
    /// empty string; for example, "Pull failed" with an exception whose Message is "timeout" and
    /// fullException false gives "Pull failed: timeout".
    /// </summary>
    public static string ToDialogString(this ErrorData data, bool fullException = true)
    {
        var stringBuilder = new System.Text.StringBuilder();
        
        var message = data.Message;
        var exception = data.Exception;
        
        var hasMessage = !string.IsNullOrWhiteSpace(message);
        var hasException = exception != null;

        if (hasMessage)
        {
            stringBuilder.Append(data.Message);
        }

        if (hasMessage && hasException)
        {
            stringBuilder.Append(": ");
        }

        if (hasException)
        {
            if (fullException)
            {
                // Exception.ToString adds the type name and stack trace to the message.
                stringBuilder.Append(exception!.ToString());
            }
            else
            {
                stringBuilder.Append(exception!.Message);
            }
        }

        return stringBuilder.ToString();
    }
}
