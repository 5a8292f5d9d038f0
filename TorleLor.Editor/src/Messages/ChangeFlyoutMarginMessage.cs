using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for when <see cref="IEditorWorkspace"/>s should update the margin of the <see cref="Flyout"/>
/// </summary>
/// <param name="Workspace">The <see cref="IEditorWorkspace"/> that sent the message</param>
/// <param name="HasSecondBar">Whether or not the flyout second bar is shown</param>
public record ChangeFlyoutMarginMessage(IEditorWorkspace Workspace, bool HasSecondBar);
