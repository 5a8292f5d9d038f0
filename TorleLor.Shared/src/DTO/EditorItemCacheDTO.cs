/*
 * Positional record grouping seven lists (macro, IO, DataKonfig, connection, extended connection,
 * annotation and layer items) into one value.
 */
namespace TorleLor.Shared.DTO
{
    public record EditorItemCacheDTO(List<MacroItemDTO> MacroData, List<IOItemDTO> IOData, List<DataKonfigItemDTO> DataKonfigData, List<ConnectionItemDTO> ConnectionData, List<ExtendedConnectionItemDTO> ExtendedConnectionData, List<AnnotationItemDTO> AnnotationData, List<LayerDto> LayerData);
}
