/*
 * Offers a list of data source type selectors and turns the user's choice into a
 * DataSourceTypeSelectionResult raised through InputAccepted. OnNavigation fills DataSourceTypes
 * from the payload, which is either a plain selector sequence or an
 * OpenDataSourceTypeSelectionControlMessage. A message carrying a preselected file is resolved at
 * once by matching the file's extension against those selectors. Picks from the list go through
 * the command with no file paths, while file-based picks carry the one path along. A null selector
 * or an unmatched extension raises no event.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class DataSourceTypeSelectionViewModel : SimulationClientBaseViewModel, IDialogViewModel<DataSourceTypeSelectionResult>
{
    /// <summary>
    /// Cleared whenever a file is handled, so a drag indicator does not stay on after a drop or a
    /// preselection.
    /// </summary>
    [ObservableProperty] 
    private bool _DragIsActive = false;
    
    public ObservableCollection<DataSourceTypeSelector> DataSourceTypes { get; } = new ObservableCollection<DataSourceTypeSelector>();
    
    public DataSourceTypeSelectionViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService) 
    { }
    
    public override string ViewModelTitle => "Select data source type";
    
    public event EventHandler<DataSourceTypeSelectionResult>? InputAccepted;
    public event EventHandler? InputCancelled;

    protected virtual void OnCollectionChanged()
    { }
    
    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);
        
        // Cleared first so selectors from an earlier navigation never mix with the new ones; a
        // payload of any other type leaves the list empty.
        DataSourceTypes.Clear();
        if (payload is IEnumerable<DataSourceTypeSelector> selectors)
            DataSourceTypes.AddRange(selectors);
        if (payload is OpenDataSourceTypeSelectionControlMessage message)
        {
            DataSourceTypes.AddRange(message.AvailableSelectors);
            if (message.PreselectedFile is not null)
            {
                // Runs after the selectors are added, because FindTypeForExtension searches
                // DataSourceTypes; on a match InputAccepted fires here, before OnCollectionChanged
                // is called.
                await HandleFileSelection(message.PreselectedFile);
            }
        }
        
        OnCollectionChanged();
    }
    
    [RelayCommand]
    private void SelectDataSource(DataSourceTypeSelector? dataSourceType)
    {
        SelectDataSource(dataSourceType, Array.Empty<string>());
    }
    
    protected async Task HandleFileSelection(string filePath)
    {
        DragIsActive = false;

        var fileInfo = new FileInfo(filePath);
        // A path that does not exist is dropped without any warning.
        if (!fileInfo.Exists)
            return;

        var extension = fileInfo.Extension;
        // For example "data.csv" gives the extension ".csv", because FileInfo keeps the dot; that
        // text is then normalised and looked up.
        var selector = FindTypeForExtension(extension);
        if (selector is null)
        {
            await ShowWarningAsync($"File type '{extension}' is not supported (yet)");
            return;
        }
        
        SelectDataSource(selector, [filePath]);
    }

    protected void SelectDataSource(DataSourceTypeSelector? dataSourceType, IEnumerable<string> filePaths)
    {
        if (dataSourceType is null)
            return;

        var result = new DataSourceTypeSelectionResult { Selector = dataSourceType };
        result.PreselectedFilePaths.AddRange(filePaths);
        
        InputAccepted?.Invoke(this, result);
    }

    protected DataSourceTypeSelector? FindTypeForExtension(string extension)
    {
        if (string.IsNullOrWhiteSpace(extension))
            return null;

        var normalizedExtension = extension.ToNormalisedFileExtension();

        foreach (var selector in DataSourceTypes)
        {
            var fileExtensions = selector.FileExtensions;
            // Selectors with no extensions cannot be matched by file; the first selector in
            // collection order whose list contains the normalised extension wins.
            if (fileExtensions.Count <= 0)
                continue;

            if (fileExtensions.Contains(normalizedExtension))
                return selector;
        }

        return null;
    }
}
