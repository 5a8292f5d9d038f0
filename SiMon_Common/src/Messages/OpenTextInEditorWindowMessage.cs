/*
 * Unlike most messages here, this is neither a request message nor an IMessage, so its sender
 * receives no reply. It only carries a window title and the editor text, both fixed at
 * construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SiMon_Common.Messages;

/// <summary>
/// Send this message to open the text in an editor.
/// </summary>
public class OpenTextInEditorWindowMessage(string windowTitle, string editorText, bool openAsDialog = true)
{
    public string WindowTitle { get; } = windowTitle;
    public string EditorText { get; } = editorText;
    
    /// <summary>
    /// If true the editor will be opened as dialog, if false it will be opened as new independent window.
    /// </summary>
    public bool OpenAsDialog { get; } = openAsDialog;
}
