/*
 * Shows only user-created simulation definitions from the base view model's `Definitions`
 * collection, through a filtered WPF collection view. The constructor attaches the filter.
 * Whenever the base reports a collection update, the view is refreshed on the dispatcher so the
 * filter is reapplied.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels;

public partial class RemoteDefinitionsWpfViewModel : RemoteDefinitionsViewModel
{
    #region properties
    [ObservableProperty]
    ICollectionView definitionsView;
    #endregion properties

    public RemoteDefinitionsWpfViewModel(IUserStateService userStateService, ISimulationResourceCacheService resourceCacheService, ISimulationApiService apiService, ISettingsService settingsService, IDispatcherService dispatcher, IClientCommunicationService communicationService) : base(userStateService, resourceCacheService, apiService, settingsService, dispatcher, communicationService)
    {
        DefinitionsView = CollectionViewSource.GetDefaultView(Definitions);
        DefinitionsView.Filter = FilterDefinitions;
    }

    protected async override Task CollectionUpdated()
    {
        await base.CollectionUpdated();
        // The refresh runs through the dispatcher so it executes on the dispatcher's thread; the
        // null-conditional skips it while `DefinitionsView` is unset.
        await Dispatcher.InvokeAsync(() =>
        {
            DefinitionsView?.Refresh();
        });

    }
    /// <summary>
    /// Hides items that are not `SimulationInfo`, as well as those whose `IsUserCreated` is false.
    /// </summary>
    static bool FilterDefinitions(object item)
    {
        if (item is not SimulationInfo simInfo)
            return false;

        if (!simInfo.IsUserCreated)
            return false;

        return true;
    }
}
