namespace TorleLor.Shared.DTO;

/// <summary>
/// Contains the data of a simulation model without editor/plugin data that must be loaded separately
/// </summary>
public record SimulationModelDto(Guid SimulationModelId, string[] AdditionalIdentifier, string Name, string TypeName, String Description,
    bool IsDynamic, bool IsHiddenFromEditor, List<string> modelTags, bool IsVariant, Guid VariantBaseModelId, Int32 VariantInputNumber,
    String VariantIdentifier, bool CanHaveConfigurations)
{
}
