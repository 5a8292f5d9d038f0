/*
 * Opens one modal dialog at a time in response to messenger messages and routes the dialog's
 * outcome back to the code that asked for it. Each Receive handler resolves a dialog view model
 * from the service provider and stores the message as CurrentDialogPayload. It then swaps the
 * event subscriptions through the stored cleanup action and sets the dialog, title, stretch flags
 * and visibility. Accept handlers read the stored payload, hide the controller and run the command
 * carried by the original message with the dialog's result. Cancel, view switches and back
 * navigation all end in HideController, which detaches the events and clears the shared state.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Interfaces;
using SiMon_Common.Messages;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels.Dialogs;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.ViewModels;
using TorleLor.Editor.ViewModels.Dialogs;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.ViewModels;

public partial class ModalDialogControllerViewModel : SimulationClientBaseViewModel,
    IModalDialogControllerViewModel,
    IRecipient<SelectPageAndExecuteCommandMessage>,
    IRecipient<OpenPageImportOverviewMessage>,
    IRecipient<OpenModelConfigurationMessage>,
    IRecipient<OpenMapsControlMessage>,
    IRecipient<ReadOnlyEditorControlMessage>,
    IRecipient<OpenEditorActionDetailsMessage>,
    IRecipient<OpenWpfDiagramControlMessage>,
    IRecipient<OpenExcelImportControlMessage>,
    IRecipient<OpenDataSourceTypeSelectionControlMessage>,
    IRecipient<OpenCsvImportMessage>,
    IRecipient<OpenImportDataTransformationMessage>,
    IRecipient<SwitchedViewMessage>,
    IRecipient<NavigateBackMessage>
{
    #region Fields

    /// <summary>
    /// Resolves a dialog view model for each request. When a type is not registered, GetService
    /// returns null and the request ends with a warning instead of a dialog.
    /// </summary>
    readonly IServiceProvider _ServiceProvider;

    /// <summary>
    /// Removes the event subscriptions made for the current dialog. It starts as a no-op so the
    /// first Receive, and a HideController before any dialog, can call it unconditionally. Running
    /// it twice is harmless because removing a handler that is not attached does nothing.
    /// </summary>
    private Action _EventCleanUpAction = new(() => { });

    #endregion

    #region Observable Properties

    /// <summary>
    /// Visibility of the dialog host. Each Receive handler sets it true as its final step, after
    /// the dialog is configured, and HideController sets it false first.
    /// </summary>
    [ObservableProperty]
    private bool _IsVisible;

    /// <summary>
    /// Layout hint for the host, set by StretchDialog for each dialog kind and reset to false on
    /// hide.
    /// </summary>
    [ObservableProperty]
    private bool _StretchHorizontally;

    [ObservableProperty]
    private bool _StretchVertically;

    /// <summary>
    /// The dialog view model now shown, or null after HideController.
    /// </summary>
    [ObservableProperty]
    IDialogViewModel _CurrentDialog;

    /// <summary>
    /// The message that opened the current dialog. Accept handlers pattern-match it to recover the
    /// command to run, so it must still hold that message when the dialog accepts.
    /// </summary>
    [ObservableProperty]
    object _CurrentDialogPayload;

    /// <summary>
    /// Shown as the dialog heading. It is cleared to empty rather than null on hide.
    /// </summary>
    [ObservableProperty]
    private string _CurrentDialogTitle = string.Empty;

    #endregion

    #region Construction

    public ModalDialogControllerViewModel(IServiceProvider serviceProvider,
                                          Contracts.Clients.Api.ISimulationApiService apiService,
                                          ISettingsService settingsService,
                                          IClientCommunicationService communicationService)
                                                : base(apiService, settingsService, communicationService)
    {
        _ServiceProvider = serviceProvider;

        // Activating the recipient is what connects the IRecipient handlers below to incoming
        // messages.
        IsActive = true;
    }

    #endregion

    #region IRecipient

    /// <summary>
    /// Opens the page selection dialog. On accept, the chosen EditorPage is passed to
    /// message.Command.
    /// </summary>
    public void Receive(SelectPageAndExecuteCommandMessage message)
    {
        var pageSelection = _ServiceProvider.GetService<PageSelectionViewModel>();

        if (pageSelection is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        // Stored before subscribing so PageSelection_InputAccepted can later find the message's
        // command.
        CurrentDialogPayload = message;

        // Detaches the previous dialog's handlers before new ones are attached, so only the dialog
        // about to be shown can close the controller.
        _EventCleanUpAction();
        pageSelection.InputAccepted += PageSelection_InputAccepted;
        pageSelection.InputCancelled += InputCancelled;

        // Opening a new dialog runs the old action before replacing it. A dialog still
        // shown when another request arrives therefore loses its subscriptions.
        _EventCleanUpAction = new(() =>
        {
            pageSelection.InputAccepted -= PageSelection_InputAccepted;
            pageSelection.InputCancelled -= InputCancelled;
        });

        CurrentDialog = pageSelection;
        CurrentDialogTitle = pageSelection.ViewModelTitle;
        IsVisible = true;
    }

    /// <summary>
    /// Opens the page import overview with message.Export handed to OnNavigation. On accept, its
    /// PageImportResult goes to message.FinishImportCommand. No StretchDialog call is made here, so
    /// the stretch flags keep their current values.
    /// </summary>
    public void Receive(OpenPageImportOverviewMessage message)
    {
        var pageImportOverview = _ServiceProvider.GetService<PageImportOverviewViewModel>();

        if (pageImportOverview is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        pageImportOverview.InputAccepted += PageImportViewModel_InputAccepted;
        pageImportOverview.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            pageImportOverview.InputAccepted -= PageImportViewModel_InputAccepted;
            pageImportOverview.InputCancelled -= InputCancelled;
        });

        CurrentDialog = pageImportOverview;
        CurrentDialogTitle = pageImportOverview.ViewModelTitle;
        // OnNavigation runs after the dialog and title are set but before IsVisible, so the dialog
        // is initialised before it appears.
        pageImportOverview.OnNavigation(message.Export);
        IsVisible = true;
    }

    /// <summary>
    /// Model configuration has no accept subscription; only cancellation closes it through this
    /// controller.
    /// </summary>
    public void Receive(OpenModelConfigurationMessage message)
    {
        var modelConfiguration = _ServiceProvider.GetService<ModelConfigurationViewModel>();

        if (modelConfiguration is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        modelConfiguration.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            modelConfiguration.InputCancelled -= InputCancelled;
        });

        CurrentDialog = modelConfiguration;
        CurrentDialogTitle = modelConfiguration.ViewModelTitle;
        modelConfiguration.OnNavigation(message);
        // The no-argument overload stretches both ways.
        StretchDialog();
        IsVisible = true;
    }

    /// <summary>
    /// Copies the coordinates and the read-only flag from the message into the map view model
    /// before OnNavigation runs, so navigation sees them.
    /// </summary>
    public void Receive(OpenMapsControlMessage message)
    {
        var mapControlViewModel = _ServiceProvider.GetService<MapsControlViewModel>();

        if (mapControlViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;
        mapControlViewModel.Longitude = message.Longitude;
        mapControlViewModel.Latitude = message.Latitude;
        mapControlViewModel.IsReadOnly = message.IsReadOnly;

        _EventCleanUpAction();
        mapControlViewModel.InputCancelled += InputCancelled;
        mapControlViewModel.InputAccepted += MapControlViewModel_InputAccepted;

        _EventCleanUpAction = new(() =>
        {
            mapControlViewModel.InputCancelled -= InputCancelled;
            mapControlViewModel.InputAccepted -= MapControlViewModel_InputAccepted;
        });

        CurrentDialog = mapControlViewModel;
        CurrentDialogTitle = mapControlViewModel.ViewModelTitle;
        mapControlViewModel.OnNavigation(message);
        StretchDialog();
        IsVisible = true;
    }

    /// <summary>
    /// Hands the workspace manager, the simulation definition and the item to focus to the
    /// read-only editor before navigation. Only cancellation closes it.
    /// </summary>
    public void Receive(ReadOnlyEditorControlMessage message)
    {
        var readOnlyEditorControlViewModel = _ServiceProvider.GetService<ReadOnlyEditorControlViewModel>();

        if (readOnlyEditorControlViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;
        readOnlyEditorControlViewModel.ReadOnlyWorkspaceManager = message.ReadOnlyWorkspaceManager;
        readOnlyEditorControlViewModel.SimulationDefinitionDTO = message.SimulationDefinitionDTO;
        readOnlyEditorControlViewModel.FocusedEditorItemIdentifier = message.FocusedEditorItemIdentifier;

        _EventCleanUpAction();
        readOnlyEditorControlViewModel.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            readOnlyEditorControlViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialog = readOnlyEditorControlViewModel;
        CurrentDialogTitle = readOnlyEditorControlViewModel.ViewModelTitle;
        readOnlyEditorControlViewModel.OnNavigation(message);
        StretchDialog();
        IsVisible = true;
    }

    /// <summary>
    /// Shows diagram data with the message's description. Only cancellation closes it.
    /// </summary>
    public void Receive(OpenWpfDiagramControlMessage message)
    {
        var diagramControlViewModel = _ServiceProvider.GetService<DiagramControlViewModel>();

        if (diagramControlViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;
        diagramControlViewModel.Description = message.Description;
        diagramControlViewModel.DiagramData = message.DiagramData;

        _EventCleanUpAction();
        diagramControlViewModel.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            diagramControlViewModel.InputCancelled -= InputCancelled;
        });

        // An empty description falls back to the view model's own title; any other description
        // becomes the dialog title.
        CurrentDialogTitle = message.Description == "" ? diagramControlViewModel.ViewModelTitle : message.Description;
        CurrentDialog = diagramControlViewModel;
        diagramControlViewModel.OnNavigation(message);
        // Stretches horizontally only.
        StretchDialog(true, false);
        IsVisible = true;
    }

    /// <summary>
    /// The accept handler for this dialog does not read the payload; the result itself carries the
    /// selector whose command runs.
    /// </summary>
    public void Receive(OpenDataSourceTypeSelectionControlMessage message)
    {
        var dstSelectionViewModel = _ServiceProvider.GetService<DataSourceTypeSelectionViewModel>();

        if (dstSelectionViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        dstSelectionViewModel.InputCancelled += InputCancelled;
        dstSelectionViewModel.InputAccepted += DataSourceTypeSelectionViewModel_InputAccepted;

        _EventCleanUpAction = new(() =>
        {
            dstSelectionViewModel.InputAccepted -= DataSourceTypeSelectionViewModel_InputAccepted;
            dstSelectionViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialogTitle = dstSelectionViewModel.ViewModelTitle;
        CurrentDialog = dstSelectionViewModel;
        dstSelectionViewModel.OnNavigation(message);
        // Both stretch flags are false.
        StretchDialog(false, false);
        IsVisible = true;
    }

    /// <summary>
    /// Shows the details of an editor action history item. Only cancellation closes it.
    /// </summary>
    public void Receive(OpenEditorActionDetailsMessage message)
    {
        var detailsViewModel = _ServiceProvider.GetService<EditorActionHistoryItemDetailsViewModel>();

        if (detailsViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        detailsViewModel.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            detailsViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialog = detailsViewModel;
        CurrentDialogTitle = detailsViewModel.ViewModelTitle;
        detailsViewModel.OnNavigation(message);
        StretchDialog();
        IsVisible = true;

    }

    /// <summary>
    /// FilePath is assigned before OnNavigation so navigation can use it. ShowViewModelTitle is
    /// copied from the dialog view model into this controller.
    /// </summary>
    public void Receive(OpenExcelImportControlMessage message)
    {
        var excelImportViewModel = _ServiceProvider.GetService<ExcelImportControlViewModel>();

        if (excelImportViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        excelImportViewModel.InputAccepted += OpenExcelImportControlMessage_InputAccepted;
        excelImportViewModel.InputCancelled += InputCancelled;
        excelImportViewModel.FilePath = message.FilePath;

        _EventCleanUpAction = new(() =>
        {
            excelImportViewModel.InputAccepted -= OpenExcelImportControlMessage_InputAccepted;
            excelImportViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialog = excelImportViewModel;
        CurrentDialogTitle = excelImportViewModel.ViewModelTitle;
        ShowViewModelTitle = excelImportViewModel.ShowViewModelTitle;
        excelImportViewModel.OnNavigation(message);
        // A single argument keeps the vertical default: horizontal false, vertical true.
        StretchDialog(false);
        IsVisible = true;
    }

    /// <summary>
    /// OnNavigation receives only the file path, not the whole message.
    /// </summary>
    public void Receive(OpenCsvImportMessage message)
    {
        var csvImportViewModel = _ServiceProvider.GetService<CsvImportViewModel>();

        if (csvImportViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        csvImportViewModel.InputAccepted += OpenCsvImportMessage_InputAccepted;
        csvImportViewModel.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            csvImportViewModel.InputAccepted -= OpenCsvImportMessage_InputAccepted;
            csvImportViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialog = csvImportViewModel;
        CurrentDialogTitle = csvImportViewModel.ViewModelTitle;
        ShowViewModelTitle = csvImportViewModel.ShowViewModelTitle;
        csvImportViewModel.OnNavigation(message.FilePath);
        // StretchDialog(true) has the same effect as the no-argument overload: both directions
        // stretch.
        StretchDialog(true);
        IsVisible = true;
    }

    /// <summary>
    /// Passes message.Data to the transformation dialog. On accept, the resulting
    /// DataReaderForCreationDto goes to FinishImportCommand.
    /// </summary>
    public void Receive(OpenImportDataTransformationMessage message)
    {
        var dataTransformationViewModel = _ServiceProvider.GetService<ImportDataTransformationViewModel>();

        if (dataTransformationViewModel is null)
        {
            ShowWarning("Failed to open dialog");
            return;
        }

        CurrentDialogPayload = message;

        _EventCleanUpAction();
        dataTransformationViewModel.InputAccepted += OpenImportDataTransformationMessage_InputAccepted;
        dataTransformationViewModel.InputCancelled += InputCancelled;

        _EventCleanUpAction = new(() =>
        {
            dataTransformationViewModel.InputAccepted -= OpenImportDataTransformationMessage_InputAccepted;
            dataTransformationViewModel.InputCancelled -= InputCancelled;
        });

        CurrentDialog = dataTransformationViewModel;
        CurrentDialogTitle = dataTransformationViewModel.ViewModelTitle;
        ShowViewModelTitle = dataTransformationViewModel.ShowViewModelTitle;
        dataTransformationViewModel.OnNavigation(message.Data);
        StretchDialog(false, false);
        IsVisible = true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The payload is copied first because HideController sets CurrentDialogPayload to null;
    /// reading it afterwards would always fail the type check. The command is awaited only after
    /// the dialog is hidden, and only when the result is non-null, the payload is the matching
    /// message, the command exists and CanExecute allows the result.
    /// </summary>
    private async void OpenImportDataTransformationMessage_InputAccepted(object? sender, DataReaderForCreationDto? e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        if (e is DataReaderForCreationDto result && currentPayload is OpenImportDataTransformationMessage message)
        {
            var command = message.FinishImportCommand;

            if (command is null)
                return;

            if (command.CanExecute(result))
                await command.ExecuteAsync(result);
        }
    }

    /// <summary>
    /// Follows the same sequence as the data transformation handler, with AcceptResultCommand
    /// receiving the parsed CSV result.
    /// </summary>
    private async void OpenCsvImportMessage_InputAccepted(object? sender, SiMon_Common.Utility.Csv.DateTimeDoubleCsvResult? e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        if (e is SiMon_Common.Utility.Csv.DateTimeDoubleCsvResult result && currentPayload is OpenCsvImportMessage message)
        {
            var command = message.AcceptResultCommand;

            if (command is null)
                return;

            if (command.CanExecute(result))
                await command.ExecuteAsync(result);
        }
    }

    private async void OpenExcelImportControlMessage_InputAccepted(object? sender, SiMon_Common.Utility.Csv.DateTimeDoubleCsvResult? e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        // The property pattern binds AcceptResultCommand only when it is non-null, which folds the
        // null check and CanExecute into one condition.
        if (e is SiMon_Common.Utility.Csv.DateTimeDoubleCsvResult result && currentPayload is OpenExcelImportControlMessage { AcceptResultCommand: { } command }
            && command.CanExecute(result))
            await command.ExecuteAsync(result);
    }

    /// <summary>
    /// The tuple is a value type, so e is always present. Only the payload type is checked before
    /// the (lon, lat) pair is passed to SetLonLatCommand.
    /// </summary>
    private void MapControlViewModel_InputAccepted(object? sender, (double lon, double lat) e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        var eLonLat = e;

        if (currentPayload is OpenMapsControlMessage message)
        {
            var command = message.SetLonLatCommand;

            if (command.CanExecute(eLonLat))
                command.Execute(eLonLat);
        }
    }

    /// <summary>
    /// Hides the dialog first, then awaits the selector's SelectionCommand with the preselected
    /// file paths if that command exists.
    /// </summary>
    private async void DataSourceTypeSelectionViewModel_InputAccepted(object? sender, DataSourceTypeSelectionResult e)
    {
        HideController();

        var selector = e.Selector;
        var filePaths = e.PreselectedFilePaths;

        var command = selector.SelectionCommand;

        if (command is not null)
        {
            await command.ExecuteAsync(filePaths);
        }
    }

    /// <summary>
    /// A null result or a different payload type only hides the dialog; otherwise
    /// FinishImportCommand gets the result if CanExecute allows it.
    /// </summary>
    private void PageImportViewModel_InputAccepted(object? sender, PageImportResult? e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        if (e is PageImportResult result && currentPayload is OpenPageImportOverviewMessage message)
        {
            var command = message.FinishImportCommand;

            if (command.CanExecute(result))
                command.Execute(result);
        }
    }

    /// <summary>
    /// Handles the page chosen in the selection dialog. A null page only hides the dialog.
    /// </summary>
    private void PageSelection_InputAccepted(object? sender, EditorPage? e)
    {
        var currentPayload = CurrentDialogPayload;
        HideController();

        if (e is EditorPage page && currentPayload is SelectPageAndExecuteCommandMessage message)
        {
            var command = message.Command;

            if (command.CanExecute(page))
                command.Execute(page);
        }
    }

    /// <summary>
    /// Shared cancel handler for every dialog kind. Cancelling only hides the dialog; no command
    /// from the message runs.
    /// </summary>
    private void InputCancelled(object? sender, EventArgs e)
    {
        HideController();
    }

    private void StretchDialog()
        => StretchDialog(true, true);

    /// <summary>
    /// For example, StretchDialog(true, false) gives horizontal true and vertical false, while
    /// StretchDialog(false) gives horizontal false and vertical true.
    /// </summary>
    private void StretchDialog(bool hasHorizontalStretch, bool hasVerticalStretch = true)
    {
        StretchHorizontally = hasHorizontalStretch;
        StretchVertically = hasVerticalStretch;
    }

    /// <summary>
    /// The RelayCommand attribute generates a HideControllerCommand, so the view can close the
    /// dialog the same way the handlers do.
    /// </summary>
    [RelayCommand]
    public void HideController()
    {
        // Visibility goes false first. The subscriptions are then removed and the state cleared,
        // which leaves no payload for a later accept event to act on.
        IsVisible = false;
        _EventCleanUpAction();
        CurrentDialogTitle = string.Empty;
        CurrentDialogPayload = null;
        CurrentDialog = null;

        StretchHorizontally = false;
        StretchVertically  = false;
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Switching views closes any open dialog.
    /// </summary>
    public void Receive(SwitchedViewMessage message)
    {
        HideController();
    }

    /// <summary>
    /// Navigating back closes any open dialog.
    /// </summary>
    public void Receive(NavigateBackMessage message)
    {
        HideController();
    }

    #endregion
}
