using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;

namespace TorleLor.Client.Library.ViewModels.Empty;

/// <summary>
/// A macro editor without a view: it hands out the services it was given, has no flyout menus,
/// keeps no command receivers and drops every message.
/// </summary>
public class EmptyMacroEditorViewModel(IBasicDialogService dialogService, IMessenger messenger, ICacheService cacheService) : IMacroEditorViewModel
{
    public IBasicDialogService DialogService { get; } = dialogService;
    public IMessenger ControlMessenger { get; } = messenger;
    public ICacheService CacheService { get; } = cacheService;

    /// <summary>
    /// Null even though the types are non-nullable: there is no editor view whose flyouts they
    /// would drive.
    /// </summary>
    public IEditorItemFlyoutMenuViewModel EditorItemFlyoutMenuViewModel => null!;
    public ISettingsFlyoutMenuViewModel SettingsFlyoutMenuViewModel => null!;

    public void RegisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver) { }
    public void UnregisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver) { }

    public void Receive(SaveCurrentConfigurationMessage message) { }
    public void Receive(KeyboardKeyPressMessageAsync message) { }
    public void Receive(InitialiseEditorCacheMessage message) { }
}
