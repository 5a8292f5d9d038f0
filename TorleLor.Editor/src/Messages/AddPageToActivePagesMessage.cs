namespace TorleLor.Editor.Messages;

/// <summary>
/// Represents a message used to add a page to the collection of active pages in editor workspace.
/// </summary>
/// <remarks>This record is intended for internal communication between components when a new page needs to be
/// registered as active. It is typically used in scenarios where message passing is required to update the state of the
/// editor or workspace.</remarks>
/// <param name="PageWrapper">The <see cref="Models.EditorPageWrapper"/> instance that encapsulates the page to be added to the active pages
/// collection. Cannot be null.</param>
public record AddPageToActivePagesMessage(Models.EditorPageWrapper PageWrapper);
