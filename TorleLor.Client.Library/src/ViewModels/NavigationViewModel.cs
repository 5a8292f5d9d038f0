/*
 * Drives the navigation pane by mapping each ViewModelKind to a view-model type, switching views
 * through the base class's SwitchView, and tracking which navigation item is highlighted. The
 * highlight is set directly when a kind is chosen. It is also resynchronised from each received
 * SwitchedViewMessage, so switches made elsewhere still move it. A type missing from the map
 * highlights a kind whose mapped type it is assignable to. IsSimulationSelected mirrors the user
 * state service: it is read at construction and refreshed on every StatusChanged event.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Enums;
using SiMon_Common.DataStructures;
using SiMon_Common.Messages;
using SiMon_Common.ViewModels;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels;

public partial class NavigationViewModel : SimulationClientBaseViewModel, INavigationViewModel, IRecipient<SwitchedViewMessage>
{
    private readonly IUserStateService _UserStateService;

    /// <summary>
    /// Lookups run both ways: kind to type for navigation commands, and type to kind for incoming
    /// switch messages, so each kind and each type is listed once.
    /// </summary>
    private static readonly BiDictionary<ViewModelKind, Type> _NavigationViewModels = new()
    {
        { ViewModelKind.StartUp, typeof(StartUpViewModel) },
        { ViewModelKind.SimulationCreation, typeof(CreateSimulationViewModel) },
        { ViewModelKind.SimulationSelection, typeof(SelectSimulationViewModel) },
        { ViewModelKind.SimulationEditor, typeof(EditorViewModel) },
        { ViewModelKind.SimulationConfiguration, typeof(SimulationConfigurationViewModel) },
        { ViewModelKind.SimulationStatus, typeof(SimulationStatusViewModel) },
        { ViewModelKind.SimulationResults, typeof(SimulationResultsViewModel) },
        { ViewModelKind.Definitions, typeof(RemoteDefinitionsViewModel) },
        { ViewModelKind.Models, typeof(SimulationModelsViewModel) },
        { ViewModelKind.DataSources, typeof(DataSourcesViewModel) },
        { ViewModelKind.Images, typeof(EditorImageHandlerViewModel) },
        { ViewModelKind.ConsumptionPlans, typeof(ConsumptionPlanViewModel) },
        { ViewModelKind.Workflows, typeof(WorkflowsViewModel) },
        { ViewModelKind.HelpAndManuals, typeof(HelpViewModel) },
        { ViewModelKind.Feedback, typeof(FeedbackViewModel) },
    };

    [ObservableProperty]
    private bool _IsOpen = true;
    [ObservableProperty]
    private bool _IsSimulationSelected = false;
    [ObservableProperty]
    private ViewModelKind _CurrentlyHighlightedNavigationItem = ViewModelKind.None;

    public NavigationViewModel(
        IUserStateService userStateService,
        ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        _UserStateService = userStateService;
        userStateService.StatusChanged += UserStateService_StatusChanged;
        // True only when both a simulation and a configuration are selected;
        // UserStateService_StatusChanged repeats this rule, so the two must change together.
        IsSimulationSelected = userStateService.IsSimulationSelected && userStateService.IsConfigurationSelected;
    }

    public override string ViewModelTitle { get => "Navigation"; }

    [RelayCommand]
    private void SwitchViewModel(Type? viewModelType)
    {
        // A null command parameter is ignored and no switch happens.
        if (viewModelType == null) return;

        base.SwitchView(viewModelType, null, false);
    }

    [RelayCommand]
    private void ToggleOpen()
    {
        IsOpen = !IsOpen;
    }

    [RelayCommand]
    private void SwitchToViewModelKind(ViewModelKind viewModelKind)
    {
        // A kind missing from the map, such as None, leaves both the highlight and the current
        // view unchanged.
        if (!TryGetTypeForViewModelKind(viewModelKind, out var type)) return;

        // The highlight is set before switching, so a SwitchedViewMessage for the same type maps
        // back to this kind and stops at the equality check in UpdateHighlightedNavigationItem.
        CurrentlyHighlightedNavigationItem = viewModelKind;
        SwitchViewModel(type);
    }

    private static bool TryGetTypeForViewModelKind(ViewModelKind viewModelKind, [NotNullWhen(true)] out Type? type)
    {
        type = null;

        if (_NavigationViewModels.TryGetValueByKey1(viewModelKind, out var _type))
        {
            type = _type;
        }

        // Returns true exactly when the key lookup produced a type.
        return type is not null;
    }

    private static bool TryGetViewModelKindForType(Type type, [NotNullWhen(true)] out ViewModelKind viewModelKind)
    {
        // None is the result whenever the type is not a key in the map.
        viewModelKind = ViewModelKind.None;

        if (_NavigationViewModels.TryGetValueByKey2(type, out var _kind))
        {
            viewModelKind = _kind;
            return true;
        }
        return false;
    }

    private void UserStateService_StatusChanged(object? sender, EventArgs e)
    {
        var u = _UserStateService;
        IsSimulationSelected = u.IsSimulationSelected && u.IsConfigurationSelected;
    }

    public void Receive(SwitchedViewMessage message)
    {
        var newViewModelType = message.TargetType;
        UpdateHighlightedNavigationItem(newViewModelType);
    }

    private void UpdateHighlightedNavigationItem(Type targetType)
    {
        if (TryGetViewModelKindForType(targetType, out var viewModelKind))
        {
            UpdateHighlightedNavigationItem(viewModelKind);
        }
        else
        {
            // This is the fallback for derived types. A subclass of EditorViewModel is not a key,
            // but it is assignable to EditorViewModel, so SimulationEditor gets highlighted. When
            // nothing matches, the previous highlight stays.
            foreach (var (kind, type) in _NavigationViewModels)
            {
                if (targetType.IsAssignableTo(type))
                {
                    UpdateHighlightedNavigationItem(kind);
                    return;
                }
            }
        }
    }

    private void UpdateHighlightedNavigationItem(ViewModelKind updatedKind)
    {
        if (CurrentlyHighlightedNavigationItem == updatedKind) return;

        // None never clears the highlight, so the last real item stays highlighted.
        if (updatedKind == ViewModelKind.None) return;

        CurrentlyHighlightedNavigationItem = updatedKind;
    }

    partial void OnCurrentlyHighlightedNavigationItemChanged(ViewModelKind value)
    {
        // Partial hook generated for the observable property; it runs only when the value actually
        // changes.
        Trace.TraceInformation($"Highlighted navigation item is now: {value}");
    }
}
