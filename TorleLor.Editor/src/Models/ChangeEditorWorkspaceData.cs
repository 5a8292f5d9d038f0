/*
 * Immutable request to switch the editor workspace: the workspace type, a page when the type is
 * Page, a content position that falls back to the default, and an optional workspace manager.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;

#nullable enable

namespace TorleLor.Editor.Models;

public class ChangeEditorWorkspaceData
{
	public WorkspaceType WorkspaceType { get; }
	public EditorPage Page { get; }
	public ContentPosition Position { get; }
	public IEditorWorkspaceManager? WorkspaceManager { get; }

	public ChangeEditorWorkspaceData(
		WorkspaceType workspaceType,
		EditorPage? page = null,
		ContentPosition? position = null,
		IEditorWorkspaceManager? workspaceManager = null)
	{
		// Only the Page type requires a page, so for other types Page may stay null.
		if (workspaceType == WorkspaceType.Page && page == null)
			throw new ArgumentNullException(nameof(page));

		WorkspaceType = workspaceType;
		Page = page!;
		Position = position ?? ContentPosition.Default;
		WorkspaceManager = workspaceManager;
	}
}
