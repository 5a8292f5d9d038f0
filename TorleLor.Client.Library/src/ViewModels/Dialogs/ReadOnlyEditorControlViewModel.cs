/*
 * Backs an editor preview dialog. It exposes an optional read-only workspace manager, an optional
 * simulation definition and the focused editor item's identifier as observable properties for
 * callers to set, and fixes its title in the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Models;
using TorleLor.Editor.Modules;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class ReadOnlyEditorControlViewModel : SimulationClientBaseViewModel, IDialogViewModel
{
    [ObservableProperty]
    private ReadOnlyWorkspaceManager? _ReadOnlyWorkspaceManager;

    [ObservableProperty]
    private SimulationDefinitionDTO? _SimulationDefinitionDTO;

    /// <summary>
    /// Starts as an empty string rather than null, so bindings always receive a string.
    /// </summary>
    [ObservableProperty]
    private string _FocusedEditorItemIdentifier = "";

    public ReadOnlyEditorControlViewModel(
        ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        ViewModelTitle = "Editor preview";
        ShowViewModelTitle = true;
    }

    public event EventHandler? InputCancelled;
}
