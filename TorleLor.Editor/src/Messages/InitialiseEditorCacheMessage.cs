using System;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for kicking off <see cref="SiMonCacheLoaderService"/>
/// </summary>
/// <param name="siMonCache">The <see cref="clsCacheBase"/> to initialise from</param>
/// <param name="editorItemCache">The <see cref="EditorItemCache"/> to update</param>
/// <param name="logger">The <see cref="ILogger"/> to use for logging</param>
/// <param name="progress">The reporter that will report the progress (0-100)</param>
public class InitialiseEditorCacheMessage(clsCacheBase siMonCache, EditorItemCache editorItemCache, ILogger? logger = null, IProgress<clsDateString>? progress = null) : IMessage
{
    /// <summary>
    /// The <see cref="EditorItemCache"/> to update with the latest information
    /// </summary>
    public EditorItemCache EditorCache { get; } = editorItemCache;

    /// <summary>
    /// The <see cref="clsCacheBase"/> to load information from
    /// </summary>
    public clsCacheBase SiMonCache { get; } = siMonCache;

    /// <summary>
    /// The <see cref="ILogger"/> to log information with
    /// </summary>
    public ILogger? Logger { get; } = logger;

    /// <summary>
    /// The progress reporter. Will use <see cref="clsDateString"/> where tick is the date information, and total is the progress of completion (0-100)
    /// </summary>
    public IProgress<clsDateString>? Progress { get; } = progress;
}
