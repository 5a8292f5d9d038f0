using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for exporting all of the <see cref="EditorPage"/> in the <see cref="EditorWorkspace"/>
/// </summary>
public class ExportAllPagesMessage { }
