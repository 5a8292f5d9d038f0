namespace TorleLor.Shared.Entities;

/// <summary>
/// Resembles additional data that belongs to a model of the type <see cref="SimulationEditorItemCache"/>
/// </summary>
public class AnnotationItemDataModel
{
    /// <summary>
    /// Database identifier and ID on sender side (Clipboard, PowerPoint, ...)
    /// </summary>
    public required Guid ID { get; set; }

    /// <summary>
    /// Database identifier for the parent <see cref="SimulationEditorItemCache"/>
    /// </summary>
    public Guid EditorItemCacheID { get; set; }

    /// <summary>
    /// The <see cref="SimulationEditorItemCache"/> that this data model belongs to
    /// </summary>
    public SimulationEditorItemCache EditorItemCache { get; set; } = null!;

    /// <summary>
    /// Additional description for the parent <see cref="SimulationEditorItemCache"/>
    /// </summary>
    public string? ItemDescription { get; set; }

    /// <summary>
    /// Text that is displayed in the annotation.
    /// </summary>
    public string? AnnotationString { get; set; }

    /// <summary>
    /// Font size in the range of 6.0 - 36.0
    /// </summary>
    public double FontSize { get; set; } = 12.0;

    /// <summary>
    /// Foreground color in hex format
    /// </summary>
    public string? ForegroundColor { get; set; }

    /// <summary>
    /// Background color in hex format
    /// </summary>
    public string? BackgroundColor { get; set; }
    
    /// <summary>
    /// If set to True then AnnotationString is a base64 encoded string to be interpreted as svg/jpeg/png
    /// </summary>
    public bool IsImage { get; set; } = false;

    /// <summary>
    /// The relative x1 y1 coordinates to this annotation item
    /// </summary>
    public CoordinateModel? Coordinates { get; set; }

    /// <summary>
    /// Height to be rendered in pixel
    /// </summary>
    public double HeightValue { get; set; }

    /// <summary>
    /// Width to be rendered in pixel
    /// </summary>
    public double WidthValue { get; set; }
}
