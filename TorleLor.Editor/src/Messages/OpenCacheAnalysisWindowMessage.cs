using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message to allow the user to request to open the <see cref="CacheAnalysisView"/>
/// </summary>
public record RequestToOpenCacheAnalysisWindowMessage;

/// <summary>
/// The message for opening <see cref="CacheAnalysisView"/>
/// </summary>
/// <param name="EditorItemCache">The <see cref="EditorItemCache"/> to populate the analysis window with</param>
/// <param name="StartSection">The <see cref="EditorCacheAnalysisViews"/> to choose which analysis window to open as the start</param>
public record OpenCacheAnalysisWindowMessage(EditorItemCache EditorItemCache, 
                                             EditorCacheAnalysisViews StartSection = EditorCacheAnalysisViews.About);
