using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;
/// <summary>
/// Defines a unique identifier for the master <see cref="IActivePagesViewModel"/> because 
/// a single instance of this version needs to be added to the <see cref="CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger"/>
/// </summary>
public interface IActivePagesMasterViewModel : IActivePagesViewModel, 
    CommunityToolkit.Mvvm.Messaging.IRecipient<HighlightPageMessage>,
    CommunityToolkit.Mvvm.Messaging.IRecipient<AddPageToActivePagesMessage>,
    CommunityToolkit.Mvvm.Messaging.IRecipient<ClearActivePagesMessage>
{
    /// <summary>
    /// Fixed key for registering the single master instance with the messenger; it must not be
    /// reused by any other recipient.
    /// </summary>
    public const string MasterId = "ActivePageMaster";
}
