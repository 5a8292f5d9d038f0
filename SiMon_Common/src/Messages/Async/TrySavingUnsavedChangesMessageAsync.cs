using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="TrySavingUnsavedChangesMessage"/>.
/// </summary>
public class TrySavingUnsavedChangesMessageAsync : AsyncRequestMessage<bool>, IMessage
{
}
