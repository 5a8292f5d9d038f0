using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for opening the <see cref="EditorActionDetailsView"/>
/// </summary>
/// <param name="Item">The <see cref="EditorActionHistoryItem"/> to load into the window</param>
public record OpenEditorActionDetailsMessage(EditorActionHistoryItem Item);
