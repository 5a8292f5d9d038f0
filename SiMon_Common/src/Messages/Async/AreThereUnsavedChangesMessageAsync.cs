using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="AreThereUnsavedChangesMessage"/>.
/// </summary>
public class AreThereUnsavedChangesMessageAsync : AsyncRequestMessage<bool>, IMessage
{
}
