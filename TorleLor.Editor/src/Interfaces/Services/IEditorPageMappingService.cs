/*
 * Converts EditorPageDto to EditorPage, singly or as a list, and a page back to a DTO.
 */
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorPageMappingService
{
    public List<EditorPage> ParseEditorPageDTOsToEditorPages(List<EditorPageDto> pageDTOs);
    public EditorPage ParseEditorPageDTOToEditorPage(EditorPageDto pageDTO);
    public EditorPageDto ParseEditorPageToDto(EditorPage page);
}
