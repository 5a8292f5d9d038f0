using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for exporting an <see cref="EditorPage"/>
/// </summary>
public class ExportPageMessage : EditorPageMessage
{
    /// <inheritdoc cref="ExportPageMessage"/>
    public ExportPageMessage(EditorPage page) : base(page) { }
}
