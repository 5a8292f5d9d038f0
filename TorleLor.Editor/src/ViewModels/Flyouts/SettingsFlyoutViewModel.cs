/*
 * Hosts a settings panel that shows one page at a time, driven by open and close messages from the
 * messenger and by two commands. Switching first asks any open page whether it may close. It then
 * fetches the requested page from the manager service and lets it load data from an optional
 * payload. Only after that does the page become current, with its header, icon and type copied
 * out. IsFlyoutOpen is the shared state, set from the outcome of each switch or close.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common;
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.ViewModels.Flyouts;

public partial class SettingsFlyoutViewModel : ObservableRecipient, ISettingsFlyoutMenuViewModel,
    IRecipient<OpenEditorSettingsFlyoutMessage>, IRecipient<CloseEditorSettingsFlyoutMessage>
{
    private readonly IEditorSettingsFlyoutViewModelManagerService _FlyoutViewModelManagerService;

    [ObservableProperty]
    private TorleLor.Editor.Interfaces.IEditorWorkspaceManager? _WorkspaceManager;
    [ObservableProperty]
    private IFlyoutViewModel _CurrentFlyout = null!;
    [ObservableProperty]
    private EditorSettingsFlyoutMenuType _CurrentFlyoutType;
    [ObservableProperty]
    private bool _IsFlyoutOpen;
    [ObservableProperty]
    private SiMon_Common.Enums.DialogIconKind _CurrentFlyoutHeaderIcon;
    [ObservableProperty]
    private string _CurrentFlyoutHeader = string.Empty;

    public SettingsFlyoutViewModel(IEditorSettingsFlyoutViewModelManagerService flyoutViewModelManagerService, IMessenger messenger) : base(messenger)
    {
        _FlyoutViewModelManagerService = flyoutViewModelManagerService;

        // Activating the recipient registers it for both message types; without it neither Receive
        // method would ever run.
        IsActive = true;

        // Starts with the service's empty page so CurrentFlyout is not null before any page has
        // been opened.
        CurrentFlyout = _FlyoutViewModelManagerService.EmptyViewModel;
    }

    /// <summary>
    /// Async void because the messenger's Receive returns void; the switch result becomes the
    /// panel's open state.
    /// </summary>
    public async void Receive(OpenEditorSettingsFlyoutMessage message)
    {
        IsFlyoutOpen = await HandleFlyoutSwitching(message.MenuType, message.Payload);
    }

    public async void Receive(CloseEditorSettingsFlyoutMessage message)
    {
        if (!IsFlyoutOpen)
            return;

        var flyout = CurrentFlyout;

        if(flyout == null)
            return;

        // A forced close skips CanClose but still lets the page run its Closing step.
        if (message.CloseWithoutAnyChecks)
        {
            await flyout.Closing();
            IsFlyoutOpen = false;
            return;
        }

        var canClose = await flyout.CanClose();

        if (canClose)
            await flyout.Closing();

        // If the page refuses, the panel stays open with that page still current.
        IsFlyoutOpen = !canClose;
    }

    [RelayCommand]
    private async Task SwitchFlyout(EditorSettingsFlyoutMenuType type)
    {
        IsFlyoutOpen = await HandleFlyoutSwitching(type);
    }

    private async Task<bool> HandleFlyoutSwitching(EditorSettingsFlyoutMenuType type, object? payload = null)
    {
        // An open page is asked first; if it refuses, it stays current and the panel stays open.
        if (IsFlyoutOpen && !await AttemptToCloseFlyout())
            return true;

        // An unknown type or a failed load returns false and closes the panel; CurrentFlyout and
        // the header fields keep their previous values.
        var flyout = _FlyoutViewModelManagerService.GetFlyoutByType(type);

        if (flyout == null)
            return false;

        var couldInitialise = await flyout.InitialiseFlyoutData(payload);

        if (!couldInitialise)
            return false;

        // These fields change only after loading succeeds, so a page that fails to load is never
        // shown.
        CurrentFlyout = flyout;
        CurrentFlyoutHeader = flyout.FlyoutHeader;
        CurrentFlyoutHeaderIcon = flyout.FlyoutHeaderIcon;
        CurrentFlyoutType = type;

        return true;
    }

    [RelayCommand]
    private async Task CloseFlyout()
    {
        await AttemptToCloseFlyout();
    }

    private async Task<bool> AttemptToCloseFlyout()
    {
        var flyout = CurrentFlyout;

        if (flyout == null)
        {
            IsFlyoutOpen = false;
            return true;
        }

        var canClose = await flyout.CanClose();

        if (canClose)
            await flyout.Closing();

        IsFlyoutOpen = !canClose;

        // True means the panel is now closed, which lets HandleFlyoutSwitching go on to the new
        // page.
        return !IsFlyoutOpen;
    }
}
