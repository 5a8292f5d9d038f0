/*
 * Carries one user profile to a receiver, which answers with a bool through the request reply.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class OpenProfileSettingsWindowMessage(clsUserProfile profile) : RequestMessage<bool>, IMessage
{
    public clsUserProfile Profile { get; } = profile;

}
