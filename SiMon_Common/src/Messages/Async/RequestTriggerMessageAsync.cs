/*
 * Sends the available trigger names and expects the chosen trigger back as a string.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestTriggerMessage"/>.
/// </summary>
public class RequestTriggerMessageAsync(List<string> availableTrigger) : AsyncRequestMessage<string>, IMessage
{
    public List<string> AvailableTrigger { get; } = availableTrigger;
}
