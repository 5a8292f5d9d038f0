using OneOf;
using OneOf.Types;

using TorleLor.Shared.DTO;

using SiMon_Common.ReturnValues; // ErrorData, NoContent

namespace TorleLor.Shared.Results;

/// <summary>
/// Represents the result of an API call that can return a list of SimulationModelDto
/// </summary>
[GenerateOneOf]
public partial class SimulationModelApiResults : OneOfBase<Success<List<SimulationModelDto>>, NoContent, Error<ErrorData>>
{
}
