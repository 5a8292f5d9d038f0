/*
 * Lets the user pick a simulation by narrowing the base view model's `Definitions` with a text
 * filter on a WPF collection view. The constructor wraps `Definitions` in its default view with
 * `DefinitionsFilter`. Editing `StringFilter`, or the base class rebuilding the collection,
 * refreshes the view so the filter runs again over every item.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels;

public partial class SelectSimulationWpfViewModel : SelectSimulationViewModel
{
    #region properties
    [ObservableProperty]
    ICollectionView definitionsView;

    [ObservableProperty]
    string stringFilter = string.Empty;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Ausstehend>")]
    partial void OnStringFilterChanged(string value)
    {
        DefinitionsView?.Refresh();
    }

    #endregion properties

    #region code

    public SelectSimulationWpfViewModel(IUserStateService userStateService, ISimulationResourceCacheService resourceCacheService, ISimulationApiService apiService, IPageImportService PageImportService, ISettingsService settingsService, IDefinitionConfigurationService definitionConfigurationService, IClientCommunicationService communicationService) : base(userStateService, resourceCacheService, apiService, PageImportService, settingsService, definitionConfigurationService, communicationService)
    {
        DefinitionsView = CollectionViewSource.GetDefaultView(Definitions);
        DefinitionsView.Filter = DefinitionsFilter;
    }

    public override string ViewModelTitle
    {
        get => "Select simulation";
    }

    bool DefinitionsFilter(object item)
    {
        if (item is not SimulationInfo simInfo)
            return false;

        var filterText = StringFilter;

        // An empty or whitespace filter shows every `SimulationInfo`. Otherwise a case-insensitive
        // substring match on `Name` or `Description` keeps the item; for example, "flow" keeps a
        // simulation named "Airflow Test".
        if (string.IsNullOrWhiteSpace(filterText))
            return true;

        var nameMatch = simInfo.Name.Contains(filterText, StringComparison.InvariantCultureIgnoreCase);
        if (nameMatch) return true;

        var descriptionMatch = simInfo.Description.Contains(filterText, StringComparison.InvariantCultureIgnoreCase);
        if (descriptionMatch) return true;

        return false;
    }

    /// <summary>
    /// Refreshing after the base rebuilds the collection reapplies the current filter text to the
    /// new items.
    /// </summary>
    protected override void UpdateDefinitionCollection()
    {
        base.UpdateDefinitionCollection();
        DefinitionsView?.Refresh();
    }
    #endregion code
}
