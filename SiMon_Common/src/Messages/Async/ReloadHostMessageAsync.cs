/*
 * Is not a request message, so it gets no reply. The constructor parameter reason is exposed as
 * CloseReason.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// Reloads the product.
/// </summary>
public class ReloadHostMessageAsync(string identifier, string reason = "") : IMessage
{
    public string Identifier { get; } = identifier;

    public string CloseReason { get; } = reason;
}
