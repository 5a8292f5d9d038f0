namespace TorleLor.Client.Library.Models;

/// <summary>
/// Represents an empty record that can be used instead of nullable parameters.
/// </summary>
public record CreateSimulationOnSwitch();
