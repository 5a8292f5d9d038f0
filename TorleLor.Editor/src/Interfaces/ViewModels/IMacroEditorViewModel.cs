/*
 * Declares the top-level macro editor view model, which receives save, keyboard-press and
 * cache-initialisation messages. It exposes the dialog and cache services, a control messenger and
 * the editor-item and settings flyout menus. Command receivers are registered and unregistered
 * through a matching pair of methods.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IMacroEditorViewModel :
    IRecipient<SaveCurrentConfigurationMessage>,
    IRecipient<KeyboardKeyPressMessageAsync>,
    IRecipient<InitialiseEditorCacheMessage>
{
    /// <summary>
    /// Exposes services that allow the rendering of dialogs
    /// </summary>
    IBasicDialogService DialogService { get; }
    IMessenger ControlMessenger { get; }
    ICacheService CacheService { get; }
    IEditorItemFlyoutMenuViewModel EditorItemFlyoutMenuViewModel { get; }
    ISettingsFlyoutMenuViewModel SettingsFlyoutMenuViewModel { get; }
    void RegisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver);
    void UnregisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver);
}
