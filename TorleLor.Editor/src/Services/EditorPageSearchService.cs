/*
 * Holds the current page search as observable properties and broadcasts an update message whenever
 * a search is activated or deactivated. Receivers get no payload and read the new state from this
 * service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Services;

public partial class EditorPageSearchService : ObservableObject, IEditorPageSearchService
{
    [ObservableProperty]
    private bool _IsPageSearchActive;

    [ObservableProperty]
    private string _PageSearchFilterString = string.Empty;

    [ObservableProperty]
    private SearchType _PageSearchType = SearchType.Unset;


    private readonly IMessenger _Messenger;

    public EditorPageSearchService(IMessenger messenger)
    {
        _Messenger = messenger;
    }


    public void ActivateSearch(SearchType type, string filterString)
    {

        IsPageSearchActive = true;

        PageSearchType = type;
        PageSearchFilterString = filterString;

        // The message is sent only after all three properties are set, so receivers never see a
        // half-updated search.
        SendUpdateMessage();
    }

    public void DeactivateSearch()
    {
        IsPageSearchActive = false;

        // Clearing resets the type and filter to their initial values.
        PageSearchType = SearchType.Unset;
        PageSearchFilterString = string.Empty;

        SendUpdateMessage();
    }

    private void SendUpdateMessage()
    {
        _Messenger.Send(new EditorPageSearchUpdateMessage());
    }
}
