/*
 * Shows the cached data configurations that are not trigger configurations as a WPF collection
 * view, sorted by name ascending and narrowed by the inherited DataKonfigFilter. The view is built
 * and refreshed through the dispatcher service, so both steps run on its thread.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels.Flyouts
{
    public partial class VariablesFlyoutWpfViewModel : VariablesFlyoutViewModel
    {
        [ObservableProperty] private ICollectionView? _AvailableDatakonfigsView;
        [ObservableProperty] private ICollectionView? _AvailableTriggerDatakonfigsView;

        public VariablesFlyoutWpfViewModel(ICacheService macroEditorCacheService, IMessenger messenger,
            IDispatcherService dispatcherService) : base(macroEditorCacheService, messenger, dispatcherService)
        {
            // Builds the view from the constructor, so it exists before any binding reads it.
            _DispatcherService.Invoke(() => InitialiseCollections());
        }

        protected override void InitialiseCollections()
        {
            var filteredDatakonfigs = _MacroEditorCacheService.DataKonfigs
                .Where(x => !x.IsTriggerDK());

            AvailableDatakonfigsView = CollectionViewSource.GetDefaultView(filteredDatakonfigs);
            // "sName" is resolved by name at runtime, so renaming that property silently drops the
            // sort.
            AvailableDatakonfigsView.SortDescriptions.Add(new SortDescription("sName", ListSortDirection.Ascending));
            AvailableDatakonfigsView.Filter = DataKonfigFilter;
        }

        protected override void UpdateCollections()
        {
            // Refresh re-runs the filter and sort. The null check skips it until the view exists.
            _DispatcherService.Invoke(() => AvailableDatakonfigsView?.Refresh());
        }
    }
}
