/*
 * Sends the list of missing dependencies to a receiver, which replies asynchronously with a bool.
 * The list is held as the same instance, not a copy.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using SiMon_Common.ReturnValues;
using System.Collections.Generic;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="MissingPackageMessage"/>.
/// </summary>
public class MissingPackageMessageAsync(List<MissingDependency> missingPackages) : AsyncRequestMessage<bool>, IMessage
{
    public List<MissingDependency> MissingPackages { get; } = missingPackages;
}
