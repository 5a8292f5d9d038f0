/*
 * Asks receivers asynchronously to handle a pressed key and reply with a bool. The key is fixed
 * when the message is built.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="KeyboardKeyPressMessage"/>.
/// </summary>
public class KeyboardKeyPressMessageAsync(KeyboardKey key) : AsyncRequestMessage<bool>, IMessage
{
    public KeyboardKey Key { get; } = key;
}
