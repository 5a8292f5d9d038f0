/*
 * Carries the header, description and optional editor item cache for creating an editor page.
 */
namespace TorleLor.Shared.DTO;

public record EditorPageForCreationDTO(string Header, string Description, EditorItemCacheDTO EditorItemCache = null);
