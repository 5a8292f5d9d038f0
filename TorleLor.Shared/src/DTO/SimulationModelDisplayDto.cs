/*
 * Display data for a simulation model; version, image and IO data are optional and default to
 * null.
 */
using System;

namespace TorleLor.Shared.DTO;

public record SimulationModelDisplayDto(Guid SimulationModelId, SimulationModelDisplayType DisplayType, System.Version? Version = null,
    ImageDataDto? ImageData = null, IODisplayData? IODisplayData = null)
{
}
