/*
 * Pairs a parsed editor data item with a simulation model identifier.
 */
using SiMon_Classes;

namespace TorleLor.Shared.DTO;

public record ParsedEditorFunctionDto(Guid SimulationModelId, clsMacroVorlage EditorDataItem);
