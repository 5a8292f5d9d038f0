using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.ViewModels;

/// <summary>
/// The parameter for requests to get the <see cref="SimulationStatus"/>s from the api.
/// </summary>
/// <param name="UpdateRunners">Indicates whether the runners should be updated within the request.</param>
public record SimulationStatusParameter(bool UpdateRunners = false);
