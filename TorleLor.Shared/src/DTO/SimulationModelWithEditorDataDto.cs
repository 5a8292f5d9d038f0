/*
 * Adds editor template data to the simulation model record, passing every other positional value
 * to the base record so those properties are declared only there.
 */
namespace TorleLor.Shared.DTO;

/// <summary>
/// Record equality checks the runtime type, so this never equals a base instance with identical
/// fields.
/// </summary>
public record SimulationModelWithEditorDataDto(Guid SimulationModelId, string[] AdditionalIdentifier, string Name, string TypeName,
    String Description, bool IsDynamic, bool IsHiddenFromEditor, List<string> modelTags, bool IsVariant, Guid VariantBaseModelId,
    Int32 VariantInputNumber, String VariantIdentifier, bool CanHaveConfigurations,
    EditorTemplateDto TemplateData) : SimulationModelDto(SimulationModelId, AdditionalIdentifier, Name, TypeName, Description, IsDynamic,
        IsHiddenFromEditor,
        modelTags, IsVariant, VariantBaseModelId, VariantInputNumber, VariantIdentifier, CanHaveConfigurations)
{
}
