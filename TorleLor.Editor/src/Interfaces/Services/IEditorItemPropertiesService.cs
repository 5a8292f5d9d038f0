/*
 * Reads display data from a macro template: whether image data exists, the image size and Uri, and
 * the input and output IO data. Every lookup except HasImageData uses the Try form, and
 * NotNullWhen(true) makes the Uri non-null whenever TryGetImageUri returns true.
 */
using System.Diagnostics.CodeAnalysis;
using SiMon_Classes;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorItemPropertiesService
{
    bool HasImageData(clsMacroVorlage template);
    bool TryGetImageDimensions(clsMacroVorlage template, out (int width, int height) dimension);
    bool TryGetImageUri(clsMacroVorlage template, [NotNullWhen(true)] out Uri? uri);
    bool TryGetInputDisplayData(clsMacroVorlage template, out List<IOData> data);
    bool TryGetOutputDisplayData(clsMacroVorlage template, out List<IOData> data);
}
