/*
 * Asks a receiver to prompt for a password on a numpad. Optionally, it supplies a function that
 * checks the entry and a text to show when the check fails. The reply holds the entered password
 * or a cancelled marker. The constructor used decides every flag, and all of them stay read-only
 * afterwards.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System;

namespace SiMon_Common.Messages.Async;

public class RequestNumpadPasswordMessageAsync : AsyncRequestMessage<RequestNumpadPasswordMessageResults>,  IMessage
{
    /// <summary>
    /// Serves both as the default for the second constructor's parameter and as a fallback when
    /// null is passed.
    /// </summary>
    private const string _PasswordIncorrectMessage = "Password incorrect";
    
    public bool ShowInput { get; }
    public bool VerifyInput { get; }
    /// <summary>
    /// Null unless the second constructor received a function.
    /// </summary>
    public Func<string, bool>? VerificationFunction { get; }
    
    /// <summary>
    /// This is the message that will be shown when the password is incorrect and <see cref="ShowPasswordIncorrectMessage"/> is true.
    /// </summary>
    public string PasswordIncorrectMessage { get; } = _PasswordIncorrectMessage;
    public bool ShowPasswordIncorrectMessage { get; }

    /// <summary>
    /// This constructor sets no verification, so VerifyInput and ShowPasswordIncorrectMessage stay
    /// false and VerificationFunction stays null.
    /// </summary>
    public RequestNumpadPasswordMessageAsync(bool showInput)
    {
        ShowInput = showInput;
    }

    public RequestNumpadPasswordMessageAsync(bool showInput, Func<string, bool> verificationFunction, string passwordIncorrectMessage = _PasswordIncorrectMessage)
    {
        ShowInput = showInput;
        
        // Derived from the argument rather than set to true, so passing null here gives the same
        // flags as the first constructor.
        VerifyInput = verificationFunction != null;
        VerificationFunction = verificationFunction;

        // Only text that is not blank turns on the incorrect-password text. For example, "" or "
        // " gives false, and the default text gives true.
        ShowPasswordIncorrectMessage = !string.IsNullOrWhiteSpace(passwordIncorrectMessage);
        // Null falls back to the default text, while blank text is kept as it is. So "  " is
        // stored but not shown, because of the flag above.
        PasswordIncorrectMessage = passwordIncorrectMessage ?? _PasswordIncorrectMessage;
    }
}

public class RequestNumpadPasswordMessageResults
{
    /// <summary>
    /// Password stays null in this result, and only Cancelled is true.
    /// </summary>
    public static RequestNumpadPasswordMessageResults CancelledResult => new RequestNumpadPasswordMessageResults{Cancelled = true};
    private RequestNumpadPasswordMessageResults()
    {
    }
    public RequestNumpadPasswordMessageResults(string password)
    {
        Password = password;
    }

    public string Password { get; }
    public bool Cancelled { get; private set; }
}
