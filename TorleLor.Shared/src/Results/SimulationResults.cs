using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Shared.Results
{
    /// <summary>
    /// Return value for call to get the Simulation Model configora types.  
    /// </summary>
    [GenerateOneOf]
    public partial class SimulationModelConfigurationApiResults :
    OneOfBase<Success<List<TorleLor.Shared.DTO.ModelConfigurationPropertiesDto>>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class SingleDefinitionConfigApiResult :
    OneOfBase<Success<DTO.SimulationConfigurationDto>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class DefinitionConfigsApiResult :
    OneOfBase<Success<List<DTO.SimulationConfigurationDto>>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class SingleModelConfigApiResult :
    OneOfBase<Success<DTO.ModelConfigurationDto>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class ModelConfigsApiResult :
    OneOfBase<Success<List<DTO.ModelConfigurationDto>>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class SimulationDefinitionEntryApiResults : OneOfBase<Success<List<DTO.SimulationDefinitionDTO>>, NoContent, Error<ErrorData>>
    {
    }
    [GenerateOneOf]
    public partial class SingleSimulationDefinitionEntryApiResult : OneOfBase<Success<DTO.SimulationDefinitionDTO>, NoContent, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class CurrentStatusApiResult : OneOfBase<Success<DTO.SimulationStatusDto>, Error<ErrorData>>
    {
    }

    [GenerateOneOf]
    public partial class AllCurrentStatusApiResult : OneOfBase<Success<DTO.AllSimulationStatusDto>, Error<ErrorData>>
    {
    }

}
