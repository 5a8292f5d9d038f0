using System;

namespace TorleLor.Shared.DTO;

/// <summary>
///     Dto describing the resulting configuration of a stop request
/// </summary>
/// <remarks>
///     !!! This MUST be a copy of SasoClient.Components.DtoCopyModels.StopSimulationResultDto !!!
/// </remarks>
public record StopSimulationResultDto(Guid RunnerID, bool WasStopped, string Information);
