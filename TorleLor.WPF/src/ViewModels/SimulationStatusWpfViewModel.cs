/*
 * Wraps the base view model's CurrentRunners collection in a WPF collection view that sorts and
 * groups the runners for display, and refreshes that view after each status update from the base
 * class. OnStatusUpdated calls Refresh on StatusView without a null check, so it relies on the
 * constructor having set the view.
 */
using AutoMapper;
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
    public partial class SimulationStatusWpfViewModel : SimulationStatusViewModel
    {
        private readonly IDispatcherService _DispatcherService;

        /// <summary>
        /// The generated StatusView property raises change notification when assigned, so bindings
        /// pick up the view set in the constructor.
        /// </summary>
        [ObservableProperty]
        private ICollectionView _StatusView;

        public SimulationStatusWpfViewModel(ISimulationApiService apiService,
            IMapper mapper,
            ISimulationResourceCacheService resourceCacheService,
            IClientCommunicationService communicationService,
            ISettingsService settingsService,
            ILoggingManager logger,
            IDispatcherService dispatcherService) :
            base(apiService, mapper, resourceCacheService, communicationService, settingsService, logger, dispatcherService)
        {
            _DispatcherService = dispatcherService;

            // Runners are grouped by GroupId and ordered by SimulationEndTime with the latest
            // first.
            StatusView = System.Windows.Data.CollectionViewSource.GetDefaultView(CurrentRunners);
            // GetDefaultView returns the default view for CurrentRunners, so these settings also
            // apply to any control bound straight to that collection.
            StatusView.SortDescriptions.Add(new System.ComponentModel.SortDescription("SimulationEndTime", System.ComponentModel.ListSortDirection.Descending));

            // Property names are resolved by string at runtime, so renaming GroupId or
            // SimulationEndTime on the runner type needs these strings changed too.
            var groupByGroupId = new PropertyGroupDescription("GroupId");
            StatusView.GroupDescriptions.Add(groupByGroupId);
        }

        /// <summary>
        /// The base updates runner state in place, so a refresh is needed to re-sort and re-group
        /// the list.
        /// </summary>
        protected override async Task OnStatusUpdated()
        {
            await base.OnStatusUpdated();
            // Runs only after the awaited base update completes, so the re-sort sees the new
            // state.
            StatusView.Refresh();
        }
    }
}
