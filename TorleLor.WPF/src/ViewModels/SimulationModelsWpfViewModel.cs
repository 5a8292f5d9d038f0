/*
 * Wraps the base Models collection in a WPF collection view that sorts by Name ascending. The view
 * hides models flagged as hidden from the editor unless ShowHiddenElements is on. The filter reads
 * the flag only when the view re-evaluates. For that reason both a flag change and a base
 * collection update call Refresh.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using HandyControl.Controls;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels
{
    public partial class SimulationModelsWpfViewModel : SimulationModelsViewModel
    {
        [ObservableProperty]
        private bool _ShowHiddenElements = false;

        [ObservableProperty]
        private ICollectionView _ModelsView;

        public SimulationModelsWpfViewModel(ISimulationResourceCacheService resourceCacheService, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService, IModelConfigurationBuilder modelConfigurationBuilder) : base(resourceCacheService, apiService, settingsService, communicationService, modelConfigurationBuilder)
        {
            // GetDefaultView returns the shared default view of Models. Any control bound directly
            // to Models therefore sees the same sort and filter.
            ModelsView = CollectionViewSource.GetDefaultView(Models);
            // "Name" is resolved by reflection, so renaming that property stops sorting without a
            // compile error.
            ModelsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            ModelsView.Filter = new Predicate<object>(ModelsFilter);
        }

        [RelayCommand]
        private void ToggleHiddenElements() => ShowHiddenElements = !ShowHiddenElements;

        protected override void OnCollectionUpdated()
        {
            base.OnCollectionUpdated();
            ModelsView?.Refresh();
        }

        private bool ModelsFilter(object item)
        {
            // Any item that is not a SimulationModelInfo is excluded from the view.
            if (item is not SimulationModelInfo vm)
                return false;

            if (!ShowHiddenElements && vm.IsHiddenFromEditor) return false;

            return true;
        }

        /// <summary>
        /// Toggling the flag does not re-run the predicate by itself, so the view has to be
        /// refreshed here.
        /// </summary>
        partial void OnShowHiddenElementsChanged(bool value)
        {
            ModelsView?.Refresh();
        }

    }
}
