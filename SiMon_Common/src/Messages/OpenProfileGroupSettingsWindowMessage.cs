/*
 * Carries a user profile bag to a receiver, which answers with a bool through the request reply.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class OpenProfileGroupSettingsWindowMessage(clsUserProfileBag bag) : RequestMessage<bool>, IMessage
{
    public clsUserProfileBag Bag { get; } = bag;
}
