using System;

namespace TorleLor.Shared.DTO;

/// <summary>
///     Dto describing the adopted, changed or resulting configuration of a start request
/// </summary>
/// <remarks>
///     !!! This MUST be a copy of SasoClient.Components.DtoCopyModels.StartSimulationResultDto !!!
/// </remarks>
public record StartSimulationResultDto(Guid RunnerID, string Information);
