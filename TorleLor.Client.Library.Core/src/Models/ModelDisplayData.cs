namespace TorleLor.Client.Library.Models;

/// <summary>
/// Information about a model for reporting purposes.
/// </summary>
/// <param name="ModelId">Model unique identifier</param>
/// <param name="Path">The path to the model file.</param>
/// <param name="Version">The version of the model.</param>
/// <param name="Height">The height of the visual object.</param>
/// <param name="Width">The width of the visual object.</param>
public record ModelDisplayData(Guid ModelId, string Path, Version Version, int Height, int Width);
