/*
 * Presents the base LatestResults as a WPF collection view. Results are sorted newest first by
 * Finished and grouped by GroupId. The base handles each results update first, and then the view
 * is refreshed so the sorting and grouping apply to the changed results.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels
{
    public partial class SimulationResultsWpfViewModel : SimulationResultsViewModel
    {
        private readonly IDispatcherService _DispatcherService;

        [ObservableProperty]
        private ICollectionView _ResultsView;

        public SimulationResultsWpfViewModel(ISimulationApiService apiService,
            ISimulationResourceCacheService resourceCacheService,
            ISimulationResultCache simulationResultCache,
            IDispatcherService dispatcherService,
            IClientCommunicationService communicationService,
            ISettingsService settingsService,
            ILoggingManager logger) :
            base(apiService, resourceCacheService, simulationResultCache, communicationService, settingsService, logger)
        {
            _DispatcherService = dispatcherService;

            ResultsView = System.Windows.Data.CollectionViewSource.GetDefaultView(LatestResults);
            // "Finished" and "GroupId" are resolved by name at runtime, so renaming either
            // property breaks sorting or grouping without a compile error.
            ResultsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Finished", System.ComponentModel.ListSortDirection.Descending));

            var groupByGroupId = new PropertyGroupDescription("GroupId");
            ResultsView.GroupDescriptions.Add(groupByGroupId);
        }

        protected override async Task OnResultsUpdated()
        {
            await base.OnResultsUpdated();
            // ResultsView is set in the constructor and not reassigned in this class, so it is
            // used here without a null check.
            ResultsView.Refresh();
        }
    }
}
