using OneOf;
using OneOf.Types;

using TorleLor.Shared.DTO;

using SiMon_Common.ReturnValues; // ErrorData, NoContent

namespace TorleLor.Shared.Results;

/// <summary>
/// Represents the result of an API call that can return a single SimulationConfigurationDto
/// </summary>
[GenerateOneOf]
public partial class SimulationConfigurationApiResult : OneOfBase<Success<SimulationConfigurationDto>, NoContent, Error<ErrorData>>
{
}
