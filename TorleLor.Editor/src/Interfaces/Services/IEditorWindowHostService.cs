/*
 * Opens the cache analysis window for a whole editor cache or for one page, starting on the About
 * view unless another is given. It also opens the activity log and handles
 * OpenCacheAnalysisWindowMessage.
 */
using TorleLor.Editor.Enums;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using CommunityToolkit.Mvvm.Messaging;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorWindowHostService : IRecipient<OpenCacheAnalysisWindowMessage>
{
    void OpenCacheAnalysisWindow(EditorItemCache editorCache,
        EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About);
    void OpenCacheAnalysisWindow(EditorPage editorPage,
        EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About);
    void OpenEditorActivityLog();
}
