using OneOf;
using OneOf.Types;

using TorleLor.Shared.DTO;

using SiMon_Common.ReturnValues; // ErrorData, NoContent

namespace TorleLor.Shared.Results;

/// <summary>
/// Represents the result of an API call that can return a single SimulationModelWithEditorDataDto
/// </summary>
[GenerateOneOf]
public partial class SingleSimulationModelWithMetaDataApiResult : OneOfBase<Success<SimulationModelWithEditorDataDto>, NoContent, Error<ErrorData>>
{
}
