using OneOf;
using OneOf.Types;

using TorleLor.Shared.DTO;

using SiMon_Common.ReturnValues; // ErrorData, NoContent

namespace TorleLor.Shared.Results;

/// <summary>
/// Represents the result of an API call that can return a list of SimulationDto
/// </summary>
[GenerateOneOf]
public partial class SimulationApiResults : OneOfBase<Success<List<SimulationDto>>, NoContent, Error<ErrorData>>
{
}
