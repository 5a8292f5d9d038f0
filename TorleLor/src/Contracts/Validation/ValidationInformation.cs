namespace TorleLor.Contracts.Validation;

/// <summary>
/// Provides information about the validation context.
/// </summary>
public record ValidationInformation
{
	/// <summary>
	/// Gets the location where the validation failed.
	/// </summary>
	public string? Location { get; init; }
}
