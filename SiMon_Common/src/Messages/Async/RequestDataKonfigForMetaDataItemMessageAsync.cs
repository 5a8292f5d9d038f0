/*
 * Sends one metadata item to a receiver, which replies asynchronously with the matching data
 * configuration.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestDataKonfigForMetaDataItemMessage"/>.
/// </summary>
public class RequestDataKonfigForMetaDataItemMessageAsync(clsIODKMetaData metaItem) : AsyncRequestMessage<clsDataKonfig>, IMessage
{
    public clsIODKMetaData MetaDataItem { get; } = metaItem;
}
