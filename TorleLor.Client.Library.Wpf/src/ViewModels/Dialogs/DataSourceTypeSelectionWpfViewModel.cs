/*
 * Shows data source types sorted ascending by Title through a WPF collection view and re-sorts it
 * after each OnCollectionChanged. Drag-over sets the Copy effect and DragIsActive, and a drop
 * passes the first file path to HandleFileSelection.
 */
using CommunityToolkit.Mvvm.Input;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace TorleLor.Client.Library.ViewModels.Dialogs
{
    public partial class DataSourceTypeSelectionWpfViewModel : DataSourceTypeSelectionViewModel
    {


        public DataSourceTypeSelectionWpfViewModel(
            ISimulationApiService apiService
            , ISettingsService settingsService
            , IClientCommunicationService communicationService)
            : base(apiService, settingsService, communicationService)
        {
            // The default view is shared by every binding to DataSourceTypes, so this sort applies
            // wherever that collection is shown.
            DataSourceTypesView = CollectionViewSource.GetDefaultView(DataSourceTypes);
            DataSourceTypesView.SortDescriptions.Add(
                new SortDescription("Title", ListSortDirection.Ascending));
        }

        public ICollectionView DataSourceTypesView { get; }

        protected override void OnCollectionChanged()
        {
            base.OnCollectionChanged();
            // Re-applies the sort once the base has handled the change.
            DataSourceTypesView.Refresh();
        }

        /// <summary>
        /// Generated as HandleDroppedFilesCommand; drops without file data or with an empty path
        /// array return without importing anything.
        /// </summary>
        [RelayCommand]
        private async Task HandleDroppedFiles(DragEventArgs e)
        {
            if (e.Data == null || !e.Data.GetDataPresent(DataFormats.FileDrop))
                return;

            var files = e.Data.GetData(DataFormats.FileDrop);
            
            if (files is not string[] filePaths) 
                return;

            if (filePaths.Length == 0) 
                return;
            
            // Only the first path is used, so dropping a.csv and b.csv together imports just
            // a.csv.
            var filePath = filePaths[0];

            await HandleFileSelection(filePath);
        }

        [RelayCommand]
        private async Task HandleDragOverDialog(DragEventArgs e)
        {
            // check if there are any files
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
                DragIsActive = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                DragIsActive = false;
            }

            // Keeps the async Task signature while the method still finishes synchronously.
            await Task.CompletedTask;
        }
    }
}
