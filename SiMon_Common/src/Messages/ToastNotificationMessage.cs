/*
 * Carries a single notification text, which is set at construction.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class ToastNotificationMessage(string message) : IMessage
{
    public string Message { get; } = message;
}
