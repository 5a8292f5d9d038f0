/*
 * Show tells the receiver whether to display the toast or hide it, and the text is optional.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class ToastMessage(bool show, string message = "") : IMessage
{
    public bool Show { get; } = show;
    public string Message { get; } = message;
}
