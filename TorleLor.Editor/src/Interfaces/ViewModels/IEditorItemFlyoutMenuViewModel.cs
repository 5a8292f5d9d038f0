/*
 * Declares the editor-item flyout menu. It receives open, close and set-workspace-manager
 * messages, and a workspace manager can also be registered by direct call.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IEditorItemFlyoutMenuViewModel : IFlyoutMenuViewModel,
    IRecipient<OpenEditorItemFlyoutMessage>,
    IRecipient<SetWorkspaceManagerMessage>,
    IRecipient<CloseEditorItemFlyoutMessage>
{
    void RegisterWorkspaceManager(IEditorWorkspaceManager manager);
}
