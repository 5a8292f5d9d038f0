/*
 * A message record reporting whether a workspace is busy, with optional text.
 */
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Messages;

public record WorkspaceIsBusyMessage(IEditorWorkspace Workspace, bool IsBusy, string Message = "");
