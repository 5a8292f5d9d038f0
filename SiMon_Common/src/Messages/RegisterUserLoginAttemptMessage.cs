/*
 * Carries the user profile of a login attempt to a receiver, which answers with a bool.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class RegisterUserLoginAttemptMessage(clsUserProfile profile) : RequestMessage<bool>, IMessage
{
    public clsUserProfile Profile { get; } = profile;

}
