using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Base of every flyout page shown by the item and settings flyout menus. It is activated on
/// construction, so the messages the derived pages receive reach them. Without an overriding
/// page the flyout always initialises and always lets itself be closed.
/// </summary>
public abstract class MenuFlyoutViewModel : ObservableRecipient, IFlyoutViewModel
{
    private IEditorWorkspaceManager? _WorkspaceManager;

    protected MenuFlyoutViewModel()
    {
        IsActive = true;
    }

    protected MenuFlyoutViewModel(IMessenger messenger) : base(messenger)
    {
        IsActive = true;
    }

    public abstract string FlyoutHeader { get; }

    public abstract DialogIconKind FlyoutHeaderIcon { get; }

    /// <summary>
    /// The manager that was last registered, directly or through a SetWorkspaceManagerMessage.
    /// </summary>
    public IEditorWorkspaceManager? WorkspaceManager
    {
        get => _WorkspaceManager;
        private set => SetProperty(ref _WorkspaceManager, value);
    }

    public void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager)
    {
        WorkspaceManager = workspaceManager;
    }

    public void Receive(SetWorkspaceManagerMessage message)
    {
        RegisterWorkspaceManager(message.Manager);
    }

    public virtual Task<bool> InitialiseFlyoutData(object? data = null)
    {
        return Task.FromResult(true);
    }

    public virtual Task<bool> CanClose()
    {
        return Task.FromResult(true);
    }

    public virtual Task Closing()
    {
        return Task.CompletedTask;
    }
}
