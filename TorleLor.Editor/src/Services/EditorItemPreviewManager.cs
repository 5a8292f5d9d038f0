using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Services;

/// <summary>
/// Manages what is displayed in the preview control
/// </summary>
public class EditorItemPreviewManager
{
    /// <summary>
    /// The object managing the services of the editor item.
    /// </summary>
    public IEditorItemServiceManager ServiceManager { get; }

    /// <summary>
    /// The service for generating snames for editor items.
    /// </summary>
    public IEditorMacroSNameGenerator SNameGenerator { get; }

    /// <summary>
    /// The service for querying clsMacroVorlage objects for common values
    /// </summary>
    public IEditorItemPropertiesService EditorItemPropertiesService { get; }

    #region ctor
    /// <summary>
    /// Creates an instance of <see cref="EditorItemPreviewManager"/>.
    /// </summary>
    public EditorItemPreviewManager(
        IEditorItemServiceManager serviceManager,
        IEditorMacroSNameGenerator sNameGenerator,
        IEditorItemPropertiesService editorItemPropertiesService)
    {
        ServiceManager = serviceManager;
        SNameGenerator = sNameGenerator;
        EditorItemPropertiesService = editorItemPropertiesService;
    }
    #endregion ctor
}
