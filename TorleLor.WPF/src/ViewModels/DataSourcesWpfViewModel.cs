/*
 * Adds WPF drag-and-drop handling to the shared data sources view model. The drag-over handler
 * shows a copy cursor and sets DragIsActive while files are dragged over it. The drop handler
 * takes the first dropped path that exists as a file and passes it to OpenDataTypeSelectionDialog.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace TorleLor.WPF.ViewModels;

public partial class DataSourcesWpfViewModel : DataSourcesViewModel
{
	public DataSourcesWpfViewModel(
		IDispatcherService dispatcher,
		ISimulationApiService apiService,
		ISimulationResourceCacheService resourceCacheService,
		ISettingsService settingsService,
		IClientCommunicationService communicationService,
		IMessenger messenger)
		: base(dispatcher, apiService, resourceCacheService, settingsService, communicationService, messenger)
	{

	}




	[RelayCommand]
	private async Task HandleDroppedFiles(DragEventArgs e)
	{
		if (e.Data is null || !e.Data.GetDataPresent(DataFormats.FileDrop))
			return;

		if (e.Data.GetData(DataFormats.FileDrop) is not string[] filePaths)
			return;

		if (filePaths.Length == 0)
			return;

		// Only the first path is used, so any other files dropped at the same time are ignored.
		var filePath = filePaths[0];

		var fileInfo = new FileInfo(filePath);
		// A dropped folder stops here too, because FileInfo.Exists is false for directories.
		if (!fileInfo.Exists)
			return;

		await OpenDataTypeSelectionDialog(filePath);
	}

	[RelayCommand]
	private async Task HandleDragOverDialog(DragEventArgs e)
	{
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

		// The handler does only synchronous work, so awaiting a completed task is all that keeps
		// the async Task signature.
		await Task.CompletedTask;
	}
}
